using ElsaNor.ViewModels;

using Xamarin.Forms;

namespace ElsaNor.Views
{
    public partial class EstablishmentPage : BaseContentPage
    {
        /// <summary>
        /// Paths resolve against each element's inherited BindingContext, which must expose these
        /// OfferItemViewModel members; unmatched names don't throw.
        /// </summary>
        private void InitParticularOfferView()
        {
            // Hiding the container also hides its labels and button; with no offer at all it stays hidden.
            particularOfferContent.SetBinding(IsVisibleProperty, new Binding(nameof(OfferItemViewModel.IsParticularOffer)) { FallbackValue = false });
            particularOfferTitle.SetBinding(Label.TextProperty, nameof(OfferItemViewModel.Name));
            particularOfferSummary.SetBinding(Label.TextProperty, nameof(OfferItemViewModel.Description));
            particularOfferPriceFrom.SetBinding(Label.TextProperty, nameof(OfferItemViewModel.PriceFromFormatted));
            particularOfferAvailabilityButton.SetBinding(Button.CommandProperty, nameof(OfferItemViewModel.CheckAvailabilityCommand));
        }
    }
}
