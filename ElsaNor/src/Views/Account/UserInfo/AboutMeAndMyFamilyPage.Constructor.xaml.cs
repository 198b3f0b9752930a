/*
 * Creates the page and builds its controls from the page's XAML markup.
 */
using ElsaNor.ViewModels;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account.UserInfo
{
    public partial class AboutMeAndMyFamilyPage : BaseContentPage
    {
        public AboutMeAndMyFamilyPage()
        {
            // Named controls from the XAML stay null until this call runs.
            InitializeComponent();
        }
    }
}
