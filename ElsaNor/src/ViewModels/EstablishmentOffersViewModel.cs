/*
 * Builds an offers page for one establishment from navigation parameters. Offers are mapped into
 * per-offer view models: particular offers are hidden from users who pass neither IsUserPR nor
 * IsUserAmis, and each minimum price is converted into the current currency. The establishment
 * becomes a single hotel card whose map pin shows the cheapest offer price. InitializeAsync must
 * assign Currencies and CurrencyConverter before OffersInstance, and OffersInstance before
 * DigitalPassportEstablishment, because each mapping reads what the step before it set.
 */
using ElsaNor.Interfaces.Converters;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Account;
using ElsaNor.Models.Configuration;
using ElsaNor.Utils;
using ElsaNor.Utils.Helpers;
using ElsaNor.ViewModels.Account;
using ElsaNor.ViewParameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElsaNor.ViewModels
{
    public class EstablishmentOffersViewModel : PageViewModel
    {
        public ICurrencyConverter CurrencyConverter { get; set; }

        public IEnumerable<CurrencyModel> Currencies { get; set; }

        /// <summary>
        /// Write-only: assigning maps the model and exposes it as a one-element Establishment list,
        /// then notifies bindings. Map reads Offers, so assigning this before OffersInstance has
        /// run fails on the null Offers list.
        /// </summary>
        public DigitalPassportEstablishment DigitalPassportEstablishment
        {
            set
            {
                Establishment = new List<HotelItemViewModel>(1) { Map(value) };

                OnPropertyChanged(nameof(Establishment));
            }
        }

        /// <summary>
        /// Write-only: maps each offer, drops the nulls Map returns for hidden offers, and
        /// substitutes an empty list for null input. It also raises NbOffersText, which is computed
        /// and raises no change event of its own.
        /// </summary>
        public List<OfferInstance> OffersInstance
        {
            set
            {
                Offers = value?.Select(o => Map(o)).Where(o => o != null).ToList()
                    ?? new List<OfferItemViewModel>(0);

                IsMultipleOffers = Offers != null && Offers.Count > 1;

                OnPropertyChanged(nameof(Offers));
                OnPropertyChanged(nameof(IsMultipleOffers));
                OnPropertyChanged(nameof(NbOffersText));
            }
        }

        public List<HotelItemViewModel> Establishment { get; private set; }

        public List<OfferItemViewModel> Offers { get; private set; }

        public bool IsMultipleOffers { get; set; }

        /// <summary>
        /// Uses the singular resource for zero or one offer and the plural one otherwise; with
        /// three offers, OfferNbOffers is formatted with 3. Returns empty text until offers have
        /// been assigned.
        /// </summary>
        public string NbOffersText
        {
            get
            {
                if (Offers == null)
                    return string.Empty;
                else if (Offers.Count() <= 1)
                    return string.Format(Resources.AppResources.OfferNbOffer, Offers.Count());
                else
                    return string.Format(Resources.AppResources.OfferNbOffers, Offers.Count());
            }
        }

        public System.Windows.Input.ICommand CheckAvailabilityCommand { get; }

        #region Privates properties
        /// <summary>
        /// Computed once in the constructor from the connected user and read by Map to filter
        /// particular offers.
        /// </summary>
        private readonly bool _isUserPR;
        #endregion

        public EstablishmentOffersViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService)
            : base(navigationService, configurationService, userService)
        {
            _configurationService = configurationService;
            _userService = userService;

            _isUserPR = _userService.ConnectedUser.IsUserPR() || _userService.ConnectedUser.IsUserAmis();

            ShowNavigation = true;
        }

        #region Methods
        /// <summary>
        /// Only an EstablishmentOffersParams payload fills the page; any other payload leaves it
        /// unset and only the base initialization runs.
        /// </summary>
        public override async Task InitializeAsync(object navigationData = null)
        {
            if (navigationData is EstablishmentOffersParams vmParams)
            {
                Currencies = vmParams.Currencies;
                CurrencyConverter = vmParams.CurrencyConverter;

                OffersInstance = vmParams.Offers;
                DigitalPassportEstablishment = vmParams.Establishment;

                PageTitle = Resources.AppResources.OfferPageName;
            }

            await base.InitializeAsync(null);
        }

        private HotelItemViewModel Map(DigitalPassportEstablishment etabModel)
        {
            string type;
            long idHotel = 0;
            // An establishment without a hotel is typed Restaurant and takes its Id from its first
            // restaurant reference, e.g. "/restaurants/42" loses the prefix and parses to 42; if
            // parsing fails or there is no restaurant, the Id stays 0.
            if (etabModel.Hotel == null)
            {
                type = "Restaurant";
                if (etabModel.Restaurants.FirstOrDefault() != null)
                    long.TryParse(etabModel.Restaurants.First().Remove(0, "/restaurants/".Length), out idHotel);
            }
            else
            {
                type = "Hotel";
                long.TryParse(etabModel.Hotel.Remove(0, "/hotels/".Length), out idHotel);
            }

            var isFavorite = false;
            if (_userService.ConnectedUser != null)
            {
                // Favorite only with a connected user, a loaded favorites dictionary and an
                // Etablissement entry containing this establishment id.
                isFavorite = _userService.FavoriteIdDictionary != null
                             && _userService.FavoriteIdDictionary.TryGetValue(Enum.FavoriteType.Etablissement, out var temp) 
                             && temp.Contains(etabModel.Id);
            }
                
            var location = "";
            if (etabModel.City != null && etabModel.Country != null)
            {
                // Location reads "City, Country", with the state inserted between them when its
                // label is non-empty; it stays empty unless both city and country exist.
                location = String.IsNullOrEmpty(etabModel.State?.Label)
                                                ? etabModel.City.Label + ", " + etabModel.Country.Label
                                                : etabModel.City.Label + ", " + etabModel.State.Label + ", " + etabModel.Country.Label;
            }

            // The offer with the lowest PriceFrom drives the pin: its formatted price is shown
            // when it is above zero, and the see-details text otherwise, including when there are
            // no offers.
            var bestOffers = Offers.OrderBy(o => o.PriceFrom).FirstOrDefault();

            var pin = new Controls.CustomPin()
            {
                PinType = Enum.CustomPinType.Price,
                EstablishmentId = etabModel.Id,
                Label = etabModel.Name,
                DisplayPrice = bestOffers != null && bestOffers.PriceFrom > 0
                                    ? bestOffers.PriceFromFormatted
                                    : Resources.AppResources.PropertySeeDetailCta,
                Position = new Xamarin.Forms.Maps.Position((double)etabModel.Latitude, (double)etabModel.Longitude)
            };

            // Rate is the satisfaction average divided by Constants.EstablishmentRateRatio,
            // rounded to one decimal, or 0 without an average; at most five images are kept.
            return new HotelItemViewModel(NavigationService, _configurationService, _userService, _configurationService.CurrentLanguageDefinition.api_value, false)
            {
                EtablissementId = etabModel.Id,
                Id = idHotel,
                Images = etabModel.Images?.Take(5)?.Select(img => img.ToHttpsUrl())?.ToArray(),
                SubTitle = etabModel.Subtitle,
                Title = etabModel.Name,
                Type = type,
                Localisation = location,
                Rate = etabModel.Qualitelis?.SatisfactionAverage != null ? Math.Round(etabModel.Qualitelis.SatisfactionAverage.Value / Constants.EstablishmentRateRatio, 1) : 0,
                Pin = pin,
                Available = true,
                IsFavoritable = true,
                IsFavorite = isFavorite
            };
        }

        /// <summary>
        /// Returns null for a particular offer the user may not see; the OffersInstance setter
        /// removes those nulls, so the Offers list never holds them.
        /// </summary>
        private OfferItemViewModel Map(OfferInstance item)
        {
            // if user is not PR, he can not have access to PR offer
            if(item.Offer.Category.IsParticularOffer && !_isUserPR)
            {
                return null;
            }

            // The offer's currency code is matched case-insensitively against Currencies, so "eur"
            // matches a model with code "EUR". With no match, no list or no code, the current
            // currency is used as both source and target of the conversion.
            var currency = _configurationService.CurrentCurrency;

            // Convert price in user's currency
            if (Currencies != null 
                && item.Currency != null
                && !string.IsNullOrEmpty(item.Currency))
            {
                var itemCurrency = Currencies.FirstOrDefault(c => c.Code.Equals(item.Currency, StringComparison.InvariantCultureIgnoreCase));
                if(itemCurrency != null)
                {
                    currency = itemCurrency;
                }
            }
            else
            {
                currency = _configurationService.CurrentCurrency;
            }

            // CurrencyConverter must already be set, which InitializeAsync ensures before the
            // offers are assigned.
            var displayPrice = CurrencyConverter.GetConvertedDisplayPrice(item.MinPrice, currency, _configurationService.CurrentCurrency);

            // The raw MinPrice is kept next to the formatted text because the establishment pin
            // compares offers on it; the description's HTML list is cleaned with a bullet entity.
            return new OfferItemViewModel(
                item.Offer.Id,
                item.Offer.Category.IsParticularOffer,
                item.Offer.Name,
                item.Description.CleanHtmlList("&#8226;"),
                item.MinPrice,
                displayPrice,
                item.Url,
                NavigationService);
        }
        #endregion
    }

    public class OfferItemViewModel : BaseViewModel
    {
        #region Properties
        public long Id { get; set; }

        public bool IsParticularOffer { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public double PriceFrom { get; set; }

        public string PriceFromFormatted { get; set; }

        public string Url { get; set; }

        public System.Windows.Input.ICommand CheckAvailabilityCommand { get; }
        #endregion

        public OfferItemViewModel(long id, bool isParticularOffer, string name, string description, double priceFrom, string priceFromFormatted, string url,
            INavigationService navigationService)
            : base(navigationService)
        {
            Id = id;
            IsParticularOffer = isParticularOffer;
            Name = name;
            Description = description;
            PriceFrom = priceFrom;
            PriceFromFormatted = priceFromFormatted;
            Url = url;

            CheckAvailabilityCommand = new Xamarin.Forms.Command(async () => await CheckAvailabilityAction());
        }

        #region Methods
        /// <summary>
        /// Opens the offer URL in the in-app web view with the Offers tab selected and the app's
        /// web-view user agent applied in Concat mode.
        /// </summary>
        private Task CheckAvailabilityAction()
        {
            var vmParams = new WebViewPageParams()
            {
                Url = Url,
                SelectedTabbedBar = Enum.TabbedBarItems.Offers,
                UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, Enum.UserAgentReplacementMode.Concat)
            };

            return NavigationService.NavigateToAsync<WebViewViewModel>(vmParams);
        }
        #endregion
    }
}
