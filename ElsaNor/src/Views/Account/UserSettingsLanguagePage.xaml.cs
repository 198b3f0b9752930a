/*
 * Code-behind for a Xamarin.Forms page whose constructor only loads its XAML-declared layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    public partial class UserSettingsLanguagePage : BaseContentPage
    {
        public UserSettingsLanguagePage()
        {
            InitializeComponent();
        }
    }
}
