/*
 * Code-behind for a compiled XAML page based on BaseContentPage, whose constructor only loads its
 * markup.
 */
using ElsaNor.ViewModels;
using ElsaNor.Views.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DigitalPassportAddEstablishmentPage : BaseContentPage
    {
        public DigitalPassportAddEstablishmentPage()
        {
            // Builds the XAML-declared elements; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
