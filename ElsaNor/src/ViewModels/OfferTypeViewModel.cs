/*
 * Holds the display state of one offer type: the constructor sets its identity, texts and offer
 * count, and the text properties derive their labels from these values each time they are read.
 * Only Selected raises a change notification. Changing other values after construction does not
 * notify bound views and does not recompute ShowDescription.
 */
using ElsaNor.Interfaces.Services;
using ElsaNor.Resources;

namespace ElsaNor.ViewModels
{
    public class OfferTypeViewModel : BaseViewModel
    {
        public long Id { get; set; }
        public bool IsParticularOffer { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string SubDescription { get; set; }
        public int NbOffers { get; set; }
        public bool ShowDescription { get; set; }
        public OfferCTAType OfferCTAType { get; set; }

        private bool _selected;

        public bool Selected
        {
            get
            {
                return _selected;
            }

            set
            {
                SetProperty(ref _selected, value);
            }
        }

        public string NbOfferText
        {
            get
            {
                // Counts above one use the plural resource format, and 0 or 1 use the singular
                // one, so 3 gives OfferNbOffers with 3 and 0 gives OfferNbOffer with 0.
                return NbOffers > 1 ? string.Format(AppResources.OfferNbOffers, NbOffers) : string.Format(AppResources.OfferNbOffer, NbOffers);
            }
        }

        public string OffersCountText
        {
            get
            {
                // Only the SearchList call-to-action appends the count, so a name of Spa with 4
                // offers gives "Spa (4)". Every other type shows the bare name.
                switch (OfferCTAType)
                {
                    case OfferCTAType.SearchList:
                        return Name + string.Format(" ({0})", NbOffers);
                    default:
                        return Name;
                }
            }
        }

        public OfferTypeViewModel(long id, bool isParticularOffer, string name, string description, int nbOffers, INavigationService navigationService, string subDescription = "", OfferCTAType offerCTAType = OfferCTAType.NoCTA) : base(navigationService)
        {
            Id = id;
            IsParticularOffer = isParticularOffer;
            Name = name;
            Description = description;
            SubDescription = subDescription;
            NbOffers = nbOffers;
            OfferCTAType = offerCTAType;
            // The description is hidden only for a particular offer that has at least one offer,
            // so a particular offer with 0 offers still shows it.
            ShowDescription = !IsParticularOffer || NbOffers == 0;
        }
    }
}
