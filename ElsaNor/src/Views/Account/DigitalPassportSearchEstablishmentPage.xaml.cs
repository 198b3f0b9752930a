/*
 * Code-behind for a XAML page that only loads its markup.
 */
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    public partial class DigitalPassportSearchEstablishmentPage : BaseContentPage
    {
        public DigitalPassportSearchEstablishmentPage()
        {
            // Builds the controls declared in the page's XAML markup.
            InitializeComponent();
        }
    }
}
