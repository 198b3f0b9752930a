/*
 * Code-behind for a XAML page based on BaseContentPage, whose constructor only builds the controls
 * declared in its markup.
 */
using System.Runtime.CompilerServices;
using FFImageLoading;
using ElsaNor.Services.Bynder;
using ElsaNor.ViewModels;
using ElsaNor.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BeSpokeOldPage : BaseContentPage
    {
        public BeSpokeOldPage()
        {
            // This must run before any named element of the page is used.
            InitializeComponent();
        }
    }
}
