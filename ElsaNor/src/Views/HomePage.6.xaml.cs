/*
 * Home page code-behind whose XAML is compiled at build time, not parsed at runtime.
 */
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage
    {
        public HomePage()
        {
            // Builds the controls declared in the page's XAML; named elements are null before
            // this.
            InitializeComponent();
        }
    }
}
