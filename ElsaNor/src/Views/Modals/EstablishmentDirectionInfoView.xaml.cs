/*
 * Code-behind for a page whose XAML is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstablishmentDirectionInfoView : BaseContentPage
    {
        public EstablishmentDirectionInfoView()
        {
            // Creates the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
