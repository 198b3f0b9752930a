/*
 * Xamarin.Forms page that builds its XAML-declared layout when constructed; its appearing override
 * only calls the base page's handling.
 */
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Views.Account
{
    public partial class UserSettingsPage : BaseContentPage
    {
        public UserSettingsPage()
        {
            // Builds the XAML-declared controls, so it must run before any code uses them.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
