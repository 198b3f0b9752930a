/*
 * Partial view class whose constructor only loads its XAML markup through InitializeComponent.
 */
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    public partial class SearchInspireMePage : BaseContentPage
    {
        public SearchInspireMePage()
        {
            InitializeComponent();
        }
    }
}
