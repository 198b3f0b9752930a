/*
 * Builds the map pins for establishments. InitializeAsync loads the currency list and the world
 * map for the requested search type at the same time. It turns each usable establishment into a
 * CustomPin with a localized price or call-to-action text and adds all of them to Pins in one
 * batch. Tapping a pin opens the establishment page through Pin_Clicked. IsBusy is set in the
 * constructor and cleared only when the pins are ready.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using System.Linq;
using MvvmHelpers;
using Polly;
using Xamarin.Forms.Maps;
using ElsaNor.Models.Search;
using ElsaNor.Helpers;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Configuration;
using ElsaNor.Services;
using ElsaNor.Controls;
using ElsaNor.Utils;
using ElsaNor.ViewModels.Search;
using ElsaNor.ViewParameters;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Converters;

namespace ElsaNor.ViewModels
{
    public class WorldMapViewModel : PageViewModel
    {
        #region Fields
        private readonly ISearchService _searchService;
        private readonly ICurrencyConverter _currencyConverter;
        private ObservableRangeCollection<CustomPin> _pins;
        private bool _showPointsOfInterests;
        #endregion

        #region Properties

        public ObservableRangeCollection<CustomPin> Pins
        {
            get { return _pins; }
            set { SetProperty(ref _pins, value); }
        }

        public bool ShowPointsOfInterests
        {
            get { return _showPointsOfInterests; }
            set { SetProperty(ref _showPointsOfInterests, value); }
        }
        #endregion

        #region constructor

        public WorldMapViewModel(INavigationService navigationService,
            ISearchService searchService,
            IConfigurationService configurationService,
            ICurrencyConverter currencyConverter,
            IUserService userService) : base(navigationService, configurationService, userService)
        {
            _searchService = searchService;
            _currencyConverter = currencyConverter;
            Pins = new ObservableRangeCollection<CustomPin>();

            ShowNavigation = false;
            ShowPointsOfInterests = true;

            IsBusy = true;
        }
        #endregion

        public override async Task InitializeAsync(object navigationData = null)
        {
            // The base initialization runs before any data is loaded here.
            await base.InitializeAsync(navigationData);

            var worldMapSearchParams = navigationData as WorldMapSearchParams;

            // Missing parameters, or parameters of another type, default to the restaurant map.
            var searchType = worldMapSearchParams?.SearchType ?? SearchTab.Restaurant;

            // We need the complete currencies list to be able to get the currencyModel needed to convert the priceFrom from the establishment synxisCurrenyCode
            var currenciesTask = _configurationService.GetCurrencies(_configurationService.CurrentLanguageDefinition.ToApiValue);
            var worldMapTask = _searchService.GetWorldMap(_configurationService.CurrentLanguageDefinition.ToApiValue, searchType);

            // Both requests run concurrently, and their results are read only after both have
            // completed, so the later .Result reads do not block.
            await Task.WhenAll(currenciesTask, worldMapTask);

            var userSelectedCurrency = _configurationService.CurrentCurrency;
            // Indexes the currencies by code, keeping the first entry when a code appears more
            // than once. A null list gives an empty dictionary, so every lookup then falls back to
            // the user's currency.
            var currencyCodes = currenciesTask.Result?.GroupBy(currency => currency.Code).ToDictionary(groupCurrency =>
                groupCurrency.Key, groupCurrency => groupCurrency.First())
                ?? new Dictionary<string, CurrencyModel>();

            List<CustomPin> etablishmentList = new List<CustomPin>();

            if (worldMapTask.Result != null)
            {
                // We need to convert the priceFrom from the establishment synxisCurrencyCode into the userSelectedCurrency
                foreach (var etablishment in worldMapTask.Result.Items)
                {
                    // Skips items with no establishment data or an empty title. It also skips any
                    // item whose exact latitude and longitude match a pin already added, so two
                    // establishments at the same spot yield only the first.
                    if (etablishment.Etablissement != null
                        &&
                        !etablishmentList.Any(i => i.Position.Latitude == etablishment.Etablissement.Latitude && i.Position.Longitude == etablishment.Etablissement.Longitude)
                        &&
                        !string.IsNullOrEmpty(etablishment.Title))
                    {
                        // Matches the hotel tab name without regard to case: a Type of "Hotel" or
                        // "HOTEL" gives a hotel pin, and any other value a restaurant pin.
                        var pinType = etablishment.Type.ToLower().Equals(SearchTab.Hotel.ToString().ToLower()) ? CustomPinType.Pin_Hotel : CustomPinType.Pin_Restaurant;

                        // Uses the establishment's own currency when its code is known; otherwise
                        // it uses the user's currency, and the conversion then goes from that
                        // currency to itself.
                        var establishmentCurrency = (etablishment.Etablissement.SynxisCurrencyCode != null && currencyCodes.TryGetValue(etablishment.Etablissement.SynxisCurrencyCode, out var model)) ? model : userSelectedCurrency;

                        var priceFrom = string.Empty;
                        // A missing, zero or negative price leaves priceFrom empty.
                        if (etablishment.PriceFrom != null && etablishment.PriceFrom > 0)
                        {
                            priceFrom = _currencyConverter.GetConvertedDisplayPrice(etablishment.PriceFrom.Value, establishmentCurrency, userSelectedCurrency);
                        }

                        // Non-restaurant maps use the establishment images. Restaurant maps prefer
                        // Pictures when it has any and otherwise fall back to
                        // CarouselInformations.
                        var images = searchType != SearchTab.Restaurant ? etablishment.Etablissement.Images : etablishment.Pictures != null && etablishment.Pictures.Any() ? etablishment.Pictures : etablishment.CarouselInformations;

                        // The label falls back to a single space only for a whitespace title,
                        // since empty titles were already skipped. On restaurant maps, an
                        // establishment without online booking or with a DMC shows the see-detail
                        // text. Otherwise a positive price shows "book from" plus the converted
                        // price, and anything else shows the check-availability text, so a hotel
                        // priced 120 reads book-from with 120 converted. Only the first image is
                        // used, or null when there are none.
                        CustomPin pin = new CustomPin()
                        {
                            EstablishmentId = etablishment.Id,
                            PinType = pinType,
                            Position = new Position(etablishment.Etablissement.Latitude, etablishment.Etablissement.Longitude),
                            Label = !string.IsNullOrWhiteSpace(etablishment.Title) ? etablishment.Title : " ",
                            Address = etablishment.Etablissement?.Subtitle,
                            DisplayPrice = (!etablishment.Etablissement.HasOnlineBooking ||
                            etablishment.Etablissement.DMC != null) &&
                            searchType == SearchTab.Restaurant ?
                            Resources.AppResources.PropertySeeDetailCta :
                            (etablishment.PriceFrom != null && etablishment.PriceFrom > 0 ?
                            Resources.AppResources.PropertyBookFrom + " " + priceFrom : Resources.AppResources.PropertyCheckAvailability),
                            DetailImg = images?.FirstOrDefault()?.ToHttpsUrl(),
                            SubTitle = etablishment.Etablissement?.Subtitle,
                            ShowCallOut = true
                        };

                        // Each pin's tap goes to Pin_Clicked, which reads that pin's own fields.
                        pin.Clicked += Pin_Clicked;

                        etablishmentList.Add(pin);
                    }
                }
            }

            // Cleared before the pins are added, so the busy state also ends when the map result
            // was null and no pin was built.
            IsBusy = false;

            // Appends all pins in one range operation that raises a single Add notification
            // instead of one change per pin.
            Pins.AddRange(etablishmentList, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
        }

        /// <summary>
        /// Event handler that opens the establishment page, passing the establishment type the pin
        /// type stands for ("hotel" or "restaurant").
        /// </summary>
        private async void Pin_Clicked(CustomPin pin)
        {
            var establishmentId = pin.EstablishmentId;
            var establishmentTitle = pin.Label;
            var establishmentSubtitle = pin.SubTitle;
            var establishmentType = (pin.PinType == CustomPinType.Pin_Hotel ? SearchTab.Hotel : SearchTab.Restaurant).ToString().ToLower();
            // The page parameters take type, title, subtitle and id in that order; the title is
            // the pin label, which can be a single space.
            var establishmentPageParameters = new EstablishmentPageParams(establishmentType, establishmentTitle, establishmentSubtitle, establishmentId);

            await PushTo<EstablishmentPageViewModel>(establishmentPageParameters);
        }
    }
}
