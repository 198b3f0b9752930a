/*
 * Xamarin.Forms page whose own code only builds its XAML-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserSettingsCurrencyPage : BaseContentPage
    {
        public UserSettingsCurrencyPage()
        {
            // Creates the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
