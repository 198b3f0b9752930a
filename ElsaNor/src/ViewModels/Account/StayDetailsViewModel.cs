/*
 * Loads one booked stay and turns it into bindable display state for a stay details page, and
 * handles the page's actions on it. InitializeAsync runs the load: it fetches the currency list,
 * then the stay, and copies its establishment, dates, prices, rooms and add-ons into properties
 * and into the ContactInfo and DirectionInfo child view models. The private Map overloads turn
 * service models into view models and format prices through the currency list, so that list must
 * be loaded before any of them run. The commands built in the constructor read that loaded state
 * to open the gallery, menu, map, cancellation page, travel book and wallet pass.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using ElsaNor.Controls;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Converters;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Account;
using ElsaNor.Models.Configuration;
using ElsaNor.Models.Establishment;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.Validators;
using ElsaNor.ViewModels.Bookings;
using ElsaNor.ViewModels.Events;
using ElsaNor.ViewModels.Map;
using ElsaNor.ViewParameters;
using ElsaNor.Views.Account;
using ElsaNor.Views.Bookings;
using ElsaNor.Views.Cart.Reservation;
using ElsaNor.Views.Modals;
using Xamarin.Forms;

namespace ElsaNor.ViewModels.Account
{
    /// <summary>
    /// Navigation, configuration and user services, IsBusy, Dialog and SetProperty are not declared
    /// here; they come from PageViewModel and are used throughout.
    /// </summary>
    public class StayDetailsViewModel : PageViewModel
    {
        private readonly ISearchService _searchService;
        private readonly ICurrencyConverter _currencyConverter;
        private readonly IWalletService _walletService;
        /// <summary>
        /// Filled once at the start of each InitializeAsync and read by every price formatting
        /// step; it stays null until then, and each lookup then skips the search and passes a null
        /// currency to the converter.
        /// </summary>
        private IEnumerable<CurrencyModel> _currencies { get; set; }

        /// <summary>
        /// Holds the parameters of the last successful navigation; it is set only when the
        /// navigation data is a StayDetailsPageParams.
        /// </summary>
        private StayDetailsPageParams _navigationData;

        private long _stayId;

        public long StayId
        {
            get => _stayId;
            set => SetProperty(ref _stayId, value);
        }

        /// <summary>
        /// Set from the stay's CRM id only when the stay has an establishment; TravelBookAction
        /// sends it to the travel book page.
        /// </summary>
        public long StayCRMId { get; private set; }
        private long? _hotelId;

        /// <summary>
        /// Null when the establishment has no Hotel object, because the value comes through a
        /// null-conditional access.
        /// </summary>
        public long? HotelId
        {
            get => _hotelId;
            set => SetProperty(ref _hotelId, value);
        }

        private string _currentImage;

        public string CurrentImage
        {
            get => _currentImage;
            set => SetProperty(ref _currentImage, value);
        }

        private int _currentImageIndex;

        public int CurrentImageIndex
        {
            get => _currentImageIndex;
            // The name passed to SetProperty is PhotoCount, so moving the index refreshes the
            // "n/total" counter text.
            set => SetProperty(ref _currentImageIndex, value, nameof(PhotoCount));
        }

        private List<string> _images;

        public List<string> Images
        {
            get => _images;
            // After a new list is stored, PhotoCount is raised as well, because the counter's
            // total comes from Images.Count.
            set => SetProperty(ref _images, value, nameof(Images), null, () =>
            {
                OnPropertyChanged(nameof(PhotoCount));
            });
        }

        /// <summary>
        /// Shows the one-based position over the total. With index 2 and five images it reads
        /// "3/5". Before any images are loaded the list is empty and it reads "1/0".
        /// </summary>
        public string PhotoCount => $"{CurrentImageIndex + 1}/{Images.Count}";

        private EstablishmentContactInfoViewModel _contactInfo;

        public EstablishmentContactInfoViewModel ContactInfo
        {
            get => _contactInfo;
            set => SetProperty(ref _contactInfo, value);
        }

        private EstablishmentDirectionInfoViewModel _directionInfo;

        public EstablishmentDirectionInfoViewModel DirectionInfo
        {
            get => _directionInfo;
            set => SetProperty(ref _directionInfo, value);
        }

        private string _subtitle;

        public string Subtitle
        {
            get => _subtitle;
            set => SetProperty(ref _subtitle, value);
        }

        private string _address3;

        public string Address3
        {
            get => _address3;
            set => SetProperty(ref _address3, value);
        }

        private string _city;

        public string City
        {
            get => _city;
            set => SetProperty(ref _city, value);
        }

        private Xamarin.Forms.Maps.Position _position;

        public Xamarin.Forms.Maps.Position Position
        {
            get => _position;
            set => SetProperty(ref _position, value);
        }

        private ObservableList<CustomPin> _pointsOfInterests;


        public ObservableList<CustomPin> PointOfInterests
        {
            get => _pointsOfInterests;
            set => SetProperty(ref _pointsOfInterests, value);
        }

        private List<EstablishmentServiceViewModel> _establishmentServices;

        public List<EstablishmentServiceViewModel> EstablishmentServices
        {
            get => _establishmentServices;
            set => SetProperty(ref _establishmentServices, value);
        }

        private RestaurantLightViewModel _mainRestaurant;

        public RestaurantLightViewModel MainRestaurant
        {
            get => _mainRestaurant;
            set => SetProperty(ref _mainRestaurant, value);
        }

        private string _menuUrl;

        public string MenuUrl
        {
            get => _menuUrl;
            set => SetProperty(ref _menuUrl, value);
        }

        private DateTime _startDate;
        public DateTime StartDate
        {
            get => _startDate;
            set => SetProperty(ref _startDate, value);
        }
        private DateTime _endDate;
        public DateTime EndDate
        {
            get => _endDate;
            set => SetProperty(ref _endDate, value);
        }
        private int _nbNights;
        public int NbNights
        {
            get => _nbNights;
            // NbNights and NbRooms both raise StayNightsAndRoomsText, because that sentence is
            // built from both counts.
            set => SetProperty(ref _nbNights, value, nameof(NbNights), null, () => OnPropertyChanged(nameof(StayNightsAndRoomsText)));
        }
        private int _nbRooms;
        public int NbRooms
        {
            get => _nbRooms;
            set => SetProperty(ref _nbRooms, value, nameof(NbRooms), null, () => OnPropertyChanged(nameof(StayNightsAndRoomsText)));
        }

        private List<StayRoomViewModel> _rooms;

        public List<StayRoomViewModel> Rooms
        {
            get => _rooms;
            set => SetProperty(ref _rooms, value);
        }

        private bool connectedState;
        /// <summary>
        /// InitializeAsync resets this to true on each load. The callback handed to GetStay can
        /// then set it to false.
        /// </summary>
        public bool ConnectedState
        {
            get
            {
                return connectedState;
            }
            set
            {
                SetProperty(ref connectedState, value);
                return;
            }
        }

        private List<AddonServiceViewModel> _addons;

        public List<AddonServiceViewModel> Addons
        {
            get => _addons;
            set => SetProperty(ref _addons, value);
        }

        private string _bookingNumber;

        public string BookingNumber
        {
            get => _bookingNumber;
            // Setting the booking number also raises IsAddWalletVisible. It is set during loading
            // after StayId, so the view re-reads wallet visibility once the stay id is known.
            set => SetProperty(ref _bookingNumber, value, nameof(BookingNumber), null, () => OnPropertyChanged(nameof(IsAddWalletVisible)));
        }

        private string _formattedTotalPrice;

        public string FormattedTotalPrice
        {
            get => _formattedTotalPrice;
            set => SetProperty(ref _formattedTotalPrice, value);
        }

        private string _formattedTotalTaxes;

        public string FormattedTotalTaxes
        {
            get => _formattedTotalTaxes;
            set => SetProperty(ref _formattedTotalTaxes, value);
        }

        private bool _isCancellable;
        /// <summary>
        /// Controls both CancelStayAction and EditStayAction. When it is true, both open the same
        /// external cancellation page; otherwise each shows its own informational dialog.
        /// </summary>
        public bool IsCancellable
        {
            get => _isCancellable;
            set => SetProperty(ref _isCancellable, value);
        }

        private string _travelBookUrl;
        public string TravelBookUrl { get => _travelBookUrl; set => SetProperty(ref _travelBookUrl, value); }

        private IWebsiteAuthentificationService _websiteAuthentificationService;

        /// <summary>
        /// True only when the wallet service reports the device can hold passes and no pass is
        /// already stored under the stay id as a string. It is recomputed on each read and notified
        /// after BookingNumber changes and after AddToAppleWalletAction.
        /// </summary>
        public bool IsAddWalletVisible => _walletService.IsAvailbleOnDevice() && !_walletService.IsPassAlreadyAdded(StayId.ToString());

        public ICommand OpenGalleryCommand { get; }
        public ICommand ChangeCoverCommand { get; }
        public ICommand SeeMenuCommand { get; }
        public ICommand CallEstablishmentCommand { get; }
        public ICommand OpenMapCommand { get; }
        public ICommand CancelStayCommand { get; }
        public ICommand EditStayCommand { get; }
        public ICommand ContactCommand { get; }
        public ICommand DirectionInfoCommand { get; }
        public ICommand TravelBookCommand { get; }
        public ICommand AddToAppleWalletCommand { get; }

        public StayDetailsViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService, ISearchService searchService, ICurrencyConverter currencyConverter, IWebsiteAuthentificationService websiteAuthentificationService) : base(navigationService, configurationService, userService)
        {
            _searchService = searchService;
            _currencyConverter = currencyConverter;
            // Unlike the other services, the wallet service is resolved through Xamarin.Forms
            // DependencyService rather than injected, so a platform implementation must be
            // registered before this view model is built.
            _walletService = DependencyService.Get<IWalletService>();
            _websiteAuthentificationService = websiteAuthentificationService;
            PageTitle = AppResources.StayDetailsPageTitle;

            // Both child view models exist from construction, so InitializeAsync can set their
            // properties directly. ContactCommand and DirectionInfoCommand pass these same
            // instances as the modal pages' data.
            ContactInfo = new EstablishmentContactInfoViewModel(navigationService, configurationService, userService);
            DirectionInfo = new EstablishmentDirectionInfoViewModel(navigationService, configurationService, userService);
            // Images starts as an empty list rather than null, so PhotoCount and ChangeCoverAction
            // can read Count before any stay is loaded.
            Images = new List<string>();
            PointOfInterests = new ObservableList<CustomPin>();
            EstablishmentServices = new List<EstablishmentServiceViewModel>();

            OpenGalleryCommand = new Command(async () => await OpenGalleryAction());
            // The command parameter is the swipe direction as text; ChangeCoverAction compares it
            // to "left" without regard to case.
            ChangeCoverCommand = new Command<string>((swipeDirection) => ChangeCoverAction(swipeDirection));

            SeeMenuCommand = new Command(async () => await SeeMenuAction());
            CancelStayCommand = new Command(async () => await CancelStayAction());
            EditStayCommand = new Command(async () => await EditStayAction());

            OpenMapCommand = new Command(async () => await OpenMapAction());

            TravelBookCommand = new Command(async () => await TravelBookAction());

            CallEstablishmentCommand = new Command(() =>
            {
                // Builds a tel: URI from the contact phone, so the platform dialer opens. The
                // phone is whatever the establishment record supplied.
                Device.OpenUri(new Uri($"tel:{ContactInfo.Phone}"));
            });

            ContactCommand = new Command(async () => await NavigationService.PushModal(typeof(EstablishmentContactInfoView), ContactInfo));
            DirectionInfoCommand = new Command(async () => await NavigationService.PushModal(typeof(EstablishmentDirectionInfoView), DirectionInfo));

            AddToAppleWalletCommand = new Command(async () => await AddToAppleWalletAction());
        }

        /// <summary>
        /// Loads the stay named by the navigation parameters. If the parameter is missing or of
        /// another type, nothing is loaded and only the busy flag is toggled. If the stay service
        /// returns null, an error dialog is shown instead. If the stay exists but has no
        /// establishment, establishment fields are skipped while dates, prices, rooms and add-ons
        /// are still filled.
        /// </summary>
        public override async Task InitializeAsync(object navigationData = null)
        {
            IsBusy = true;
            ConnectedState = true;

            // Loaded before the stay because every price formatted below, including inside the
            // room and add-on Map calls, looks up its currency in this list.
            _currencies = await _configurationService.GetCurrencies(_configurationService.CurrentLanguageDefinition.ToApiValue);
            if (navigationData != null)
            {
                // The as cast yields null for any other parameter type, which skips the whole
                // load.
                var d = navigationData as StayDetailsPageParams;
                if (d != null)
                {
                    _navigationData = d;
                    StayId = d.Id;
                    // The stay is requested in the current language's API form. The lambda passed
                    // here is the only place in this class that sets ConnectedState to false.
                    var s = await _userService.GetStay(_configurationService.CurrentLanguageDefinition.ToApiValue, StayId, () => ConnectedState = false);
                    if (s != null)
                    {
                        var e = s.Etablissement;

                        // All establishment-derived state, including contact, direction, images,
                        // map position, restaurant and services, is filled only inside this block.
                        if (e != null)
                        {
                            StayCRMId = s.CrmId;
                            HotelId = e.Hotel?.Id;
                            Subtitle = e.Subtitle;
                            ContactInfo.Name = e.Name;
                            ContactInfo.ShortName = e.ShortName;
                            // Convert.ToString turns the entrance year into text for display; the
                            // child view model stores it as a string.
                            ContactInfo.EntranceYear = Convert.ToString(e.EntranceYear);
                            ContactInfo.DirectorName = e.DirectorName;
                            ContactInfo.OwnerName = e.OwnerName;
                            ContactInfo.Phone = e.Phone;
                            ContactInfo.Fax = e.Fax;
                            ContactInfo.WebSite = e.Website;
                            // The text is decoded before tags are stripped, so encoded markup such
                            // as &lt;p&gt; first becomes a real tag and is then removed.
                            ContactInfo.Closing = HtmlSuppressor.StripTagsRegexCompiled(HttpUtility.HtmlDecode(e.ClosingDescription), string.Empty);
                            ContactInfo.AnnualClosing = HtmlSuppressor.StripTagsRegexCompiled(HttpUtility.HtmlDecode(e.AnnualClosingDescription), string.Empty);

                            DirectionInfo.Name = e.Name;
                            // The direction texts are only HTML-decoded, not tag-stripped as the
                            // closing texts above are, so any markup they hold is passed on to
                            // DirectionInfo.
                            DirectionInfo.Airport = HttpUtility.HtmlDecode(e.AirportDistanceDescription);
                            DirectionInfo.TrainStation = HttpUtility.HtmlDecode(e.TrainStationDistanceDescription);
                            DirectionInfo.Access = HttpUtility.HtmlDecode(e.Access);
                            DirectionInfo.GpsDescription = HttpUtility.HtmlDecode(e.GpsDescription);
                            DirectionInfo.HasHelico = e.HasHelico;

                            // Gallery images prefer the establishment's image list converted to
                            // HTTPS URLs. Only when that yields nothing is the first cover image
                            // used as a single entry.
                            List<string> images = new List<string>();
                            if (e.Images != null)
                                images.AddRange(e.Images?.Select(img => img.ToHttpsUrl()));
                            if (!images.Any() && e.ImageCover != null)
                                images.Add(e.ImageCover?.FirstOrDefault().ToHttpsUrl());

                            // Distinct removes repeated URLs so the counter and swiping do not
                            // show the same picture twice. The cover is reset to the first image
                            // and index 0; on an empty list CurrentImage becomes null.
                            Images = images.Distinct().ToList();
                            CurrentImage = Images.FirstOrDefault();
                            CurrentImageIndex = 0;

                            // Coordinates are parsed with the invariant culture, so a value like
                            // "48.5" keeps its dot as the decimal separator whatever the device's
                            // locale is.
                            var latitude = Convert.ToDouble(e.Latitude, CultureInfo.InvariantCulture);
                            var longitude = Convert.ToDouble(e.Longitude, CultureInfo.InvariantCulture);

                            Position = new Xamarin.Forms.Maps.Position(latitude, longitude);
                            ContactInfo.Address1 = e.Address1;

                            // The state is included only when it has a non-empty label. Zipcode
                            // "12345", state "North", city "Springfield" gives "12345, North,
                            // Springfield"; without a state label it gives "12345, Springfield".
                            ContactInfo.Address2 = e.State != null && !string.IsNullOrEmpty(e.State.Label) ? $"{e.Zipcode}, {e.State?.Label}, {e.City?.Label}" : $"{e.Zipcode}, {e.City?.Label}";

                            // Address3 and City are separate from ContactInfo's address lines and
                            // are set directly on this view model for the page to bind.
                            Address3 = e.GetCityFirstLocalisation(", ");
                            City = e.City?.Label;
                            if (e.MainRestaurant != null)
                            {
                                MainRestaurant = Map(e.MainRestaurant, e);
                                if (e.MainRestaurant.Menus != null)
                                {
                                    // Takes the first menu's URL, or an empty string when the menu
                                    // list is empty. When Menus is null, MenuUrl keeps its
                                    // previous value.
                                    MenuUrl = e.MainRestaurant.Menus.Any() ? e.MainRestaurant.Menus.First().MenumodoUrl : string.Empty;
                                }
                            }

                            // Map returns null for a null service array, so the fallback keeps
                            // EstablishmentServices a non-null list for the loop below and for
                            // binding.
                            EstablishmentServices = Map(e.Services) ?? new List<EstablishmentServiceViewModel>();

                            List<string> paymentImages = new List<string>();
                            // Payment card logos are derived from the grouped services. Only
                            // groups whose icon is "ico-payment" are scanned, and only items whose
                            // id contains "rcCarte" are considered.
                            foreach (var service in EstablishmentServices)
                            {
                                if (service.Icon == "ico-payment")
                                {
                                    foreach (var serviceItem in service.ServicesItems)
                                    {
                                        if (serviceItem.Id != null)
                                        {
                                            if (serviceItem.Id.Contains("rcCarte"))
                                            {
                                                // The prefix is removed and the rest lowercased
                                                // before matching. For example, "rcCarteVisa"
                                                // becomes "visa" and adds the visa logo resource.
                                                // Any brand not listed adds nothing, and each
                                                // matching item adds one entry, so repeated items
                                                // give repeated logos.
                                                switch (serviceItem.Id.Replace("rcCarte", string.Empty).ToLower())
                                                {
                                                    case "amex":
                                                        paymentImages.Add("resource://ElsaNor.Resources.payment.american.png");
                                                        break;
                                                    case "diners":
                                                        paymentImages.Add("resource://ElsaNor.Resources.payment.dinners.png");
                                                        break;
                                                    case "jcb":
                                                        paymentImages.Add("resource://ElsaNor.Resources.payment.jcb.png");
                                                        break;
                                                    case "mastercard":
                                                        paymentImages.Add("resource://ElsaNor.Resources.payment.mastercard.png");
                                                        break;
                                                    case "visa":
                                                        paymentImages.Add("resource://ElsaNor.Resources.payment.visa.png");
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            ContactInfo.PaymentImages = paymentImages;
                        }

                        // These booking fields are copied whether or not the stay has an
                        // establishment.
                        StartDate = s.StartDate;
                        EndDate = s.EndDate;
                        NbNights = s.NbNights;
                        NbRooms = s.NbRooms;
                        BookingNumber = s.BookingNumber;
                        IsCancellable = s.IsCancellable;

                        TravelBookUrl = s.TravelBookUrl;

                        // Total price and taxes are formatted only for a positive price. At zero
                        // or below, FormattedTotalPrice and FormattedTotalTaxes keep their
                        // previous values.
                        if (s.Price > 0)
                        {
                            CurrencyModel c = null;
                            if (_currencies != null)
                            {
                                // Currency codes are matched without regard to case, so "eur"
                                // finds "EUR". When no match is found, c stays null and the
                                // converter receives a null source currency.
                                var currency = _currencies.FirstOrDefault(currencyModel => currencyModel.Code.Equals(s.Currency, StringComparison.InvariantCultureIgnoreCase));
                                if (currency != null)
                                    c = currency;
                            }
                            FormattedTotalPrice = _currencyConverter.GetConvertedDisplayPrice(s.Price, c, _configurationService.CurrentCurrency);

                            // Taxes are formatted only when the stay has at least one room. The
                            // currency is taken from the first room's tax currency code and
                            // applied to the sum over all rooms.
                            if (s.Rooms?.Any() ?? false)
                            {
                                CurrencyModel f = null;
                                if (_currencies != null)
                                {
                                    var currency = _currencies.FirstOrDefault(currencyModel => currencyModel.Code.Equals(s.Rooms.First().TotalTaxesCurrencyCode, StringComparison.InvariantCultureIgnoreCase));
                                    if (currency != null)
                                        f = currency;
                                }
                                // For rooms with TotalTaxes 12.5 and 7.5, the sum is 20, converted
                                // from the first room's tax currency to the current display
                                // currency.
                                FormattedTotalTaxes = _currencyConverter.GetConvertedDisplayPrice(s.Rooms.Sum(R => R.TotalTaxes), f, _configurationService.CurrentCurrency);
                            }
                        }

                        // Each room is mapped with its own currency lookups. A null room list
                        // yields an empty list so the view always has something to bind.
                        Rooms = s.Rooms?.Select(item => Map(item)).ToList() ?? new List<StayRoomViewModel>();
                        // Add-ons carry no currency of their own, so the first room's total amount
                        // currency is used. With no rooms the code is null, no currency matches,
                        // and a null currency is passed on.
                        Addons = s.Addons?.Select(item => Map(item, s.Rooms?.FirstOrDefault()?.TotalAmountCurrencyCode)).ToList() ?? new List<AddonServiceViewModel>();
                    }
                    else
                    {
                        // Shown when the stay service returns null. The title uses the error
                        // color, unlike the primary-colored informational dialogs used by the
                        // cancel and edit actions.
                        Dialog = new DialogViewModel()
                        {
                            Title = AppResources.BaseDataErrorTitle,
                            Message = AppResources.BaseDataHostelErrorDescription,
                            CtaOneStyle = Application.Current.Resources["ButtonSmallAlt"] as Style,
                            TitleColor = (Color)Application.Current.Resources["ColorError"],
                            TitleFontSize = (double)Application.Current.Resources["FontSizeSmall"],
                            MessageColor = (Color)Application.Current.Resources["ColorSecondary"],
                            MessageFontSize = (double)Application.Current.Resources["FontSizeSmaller"],
                        };
                    }
                }
            }

            // Reached on all three paths (no parameter, missing stay, loaded stay). It is not
            // reached if an awaited call throws.
            IsBusy = false;
        }

        private async Task OpenGalleryAction()
        {
            // The gallery receives the same Images list and starts at the cover's current index,
            // so it opens on the picture already shown.
            var viewModel = new GalleryViewModel(NavigationService, _configurationService, _userService, Images)
            {
                CurrentImageIndex = CurrentImageIndex
            };
            await NavigationService.PushModal(typeof(Gallery), viewModel);
        }

        private void ChangeCoverAction(string swipeDirection)
        {
            // A left swipe moves forward (+1) and any other value moves back (-1).
            int increment = "left".Equals(swipeDirection, StringComparison.OrdinalIgnoreCase) ? 1 : -1;

            // Returning early on an empty list keeps the wrap logic below from producing an index
            // into an empty collection.
            if (Images.Count == 0)
                return;
            var nextIndex = CurrentImageIndex + increment;
            //On garde la galerie en boucle
            if (nextIndex < 0)
                nextIndex = Images.Count - 1;
            else if (nextIndex >= Images.Count)
                nextIndex = 0;

            // CurrentImage is set before CurrentImageIndex. With three images, a right swipe from
            // index 0 gives -1, which wraps to 2, and the third image is shown.
            CurrentImage = Images.ElementAt(nextIndex);
            CurrentImageIndex = nextIndex;
        }

        private async Task SeeMenuAction()
        {
            // Opens the menu URL in a modal web view that may navigate further. MenuUrl may be
            // empty when the restaurant has no menus.
            var viewModel = new WebViewViewModel(NavigationService, _configurationService, _userService, _websiteAuthentificationService) { Url = MenuUrl, CanNavigate = true };
            await NavigationService.PushModal(typeof(ModalWebView), viewModel);
        }

        private async Task GoToCancelStayPage()
        {
            // The page locale comes from the current language's API value with underscores turned
            // into hyphens, for example "fr_FR" becomes "fr-FR". The page opens without the tab
            // bar, and the app's user agent is combined with the web view's by Concat mode.
            var viewModel = new WebViewPageParams()
            {
                Url = "https://be.synxis.com/signin?&chain=8565&configcode=shared&level=chain&themecode=shared&locale=" + _configurationService.CurrentLanguageDefinition.ToApiValue.Replace("_", "-"),
                SelectedTabbedBar = TabbedBarItems.NoTabbedBar,
                UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat)
            };
            // Unlike the other pages opened from here, this one is pushed as a normal navigation
            // rather than a modal.
            await NavigationService.NavigateToAsync<WebViewViewModel>(viewModel);
        }

        private async Task CancelStayAction()
        {
            // A cancellable stay goes straight to the external cancellation page; otherwise a
            // dialog explains that cancellation is not possible here.
            if (IsCancellable)
            {
                await GoToCancelStayPage();
                return;
            }
            Dialog = new DialogViewModel()
            {
                Title = AppResources.CancelStayMessageTitle,
                Message = AppResources.CancelStayMessage,
                CtaOneStyle = Application.Current.Resources["ButtonSmallAlt"] as Style,
                TitleColor = (Color)Application.Current.Resources["ColorPrimary"],
                TitleFontSize = (double)Application.Current.Resources["FontSizeSmall"],
                MessageColor = (Color)Application.Current.Resources["ColorSecondary"],
                MessageFontSize = (double)Application.Current.Resources["FontSizeSmaller"],
            };
        }

        private async Task EditStayAction()
        {
            // Edit uses the same IsCancellable test and the same external page as cancel, and
            // differs only in the dialog text shown when the stay is not cancellable.
            if (IsCancellable)
            {
                await GoToCancelStayPage();
                return;
            }
            Dialog = new DialogViewModel()
            {
                Title = AppResources.EditStayMessageTitle,
                Message = AppResources.EditStayMessage,
                CtaOneStyle = Application.Current.Resources["ButtonSmallAlt"] as Style,
                TitleColor = (Color)Application.Current.Resources["ColorPrimary"],
                TitleFontSize = (double)Application.Current.Resources["FontSizeSmall"],
                MessageColor = (Color)Application.Current.Resources["ColorSecondary"],
                MessageFontSize = (double)Application.Current.Resources["FontSizeSmaller"],
            };
        }

        private async Task OpenMapAction()
        {
            var viewModel = new MapViewModel(NavigationService, _configurationService, _userService);
            // Sets the map's minimum zoom radius before pins are added.
            viewModel.MinZoomRadius = 10d;

            var hotelPosition = new Xamarin.Forms.Maps.Position(Position.Latitude, Position.Longitude);

            // The hotel pin falls back to a single space when the name is blank, so the label is
            // never empty. It uses the first gallery image if any, and is excluded from clustering
            // so it always stays visible.
            var hotelPin = new CustomPin()
            {
                PinType = CustomPinType.Hotel,
                Position = hotelPosition,
                Label = !string.IsNullOrWhiteSpace(ContactInfo.Name) ? ContactInfo.Name : " ",
                DetailImg = (Images?.Count > 0) ? Images.First() : string.Empty,
                Address = ContactInfo.Address1 + "," + ContactInfo.Address2,
                AllowCluster = false
            };

            // Tapping the hotel pin opens a directions request on maps.apple.com to the pin's
            // label and address, with the pin's coordinates added as a location hint.
            hotelPin.Clicked += (CustomPin clickedPin) =>
            {
                string Latitude = clickedPin.Position.Latitude.ToString(CultureInfo.InvariantCulture);
                string Longitude = clickedPin.Position.Longitude.ToString(CultureInfo.InvariantCulture);
                // Ampersands are removed because they would end the daddr query value early.
                // Spaces become plus signs, the form-encoding of a space in a query.
                string Address = (clickedPin.Label + "," + clickedPin.Address).Replace("&", string.Empty).Replace(" ", "+");
                Device.OpenUri(new Uri("http://maps.apple.com/?daddr=" + Address + "&sll=" + Latitude + "," + Longitude));
            };
            viewModel.Pins.Add(hotelPin);

            // Points of interest are searched within a square around the hotel sized from a
            // 10-mile radius span.
            Xamarin.Forms.Maps.MapSpan region = Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(hotelPosition, Xamarin.Forms.Maps.Distance.FromMiles(10));

            // Bounds are the center plus or minus half of each span. A center latitude of 48.0
            // with 0.3 latitude degrees gives north 48.15 and south 47.85; longitude is handled
            // the same way.
            double north = region.Center.Latitude + region.LatitudeDegrees / 2;
            double south = region.Center.Latitude - region.LatitudeDegrees / 2;
            double east = region.Center.Longitude + region.LongitudeDegrees / 2;
            double west = region.Center.Longitude - region.LongitudeDegrees / 2;

            // The search takes bounds in south, north, west, east order. A null result leaves only
            // the hotel pin on the map.
            var pointsOfInterest = await _searchService.GetPointsOfInterest(_configurationService.CurrentLanguageDefinition.ToApiValue, south, north, west, east);
            if (pointsOfInterest != null)
            {
                // Type "3" maps to airport, "2" to train station, and every other value to
                // helicopter. Titles fall back to a single space like the hotel label, and all of
                // these pins show a callout. They are added in one range call after the hotel pin.
                viewModel.Pins.AddRange(pointsOfInterest.Select(i => 
                new CustomPin()
                {
                    Position = new Xamarin.Forms.Maps.Position(
                    Convert.ToDouble(i.Latitude, CultureInfo.InvariantCulture),
                    Convert.ToDouble(i.Longitude, CultureInfo.InvariantCulture)),
                    DetailImg = i.Medias?.FirstOrDefault()?.ToHttpsUrl(),
                    Label = !string.IsNullOrWhiteSpace(i.Title) ? i.Title : " ",
                    PinType = (i.Type == "3" ? CustomPinType.Airport : (i.Type == "2" ? CustomPinType.TrainStation : CustomPinType.Helicopter)),
                    ShowCallOut = true,
                }), NotifyCollectionChangedAction.Add);
            }

            // The map is shown only after the points-of-interest search finishes, so a slow search
            // delays the modal.
            await NavigationService.PushModal(typeof(ModalMap), viewModel);
        }

        private async Task TravelBookAction()
        {
            // Uses StayCRMId, which is still 0 if the stay had no establishment.
            await NavigationService.NavigateToAsync<TravelBookViewModel>(new TravelBookPageParams(StayCRMId));
        }

        private async Task AddToAppleWalletAction()
        {
            // The availability check is repeated here, so the command does nothing on devices
            // without a wallet, even if it is invoked.
            if (_walletService.IsAvailbleOnDevice())
            {
                IsBusy = true;
                await _walletService.AddPass(StayId.ToString(), this);
                IsBusy = false;
                // Raised after the pass is added, so IsAddWalletVisible is re-read and can hide
                // the button once IsPassAlreadyAdded reports the stay.
                OnPropertyChanged(nameof(IsAddWalletVisible));
            }
        }

        /// <summary>
        /// Builds the light restaurant view model. Chef picture and name stay empty strings when
        /// there is no chef. The chef picture becomes null when the chef has no rectangle media.
        /// </summary>
        private RestaurantLightViewModel Map(RestaurantModel restaurantModel, EtablissementModel etablissementModel)
        {
            string chefPicture = string.Empty;
            string chefName = string.Empty;
            
            if (restaurantModel.Chef != null)
            {
                chefPicture = restaurantModel.Chef.RectangleMedias?.FirstOrDefault()?.ToHttpsUrl();
                chefName = restaurantModel.Chef.Name; 
            }
            // Picture priority is the first restaurant picture, then the establishment's first
            // cover image, then an empty string.
            string main_picture = (restaurantModel.Pictures?.Length > 0)
                ? restaurantModel.Pictures.First().ToHttpsUrl()
                : etablissementModel.ImageCover?.FirstOrDefault()?.ToHttpsUrl() ?? string.Empty;

            // Null reservation URL and reservation system become empty strings before being passed
            // on.
            return new RestaurantLightViewModel(NavigationService, _configurationService, _userService, this, _websiteAuthentificationService, restaurantModel.Id, restaurantModel.RestaurantName, restaurantModel.ReservationUrl ?? string.Empty, restaurantModel.ReservationSystem ?? string.Empty, main_picture, chefPicture, chefName, string.Empty);
        }

        /// <summary>
        /// Returns null for a null array; the caller then substitutes an empty list.
        /// </summary>
        private List<EstablishmentServiceViewModel> Map(ServiceElementModel[] establishmentServices)
        {
            if (establishmentServices == null)
                return null;

            // Entries without a service or category are dropped, and the rest are grouped by
            // category title, so services sharing a title form one section.
            return establishmentServices
                .Where(s => s.Service?.CategoryServices != null)
                .GroupBy(s => s.Service.CategoryServices.Title)
                .Select(s =>
                {
                    // The group's first entry supplies the section title and icon. Each item's
                    // detail text is its CodeDetail, or, when that is blank, the resource string
                    // whose key is the service description.
                    var first = s.First();
                    return new EstablishmentServiceViewModel
                    {
                        Title = first.Service.CategoryServices.Title,
                        Icon = first.Service.CategoryServices.Picto,
                        ServicesItems = s.Select(item => new EstablishmentServiceItemViewModel(item.Service.Description, string.IsNullOrWhiteSpace(item.Service.CodeDetail) ? AppResources.ResourceManager.GetString(item.Service.Description) : item.Service.CodeDetail)).ToList()
                    };
                }).ToList();
        }

        /// <summary>
        /// Formats a room's prices. The before-tax and after-tax totals use the room's amount
        /// currency, while fees plus taxes use its separate tax currency.
        /// </summary>
        private StayRoomViewModel Map(RoomStayModel roomModel)
        {
            string totalWithTaxesText;
            string totalWithTaxes;
            string totalTaxes;
            CurrencyModel c = null;
            if (_currencies != null)
            {
                var currency = _currencies.FirstOrDefault(currencyModel => currencyModel.Code.Equals(roomModel.TotalAmountCurrencyCode, StringComparison.InvariantCultureIgnoreCase));
                if (currency != null)
                    c = currency;
            }
            // Despite its name, totalWithTaxesText holds the before-tax total and is assigned to
            // FormattedPriceBeforeTax below.
            totalWithTaxesText = _currencyConverter.GetConvertedDisplayPrice(roomModel.TotalAmountBeforeTax, c, _configurationService.CurrentCurrency);
            totalWithTaxes = _currencyConverter.GetConvertedDisplayPrice(roomModel.TotalAmountAfterTax, c, _configurationService.CurrentCurrency);

            // c is cleared before the second lookup, so a tax currency that is not found is passed
            // as null rather than reusing the amount currency.
            c = null;
            if (_currencies != null)
            {
                var currency = _currencies.FirstOrDefault(currencyModel => currencyModel.Code.Equals(roomModel.TotalTaxesCurrencyCode, StringComparison.InvariantCultureIgnoreCase));
                if (currency != null)
                    c = currency;
            }
            // Fees and taxes are added before conversion. For example, fees 5 and taxes 10 are
            // formatted as one amount of 15.
            totalTaxes = _currencyConverter.GetConvertedDisplayPrice(roomModel.TotalFees + roomModel.TotalTaxes, c, _configurationService.CurrentCurrency);

            // The room name is uppercased. Descriptions are passed through CleanHtmlList with the
            // HTML bullet entity, and image URLs are converted to HTTPS when the room has images.
            var viewModel = new StayRoomViewModel(NavigationService)
            {
                Id = roomModel.RoomDetails.Id,
                Name = roomModel.RoomDetails.Name.ToUpper(),
                ShortDescription = roomModel.RoomDetails.ShortDescription.CleanHtmlList("&#8226;"),
                LongDescription = roomModel.RoomDetails.LongDescription.CleanHtmlList("&#8226;"),
                Images = roomModel.RoomDetails.Images?.Select(img => img.ToHttpsUrl()).ToArray()
            };
            // Rate plan, rate payment and cancel penalty values are copied as given.
            viewModel.RatePlanName = roomModel.RatePlan.Name;
            viewModel.RatePlanDescription = roomModel.RatePlan.Description.CleanHtmlList("&#8226;");
            viewModel.RatePaymentCode = roomModel.RatePlan.RatePayment.Code;
            viewModel.RatePaymentDescription = roomModel.RatePlan.RatePayment.Description;
            viewModel.CancelPenaltyCode = roomModel.CancelPenalty.Code;
            viewModel.CancelPenaltyDescription = roomModel.CancelPenalty.Description;
            viewModel.FormattedPriceBeforeTax = totalWithTaxesText;
            viewModel.FormattedPriceAfterTax = totalWithTaxes;
            viewModel.FormattedFeesAndTaxes = totalTaxes;
            
            return viewModel;
        }

        /// <summary>
        /// Formats the add-on's price in the currency code given by the caller, which is the first
        /// room's amount currency.
        /// </summary>
        private AddonServiceViewModel Map(AddonStayModel addonModel, string currencyCode)
        {
            string price = null;
            CurrencyModel c = null;
            if (_currencies != null)
            {
                var currency = _currencies.FirstOrDefault(currencyModel => currencyModel.Code.Equals(currencyCode, StringComparison.InvariantCultureIgnoreCase));
                if (currency != null)
                    c = currency;
            }
            price = _currencyConverter.GetConvertedDisplayPrice(addonModel.ServiceDetails.Price, c, _configurationService.CurrentCurrency);
            
            return new AddonServiceViewModel()
            {
                Title = addonModel.ServiceDetails.Title,
                Description = addonModel.ServiceDetails.Description,
                FormattedPrice = price
            };
        }
        /// <summary>
        /// The label is trimmed and then given exactly one trailing space, so the date bound after
        /// it is separated by a single space.
        /// </summary>
        public string StayFromText => AppResources.StayFrom.Trim() + " ";
        public string StayToText => AppResources.StayTo.Trim() + " ";
        /// <summary>
        /// Builds "label N night(s), M room(s)". The singular resource is chosen only when a count
        /// is exactly 1, so 0 and 2 both use the plural. Unit words are trimmed and lowercased.
        /// </summary>
        public string StayNightsAndRoomsText => AppResources.StayNightsAndRoomsText.Trim() + " " + NbNights.ToString() + " " + ((NbNights == 1) ? AppResources.StayNight : AppResources.StayNights).Trim().ToLower() + ", " + NbRooms.ToString() + " " + ((NbRooms == 1) ? AppResources.StayRoom : AppResources.StayRooms).Trim().ToLower();
        public string RoomsText => NbRooms.ToString() + " " + ((NbRooms == 1) ? AppResources.StayRoom : AppResources.StayRooms).Trim().ToLower();
        /// <summary>
        /// These label properties expose wallet-pass resource strings on the same object that
        /// AddToAppleWalletAction hands to the wallet service.
        /// </summary>
        public string WalletStartDateText => AppResources.WalletStartDate;
        public string WalletUserNameText => AppResources.WalletUserName;
        public string WalletAddressText => AppResources.WalletAddress;
        public string WalletPhoneText => AppResources.WalletPhone;
        public string WalletBookingNumberText => AppResources.WalletBookingNumber;
        public string WalletWebsiteText => AppResources.WalletAccessWebsite;
        public string WalletPrice => AppResources.WalletStayPrice;
        public string WalletStayDates => AppResources.WalletStayDates;
        public string WalletRoomType => AppResources.WalletRoomType;
        public string WalletRoomDescription => AppResources.WalletRoomDescription;
        public string WalletCancellationPolicies => AppResources.WalletCancellationPolicies;
        public string WalletTaxes => AppResources.PropertyTaxesAndCharges;
        public string WalletHotelName => AppResources.WalletHotelName;
    }
}
