using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstablishmentServicesEquipmentsView : BaseContentPage
    {
        public EstablishmentServicesEquipmentsView()
        {
            // Pushed with the establishment's own view model, whose Services it lists.
            InitializeComponent();
        }
    }
}
