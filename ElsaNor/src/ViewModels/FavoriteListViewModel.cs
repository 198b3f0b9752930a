/*
 * Shows the user's favorites as hotel cards. It fetches favorite establishments and favorite
 * restaurants, maps both into HotelItemViewModel items with converted prices and map pins, and
 * publishes the combined list on the main thread. Currencies are loaded in InitializeAsync before
 * the first reload, because price conversion looks up each hotel's currency code in them. A change
 * to any item's IsFavorite flag triggers a full reload, as does each appearance of the page once
 * it is initialized.
 */
using ElsaNor.Controls;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Converters;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Account;
using ElsaNor.Models.Common;
using ElsaNor.Models.Configuration;
using ElsaNor.Utils;
using ElsaNor.ViewParameters;
using ElsaNor.Views;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElsaNor.ViewModels
{
    public class FavoriteListViewModel : BaseListHotelItemViewModel
    {
        #region Private variable
        private readonly ICurrencyConverter _currencyConverter;
        private List<HotelItemViewModel> _allFavoriteItems;
        private ObservableList<HotelItemViewModel> _favoriteItems;
        private bool _isEmptyList;
        #endregion

        #region Properties
        private IEnumerable<CurrencyModel> _currencies { get; set; }

        public ObservableList<HotelItemViewModel> FavoriteItems { get { return _favoriteItems; } set { SetProperty(ref _favoriteItems, value); } }

        public bool IsEmptyList { get { return _isEmptyList; } set { SetProperty(ref _isEmptyList, value); } }

        public System.Windows.Input.ICommand OpenMapCommand { get; }
        #endregion

        #region Constructor
        public FavoriteListViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService, ISearchService searchService, ICurrencyConverter currencyConverter) 
            : base(navigationService, configurationService, userService, true)
        {
            PageTitle = Resources.AppResources.FavoritesPageTitle;
            // IsBusy stays set while a map view model is initialized with a new list built from
            // FavoriteItems and pushed as a modal page.
            OpenMapCommand = new Xamarin.Forms.Command(async () =>
            {
                IsBusy = true;

                var mapViewModel = new SearchResultMapViewModel(navigationService, configurationService, searchService, currencyConverter, userService)
                {
                    IsResultMap = true
                };

                await mapViewModel.InitializeAsync(new ObservableList<HotelItemViewModel>(FavoriteItems));

                await NavigationService.PushModal(typeof(SearchResultMap), mapViewModel);

                IsBusy = false;
            });

            _currencyConverter = currencyConverter;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reloads on each appearance, but only once IsInitialized is set, so the first appearance
        /// leaves loading to InitializeAsync.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();

            if (IsInitialized)
                await ReloadFavorites();
        }

        public override async Task InitializeAsync(object navigationData = null)
        {
            IsBusy = true;

            _currencies = await _configurationService.GetCurrencies(_configurationService.CurrentLanguageDefinition.ToApiValue);

            await ReloadFavorites();

            IsBusy = false;
        }

        /// <summary>
        /// Establishment favorites are typed hotel or restaurant depending on whether they have a
        /// hotel. Restaurant favorites follow them, in the reverse of the returned order. The whole
        /// list is rebuilt each time, so every reload produces new item instances.
        /// </summary>
        private async Task ReloadFavorites()
        {
            var favoritesEstablishment = await _userService.GetFavorites(_configurationService.CurrentLanguageDefinition.api_value,
                Enum.FavoriteType.Etablissement.ToString());

            var favoritesRestaurant = await _userService.GetFavorites(_configurationService.CurrentLanguageDefinition.api_value,
                Enum.FavoriteType.Restaurant.ToString());

            _allFavoriteItems = favoritesEstablishment
                .Select(item => Map(item, item.Etablissement.Hotel != null ? SearchTab.Hotel.ToString().ToLowerInvariant() : SearchTab.Restaurant.ToString().ToLowerInvariant()))
                .Concat(favoritesRestaurant.Reverse().Select(item => Map(item, SearchTab.Restaurant.ToString().ToLowerInvariant())))
                .ToList();

            ApplyAllFavoriteItems();
        }

        private void ApplyAllFavoriteItems()
        {
            // Marshalled to the main thread because it updates bound properties after awaited
            // service calls; the bound collection is replaced rather than edited.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                FavoriteItems = new ObservableList<HotelItemViewModel>(_allFavoriteItems);
                IsEmptyList = (FavoriteItems.Count() == 0);
            });
        }

        private HotelItemViewModel Map(FavoriteListItem item, string type)
        {
            // A restaurant favorite is mapped from its parent establishment first, then its own
            // id, title, pictures and coordinates override those values below.
            var vm = Map(item.Restaurant?.Etablissement ?? item.Etablissement, type);

            // Convert price in user's currency
            var currency = _configurationService.CurrentCurrency;
            // The hotel's currency comes from its SynxisCurrencyCode, matched case-insensitively;
            // without a match, currency list, establishment or code, the current currency is used.
            if (_currencies != null && item.Etablissement != null && !string.IsNullOrEmpty(item.Etablissement.SynxisCurrencyCode))
            {
                var itemCurrency = _currencies.FirstOrDefault(c => c.Code.Equals(item.Etablissement.SynxisCurrencyCode, System.StringComparison.InvariantCultureIgnoreCase));
                if (itemCurrency != null)
                    currency = itemCurrency;
            }

            double? latitude = null;
            double? longitude = null;
            if (item.Restaurant != null)
            {
                vm.Id = item.Restaurant.RestaurantId;
                vm.Title = item.Restaurant.RestaurantName;

                if (item.Restaurant.Pictures != null)
                {
                    vm.Images = item.Restaurant.Pictures?.Take(5)?.Select(img => img.ToHttpsUrl())?.ToArray();
                }
                vm.IsHotelRestaurant = true;
                latitude = item.Restaurant.Etablissement.Latitude;
                longitude = item.Restaurant.Etablissement.Longitude;
            }
            else
            {
                if (item.Etablissement.Hotel == null)
                {
                    // The Id is the third '/'-separated segment of the first restaurant reference,
                    // e.g. "/restaurants/17" splits into "", "restaurants", "17" and yields 17;
                    // with no restaurant it keeps the 0 set by the base mapping.
                    if (item.Etablissement.Restaurants.Count() > 0)
                        vm.Id = long.Parse(item.Etablissement.Restaurants.First().RestaurantIdString.Split('/')[2]);
                }
                else //HOTEL
                {
                    // A missing minimum price counts as 0 and gets no formatted text; otherwise
                    // the before-tax amount is converted from the hotel's currency into the
                    // current one.
                    var amount = item.Etablissement.Hotel.MinPriceBeforeTax.HasValue ? item.Etablissement.Hotel.MinPriceBeforeTax.Value : 0;

                    var priceFormated = (amount == 0) ? null : _currencyConverter.GetConvertedDisplayPrice(amount, currency, _configurationService.CurrentCurrency);
                    vm.PriceFrom = amount;
                    vm.PriceFromFormated = priceFormated;
                }

                latitude = item.Etablissement.Latitude;
                longitude = item.Etablissement.Longitude;
            }

            // The pin label falls back to a single space when the title is blank, the position to
            // (0, 0) when coordinates are missing, and the price to the see-details text unless
            // PriceFrom is above zero.
            var pin = new CustomPin()
            {
                EstablishmentId = vm.EtablissementId,
                Label = !string.IsNullOrWhiteSpace(vm.Title) ? vm.Title : " ",
                Position = latitude.HasValue && longitude.HasValue
                                    ? new Xamarin.Forms.Maps.Position((double)latitude.Value, (double)longitude.Value)
                                    : new Xamarin.Forms.Maps.Position(0, 0),
                DisplayPrice = vm.PriceFrom > 0
                                                ? vm.PriceFromFormated
                                                : Resources.AppResources.PropertySeeDetailCta,
                PinType = CustomPinType.Price
            };

            vm.Pin = pin;

            // This subscription lets toggling the favorite flag on any card refresh the whole
            // list.
            vm.PropertyChanged += BaseItem_PropertyChanged;

            return vm;
        }

        private void BaseItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsFavorite changes trigger a reload, which is dispatched to the main thread
            // with IsBusy raised around it.
            if (sender is HotelItemViewModel && e.PropertyName == nameof(HotelItemViewModel.IsFavorite))
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    IsBusy = true;

                    await ReloadFavorites();

                    IsBusy = false;
                });
            }

        }

        /// <summary>
        /// Base card for any favorite: always marked favorite, Id from the hotel or 0, at most five
        /// images passed through ToHttpsUrl, and a rate of satisfaction average over
        /// Constants.EstablishmentRateRatio, rounded to one decimal.
        /// </summary>
        private HotelItemViewModel Map(EtablissementLight item, string type)
        {
            // Etablissement
            return new HotelItemViewModel(NavigationService, _configurationService, _userService, _configurationService.CurrentLanguageDefinition.api_value, true)
            {
                IsFavorite = true,
                EtablissementId = item.EtablissementId,
                Id = item.Hotel?.HotelId ?? 0,
                Images = item.Images?.Take(5)?.Select(img => img.ToHttpsUrl())?.ToArray(),
                SubTitle = item.Subtitle,
                Title = item.Name,
                Type = type,
                Localisation = item.GetLocalisation(),
                Rate = item.Qualitelis?.SatisfactionAverage != null ? System.Math.Round(item.Qualitelis.SatisfactionAverage.Value / Constants.EstablishmentRateRatio, 1) : 0,
                Available = true,
                IsFavoritable = true
            };
        }
        #endregion

        /// <summary>
        /// Raises the empty-list text so bindings re-read the resource after a language change.
        /// </summary>
        public override void ChangeMultilingualProperties()
        {
            base.ChangeMultilingualProperties();
            OnPropertyChanged(nameof(FavoriteListIsEmptyText));
        }

        #region Property for translation
        public string FavoriteListIsEmptyText => Resources.AppResources.FavoriteListIsEmptyText;
        #endregion
    }
}
