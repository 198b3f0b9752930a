/*
 * View model for one hotel or restaurant entry in a list. Callers fill the public display
 * properties, and the class exposes three commands. One opens the establishment or experience
 * page, one toggles the entry as a favorite through the user service, and one loads and opens this
 * establishment's offers. IsBusy is shared state: the favorite and offer commands only run while
 * it is false, and the favorite toggle sets it around its service call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ElsaNor.Converters;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Converters;
using ElsaNor.Interfaces.Localization;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Account;
using ElsaNor.Models.Configuration;
using ElsaNor.Resources;
using ElsaNor.Services;
using ElsaNor.Utils;
using ElsaNor.ViewModels.Account;
using ElsaNor.ViewParameters;
using ElsaNor.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;
using Pin = Xamarin.Forms.Maps.Pin;

namespace ElsaNor.ViewModels
{
    public class HotelItemViewModel : PageViewModel
    {
        public long Id { get; set; }
        public long EtablissementId { get; set; }

        public string Type { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string Localisation { get; set; }

        public double Rate { get; set; }

        public double PriceFrom { get; set; }
        public string PriceFromFormated { get; set; }

        public string[] Filters { get; set; }

        public string[] Images { get; set; }

        public Pin Pin { get; set; }

        public double Distance { get; set; }
        public string DistanceText { get; set; }

        public bool Available { get; set; }

        public bool IsFavoritable { get; set; }

        public bool IsHotelRestaurant { get; set; }

        private bool _isBusy;

        private bool _favorite;

        private bool _selected;

        private bool _fromFavoriteListPage;

        public IOfferService OfferService;

        private readonly string _apiLanguage;

        public ICurrencyConverter CurrencyConverter;

        public IEnumerable<CurrencyModel> Currencies;

        /// <summary>
        /// Falls back to an empty string when Images is null or has no entries, so bindings never
        /// index an empty array.
        /// </summary>
        public string FirstImage => Images == null || Images.Length == 0 ? string.Empty : Images[0];

        /// <summary>
        /// True only when an offer service was passed to the constructor.
        /// </summary>
        public bool ShowOffer => OfferService != null;

        public bool Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }

        public bool IsFavorite
        {
            get => _favorite;
            set => SetProperty(ref _favorite, value);
        }

        public bool FromFavoriteListPage
        {
            get => _fromFavoriteListPage;
            set => SetProperty(ref _fromFavoriteListPage, value);
        }

        /// <summary>
        /// After each change, ChangeCanExecute is raised on SwitchFavoriteCommand so its !IsBusy
        /// predicate is re-read and the toggle is disabled while a favorite request runs.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value, () =>
            {
                ((Command) SwitchFavoriteCommand).ChangeCanExecute();
            });
        }

        public ICommand EtablissementCommand { get; set; }

        public ICommand SwitchFavoriteCommand { get; set; }

        public ICommand OfferCommand { get; set; }

        /// <summary>
        /// Only apiLanguage is required and a null value throws ArgumentNullException. The offer
        /// feature works only when offerService, currencyConverter and currencies are all passed.
        /// </summary>
        public HotelItemViewModel(INavigationService navigationService, IConfigurationService configurationService,
            IUserService userService, string apiLanguage, bool fromFavoriteListPage = false, long? inspirationId = null, IOfferService offerService = null, ICurrencyConverter currencyConverter = null, IEnumerable<CurrencyModel> currencies = null) : base(
            navigationService, configurationService, userService)
        {
            OfferService = offerService;
            Currencies = currencies;
            CurrencyConverter = currencyConverter;
            _apiLanguage = apiLanguage ?? throw new ArgumentNullException(nameof(apiLanguage));

            FromFavoriteListPage = fromFavoriteListPage;

            SwitchFavoriteCommand = new Command(async () => await SwitchFavoriteAction(),
                () => !IsBusy);

            // The target is fixed at construction. With an inspiration id, tapping opens the
            // experience page for that inspiration and this Id. Without one, it opens the
            // establishment page built from Type, Title, Localisation and Id.
            EtablissementCommand = inspirationId.HasValue && inspirationId.HasValue 
                ? new Command(async () => await ExperienceAction(inspirationId.Value)) 
                : new Command(async () => await EtablissementAction());

            OfferCommand = new Command(async () => await OpenOfferAction(), () => !IsBusy);
        }

        async Task OpenOfferAction()
        {
            // Does nothing unless all three offer dependencies are present. The request filters on
            // this EtablissementId alone, and navigation uses only the first returned item's
            // establishment and offers. A null result or an empty Items list leaves the user where
            // they are.
            if(OfferService != null && CurrencyConverter != null && Currencies != null)
            {
                var offers = await OfferService.GetEstablishmentOffers(_configurationService.CurrentLanguageDefinition.ToApiValue, null, null, new[] { EtablissementId }, null, 1, 1);
                if (offers != null && offers.Items.Count > 0)
                {
                    var param = new EstablishmentOffersParams(offers.Items.First().Establishment, offers.Items.First().Offers.ToList(), CurrencyConverter, Currencies);
                    await NavigationService.NavigateToAsync<EstablishmentOffersViewModel>(param);
                }
            }
        }

        Task EtablissementAction()
        {
            var establishmentPageParams = new EstablishmentPageParams(this.Type, this.Title, this.Localisation, this.Id);
            return NavigationService.NavigateToAsync<EstablishmentPageViewModel>(establishmentPageParams);
        }

        Task ExperienceAction(long inspirationId)
        {
            var experiencePageParams = new ExperiencePageParams(inspirationId, this.Id, this.Type);
            return NavigationService.NavigateToAsync<ExperienceViewModel>(experiencePageParams);
        }

        /// <summary>
        /// Logged-out users are instead sent to the sign-in tab of the connection page, passing the
        /// current view model type and true.
        /// </summary>
        async Task SwitchFavoriteAction()
        {
            if (_userService.ConnectedUser != null)
            {
                IsBusy = true;

                // The flag is flipped before the call so the heart updates immediately, and
                // flipped back if the service reports failure. Restaurants are sent as
                // "Restaurant" keyed by Id; hotels are sent as "Hotel" keyed by EtablissementId.
                IsFavorite = !IsFavorite;

                bool isSuccess;

                if (IsFavorite)
                {
                    isSuccess = await _userService.AddFavorite(_apiLanguage, IsHotelRestaurant ? "Restaurant" : "Hotel",
                        IsHotelRestaurant ? Id : EtablissementId);
                }
                else
                {
                    isSuccess = await _userService.RemoveFavorite(_apiLanguage, IsHotelRestaurant ? "Restaurant" : "Hotel",
                        IsHotelRestaurant ? Id : EtablissementId);
                }

                if (!isSuccess)
                {
                    IsFavorite = !IsFavorite;
                }

                IsBusy = false;
            }
            else
            {
                await NavigationService.NavigateToAsync<ConnectionViewModel>(new ConnectionParams(ConnectionTab.SignIn, NavigationService.GetCurrentNavigationViewModelType(), true));
            }
        }
    }
}
