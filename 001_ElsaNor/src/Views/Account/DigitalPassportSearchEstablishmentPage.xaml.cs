using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlFilePath("Views/Account/DigitalPassportSearchEstablishmentPage.xaml")]
    public partial class DigitalPassportSearchEstablishmentPage : BaseContentPage
    {
        public DigitalPassportSearchEstablishmentPage()
        {
            // Builds the XAML controls; this constructor sets no BindingContext for the bindings.
            InitializeComponent();
        }
    }
}
