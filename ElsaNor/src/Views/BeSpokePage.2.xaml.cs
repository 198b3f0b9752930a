/*
 * Code-behind for a BaseContentPage whose XAML is compiled at build time, so markup errors show up
 * then.
 */
using System.Runtime.CompilerServices;
using FFImageLoading;
using ElsaNor.Services.App.Navigation;
using ElsaNor.Services.Bynder;
using ElsaNor.ViewModels;
using ElsaNor.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BeSpokePage : BaseContentPage
    {
        public BeSpokePage()
        {
            // Loads the page's XAML; named controls are null until this returns.
            InitializeComponent();
        }
    }
}
