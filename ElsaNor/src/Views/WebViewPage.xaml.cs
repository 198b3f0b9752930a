/*
 * Code-behind for a XAML page whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElsaNor.Controls;
using ElsaNor.Globalization;
using ElsaNor.ViewModels;

namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : BaseContentPage
    {
        public WebViewPage()
        {
            // Creates the elements declared in the XAML; without this call none of them exist.
            InitializeComponent();
        }
    }
}
