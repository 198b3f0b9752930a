/*
 * Drives a hotel's room list: it takes room view models from the navigation data, sorts them, and
 * builds a room-count filter, a guest-count filter and a date calendar. UpdateAvailability queries
 * the search service once per distinct hotel id for the chosen dates and filters. It maps the
 * returned offers into price rows and re-sorts the rooms so available, priced ones come first. The
 * selected date range is written to an in-memory cache under "SearchDatesSelected", and the
 * constructor reads it back so a new instance of the page starts with the same dates. Tapping a
 * room either toggles its details or opens a checkout web view, and SynxisOrderProcessMode picks
 * how that URL is built. InitializeAsync attaches the property handler last, so its own filter
 * assignments do not start extra availability queries.
 */
using ElsaNor.Enum;
using ElsaNor.Interfaces.Converters;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Configuration;
using ElsaNor.Models.Establishment;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.Utils.Rating;
using ElsaNor.ViewParameters;
using ElsaNor.Views.Modals;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ElsaNor.ViewModels
{
    public class RoomsPageViewModel : PageViewModel
    {
        private readonly ISearchService _searchService;
        private readonly ICacheService _cacheService;
        private readonly ICurrencyConverter _currencyConverter;
        private ObservableRangeCollection<RoomViewModel> _rooms;

        /// <summary>
        /// Backing list for AvailableRooms and UnavailableRooms; UpdateAvailability replaces it
        /// with a newly sorted collection instead of reordering it in place.
        /// </summary>
        private ObservableRangeCollection<RoomViewModel> Rooms
        {
            get
            {
                return this._rooms;
            }

            set
            {
                if (this._rooms != value)
                {
                    this._rooms = value;
                    if (value != null)
                    {
                        // The handler is attached to each collection assigned here, so adding or
                        // removing rooms makes bindings re-read Rooms and HasAvailableRoom;
                        // AvailableRooms and UnavailableRooms are not raised here, which is why
                        // UpdateAvailability raises them itself.
                        this._rooms.CollectionChanged += (sender, e) =>
                        {
                            this.OnPropertyChanged(nameof(Rooms));
                            this.OnPropertyChanged(nameof(HasAvailableRoom));
                        };
                    }

                    this.OnPropertyChanged(nameof(Rooms));
                    this.OnPropertyChanged(nameof(HasAvailableRoom));
                }
            }
        }

        /// <summary>
        /// Both are lazy queries re-run on each enumeration, and both are null rather than empty
        /// when Rooms is null.
        /// </summary>
        public IEnumerable<RoomViewModel> AvailableRooms => this.Rooms?.Where(r => r.IsAvailable);
        public IEnumerable<RoomViewModel> UnavailableRooms => this.Rooms?.Where(r => !r.IsAvailable);

        /// <summary>
        /// False both for a null list and for a list where no room is available.
        /// </summary>
        public bool HasAvailableRoom => this.Rooms != null && this.Rooms.Any(r => r.IsAvailable);

        private ICollection<FilterItemViewModel> _roomsFilter;
        public ICollection<FilterItemViewModel> RoomsFilter
        {
            get { return this._roomsFilter; }
            set
            {
                if (this._roomsFilter != value)
                {
                    this._roomsFilter = value;
                    this.OnPropertyChanged(nameof(RoomsFilter));
                }
            }
        }

        private FilterItemViewModel _selectedRoom;
        /// <summary>
        /// The setter raises a change even when the same item is assigned again, and once
        /// InitializeAsync has attached Handle_PropertyChanged every assignment starts an
        /// availability refresh.
        /// </summary>
        public FilterItemViewModel SelectedRoom
        {
            get
            {
                return this._selectedRoom;
            }

            set
            {
                this._selectedRoom = value;
                this.OnPropertyChanged(nameof(SelectedRoom));
            }
        }

        private ICollection<FilterItemViewModel> _personsFilter;
        public ICollection<FilterItemViewModel> PersonsFilter
        {
            get { return this._personsFilter; }
            set
            {
                if (this._personsFilter != value)
                {
                    this._personsFilter = value;
                    this.OnPropertyChanged(nameof(PersonsFilter));
                }
            }
        }

        private FilterItemViewModel _selectedPerson;
        /// <summary>
        /// Like SelectedRoom, any assignment after InitializeAsync finishes starts an availability
        /// refresh; Id -1 is the placeholder entry.
        /// </summary>
        public FilterItemViewModel SelectedPerson
        {
            get
            {
                return _selectedPerson;
            }

            set
            {
                _selectedPerson = value;
                OnPropertyChanged(nameof(SelectedPerson));
            }
        }

        private CalendarViewModel _calendar;
        /// <summary>
        /// Replacing the calendar also refreshes the date label and HasDateSelected, because both
        /// read through this property.
        /// </summary>
        public CalendarViewModel Calendar
        {
            get
            {
                return this._calendar;
            }

            set
            {
                this._calendar = value;
                this.OnPropertyChanged(nameof(Calendar));
                this.OnPropertyChanged(nameof(DatesSelectedText));
                this.OnPropertyChanged(nameof(this.HasDateSelected));
            }
        }

        /// <summary>
        /// DateTime.MinValue serves as the "no date" marker, and only From is tested.
        /// </summary>
        public bool HasDateSelected => this.Calendar.From != DateTime.MinValue;

        /// <summary>
        /// Re-raises RoomsFilter so bindings read the collection again after its items change.
        /// </summary>
        private void RoomsFilter_Changed(object sender, EventArgs e)
        {
            this.OnPropertyChanged(nameof(RoomsFilter));
        }

        private void PersonsFilter_Changed(object sender, EventArgs e)
        {
            this.OnPropertyChanged(nameof(PersonsFilter));
        }

        private int _totalRooms;
        public int TotalRooms
        {
            get
            {
                return this._totalRooms;
            }

            // Each assignment also rebuilds the page title from the PropertyNbRoomsText format,
            // with the room count as its argument.
            set
            {
                this._totalRooms = value;
                this.OnPropertyChanged(nameof(TotalRooms));
                this.PageTitle = string.Format(AppResources.PropertyNbRoomsText, value);
            }
        }

        /// <summary>
        /// Reacts only to the two filter selections. Other names, including the Rooms and
        /// HasAvailableRoom notifications raised inside UpdateAvailability, are ignored, so a
        /// refresh does not start another one.
        /// </summary>
        private async void Handle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.SelectedRoom) ||
                e.PropertyName == nameof(this.SelectedPerson))
            {
                await this.UpdateAvailability();
            }
        }

        /// <summary>
        /// Only a "Dates" change is handled: the toggle, label and HasDateSelected are refreshed
        /// and the range is cached as a pair of tick counts. No query runs here; the refresh comes
        /// when the calendar modal is closed or validated.
        /// </summary>
        private void Calendar_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Dates")
            {
                this.OnPropertyChanged(nameof(this.AvailableTonightToggled));
                this.OnPropertyChanged(nameof(DatesSelectedText));
                this.OnPropertyChanged(nameof(this.HasDateSelected));
                this._cacheService.Save(StorageType.InMemory, "SearchDatesSelected", new Tuple<long, long>(this.Calendar.From.Ticks, this.Calendar.Until.Ticks));
            }
        }

        /// <summary>
        /// True only when the range runs from today to tomorrow, compared by date alone.
        /// </summary>
        public bool AvailableTonightToggled
        {
            get
            {
                return this.Calendar.From.Date == DateTime.Today && this.Calendar.Until.Date == DateTime.Today.AddDays(1).Date;
            }

            set
            {
                // Switching on replaces the calendar's dates with today and tomorrow at midnight
                // and raises ToggleAffectCalendarEvent, which leads to UpdateAvailability.
                if (value)
                {
                    this.Calendar.Dates.ReplaceRange(new List<DateTime> { DateTime.Now.Date, DateTime.Now.AddDays(1).Date });
                    this.Calendar.From = DateTime.Now.Date;
                    this.Calendar.Until = DateTime.Now.AddDays(1).Date;

                    ToggleAffectCalendarEvent?.Invoke(null, null);
                }
                else
                {
                    // Switching off clears the dates only if they still hold exactly the tonight
                    // range. A range the user picked in the calendar is left as it is.
                    if (this.Calendar.From == DateTime.Now.Date &&
                        this.Calendar.Until == DateTime.Now.AddDays(1).Date)
                    {
                        this.Calendar.From = DateTime.MinValue;
                        this.Calendar.Until = DateTime.MinValue;
                        this.Calendar.Dates.Clear();
                        ToggleAffectCalendarEvent?.Invoke(null, null);
                    }
                }

                this.OnPropertyChanged(nameof(DatesSelectedText));
                this.OnPropertyChanged(nameof(this.HasDateSelected));
                this.OnPropertyChanged(nameof(this.AvailableTonightToggled));
            }
        }

        /// <summary>
        /// Raised with a null sender and null arguments; the constructor subscribes
        /// Handle_ToggleAffectCalendarEvent to it.
        /// </summary>
        private event EventHandler ToggleAffectCalendarEvent;

        private ICommand _openCalendarCommand;
        public ICommand OpenCalendarCommand
        {
            get
            {
                return this._openCalendarCommand;
            }

            set
            {
                this._openCalendarCommand = value;
                this.OnPropertyChanged(nameof(OpenCalendarCommand));
            }
        }

        /// <summary>
        /// Builds empty collections and a calendar with no dates. It then restores a cached range
        /// if one exists and wires the calendar's close and validate commands. IsBusy stays true
        /// until the first UpdateAvailability call completes.
        /// </summary>
        public RoomsPageViewModel(
            INavigationService navigationService,
            ISearchService searchService,
            IConfigurationService configurationService,
            ICurrencyConverter currencyConverter,
            IUserService userService,
            ICacheService cacheService) : base(navigationService, configurationService, userService)
        {
            this._configurationService = configurationService;
            this._searchService = searchService;
            this._currencyConverter = currencyConverter;
            this._cacheService = cacheService;

            this.IsBusy = true;
            this.SelectedTabbedBarItem = TabbedBarItems.NoTabbedBar;

            this.Rooms = new ObservableRangeCollection<RoomViewModel>();
            this.RoomsFilter = new ObservableRangeCollection<FilterItemViewModel>();
            this.PersonsFilter = new ObservableRangeCollection<FilterItemViewModel>();

            this.Calendar = new CalendarViewModel(navigationService, configurationService, userService) { From = DateTime.MinValue, Until = DateTime.MinValue };
            var tickRange = this._cacheService.GetObjectFromCache<Tuple<long, long>>(StorageType.InMemory, "SearchDatesSelected");
            // The restore is skipped when nothing is cached or when the cached start equals
            // DateTime.MinValue ticks, which is the tick value a cleared range leaves in the
            // cache.
            if (tickRange != null && tickRange.Item1 != DateTime.MinValue.Ticks)
            {
                this.Calendar.From = new DateTime(tickRange.Item1);
                this.Calendar.Until = new DateTime(tickRange.Item2);
                this.Calendar.FillDates();
            }

            ToggleAffectCalendarEvent += Handle_ToggleAffectCalendarEvent;

            // Closing the modal also refreshes, so dates picked before closing still apply to the
            // list.
            this.Calendar.CloseModalNavigationCommand = new Command(async () =>
            {
                await navigationService.PopModal();
                await this.UpdateAvailability();
            });

            // Validation is possible only when a start is set, the end is not DateTime.MaxValue,
            // and start and end differ; picking the same day twice leaves the button disabled.
            this.Calendar.ValidateDateCommand = new Command(async () =>
            {
                await navigationService.PopModal();
                await this.UpdateAvailability();
            },
            () => this.Calendar.From != DateTime.MinValue && this.Calendar.Until != DateTime.MaxValue && this.Calendar.From != this.Calendar.Until);

            this.OpenCalendarCommand = new Command(async () =>
            {
                await this.OpenCalendarAction();
            });
        }

        /// <summary>
        /// Opens the calendar modal only on phones; on any other idiom this command does nothing.
        /// </summary>
        private async Task OpenCalendarAction()
        {
            if (Device.Idiom == TargetIdiom.Phone)
            {
                await this.NavigationService.PushModal(typeof(CalendarModal), this.Calendar);
            }
        }

        public async void Handle_ToggleAffectCalendarEvent(object sender, EventArgs e)
        {
            await this.UpdateAvailability();
        }

        /// <summary>
        /// Loads rooms from RoomsPageParams, wires each room's command, builds both filters,
        /// selects the defaults and runs the first refresh before it listens for filter changes.
        /// Without RoomsPageParams, Rooms stays the empty list from the constructor, and
        /// UpdateAvailability returns at once and clears IsBusy.
        /// </summary>
        public override async Task InitializeAsync(object navigationData = null)
        {
            this.IsBusy = true;

            await base.InitializeAsync(navigationData);

            if (navigationData is RoomsPageParams roomsPageData)
            {
                // Order is: available rooms first, then rooms with a price before those without
                // one, then by ascending price. For example, available 120, available 0,
                // unavailable 80 and available 90 become 90, 120, 0, then the unavailable 80.
                var roomTypes = roomsPageData.RoomsList.OrderByDescending(r => r.IsAvailable).ThenByDescending(r => r.Price > 0).ThenBy(r => r.Price);

                this.Rooms = new ObservableRangeCollection<RoomViewModel>(roomTypes);
                this.TotalRooms = roomsPageData.Hotel.TotalRooms;
            }

            // UpdateAvailability later fills a new collection with these same RoomViewModel
            // instances, so the commands set here are kept after re-sorting.
            this.Rooms.ForEach((r) =>
            {
                r.CheckAvailabilityCommand = new Command(async () =>
                {
                    await this.CheckAvailabilityAction(r);
                });
            });

            // Index 0 is a placeholder with Id -1, and entries 1 to 4 carry their count as Id. For
            // example, Id 1 gets the singular label in capitals and Id 3 the plural one.
            var rooms = Enumerable.Range(1, 4).Select(s => new FilterItemViewModel { Id = s, Label = $"{s} {(s > 1 ? this.RoomsText : this.RoomText)}".ToUpper(), Selected = true }).ToList();
            rooms.Insert(0, new FilterItemViewModel { Id = -1, Label = this.RoomsText });
            this.RoomsFilter = rooms;

            // Same layout for guests: placeholder -1, then 1 to 12.
            var persons = Enumerable.Range(1, 12).Select(s => new FilterItemViewModel { Id = s, Label = $"{s} {(s > 1 ? this.PersonsText : this.PersonText)}".ToUpper(), Selected = true }).ToList();
            persons.Insert(0, new FilterItemViewModel { Id = -1, Label = this.PersonsText });
            this.PersonsFilter = persons;

            // Because of the placeholder at index 0, these pick Id 1 (one room) and Id 2 (two
            // persons). They are set before Handle_PropertyChanged is attached, so they do not
            // start a query of their own.
            this.SelectedRoom = rooms[1];
            this.SelectedPerson = persons[2];

            this.Calendar.PropertyChanged += Calendar_PropertyChanged;

            await this.UpdateAvailability();

            // Attached only after the first refresh; from here on each filter selection refreshes
            // availability.
            this.PropertyChanged += Handle_PropertyChanged;
        }

        /// <summary>
        /// Queries only when both From and Until are set. The Ids of the selected filters are
        /// passed as they are, so the placeholder sends -1. A service call that returns null is
        /// skipped. Filtering applies if at least one call returned a list, even an empty one.
        /// </summary>
        private async Task UpdateAvailability()
        {
            if (this.Rooms.Count == 0)
            {
                this.IsBusy = false;
                return;
            }

            var availableRoomsIs = new List<SynxisRoomAvailabilityModel>();
            var filterRooms = false;
            if (this.Calendar.From != DateTime.MinValue && this.Calendar.Until != DateTime.MinValue)
            {
                this.IsBusy = true;

                // One request per distinct hotel id, awaited one after another.
                var synxisHotelIds = this.Rooms.Select(r => r.SynxisHotelId).Distinct().ToArray();

                for (var i = 0; i < synxisHotelIds.Length; i++)
                {
                    var rooms = await this._searchService.GetAvailabilityRoomIds(synxisHotelIds[i],
                                                                                 this.Calendar.From,
                                                                                 this.Calendar.Until,
                                                                                 this.SelectedRoom.Id,
                                                                                 this.SelectedPerson.Id,
                                                                                 this._configurationService.CurrentLanguageDefinition.ToApiValue);
                    if (rooms != null)
                    {
                        availableRoomsIs.AddRange(rooms);
                        filterRooms = true;
                    }
                }
            }

            if (filterRooms)
            {
                foreach (var room in this.Rooms)
                {
                    // An offer matches a room when its IdSynxis and Code joined by "-" equal the
                    // room's SynxisId; for example, IdSynxis "12" and Code "DBL" match SynxisId
                    // "12-DBL".
                    room.RoomsAvailabled = this.Map(availableRoomsIs?.FindAll(r => r.IdSynxis + "-" + r.Code == room.SynxisId), room.Currency);
                    if (room.RoomsAvailabled?.Count > 0)
                    {
                        // Each price row already holds its cheapest before-tax rate, so this gives
                        // the cheapest rate across all matching offers.
                        room.Price = room.RoomsAvailabled.Min(r => r.PriceBeforeTax);
                        room.IsAvailable = true;
                    }
                    else
                    {
                        // Without a matching offer the room falls back to its initial price and is
                        // marked unavailable.
                        room.Price = room.InitailPrice;
                        room.IsAvailable = false;
                        room.RoomsAvailabled = null;
                    }

                    // IsFiltred is true only outside SynxisOrderProcessMode;
                    // CheckAvailabilityAction then toggles details for available rooms instead of
                    // opening checkout.
                    room.IsFiltred = !this._configurationService.SynxisOrderProcessMode;

                    // A zero price shows an empty string instead of a converted amount.
                    room.FormattedPrice = room.Price > 0 ? this._currencyConverter.GetConvertedDisplayPrice(room.Price, room.Currency, this._configurationService.CurrentCurrency) : string.Empty;
                }

                // Re-sorts with the same order as InitializeAsync; assigning through the setter
                // raises Rooms and HasAvailableRoom.
                var orderedRooms = Rooms.OrderByDescending(r => r.IsAvailable).ThenByDescending(r => r.Price > 0).ThenBy(r => r.Price);
                this.Rooms = new ObservableRangeCollection<RoomViewModel>(orderedRooms);
                this.OnPropertyChanged(nameof(this.HasAvailableRoom));
            }
            else
            {
                // Without dates, or when every call returned null, each room is shown as available
                // at its initial price with no price rows.
                foreach (var room in this.Rooms)
                {
                    room.IsAvailable = true;
                    room.IsFiltred = false;
                    room.Price = room.InitailPrice;
                    room.FormattedPrice = room.Price > 0 ? this._currencyConverter.GetConvertedDisplayPrice(room.Price, room.Currency, this._configurationService.CurrentCurrency) : string.Empty;
                    room.RoomsAvailabled = null;
                }
                this.OnPropertyChanged(nameof(this.HasAvailableRoom));
            }

            // Rooms does not raise these two derived lists, so they are raised here for every path
            // that reaches this point.
            this.OnPropertyChanged(nameof(AvailableRooms));
            this.OnPropertyChanged(nameof(UnavailableRooms));
            this.IsBusy = false;
        }

        /// <summary>
        /// An available room that has been filtered only shows or hides its details. Any other room
        /// opens checkout in a web view, and SynxisOrderProcessMode picks between the two URL
        /// layouts.
        /// </summary>
        private async Task CheckAvailabilityAction(RoomViewModel roomViewModel)
        {
            if (roomViewModel.IsFiltred && roomViewModel.IsAvailable)
            {
                roomViewModel.IsDetailsVisible = !roomViewModel.IsDetailsVisible;
            }
            else
            {
                var lang = this._configurationService.CurrentLanguageDefinition.value;

                if (this._configurationService.SynxisOrderProcessMode)
                {
                    var dateUrlString = string.Empty;
                    var occupUrlString = string.Empty;
                    var roomUrlString = string.Empty;

                    // Dates are written as dd/MM/yyyy with the invariant culture; the adult and
                    // rooms parameters are left out while the placeholder -1 is selected.
                    if (this.HasDateSelected)
                    {
                        dateUrlString = $"&arrive={this.Calendar.From.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}&depart={this.Calendar.Until.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}";
                    }

                    if (this.SelectedPerson != null && this.SelectedPerson.Id != -1)
                    {
                        occupUrlString = $"&adult={this.SelectedPerson.Id}";
                    }

                    if (this.SelectedRoom != null && this.SelectedRoom.Id != -1)
                    {
                        roomUrlString = $"&rooms={this.SelectedRoom.Id}";
                    }

                    // Uses the part after the last '-' of SynxisId, so "12-DBL" gives "DBL"; an id
                    // without '-' is used whole, and a null id gives an empty code.
                    var roomCode = roomViewModel.SynxisId?.Split('-').Last() ?? string.Empty;
                    var urlString = this._configurationService.GetValue<string>("SynxisCheckoutBaseUrl", string.Empty) + "&locale=" + lang;
                    urlString += dateUrlString + occupUrlString + roomUrlString + "&Hotel=" + roomViewModel.SynxisHotelId + "&room=" + roomCode + "&shell=ResponsiveCorporate&template=ResponsiveCorporateApple";

                    // Android phones and tablets get their own codes; any other platform gets the
                    // iPhone or iPad code, chosen by idiom.
                    urlString += Device.RuntimePlatform == "Android" ? Device.Idiom == TargetIdiom.Phone ? "&RC=RC_ANDROID_SMART" : "&RC=RC_ANDROID_TAB"
                                                                     : Device.Idiom == TargetIdiom.Phone ? "&RC=RC_IPHONE" : "&RC=RC_IPAD";
                    var webViewParams = new WebViewPageParams
                    {
                        Url = urlString,
                        PageTitle = roomViewModel.CheckoutPageTitle,
                        SelectedTabbedBar = TabbedBarItems.NoTabbedBar,
                        UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat)
                    };

                    await this.PushTo<WebViewViewModel>(webViewParams, true);
                }
                else
                {
                    // The query starts with the current currency code, adds yyyy-MM-dd dates when
                    // a start is set, always adds autoReserve=true, and adds the URL-encoded
                    // RoomTypeCode when it is not blank.
                    var queryString = "?webviewCurrencyCode=" + this._configurationService.CurrentCurrency.Code;

                    if (this.HasDateSelected)
                    {
                        queryString += $"&startDate={this.Calendar.From.ToString("yyyy-MM-dd")}&endDate={this.Calendar.Until.ToString("yyyy-MM-dd")}";
                    }

                    queryString += $"&autoReserve=true";

                    if (!string.IsNullOrWhiteSpace(roomViewModel.RoomTypeCode))
                    {
                        queryString += $"&ratePlanCode={WebUtility.UrlEncode(roomViewModel.RoomTypeCode)}";
                    }
                    // Looks up the path for the current language first, then the en-US entry, then
                    // an empty string.
                    var uri = this._configurationService.GetValue<string>($"RCCheckoutBaseUrl-{lang}", null) ?? this._configurationService.GetValue<string>($"RCCheckoutBaseUrl-en-US", String.Empty);
                    var baseUrl = this._configurationService.GetBaseUrl(this._configurationService.CurrentLanguageDefinition.value);

                    // Leading slashes are trimmed from the path and the '-' in SynxisId becomes
                    // '/'. For example, "12-DBL" gives base/path/12/DBL/?webviewCurrencyCode=…
                    uri = baseUrl + "/" + uri.TrimStart('/') + "/" + roomViewModel.SynxisId.Replace('-', '/') + "/" + queryString;

                    var webViewParams = new WebViewPageParams
                    {
                        Url = uri,
                        PageTitle = roomViewModel.CheckoutPageTitle,
                        SelectedTabbedBar = TabbedBarItems.NoTabbedBar,
                        UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat)
                    };

                    await this.PushTo<WebViewViewModel>(webViewParams, true);
                }
            }
        }

        /// <summary>
        /// Runs from each price row's book command built in Map and uses the offer's own IdSynxis
        /// and Code. Neither web view gets a page title. In the second layout, baseUrl and the
        /// configured path are joined directly, so the path must start with its own slash to be
        /// separated from the base.
        /// </summary>
        private async Task CheckAvailabilityAction(SynxisRoomAvailabilityModel room)
        {
            var lang = this._configurationService.CurrentLanguageDefinition.value;

            if (this._configurationService.SynxisOrderProcessMode)
            {
                var dateUrlString = string.Empty;
                var occupUrlString = string.Empty;
                var roomUrlString = string.Empty;

                if (this.HasDateSelected)
                {
                    dateUrlString = $"&arrive={this.Calendar.From.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}&depart={this.Calendar.Until.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}";
                }

                if (this.SelectedPerson != null && this.SelectedPerson.Id != -1)
                {
                    occupUrlString = $"&adult={this.SelectedPerson.Id}";
                }

                if (this.SelectedRoom != null && this.SelectedRoom.Id != -1)
                {
                    roomUrlString = $"&rooms={this.SelectedRoom.Id}";
                }

                var roomCode = room.Code ?? string.Empty;
                var urlString = this._configurationService.GetValue<string>("SynxisCheckoutBaseUrl", string.Empty) + "&locale=" + lang;
                urlString += dateUrlString + occupUrlString + roomUrlString + "&Hotel=" + room.IdSynxis + "&room=" + roomCode + "&shell=ResponsiveCorporate&template=ResponsiveCorporateApple";

                urlString += Device.RuntimePlatform == "Android" ? Device.Idiom == TargetIdiom.Phone ? "&RC=RC_ANDROID_SMART" : "&RC=RC_ANDROID_TAB"
                                                                  : Device.Idiom == TargetIdiom.Phone ? "&RC=RC_IPHONE" : "&RC=RC_IPAD";
                var webViewParams = new WebViewPageParams
                {
                    Url = urlString,
                    SelectedTabbedBar = TabbedBarItems.NoTabbedBar,
                    UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat)
                };

                await this.PushTo<WebViewViewModel>(webViewParams, true);
            }
            else
            {
                var queryString = "?webviewCurrencyCode=" + this._configurationService.CurrentCurrency.Code;

                if (this.HasDateSelected)
                {
                    queryString += $"&startDate={this.Calendar.From.ToString("yyyy-MM-dd")}&endDate={this.Calendar.Until.ToString("yyyy-MM-dd")}";
                }

                queryString += $"&autoReserve=true";

                if (!string.IsNullOrWhiteSpace(room.RoomTypeCode))
                {
                    queryString += $"&ratePlanCode={WebUtility.UrlEncode(room.RoomTypeCode)}";
                }
                var uri = this._configurationService.GetValue<string>($"RCCheckoutBaseUrl-{lang}", null) ?? this._configurationService.GetValue<string>($"RCCheckoutBaseUrl-en-US", String.Empty);
                var baseUrl = this._configurationService.GetBaseUrl(this._configurationService.CurrentLanguageDefinition.value);

                uri = baseUrl + uri + "/" + room.IdSynxis + "/" + room.Code + "/" + queryString;

                var webViewParams = new WebViewPageParams
                {
                    Url = uri,
                    SelectedTabbedBar = TabbedBarItems.NoTabbedBar,
                    UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat)
                };

                await this.PushTo<WebViewViewModel>(webViewParams, true);
            }
        }

        /// <summary>
        /// Turns the offers for one room into price rows, or returns null for a null list. Minimums
        /// over nullable amounts skip nulls, and a missing or all-null rate list gives 0.
        /// Before-tax and after-tax minimums are taken separately, so with rates 100/110 and 90/105
        /// the row shows 90 before tax and 105 after tax. Taxes come from the first rate only.
        /// </summary>
        private List<RoomPriceViewModel> Map(List<SynxisRoomAvailabilityModel> rooms, CurrencyModel currency) =>
        rooms?.Select(r => new RoomPriceViewModel
        {
            Name = r.Name,
            Description = r.Description?.CleanHtmlList("&#8226;"),
            PriceBeforeTax = r.Rates?.Min(p => p.TotalAmount?.AmountBeforeTax) ?? 0,
            FormattedPriceBeforeTax = this._currencyConverter.GetConvertedDisplayPrice(r.Rates?.Min(p => p.TotalAmount?.AmountBeforeTax) ?? 0, currency, this._configurationService.CurrentCurrency),
            FormattedPriceAfterTax = this._currencyConverter.GetConvertedDisplayPrice(r.Rates?.Min(p => p.TotalAmount?.AmountAfterTax) ?? 0, currency, this._configurationService.CurrentCurrency),
            BookActionCommand = new Command(async () =>
            {
                // Each row books its own offer through the SynxisRoomAvailabilityModel overload.
                await this.CheckAvailabilityAction(r);
            }),
            PenaltyDescription = r.Cancels?.FirstOrDefault()?.PenaltyDescription?.Text ?? string.Empty,
            Taxes = r.Rates?.FirstOrDefault()?.TotalAmount?.Taxes?.Select(t => new RoomTaxViewModel
            {
                TaxName = t.Descriptions?.Text,
                FormatedTaxAmount = this._currencyConverter.GetConvertedDisplayPrice(t.Amount, currency, this._configurationService.CurrentCurrency)
            }).ToList(),
            FormatedTotalTaxAmount = this._currencyConverter.GetConvertedDisplayPrice(
                                                r.Rates?.Min(p =>
                                                {
                                                    // A rate adds a difference only when both amounts
                                                    // are present. Rates 100/110 and 90/105 give 10 and
                                                    // 15, so the total tax shown is 10.
                                                    if (p.TotalAmount?.AmountAfterTax is double afterTax &&
                                                        p.TotalAmount?.AmountBeforeTax is double beforeTax)
                                                    {
                                                        return afterTax - beforeTax;
                                                    }

                                                    return (double?)null;
                                                }) ?? 0, currency, this._configurationService.CurrentCurrency),
        }).ToList();

        #region MultiLingual

        /// <summary>
        /// After a language change, refreshes every resource-backed label and rebuilds the title
        /// from the current TotalRooms. The filter labels built in InitializeAsync keep the
        /// language they were built in.
        /// </summary>
        public override void ChangeMultilingualProperties()
        {
            base.ChangeMultilingualProperties();

            this.OnPropertyChanged(nameof(AvailableTonightText));
            this.OnPropertyChanged(nameof(DatesText));
            this.OnPropertyChanged(nameof(RoomsText));
            this.OnPropertyChanged(nameof(RoomText));
            this.OnPropertyChanged(nameof(PersonsText));
            this.OnPropertyChanged(nameof(PersonText));
            this.OnPropertyChanged(nameof(CloseText));
            this.OnPropertyChanged(nameof(ClearDatesText));
            this.OnPropertyChanged(nameof(NoRoomAvailableText));
            this.OnPropertyChanged(nameof(RoomsNotAvailableText));

            this.PageTitle = string.Format(AppResources.PropertyNbRoomsText, this.TotalRooms);
        }

        public string NoRoomAvailableText => ElsaNor.Resources.AppResources.NoRoomAvailable;
        public string AvailableTonightText => ElsaNor.Resources.AppResources.PropertyAvailableTonight;

        public string DatesText => ElsaNor.Resources.AppResources.SearchDateCta;

        public string RoomsText => ElsaNor.Resources.AppResources.SearchRoomsCta;

        public string RoomText => ElsaNor.Resources.AppResources.SearchRoomCta;

        public string PersonsText => ElsaNor.Resources.AppResources.SearchPersonsCta;

        public string PersonText => ElsaNor.Resources.AppResources.SearchPersonCta;

        public string CloseText => ElsaNor.Resources.AppResources.CalendarCloseText;

        public string ClearDatesText => ElsaNor.Resources.AppResources.CalendarClearText;

        public string RoomsNotAvailableText => ElsaNor.Resources.AppResources.RoomsNotAvailable;

        /// <summary>
        /// Shows the range as two day-month values joined by " - ", or the generic dates label
        /// while no start date is set.
        /// </summary>
        public string DatesSelectedText
        {
            get
            {
                if (this.Calendar.From != DateTime.MinValue)
                {
                    return string.Concat(this.Calendar?.From != null ? this.Calendar.From.ToString("dd-MM") : string.Empty, " - ", this.Calendar?.Until != null ? this.Calendar.Until.ToString("dd-MM") : string.Empty);
                }

                return this.DatesText;
            }
        }

        #endregion
    }
}
