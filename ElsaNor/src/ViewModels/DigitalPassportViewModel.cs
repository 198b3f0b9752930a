/*
 * View model for the digital passport page. It loads the user's passport establishments,
 * optionally filtered by a date range and a destination, and exposes the counts and filter labels
 * shown on the page. It also navigates to the calendar, destination filter, map and establishment
 * search pages. LoadItems is the one loading path: InitializeAsync, OnAppearing and the calendar's
 * validate command all call it. In Calendar, DateTime.MinValue means no date chosen, and a null
 * DestinationSelected means no destination filter. Each API item becomes a
 * DigitalPassportItemViewModel through Map; that result can be mapped again to a
 * HotelItemViewModel for the map page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ElsaNor.Controls;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Converters;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Account;
using ElsaNor.Resources;
using ElsaNor.Services;
using ElsaNor.Utils;
using ElsaNor.ViewModels.Search;
using ElsaNor.ViewParameters;
using ElsaNor.Views;
using ElsaNor.Views.Filter;
using ElsaNor.Views.Modals;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace ElsaNor.ViewModels
{
    public class DigitalPassportViewModel : PageViewModel
    {
        #region Field

        private readonly IDigitalPassportService _digitalPassportService;
        private readonly ISearchService _searchService;
        private readonly ICurrencyConverter _currencyConverter;
        /// <summary>
        /// The list is always replaced as a whole, never edited in place, so the setter's
        /// notifications keep the counts and their texts current.
        /// </summary>
        private System.Collections.Generic.List<DigitalPassportItemViewModel> _items;
        private CalendarViewModel _calendar;
        private ResultItemDestinationViewModel _destinationSelected;
        #endregion

        #region Public Properties

        /// <summary>
        /// Items
        /// </summary>
        public System.Collections.Generic.List<DigitalPassportItemViewModel> Items
        {
            get { return _items; }
            set
            {
                // The counts and their display texts are computed from Items, so they are
                // re-announced whenever a new list is assigned.
                SetProperty(ref _items, value,
                    onChanged: () =>
                    {
                        OnPropertyChanged(nameof(NbEstablishments));
                        OnPropertyChanged(nameof(NbExperiences));
                        OnPropertyChanged(nameof(NbEstablishmentsText));
                        OnPropertyChanged(nameof(NbExperiencesText));
                    });
            }
        }

        /// <summary>
        /// Number of establishments in the digital passport
        /// </summary>
        public int NbEstablishments { get => Items?.Count ?? 0; }

        /// <summary>
        /// Number of experiences in the digital passport
        /// </summary>
        public int NbExperiences { get => Items?.Sum(i => i.Experiences?.Count) ?? 0; }

        public CalendarViewModel Calendar
        {
            get => _calendar;
            set => SetProperty(ref _calendar, value);
        }

        public ResultItemDestinationViewModel DestinationSelected
        {
            get => _destinationSelected;
            set => SetProperty(ref _destinationSelected, value);
        }

        /// <summary>
        /// Calendar.From equal to DateTime.MinValue is the "no date chosen" marker set in the
        /// constructor.
        /// </summary>
        public bool HasDateSelected => Calendar.From != DateTime.MinValue;

        public bool HasDestinationSelected => DestinationSelected != null;

        /// <summary>
        /// With dates, the label reads for example "05/03 - 12/03" (day/month of From and Until).
        /// Without dates, it is the uppercased filter title.
        /// </summary>
        public string DatesSelectedText { get => HasDateSelected ? $"{Calendar.From.ToString("dd/MM")} - {Calendar.Until.ToString("dd/MM")}" : $"{AppResources.DigitalPassportDateFilterTitle.ToUpper()}"; }

        public string DestinationSelectedText
        {
            get
            {
                if (!HasDestinationSelected)
                    return $"{AppResources.DigitalPassportDestinationFilter.ToUpper()}";

                // titleChar is the part of SearchSeeAllText before "{0}". A destination title that
                // starts with that prefix and is longer than it has the prefix stripped. For
                // example, if the prefix were "See all " and the title "See all Paris", the label
                // becomes "Paris".
                var titleChar = AppResources.SearchSeeAllText.Remove(AppResources.SearchSeeAllText.IndexOf("{0}"));
                return DestinationSelected.Title.Length > titleChar.Length && DestinationSelected.Title.Substring(0, titleChar.Length).Equals(titleChar) ? DestinationSelected.Title.Substring(titleChar.Length) : DestinationSelected.Title;
            }
        }

        /// <summary>
        /// The establishment text ends with a comma so it can sit before the experience text. Each
        /// text is empty when its count is zero.
        /// </summary>
        public string NbEstablishmentsText { get => NbEstablishments > 0 ? $"{AppResources.DigitalPassportNbEtablissement} {NbEstablishments}," : string.Empty; }

        public string NbExperiencesText { get => NbExperiences > 0 ? $"{AppResources.DigitalPassportNbExperience} {NbExperiences}" : string.Empty; }

        #endregion

        #region Commands
        public ICommand OpenCalendarCommand { get; }
        public ICommand GoToDestinationFilterPageCommand { get; }
        public ICommand OpenMapCommand { get; }
        public ICommand GoToAddEstablishmentCommand { get; }
        #endregion

        #region Ctor

        public DigitalPassportViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService, IDigitalPassportService digitalPassportService
            , ISearchService searchService, ICurrencyConverter currencyConverter)
            : base(navigationService, configurationService, userService)
        {
            _digitalPassportService = digitalPassportService;
            _searchService = searchService;
            _currencyConverter = currencyConverter;
            PageTitle = AppResources.DigitalPassportPageTitle;
            // IsBusy stays true from construction until InitializeAsync finishes, so OnAppearing
            // skips its reload while the first load is running.
            IsBusy = true;

            OpenCalendarCommand = new Command(async () => await OpenCalendarAction());
            GoToDestinationFilterPageCommand = new Command(async () => await GoToDestinationFilterPageAction());
            OpenMapCommand = new Command(async () => await OpenMapAction());
            GoToAddEstablishmentCommand = new Command(async () => await GoToAddEstablishmentAction());

            // Both dates start at MinValue, meaning no date filter. MaxDate is today, so no future
            // date can be picked.
            Calendar = new CalendarViewModel(navigationService, configurationService, userService)
            {
                From = DateTime.MinValue,
                Until = DateTime.MinValue,
                MinDate = null,
                MaxDate = DateTime.Today
            };

            // Validation reloads with forceIsBusy. It is enabled only when From is set, Until is
            // not MaxValue and the two dates differ.
            Calendar.ValidateDateCommand = new Command(async () => await LoadItems(true), () => Calendar.From != DateTime.MinValue && Calendar.Until != DateTime.MaxValue && Calendar.From != Calendar.Until);

        }




        #endregion

        #region Overrides
        public async override Task InitializeAsync(object navigationData = null)
        {
            IsBusy = true;
            // Favorite ids are requested before any item is mapped, because Map reads favorite
            // status from _userService.FavoriteIdDictionary.
            await _userService.GetFavoriteIds(_configurationService.CurrentLanguageDefinition.ToApiValue);
            await LoadItems(false);
            // Items is never null after LoadItems because of its empty-list fallback. An empty
            // passport sends the user straight to the establishment search page.
            if (!Items.Any())
            {
                await GoToAddEstablishmentAction();
            }
            IsBusy = false;
        }

        /// <summary>
        /// Reloads each time the page reappears, but only after initialization and when no load is
        /// in progress.
        /// </summary>
        public async override void OnAppearing()
        {
            base.OnAppearing();
            if (IsInitialized && !IsBusy)
            {
                await LoadItems(forceIsBusy: true);
            }
        }
        #endregion



        #region Methods

        public async Task LoadItems(bool forceIsBusy = false)
        {
            // With forceIsBusy, this call owns the busy flag and clears it at the end. Otherwise
            // the flag keeps its current value. For example, during InitializeAsync, IsBusy is
            // true and forceIsBusy false, so it stays true until InitializeAsync clears it.
            IsBusy = forceIsBusy || IsBusy;
            // Any open modal, such as the calendar modal that triggers this reload through its
            // validate command, is cleared before loading.
            await NavigationService.ClearModalStack();
            // Calendar and DestinationSelected do not notify these derived properties, so they are
            // re-announced here before each load.
            OnPropertyChanged(nameof(HasDateSelected));
            OnPropertyChanged(nameof(DatesSelectedText));
            OnPropertyChanged(nameof(HasDestinationSelected));
            OnPropertyChanged(nameof(DestinationSelectedText));
            // MinValue dates are sent as null, and a missing destination is sent as an empty id
            // array, meaning no filter on that criterion.
            var apiItems = await _digitalPassportService.GetDigitalPassportItems(_configurationService.CurrentLanguageDefinition.ToApiValue, Calendar.From == DateTime.MinValue ? (DateTime?)null : Calendar.From, Calendar.Until == DateTime.MinValue ? (DateTime?)null : Calendar.Until, DestinationSelected == null ? Array.Empty<long>() : DestinationSelected.Ids);
            // Items without an establishment map to null and are filtered out. A null response
            // gives an empty list.
            Items = apiItems?.Select(i => Map(i)).Where(i => i != null).ToList() ?? new System.Collections.Generic.List<DigitalPassportItemViewModel>(0);
            IsBusy = !forceIsBusy && IsBusy;
        }

        private async Task OpenCalendarAction()
        {
            // The calendar modal is opened only on phones. On other device types this command does
            // nothing.
            if (Device.Idiom.Equals(TargetIdiom.Phone))
            {
                await NavigationService.PushModal(typeof(CalendarModal), Calendar);
            }
        }

        private Task GoToDestinationFilterPageAction()
        {
            // This view model is passed as the navigation parameter of the destination filter
            // page.
            return PushTo<DestinationFilterViewModel>(this, true);
        }

        private async Task OpenMapAction()
        {
            IsBusy = true;
            // The map is opened only when there are items, but the busy flag is cleared in both
            // cases.
            if (Items.Any())
            {
                var mapViewModel = new SearchResultMapViewModel(NavigationService, _configurationService, _searchService, _currencyConverter, _userService)
                {
                    FromDate = null,
                    UntilDate = null,
                    SortOrder = false,
                    SortProperty = "name",
                    CenterOnChange = true
                };
                // Each passport item is converted to a HotelItemViewModel with the second Map
                // overload, so the shared search map can display it.
                await mapViewModel.InitializeAsync(new ObservableList<HotelItemViewModel>(Items.Select(i => Map(i)).ToList()));
                await NavigationService.PushModal(typeof(SearchResultMap), mapViewModel);
            }
            IsBusy = false;

        }

        private Task GoToAddEstablishmentAction()
        {
            // The first argument tells the search page whether the passport is empty. The second
            // becomes its OriginViewModel.
            var digitalPassportSearchEstablishmentPageParams = new DigitalPassportSearchEstablishmentPageParams(!Items.Any(), NavigationService.GetCurrentNavigationViewModelType());
            return PushTo<DigitalPassportSearchEstablishmentViewModel>(digitalPassportSearchEstablishmentPageParams);
        }

        private DigitalPassportItemViewModel Map(DigitalPassportItem item)
        {
            var establishment = item.Establishment;

            if (establishment == null)
                return null;

            string etablissementPath;
            long itemId = 0;
            // Without a hotel link the establishment is treated as a restaurant, and its id comes
            // from the first restaurant path. The prefix's length is cut off and the rest parsed,
            // so "/restaurants/42" gives 42 and "/hotels/17" gives 17. If parsing fails, or there
            // is no restaurant path, itemId stays 0.
            if(establishment.Hotel == null)
            {
                etablissementPath = "Restaurant";
                if (establishment.Restaurants.FirstOrDefault() != null)
                    long.TryParse(establishment.Restaurants.First().Remove(0, "/restaurants/".Length), out itemId);
            }
            else
            {
                etablissementPath = "Hotel";
                long.TryParse(establishment.Hotel.Remove(0, "/hotels/".Length), out itemId);
            }

            string url = string.Empty;

            // A share URL is built only when the country slug and the establishment slug are both
            // present; otherwise it stays empty. Restaurants get an extra "/restaurant" path
            // segment that hotels do not.
            if(establishment.Country != null && !string.IsNullOrEmpty(establishment.Country.Slug) && !string.IsNullOrEmpty(establishment.SlugUrl))
            {
                if(etablissementPath == "Restaurant")
                {
                    url = _configurationService.GetBaseUrl(_configurationService.CurrentLanguageDefinition.value) + "/" + establishment.Country.Slug + "/restaurant/" + establishment.SlugUrl;
                }
                else
                {
                    url = _configurationService.GetBaseUrl(_configurationService.CurrentLanguageDefinition.value) + "/" + establishment.Country.Slug + "/" + establishment.SlugUrl;
                }
            }

            // The establishment is a favorite only if the favorites dictionary exists, has an
            // establishment entry, and that entry contains this establishment's id.
            var isFavorite = _userService.FavoriteIdDictionary != null && _userService.FavoriteIdDictionary.TryGetValue(FavoriteType.Etablissement, out var ids) && ids.Contains(establishment.Id);



            string location = string.Empty;
            // Location reads "City, Country", or "City, State, Country" when a state label exists.
            // It is empty if city or country is missing.
            if (establishment.City != null && establishment.Country != null)
                location = string.IsNullOrEmpty(establishment.State?.Label) ? $"{establishment.City.Label}, {establishment.Country.Label}" : $"{establishment.City.Label}, {establishment.State.Label}, {establishment.Country.Label}";

            // Hotels get a hotel pin; every other establishment gets a table pin.
            var pin = new CustomPin
            {
                PinType = etablissementPath.Equals("Hotel", StringComparison.InvariantCultureIgnoreCase) ? CustomPinType.Hotel : CustomPinType.Table,
                EstablishmentId = establishment.Id,
                Label = establishment.Name,
                Position = new Position((double)establishment.Latitude, (double)establishment.Longitude)
            };

            // The rate is the satisfaction average divided by Constants.EstablishmentRateRatio and
            // rounded to one decimal, or 0 when no average exists. At most five images are kept,
            // each converted with ToHttpsUrl.
            return new DigitalPassportItemViewModel
            (
                itemId: itemId,
                etablissementId: establishment.Id,
                itemType: etablissementPath,
                title: establishment.Name,
                subTitle: establishment.Subtitle,
                localisation: location,
                rate: item.Establishment.Qualitelis != null && item.Establishment.Qualitelis.SatisfactionAverage.HasValue ? Math.Round(item.Establishment.Qualitelis.SatisfactionAverage.Value / Constants.EstablishmentRateRatio, 1) : 0,
                images: establishment.Images?.Take(5)?.Select(img => img.ToHttpsUrl()).ToArray(),
                pin: pin,
                shareUrl: url,
                isFavorite: isFavorite,
                experiences: item.Experiences?.ToList(),
                personalNotes: item.PersonalNotes,
                originViewModel: this,
                navigationService: NavigationService,
                digitalPassportService: _digitalPassportService,
                configurationService: _configurationService,
                userService: _userService

            );
        }

        /// <summary>
        /// Builds the map entry from the already-mapped passport item. Every entry is marked
        /// available and favoritable.
        /// </summary>
        private HotelItemViewModel Map(DigitalPassportItemViewModel item)
        {
            return new HotelItemViewModel(NavigationService, _configurationService, _userService, _configurationService.CurrentLanguageDefinition.api_value)
            {
                Id = item.ItemId,
                EtablissementId = item.EtablissementId,
                Images = item.Images,
                SubTitle = item.SubTitle,
                Title = item.Title,
                Type = item.ItemType,
                Localisation = item.Localisation,
                Pin = item.Pin,
                Rate = item.Rate,
                IsFavorite = item.IsFavorite,
                Available = true,
                IsFavoritable = true
            };
        }

        #endregion


    }
}
