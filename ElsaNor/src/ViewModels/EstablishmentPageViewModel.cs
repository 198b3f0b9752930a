/*
 * Backs the detail page for one hotel or restaurant. InitializeAsync takes
 * EstablishmentPageParams, records the visit, uses the API model passed in or fetches one, and
 * dispatches on its runtime type to Map(HotelModel) or Map(RestaurantModel). Each of those sets
 * Type and then calls Map(EtablissementModel), which fills the shared fields (media, ratings,
 * addresses, services, points of interest) and the establishment id that favorites, offers and
 * ratings depend on. The type-specific mappers then build commands for web views, galleries, maps
 * and nested establishment pages. InitializeAsync ends by copying values into the contact and
 * direction sub view models and applying the favorite state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Web;
using ElsaNor.Controls;
using ElsaNor.Controls.Video;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Converters;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Account;
using ElsaNor.Models.Configuration;
using ElsaNor.Models.Establishment;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.Views;
using ElsaNor.Views.Modals;
using ElsaNor.ViewParameters;
using ElsaNor.Views.Cells;
using Unity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Permissions = Xamarin.Essentials.Permissions;

namespace ElsaNor.ViewModels
{
	/// <summary>
	/// Derives from PageViewModel, which supplies NavigationService, _configurationService,
	/// _userService, IsBusy, Dialog, PushTo and the permission and location helpers used by the
	/// hotel call command; none of them is declared in this class.
	/// </summary>
	public class EstablishmentPageViewModel : PageViewModel
	{
		private readonly ISearchService _searchService;
		private readonly IWebsiteAuthentificationService _websiteAuthentificationService;
		private readonly ICurrencyConverter _currencyConverter;
		private readonly IOfferService _offerService;
		/// <summary>
		/// Loaded in InitializeAsync before the hotel offers are mapped, and handed to every
		/// EstablishmentOffersViewModel built by Map(EstablishmentOffers); it stays null until
		/// InitializeAsync reaches that step.
		/// </summary>
		private IEnumerable<CurrencyModel> _currencies;
		private bool _isVideoLoading;
		private bool _favorite;
		/// <summary>
		/// True when the mapped establishment has a Hotel link, as set in Map(EtablissementModel);
		/// it clears CommitmentsDescription and stops the page from scrolling to experiences.
		/// </summary>
		private bool _isRestoLightPage;
		private bool _isRestoFavoritable;
		private ObservableList<OfferItemViewModel> _specialOffers;
		private string _currentImage;
		private int _currentImageIndex;
		private string _phone;
		private string _fax;
		private string _webSite;

		private string _video;
		private string _videoThumbnail;
		private bool _hasVideoPiksel;
		private MediaSource _androidUrlVideoPiksel;
		private VideoSource _iOSUrlVideoPiksel;

		private EstablishmentContactInfoViewModel _contactInfo;
		private ReadMoreText[] _closingInfo;
		private EstablishmentDirectionInfoViewModel _directionInfo;
		private string _name;
		private string _shortName;
		private string _restaurantType;
		private string _typoRestau;
		private string _chefImagePath;
		private string _chefName;
		private StaffViewModel _chef;
		private StaffViewModel _wineWaiter;
		private StaffViewModel _host;
		private StaffViewModel _roomDirector;
		private ICollection<StaffViewModel> _staffList;
		private ICollection<string> _paymentImages;
		private string _chefComment;
		private string _type;
		private string _location;
		private decimal _noteElsaNor;
		private long? _noteElsaNorId;
		private int _totalRooms;
		private decimal _noteTripAdvisor;
		private int _elsaNorReviewCount;
		private int _tripAdvisorReviewCount;
		private string _tripAdvisorSubratings;
		private ICollection<string> _images;
		private ICollection<string> _mealPictures;
		private ICollection<string> _roomPictures;
		private ICollection<string> _roomsImages;
		private string _subtitle;
		private string _ownerName;
		private string _entranceYear;
		private string _directorName;
		private string _shortDescription;
		private string _longDescription;
		private string _commitmentsDescription;
		private ICollection<ExperienceViewModel> _experiences;
		private ICollection<EstablishmentServiceViewModel> _services;
		public ICollection<EstablishmentServiceItemViewModel> _mainServices;
		private ICollection<AddonServiceViewModel> _addonServices;
		private ICollection<RestaurantLightViewModel> _restaurants;
		private Position _position;
		private string _address1;
		private string _address2;
		private string _address3;
		private string _formattedPrice;
		private double _minPrice;
		private ICollection<CustomPin> _pointsOfInterests;
		private ICollection<RoomViewModel> _roomsList;
		private bool _showBookingButton;
		private bool _showPlanTripButton;
		private bool _showCentralBookingButton;
		private string _menuPriceDescription;
		private string _annualClosing;
		private string _closing;
		private string _menuUrl;
		private string _airport;
		private string _trainStation;
		private string _access;
		private string _gpsDescription;
		private bool _hasHelico;
		private TimeSpan _localTime;
		private string _shareUrl;
		private long? _restaurantHotelId;
		private long? _restaurantId;
		private string _michelinStars;
		private string _mealText;
		private string _workMessage;
		private bool _scrollToExperiences;
		private List<HappinessRoadViewModel> _happinessRoads;
		private ICommand _emailCommand;
		private ICommand _webSiteCommand;
		private ICommand _phoneCommand;
		private ICommand _contactCommand;
		private ICommand _directionInfoCommand;
		private ICommand _fullscreenVideoCommand;
		private ICommand _callEstablishmentCommand;
		private ICommand _openGalleryCommand;
		private ICommand _openMapCommand;
		private ICommand _shareCommand;
		private ICommand _experienceTappedCommand;
		private ICommand _seeRoomsTappedCommand;
		private ICommand _seeHotelTappedCommand;
		private ICommand _bookCommand;
		private ICommand _planTripCommand;
		private ICommand _centralBookCommand;
		private ICommand _menuCommand;
		private ICommand _servicesEquipmentsCommand;
		private ICommand _reviewDetailCommand;
		private ICommand _changeCoverCommand;
		private ICommand _viewAllRDBCommand;

		/// <summary>
		/// Builds the contact and direction sub view models up front so InitializeAsync can fill
		/// them later. IsBusy starts true and is cleared only at the end of InitializeAsync.
		/// </summary>
		public EstablishmentPageViewModel(INavigationService navigationService, IConfigurationService configurationService, ISearchService searchService, ICurrencyConverter currencyConverter, IUserService userService, IWebsiteAuthentificationService websiteAuthentificationService, IOfferService offerService) : base(navigationService, configurationService, userService)
		{
			_currencyConverter = currencyConverter;
			_searchService = searchService;
			_offerService = offerService;
			_configurationService = configurationService;
			_websiteAuthentificationService = websiteAuthentificationService;
			SelectedTabbedBarItem = TabbedBarItems.NoTabbedBar;
			ContactInfo = new EstablishmentContactInfoViewModel(navigationService, configurationService, userService);
			DirectionInfo = new EstablishmentDirectionInfoViewModel(navigationService, configurationService, userService);
			IsBusy = true;
			ShowNavigation = false;
			// Type starts as an empty string instead of null, so Type.Equals in IsHotelRestaurant,
			// BookFromCta and the map pins cannot hit a null reference before a model is mapped.
			Type = string.Empty;
			SwitchFavoriteCommand = CommandFactory(async () =>
				await SwitchFavoriteAction());

			// Unlike the other commands, this one is created here rather than in a mapper, so it
			// is bound even when InitializeAsync never maps a model.
			_viewAllRDBCommand = new Command(async () =>
				await ViewAllRDBAction());
		}

		/// <summary>
		/// Toggles the favorite for the current page when a user is signed in, and otherwise opens
		/// the sign-in tab. The server call targets the restaurant id for a restaurant inside a
		/// hotel and the establishment id for every other case.
		/// </summary>
		private async Task SwitchFavoriteAction()
		{
			if (_userService.ConnectedUser != null)
			{
				IsBusy = true;
				// The flag flips before the server call so the UI responds at once; the result of
				// the call decides whether the flip stays.
				IsFavorite = !IsFavorite;
				bool addOrRemove;
				// After the flip, IsFavorite true means the user is adding, so the add endpoint is
				// used; false means removing. The type string and the id follow IsHotelRestaurant,
				// the same rule ApplyFavorite uses to read the favorite back.
				if (IsFavorite)
					addOrRemove = await _userService.AddFavorite(_configurationService.CurrentLanguageDefinition.ToApiValue, IsHotelRestaurant ? "Restaurant" : "Hotel", IsHotelRestaurant ? RestaurantId.Value : _establishmentId);
				else
					addOrRemove = await _userService.RemoveFavorite(_configurationService.CurrentLanguageDefinition.ToApiValue, IsHotelRestaurant ? "Restaurant" : "Hotel", IsHotelRestaurant ? RestaurantId.Value : _establishmentId);
				// A false result from the service undoes the optimistic flip, so the heart icon
				// goes back to the server's state.
				if (!addOrRemove)
					IsFavorite = !IsFavorite;
				IsBusy = false;
			}
			else
			{
				// The connection page gets the current view model type and true, so it knows which
				// page to return to once sign-in completes.
				await NavigationService.NavigateToAsync<ConnectionViewModel>(
					new ConnectionParams(ConnectionTab.SignIn, NavigationService.GetCurrentNavigationViewModelType(), true));
			}
		}

		/// <summary>
		/// Shown only on Android with a video URL present; HasVideoPiksel raises this property so
		/// the binding updates when a video is mapped.
		/// </summary>
		public bool ShowAndroidVideo
		{
			get
			{
				return Device.RuntimePlatform == "Android" && HasVideoPiksel;
			}
		}
		public bool ShowIOSVideo
		{
			get
			{
				return Device.RuntimePlatform == "iOS" && HasVideoPiksel;
			}
		}

		/// <summary>
		/// Tablets lay out the ratings in two columns and every other idiom in one.
		/// </summary>
		public int ReviewsColumnCount
		{
			get
			{
				return Device.Idiom == TargetIdiom.Tablet ? 2 : 1;
			}
		}

		public bool IsVideoLoading
		{
			get => _isVideoLoading;
			set
			{
				SetProperty(ref _isVideoLoading, value);
			}
		}
		public bool IsFavorite
		{
			get => _favorite;
			set
			{
				SetProperty(ref _favorite, value);
			}
		}
		public bool IsRestoLightPage
		{
			get => _isRestoLightPage;
			set
			{
				_isRestoLightPage = value;
				OnPropertyChanged();
			}
		}
		public bool IsRestoFavoritable
		{
			get => _isRestoFavoritable;
			set
			{
				_isRestoFavoritable = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// Exact, case-sensitive match on the Type set by the mappers; unlike IsHotelRestaurant it
		/// does not look at RestaurantHotelId.
		/// </summary>
		public bool IsRestaurant
		{
			get
			{
				return Type == "Restaurant";
			}
		}
		public bool IsHotel
		{
			get
			{
				return Type == "Hotel";
			}
		}
		/// <summary>
		/// True only for a restaurant that belongs to a hotel. Map(RestaurantModel) sets Type to
		/// "Restaurant" and RestaurantHotelId when the establishment has a Hotel, so a standalone
		/// restaurant gives false here and is handled like a hotel for favorites.
		/// </summary>
		public bool IsHotelRestaurant
		{
			get
			{
				return Type.Equals("Restaurant", StringComparison.OrdinalIgnoreCase) && RestaurantHotelId.HasValue;
			}
		}
		/// <summary>
		/// Replacing the list also raises IsMultipleOffers, because that computed property counts
		/// the items in this list.
		/// </summary>
		public ObservableList<OfferItemViewModel> SpecialOffers
		{
			get => _specialOffers;
			set
			{
				SetProperty(ref _specialOffers, value);
				OnPropertyChanged();
				OnPropertyChanged("IsMultipleOffers");
				OnPropertyChanged(nameof(SpecialOffers));
			}
		}
		public string CurrentImage
		{
			get => _currentImage;
			set
			{
				_currentImage = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// Raises PhotoCount too, since the gallery counter text is built from this index.
		/// </summary>
		public int CurrentImageIndex
		{
			get => _currentImageIndex;
			set
			{
				_currentImageIndex = value;
				OnPropertyChanged();
				OnPropertyChanged("PhotoCount");
			}
		}
		/// <summary>
		/// Phone, Fax, WebSite, Type and HasHelico raise a change only when the value really
		/// differs; most other setters here raise on every assignment.
		/// </summary>
		public string Phone
		{
			get => _phone;
			set
			{
				if (_phone != value)
				{
					_phone = value;
					OnPropertyChanged();
				}
			}
		}

		public string Fax
		{
			get => _fax;
			set
			{
				if (_fax != value)
				{
					_fax = value;
					OnPropertyChanged();
				}
			}
		}
		public string WebSite
		{
			get => _webSite;
			set
			{
				if (_webSite != value)
				{
					_webSite = value;
					OnPropertyChanged();
				}
			}
		}

		public string Video
		{
			get => _video;
			set
			{
				_video = value;
				OnPropertyChanged();
			}
		}

		public string VideoThumbnail
		{
			get => _videoThumbnail;
			set
			{
				_videoThumbnail = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Also raises ShowAndroidVideo and ShowIOSVideo, which combine this flag with the runtime
		/// platform.
		/// </summary>
		public bool HasVideoPiksel
		{
			get => _hasVideoPiksel;
			set
			{
				_hasVideoPiksel = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(ShowAndroidVideo));
				OnPropertyChanged(nameof(ShowIOSVideo));
			}
		}
		public MediaSource AndroidUrlVideoPiksel
		{
			get => _androidUrlVideoPiksel;
			set
			{
				_androidUrlVideoPiksel = value;
				OnPropertyChanged();
			}
		}
		public VideoSource IOSUrlVideoPiksel
		{
			get => _iOSUrlVideoPiksel;
			set
			{
				_iOSUrlVideoPiksel = value;
				OnPropertyChanged();
			}
		}
		public EstablishmentContactInfoViewModel ContactInfo
		{
			get => _contactInfo;
			set
			{
				SetProperty(ref _contactInfo, value);
			}
		}
		public ReadMoreText[] ClosingInfo
		{
			get => _closingInfo;
			set
			{
				SetProperty(ref _closingInfo, value);
			}
		}
		public EstablishmentDirectionInfoViewModel DirectionInfo
		{
			get => _directionInfo;
			set
			{
				SetProperty(ref _directionInfo, value);
			}
		}
		public string Name
		{
			get => _name;
			set
			{
				_name = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Also raises Email, which is built from ShortName; Map(EtablissementModel) assigns
		/// ShortName near its end.
		/// </summary>
		public string ShortName
		{
			get => _shortName;
			set
			{
				_shortName = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(Email));
			}
		}

		public string RestaurantType
		{
			get => _restaurantType;
			set
			{
				_restaurantType = value;
				OnPropertyChanged();
			}
		}
		public string TypoRestau
		{
			get => _typoRestau;
			set
			{
				_typoRestau = value;
				OnPropertyChanged();
			}
		}
		public string ChefImagePath
		{
			get => _chefImagePath;
			set
			{
				_chefImagePath = value;
				OnPropertyChanged();
			}
		}
		public string ChefName
		{
			get => _chefName;
			set
			{
				_chefName = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(ChefNameText));
			}
		}

		public StaffViewModel Chef
		{
			get => _chef;
			set
			{
				_chef = value;
				OnPropertyChanged();
			}
		}

		public StaffViewModel WineWaiter
		{
			get => _wineWaiter;
			set
			{
				_wineWaiter = value;
				OnPropertyChanged();
			}
		}

		public StaffViewModel Host
		{
			get => _host;
			set
			{
				_host = value;
				OnPropertyChanged();
			}
		}

		public StaffViewModel RoomDirector
		{
			get => _roomDirector;
			set
			{
				_roomDirector = value;
				OnPropertyChanged();
			}
		}
		public ICollection<StaffViewModel> StaffList
		{
			get => _staffList;
			set
			{
				SetProperty(ref _staffList, value);
			}
		}
		public ICollection<string> PaymentImages
		{
			get => _paymentImages;
			set
			{
				SetProperty(ref _paymentImages, value);
			}
		}

		public string ChefComment
		{
			get => _chefComment;
			set
			{
				SetProperty(ref _chefComment, value);
			}
		}

		/// <summary>
		/// Raises every property computed from Type so bindings for the restaurant, hotel and
		/// booking button text update together.
		/// </summary>
		public string Type
		{
			get => _type;
			set
			{
				if (_type != value)
				{
					_type = value;
					OnPropertyChanged();
					OnPropertyChanged(nameof(IsRestaurant));
					OnPropertyChanged(nameof(IsHotel));
					OnPropertyChanged(nameof(IsHotelRestaurant));
					OnPropertyChanged(nameof(BookFromCta));
				}
			}
		}
		public string Location
		{
			get => _location;
			set
			{
				_location = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// Both rating setters raise ShowAllReviews, which needs both ratings to be above zero.
		/// </summary>
		public decimal NoteElsaNor
		{
			get => _noteElsaNor;
			set
			{
				_noteElsaNor = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(ShowAllReviews));
			}
		}
		public long? NoteElsaNorId
		{
			get => _noteElsaNorId;
			set
			{
				_noteElsaNorId = value;
				OnPropertyChanged();
			}
		}
		public int TotalRooms
		{
			get => _totalRooms;
			set
			{
				_totalRooms = value;
				OnPropertyChanged();
			}
		}
		public decimal NoteTripAdvisor
		{
			get => _noteTripAdvisor;
			set
			{
				_noteTripAdvisor = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(ShowAllReviews));
			}
		}

		public int ElsaNorReviewCount
		{
			get => _elsaNorReviewCount;
			set
			{
				_elsaNorReviewCount = value;
				OnPropertyChanged();
				OnPropertyChanged("ElsaNorReviewsText");
			}
		}
		public int TripAdvisorReviewCount
		{
			get => _tripAdvisorReviewCount;
			set
			{
				_tripAdvisorReviewCount = value;
				OnPropertyChanged();
				OnPropertyChanged("TripAdvisorReviewsText");
			}
		}

		public string TripAdvisorSubratings
		{
			get => _tripAdvisorSubratings;
			set
			{
				_tripAdvisorSubratings = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// The callback passed to SetProperty raises PhotoCount, because the counter's total is
		/// Images.Count.
		/// </summary>
		public ICollection<string> Images
		{
			get => _images;
			set
			{
				SetProperty(ref _images, value, () =>
				{
					OnPropertyChanged("PhotoCount");
				});
			}
		}
		public ICollection<string> MealPictures
		{
			get => _mealPictures;
			set
			{
				SetProperty(ref _mealPictures, value);
			}
		}
		public ICollection<string> RoomPictures
		{
			get => _roomPictures;
			set
			{
				SetProperty(ref _roomPictures, value);
			}
		}

		public ICollection<string> RoomsImages
		{
			get => _roomsImages;
			set
			{
				SetProperty(ref _roomsImages, value);
			}
		}

		public string Subtitle
		{
			get => _subtitle;
			set
			{
				_subtitle = value;
				OnPropertyChanged();
			}
		}
		public string OwnerName
		{
			get => _ownerName;
			set
			{
				_ownerName = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(OwnerNameText));
			}
		}
		public string EntranceYear
		{
			get => _entranceYear;
			set
			{
				_entranceYear = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(EntranceYearText));
			}
		}
		public string DirectorName
		{
			get => _directorName;
			set
			{
				_directorName = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(DirectorNameText));
			}
		}
		public string ShortDescription
		{
			get => _shortDescription;
			set
			{
				_shortDescription = value;
				OnPropertyChanged();
			}
		}
		public string LongDescription
		{
			get => _longDescription;
			set
			{
				_longDescription = value;
				OnPropertyChanged();
			}
		}
		public string CommitmentsDescription
		{
			get => _commitmentsDescription;
			set
			{
				_commitmentsDescription = value;
				OnPropertyChanged();
			}
		}
		public ICollection<ExperienceViewModel> Experiences
		{
			get => _experiences;
			set
			{
				SetProperty(ref _experiences, value);
			}
		}
		public ICollection<EstablishmentServiceViewModel> Services
		{
			get => _services;
			set
			{
				SetProperty(ref _services, value);
			}
		}
		public ICollection<EstablishmentServiceItemViewModel> MainServices
		{
			get => _mainServices;
			set
			{
				SetProperty(ref _mainServices, value);
			}
		}

		public ICollection<AddonServiceViewModel> AddonServices
		{
			get => _addonServices;
			set
			{
				SetProperty(ref _addonServices, value);
			}
		}

		public ICollection<RestaurantLightViewModel> Restaurants
		{
			get => _restaurants;
			set
			{
				SetProperty(ref _restaurants, value);
			}
		}

		public Position Position
		{
			get => _position;
			set
			{
				_position = value;
				OnPropertyChanged();
			}
		}

		public string Address1
		{
			get => _address1;
			set
			{
				_address1 = value;
				OnPropertyChanged();
			}
		}

		public string Address2
		{
			get => _address2;
			set
			{
				_address2 = value;
				OnPropertyChanged();
			}
		}

		public string Address3
		{
			get => _address3;
			set
			{
				_address3 = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// FormattedPrice and MinPrice both feed BookFromCta, so each setter raises it.
		/// </summary>
		public string FormattedPrice
		{
			get => _formattedPrice;
			set
			{
				_formattedPrice = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(BookFromCta));
			}
		}

		public double MinPrice
		{
			get => _minPrice;
			set
			{
				_minPrice = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(BookFromCta));
			}
		}

		public ICollection<CustomPin> PointOfInterests
		{
			get => _pointsOfInterests;
			set
			{
				if (_pointsOfInterests != value)
				{
					_pointsOfInterests = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// The callback raises NbRoomsText when the room list is replaced.
		/// </summary>
		public ICollection<RoomViewModel> RoomsList
		{
			get => _roomsList;
			set
			{
				SetProperty(ref _roomsList, value, () =>
				{
					OnPropertyChanged("NbRoomsText");
				});
			}
		}

		public bool ShowBookingButton
		{
			get => _showBookingButton;
			set
			{
				_showBookingButton = value;
				OnPropertyChanged();
			}
		}

		public bool ShowPlanTripButton
		{
			get => _showPlanTripButton;
			set
			{
				_showPlanTripButton = value;
				OnPropertyChanged();
			}
		}
		public bool ShowCentralBookingButton
		{
			get => _showCentralBookingButton;
			set
			{
				_showCentralBookingButton = value;
				OnPropertyChanged();
			}
		}

		public string MenuPriceDescription
		{
			get => _menuPriceDescription;
			set
			{
				_menuPriceDescription = value;
				OnPropertyChanged();
			}
		}

		public string AnnualClosing
		{
			get => _annualClosing;
			set
			{
				_annualClosing = value;
				OnPropertyChanged();
			}
		}

		public string Closing
		{
			get => _closing;
			set
			{
				_closing = value;
				OnPropertyChanged();
			}
		}

		public string MenuUrl
		{
			get => _menuUrl;
			set
			{
				_menuUrl = value;
				OnPropertyChanged();
			}
		}

		public string Airport
		{
			get => _airport;
			set
			{
				_airport = value;
				OnPropertyChanged();
			}
		}
		public string TrainStation
		{
			get => _trainStation;
			set
			{
				_trainStation = value;
				OnPropertyChanged();
			}
		}
		public string Access
		{
			get => _access;
			set
			{
				_access = value;
				OnPropertyChanged();
			}
		}
		public string GpsDescription
		{
			get => _gpsDescription;
			set
			{
				_gpsDescription = value;
				OnPropertyChanged();
			}
		}
		public bool HasHelico
		{
			get => _hasHelico;
			set
			{
				if (_hasHelico != value)
				{
					_hasHelico = value;
					OnPropertyChanged();
				}
			}
		}

		public TimeSpan LocalTime
		{
			get => _localTime;
			set
			{
				_localTime = value;
				OnPropertyChanged();
			}
		}
		public string ShareUrl
		{
			get => _shareUrl;
			set
			{
				_shareUrl = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Raises IsHotelRestaurant, which depends on both this id and Type.
		/// </summary>
		public long? RestaurantHotelId
		{
			get => _restaurantHotelId;
			set
			{
				_restaurantHotelId = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(IsHotelRestaurant));
			}
		}

		public long? RestaurantId
		{
			get => _restaurantId;
			set
			{
				_restaurantId = value;
				OnPropertyChanged();
			}
		}

		public string MichelinStars
		{
			get => _michelinStars;
			set
			{
				_michelinStars = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// True only when both ratings are positive; for example a TripAdvisor note of 4.5 with a
		/// zero ElsaNor note gives false.
		/// </summary>
		public bool ShowAllReviews
		{
			get => NoteTripAdvisor > 0 && NoteElsaNor > 0;
		}
		/// <summary>
		/// Appends a fixed mail domain to ShortName; EmailCommand opens it as a mailto link.
		/// </summary>
		public string Email => ShortName + "@elsanor.com";

		/// <summary>
		/// One-based counter for the image carousel: with CurrentImageIndex 2 and seven images it
		/// reads "3/7".
		/// </summary>
		public string PhotoCount => $"{CurrentImageIndex + 1}/{Images.Count}";

		public string MealText
		{
			get => _mealText;
			set
			{
				SetProperty(ref _mealText, value);
			}
		}

		public string WorkMessage
		{
			get => _workMessage;
			set
			{
				SetProperty(ref _workMessage, value);
			}
		}
		public bool ScrollToExperiences
		{
			get => _scrollToExperiences;
			set
			{
				SetProperty(ref _scrollToExperiences, value);
			}
		}

		public List<HappinessRoadViewModel> HappinessRoads
		{
			get => _happinessRoads;
			set
			{
				SetProperty(ref _happinessRoads, value);
			}
		}

		public ICommand EmailCommand
		{
			get => _emailCommand;
			set
			{
				_emailCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand WebSiteCommand
		{
			get => _webSiteCommand;
			set
			{
				_webSiteCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand PhoneCommand
		{
			get => _phoneCommand;
			set
			{
				_phoneCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand ContactCommand
		{
			get => _contactCommand;
			set
			{
				_contactCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand DirectionInfoCommand
		{
			get => _directionInfoCommand;
			set
			{
				_directionInfoCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand FullScreenVideoCommand
		{
			get => _fullscreenVideoCommand;
			set
			{
				_fullscreenVideoCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand CallEstablishmentCommand
		{
			get => _callEstablishmentCommand;
			set
			{
				_callEstablishmentCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand OpenGalleryCommand
		{
			get => _openGalleryCommand;
			set
			{
				_openGalleryCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand OpenMapCommand
		{
			get => _openMapCommand;
			set
			{
				_openMapCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand ShareCommand
		{
			get => _shareCommand;
			set
			{
				_shareCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand ExperienceTappedCommand
		{
			get => _experienceTappedCommand;
			set
			{
				_experienceTappedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand SeeRoomsTappedCommand
		{
			get => _seeRoomsTappedCommand;
			set
			{
				_seeRoomsTappedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand SeeHotelTappedCommand
		{
			get => _seeHotelTappedCommand;
			set
			{
				_seeHotelTappedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand BookCommand
		{
			get => _bookCommand;
			set
			{
				_bookCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand PlanTripCommand
		{
			get => _planTripCommand;
			set
			{
				_planTripCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand CentralBookCommand
		{
			get => _centralBookCommand;
			set
			{
				_centralBookCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand MenuCommand
		{
			get => _menuCommand;
			set
			{
				_menuCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand ServicesEquipmentsCommand
		{
			get => _servicesEquipmentsCommand;
			set
			{
				_servicesEquipmentsCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand ReviewDetailCommand
		{
			get => _reviewDetailCommand;
			set
			{
				_reviewDetailCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand ChangeCoverCommand
		{
			get => _changeCoverCommand;
			set
			{
				_changeCoverCommand = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// True only when more than one offer is loaded; a null list or a single offer gives false.
		/// </summary>
		public bool IsMultipleOffers
		{
			get
			{
				return SpecialOffers != null && SpecialOffers.Count() > 1;
			}
		}

		#region ICommands

		public ICommand ViewAllRDBCommand
		{
			get => _viewAllRDBCommand;
			set
			{
				_viewAllRDBCommand = value;
				OnPropertyChanged("ViewAllRDBCommand");
			}
		}
		public ICommand SwitchFavoriteCommand { get; }

		#endregion

		/// <summary>
		/// Kept from InitializeAsync so commands created later can read OriginId and decide between
		/// going back and pushing a new page.
		/// </summary>
		private EstablishmentPageParams _navigationData;
		/// <summary>
		/// Set by Map(EtablissementModel) and used for the favorite lookup and toggle, the hotel
		/// offers query and the TripAdvisor ratings page.
		/// </summary>
		private long _establishmentId;

		/// <summary>
		/// Zero until InitializeAsync stores the params; nested pages receive it as their origin id
		/// so they can navigate back to this page rather than push a duplicate.
		/// </summary>
		public long CurrentItemId => _navigationData?.Id ?? 0;

		/// <summary>
		/// Wraps one establishment's offers in an EstablishmentOffersViewModel using the currencies
		/// and converter of this page; InitializeAsync then reads the Offers of that wrapper.
		/// </summary>
		private EstablishmentOffersViewModel Map(EstablishmentOffers item)
		{
			return new EstablishmentOffersViewModel(NavigationService, _configurationService, _userService)
			{
				Currencies = _currencies,
				CurrencyConverter = _currencyConverter,
				OffersInstance = item.Offers.ToList(),
				DigitalPassportEstablishment = item.Establishment
			};
		}

		/// <summary>
		/// Does nothing but clear IsBusy when the parameter is null or is not
		/// EstablishmentPageParams. Otherwise it maps the model, builds the commands shared by both
		/// types and then applies the favorite state. Commands assigned here replace any with the
		/// same name set by the type-specific mappers.
		/// </summary>
		public override async Task InitializeAsync(object navigationData = null)
		{
			if (navigationData != null)
			{
				if (navigationData is EstablishmentPageParams param)
				{
					_navigationData = param;

					// Records this establishment in the search service's recent list before
					// loading anything else.
					await _searchService.AddRecent(param, 5);
					// A model already attached to the params is used as is; otherwise it is
					// fetched for the current language using the type and id from the params.
					object model = param.ApiModel ?? await _searchService.GetEstablishment(_configurationService.CurrentLanguageDefinition.ToApiValue, param.Type, param.Id);
					// Currencies must be loaded before the hotel branch, because
					// Map(EstablishmentOffers) reads _currencies.
					_currencies = await _configurationService.GetCurrencies(_configurationService.CurrentLanguageDefinition.ToApiValue);
					switch (model)
					{
						case HotelModel hotelModel:
							await Map(hotelModel);
							// Runs after Map(hotelModel) because the query filters on
							// _establishmentId, which only Map(EtablissementModel) sets.
							ApiListItems<EstablishmentOffers> specials = await _offerService.GetEstablishmentOffers(_configurationService.CurrentLanguageDefinition.ToApiValue, null, null, new long[] { _establishmentId }, null, 1, 1);
							if (specials.Items.Count > 0 && specials.Items.First().Offers.Count() > 0)
							{
								// Only the first offer group is used, and only when it holds at
								// least one offer; otherwise SpecialOffers stays null and
								// IsMultipleOffers is false.
								SpecialOffers = new ObservableList<OfferItemViewModel>(Map(specials.Items.First())?.Offers);
							}
							break;
						case RestaurantModel restoModel:
							await Map(restoModel);
							break;
						default:
							// A model that is neither a hotel nor a restaurant, including a null
							// fetch result, produces an error dialog styled from application
							// resources; the later steps still run on the unmapped fields.
							Dialog = new DialogViewModel
							{
								Title = AppResources.BaseDataErrorTitle,
								Message = AppResources.BaseDataHostelErrorDescription,
								CtaOneStyle = Application.Current.Resources["ButtonSmallAlt"] as Style,
								TitleColor = (Color)Application.Current.Resources["ColorError"],
								TitleFontSize = (double)Application.Current.Resources["FontSizeSmall"],
								MessageColor = (Color)Application.Current.Resources["ColorSecondary"],
								MessageFontSize = (double)Application.Current.Resources["FontSizeSmaller"],
							};
							break;
					}

					// Scrolls to the experiences only when the caller asked for it, at least one
					// experience exists and the page is not the light restaurant variant.
					ScrollToExperiences = param.ScrollToExperiences && Experiences?.Count > 0 && !IsRestoLightPage;

					// Values are copied once, after mapping; later changes to these properties on
					// this page are not pushed to ContactInfo by this method.
					ContactInfo.Name = Name;
					ContactInfo.ShortName = ShortName;
					ContactInfo.EntranceYear = EntranceYear;
					ContactInfo.DirectorName = DirectorName;
					ContactInfo.OwnerName = OwnerName;
					ContactInfo.Phone = Phone;
					ContactInfo.Fax = Fax;
					ContactInfo.WebSite = WebSite;
					ContactInfo.Closing = Closing;
					ContactInfo.AnnualClosing = AnnualClosing;
					ContactInfo.Address1 = Address1;
					ContactInfo.Address2 = Address2;
					// A null PaymentImages becomes an empty list so the contact view always gets a
					// collection.
					ContactInfo.PaymentImages = PaymentImages?.ToList() ?? new List<string>();

					// Pairs the weekly and annual closing texts with their localized titles for
					// the read-more display.
					ClosingInfo = new[]
					{
						new ReadMoreText { Title = AppResources.WeeklyClosing, Text = Closing },
						new ReadMoreText { Title = AppResources.PropertyAnnualClosingText, Text = AnnualClosing },
					};

					DirectionInfo.Name = Name;
					DirectionInfo.Airport = Airport;
					DirectionInfo.TrainStation = TrainStation;
					DirectionInfo.Access = Access;
					DirectionInfo.GpsDescription = GpsDescription;
					DirectionInfo.HasHelico = HasHelico;

					// The command parameter is the ReviewType name as a string; ReviewDetailAction
					// parses it.
					ReviewDetailCommand = new Command<string>(async (string strType) =>
						await ReviewDetailAction(strType));
					ServicesEquipmentsCommand = new Command(async () =>
					{
						await NavigationService.PushModal(typeof(EstablishmentServicesEquipmentsView), this);
					});
					ContactCommand = new Command(async () =>
					{
						await NavigationService.PushModal(typeof(EstablishmentContactInfoView), ContactInfo);
					});
					DirectionInfoCommand = new Command(async () =>
					{
						await NavigationService.PushModal(typeof(EstablishmentDirectionInfoView), DirectionInfo);
					});
					// Any exception thrown by PhoneDialer.Open is discarded, so a device without a
					// dialer or an invalid number leaves the page unchanged.
					PhoneCommand = new Command(async () =>
					{
						try
						{
							PhoneDialer.Open(Phone);
						}
						catch (Exception)
						{
						}
					});
					// Builds a Uri from WebSite; TryOpenAsync lets the platform decide whether any
					// app can handle it.
					WebSiteCommand = new Command(async () =>
					{
						await Launcher.TryOpenAsync(new Uri(WebSite));
					});
					EmailCommand = new Command(async () =>
					{
						await Launcher.TryOpenAsync(new Uri("mailto:" + Email));
					});
					// Replaces the OpenMapCommand that Map(HotelModel) assigns, so OpenMapAction
					// is the map command bound for both hotels and restaurants.
					OpenMapCommand = new Command(async () =>
						await OpenMapAction());
					// The full-screen player always receives the Android media source, which
					// Map(EtablissementModel) fills only on Android.
					FullScreenVideoCommand = new Command(async () =>
					{
						VideoViewModel videoViewModel = new VideoViewModel(NavigationService, _configurationService, _userService)
						{
							Source = AndroidUrlVideoPiksel,
						};
						await NavigationService.PushModal(typeof(VideoFullScreen), videoViewModel);
					});

					// Refreshes the user service's favorite ids so ApplyFavorite reads current
					// data.
					await _userService.GetFavoriteIds(_configurationService.CurrentLanguageDefinition.ToApiValue);
					ApplyFavorite();
				}
			}
			IsBusy = false;
		}

		/// <summary>
		/// Opens the roads-to-happiness list in a web view. The relative path comes from
		/// configuration for the current language, falling back to the en_US key and then to an
		/// empty string.
		/// </summary>
		private async Task ViewAllRDBAction()
		{
			var uri = _configurationService.GetValue<string>("HappinessRoads-" + _configurationService.CurrentLanguageDefinition.api_value, null)
					  ?? _configurationService.GetValue("HappinessRoads-en_US", string.Empty);
			// TrimStart removes leading slashes from the configured path, so a value of "/roads"
			// yields the base URL plus "/roads" without a doubled slash.
			uri = _configurationService.GetBaseUrl(_configurationService.CurrentLanguageDefinition.value) + "/" + uri.TrimStart('/');
			WebViewPageParams webViewPageParams = new WebViewPageParams { Url = uri, PageTitle = string.Empty, UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat) };
			await PushTo<WebViewViewModel>(webViewPageParams, true);
		}

		/// <summary>
		/// Runs ApplyFavorite again each time the page reappears after initialization, so a
		/// favorite changed on another page is reflected here.
		/// </summary>
		public override void OnAppearing()
		{
			base.OnAppearing();
			if (IsInitialized)
			{
				ApplyFavorite();
			}
		}

		/// <summary>
		/// Reads the cached favorite ids without a server call. It uses the Restaurant bucket and
		/// RestaurantId for a restaurant inside a hotel, and the Hotel bucket and _establishmentId
		/// otherwise. A missing dictionary or bucket gives false.
		/// </summary>
		private void ApplyFavorite()
		{
			IsFavorite = _userService.FavoriteIdDictionary != null && _userService.FavoriteIdDictionary.
							 TryGetValue(IsHotelRestaurant ? FavoriteType.Restaurant : FavoriteType.Hotel, out ICollection<long> ids)
							 && ids.Contains(IsHotelRestaurant ? RestaurantId.Value : _establishmentId);
		}

		/// <summary>
		/// Builds a map modal with a pin for this establishment plus the nearby points of interest
		/// loaded during mapping.
		/// </summary>
		private async Task OpenMapAction()
		{
			var mapViewModel = new MapViewModel(NavigationService, _configurationService, _userService);
			mapViewModel.MinZoomRadius = 10;
			// A blank Name becomes a single space so the pin label is never empty, and the first
			// image serves as the pin's detail picture when one exists.
			CustomPin mainCustomPin = new CustomPin
			{
				PinType = Type.Equals("Hotel", StringComparison.InvariantCultureIgnoreCase) ? CustomPinType.Hotel : CustomPinType.Restaurant,
				Position = Position,
				Label = !string.IsNullOrWhiteSpace(Name) ? Name : " ",
				DetailImg = Images?.Count > 0 ? (Images)?.First() : string.Empty,
				Address = Address1 + "," + Address2,
				AllowCluster = false,
			};
			// Tapping the main pin hands its position and label off to the platform maps app in
			// driving mode.
			mainCustomPin.Clicked += async (CustomPin clickedPin) =>
			{
				Location location = new Location(clickedPin.Position.Latitude, clickedPin.Position.Longitude);
				MapLaunchOptions options = new MapLaunchOptions { NavigationMode = NavigationMode.Driving, Name = clickedPin.Label + ", " + clickedPin.Address };
				await Xamarin.Essentials.Map.OpenAsync(location, options);
			};
			mapViewModel.Pins.Add(mainCustomPin);
			// _pointsOfInterests is filled by Map(EtablissementModel) from the search service
			// result.
			mapViewModel.Pins.AddRange(_pointsOfInterests);
			await NavigationService.PushModal(typeof(ModalMap), mapViewModel);
		}

		/// <summary>
		/// Opens the ratings page for the given source. A string that does not parse to ReviewType
		/// does nothing, and a source with no ratings, or a negative count, returns early.
		/// </summary>
		private async Task ReviewDetailAction(string strType)
		{
			if (System.Enum.TryParse(strType, out ReviewType reviewType))
			{
				long id;
				decimal note;
				string subreviews = "";
				// The Qualitelis case uses the survey id and the ElsaNor note.
				if (reviewType == ReviewType.Qualitelis)
				{
					if (ElsaNorReviewCount <= 0)
						return;
					id = NoteElsaNorId.Value;
					note = NoteElsaNor;
				}
				else
				{
					// Every other ReviewType uses the establishment id, the TripAdvisor note and,
					// when present, the subratings text.
					if (TripAdvisorReviewCount <= 0)
						return;
					id = _establishmentId;
					note = NoteTripAdvisor;
					if (!string.IsNullOrEmpty(TripAdvisorSubratings))
						subreviews = TripAdvisorSubratings;
				}
				await NavigationService.NavigateToAsync<EstablishmentReviewsViewModel>(new EstablishmentReviewsParam(reviewType, id, Name, note, subreviews));
			}
		}

		/// <summary>
		/// Fills the restaurant-specific fields, then the shared establishment fields, and then
		/// builds restaurant commands and the staff list. Type is set first so IsHotelRestaurant
		/// and BookFromCta are computed for a restaurant from the start.
		/// </summary>
		private async Task Map(RestaurantModel restoModel)
		{
			Type = "Restaurant";
			Name = restoModel.RestaurantName;
			// The cuisine label comes from a resource key made of "PropertyRestaurantType" plus
			// the cuisine type; a missing key gives null.
			RestaurantType = AppResources.ResourceManager.GetString("PropertyRestaurantType" + restoModel.CuisineType);
			TypoRestau = restoModel.TypoRestau;
			RestaurantId = restoModel.Id;
			// Restaurants show no price, so FormattedPrice is cleared and BookFromCta falls back
			// to the book-a-table text.
			FormattedPrice = string.Empty;
			MealText = restoModel.IsMainRestaurant == true ? AppResources.PropertyMealText : string.Empty;

			// Must run before the checks below that need IsRestoLightPage and _establishmentId,
			// both of which this call sets.
			await Map(restoModel.Etablissement);

			// Only the main restaurant can be made a favorite and shows the star rating; the text
			// gets the singular or plural label from the count.
			if (restoModel.IsMainRestaurant == true)
			{
				IsRestoFavoritable = true;
				if (restoModel.Etablissement?.MichelinStars > 0)
				{
					string michelinStar = restoModel.Etablissement.MichelinStars > 1 ? AppResources.MichelinStars : AppResources.MichelinStar;
					// With two stars and a rating year, this yields the count, the plural star
					// label and the year, separated by spaces.
					MichelinStars = $"{restoModel.Etablissement.MichelinStars} {michelinStar} {restoModel.MichelinRatingYear}";
				}
			}

			// The restaurant gallery always opens at its first image; the hotel version passes
			// CurrentImageIndex.
			OpenGalleryCommand = new Command(async () =>
			{
				var galleryViewModel = new GalleryViewModel(NavigationService, _configurationService, _userService, Images);
				await NavigationService.PushModal(typeof(Gallery), galleryViewModel);
			});
			ShareCommand = new Command(async () =>
			{
				ShareTextRequest request = new ShareTextRequest
				{
					Text = AppResources.ShareRestaurantMessage,
					Title = AppResources.ShareRestaurantTitle,
					Uri = ShareUrl,
				};
				await Share.RequestAsync(request);
			});
			// IsBusy brackets the navigation so the page shows progress while the experience page
			// loads.
			ExperienceTappedCommand = new Command<ExperienceViewModel>(async (ExperienceViewModel xp) =>
			{
				IsBusy = true;
				await NavigationService.NavigateToAsync(typeof(ExperiencePage), xp, false, true);
				IsBusy = false;
			});
			// Opens the reservation URL in a modal web view that allows navigation and
			// target-blank links.
			BookCommand = new Command(async () =>
			{
				WebViewViewModel viewModel = new WebViewViewModel(NavigationService, _configurationService, _userService, _websiteAuthentificationService)
				{
					Url = restoModel.ReservationUrl,
					CanNavigate = true,
					AllowTargetBlank = true,
				};
				await NavigationService.PushModal(typeof(ModalWebView), viewModel);
			});

			// The first menu's URL is used; an empty menu list clears MenuUrl, and a null list
			// leaves it as it was.
			if (restoModel.Menus != null)
				MenuUrl = restoModel.Menus.Any() ? restoModel.Menus.First().MenumodoUrl : string.Empty;
			MenuCommand = new Command(async () =>
			{
				WebViewViewModel viewModel = new WebViewViewModel(NavigationService, _configurationService, _userService, _websiteAuthentificationService)
				{
					Url = MenuUrl,
					CanNavigate = true,
				};
				await NavigationService.PushModal(typeof(ModalWebView), viewModel);
			});

			// The booking button needs both a reservation URL and a reservation system.
			ShowBookingButton = !string.IsNullOrEmpty(restoModel.ReservationUrl) && !string.IsNullOrEmpty(restoModel.ReservationSystem);
			if (restoModel.Pictures != null)
			{
				MealPictures = restoModel.Pictures.
					Select(i => i.ToHttpsUrl()).ToArray();
			}

			if (restoModel.CarouselInformations != null)
			{
				RoomPictures = restoModel.CarouselInformations.
					Select(i => i.ToHttpsUrl()).ToArray();
			}

			// The citation quote wins over the chef's speech when it is not blank; HTML entities
			// are decoded and tags stripped before display.
			string description = (!string.IsNullOrWhiteSpace(restoModel.CitationInfo?.Quote) ? restoModel.CitationInfo?.Quote : restoModel.Chef?.Speech) ?? string.Empty;
			ChefComment = HtmlSuppressor.StripTagsRegexCompiled(HttpUtility.HtmlDecode(description), string.Empty);
			MenuPriceDescription = restoModel.RestaurantPriceDescription;

			List<StaffViewModel> staffList = new List<StaffViewModel>();
			// The chef is added to the staff list even without a photo, while the wine waiter,
			// host and room director are added only when they have at least one square image.
			if (restoModel.Chef != null)
			{
				ChefImagePath = restoModel.Chef.SquareMedias?.FirstOrDefault()?.ToHttpsUrl();
				ChefName = restoModel.Chef.Name;
				Chef = new StaffViewModel { Image = restoModel.Chef.SquareMedias?.FirstOrDefault()?.ToHttpsUrl(), Name = restoModel.Chef.Name, Job = AppResources.PropertyChefText };
				staffList.Add(Chef);
			}
			// A non-blank citation image replaces the chef image set just above.
			if (restoModel.CitationInfo?.SquareMedias?.FirstOrDefault() is String && !string.IsNullOrWhiteSpace(restoModel.CitationInfo?.SquareMedias?.FirstOrDefault()))
			{
				ChefImagePath = restoModel.CitationInfo.SquareMedias.FirstOrDefault().ToHttpsUrl();
			}
			if (restoModel.Winewaiter != null)
			{
				WineWaiter = new StaffViewModel { Image = restoModel.Winewaiter.SquareMedias?.FirstOrDefault()?.ToHttpsUrl(), Name = restoModel.Winewaiter.Name, Job = AppResources.PropertyWineWaiterText };
				if (restoModel.Winewaiter.SquareMedias?.Count() > 0)
					staffList.Add(WineWaiter);
			}
			if (restoModel.Etablissement?.Host != null)
			{
				Host = new StaffViewModel { Image = restoModel.Etablissement.Host.SquareMedias?.FirstOrDefault()?.ToHttpsUrl(), Name = restoModel.Etablissement.Host.Name, Job = AppResources.PropertyHostText };
				if (restoModel.Etablissement.Host.SquareMedias?.Count() > 0)
					staffList.Add(Host);
			}
			if (restoModel.RoomDirector != null)
			{
				RoomDirector = new StaffViewModel { Image = restoModel.RoomDirector.SquareMedias?.FirstOrDefault()?.ToHttpsUrl(), Name = restoModel.RoomDirector.Name, Job = AppResources.PropertyRoomDirectorText };
				if (restoModel.RoomDirector.SquareMedias?.Count() > 0)
					staffList.Add(RoomDirector);
			}
			StaffList = staffList;
			// Builds the public share link from the base URL for the language, the country slug,
			// the fixed "restaurant" segment and the restaurant slug.
			ShareUrl = _configurationService.GetBaseUrl(_configurationService.CurrentLanguageDefinition.value) + "/" + restoModel.Etablissement.Country.Slug + "/restaurant/" + restoModel.SlugUrl;

			// Setting RestaurantHotelId makes IsHotelRestaurant true and enables the link back to
			// the parent hotel.
			if (restoModel.Etablissement?.Hotel != null)
			{
				RestaurantHotelId = restoModel.Etablissement.Hotel.Id;
				SeeHotelTappedCommand = new Command(async () =>
				{
					// When this page was opened from that same hotel, going back avoids stacking a
					// second copy of the hotel page; otherwise a new hotel page is pushed with
					// this page as its origin.
					if (_navigationData.OriginId.HasValue && _navigationData.OriginId.Value == restoModel.Etablissement.Hotel.Id)
					{
						await NavigationService.NavigateBackAsync();
					}
					else
					{
						EstablishmentPageParams param = new EstablishmentPageParams("Hotel",
							restoModel.Etablissement.Hotel.Name, restoModel.Etablissement.Subtitle,
							restoModel.Etablissement.Hotel.Id, CurrentItemId, false);
						await PushTo<EstablishmentPageViewModel>(param, true, true);
					}
				});
			}
		}

		/// <summary>
		/// Fills hotel-specific data, then calls the shared mapper, then builds rooms, prices,
		/// booking choices and hotel commands. Several commands set by the shared mapper, such as
		/// CallEstablishmentCommand, are replaced here.
		/// </summary>
		private async Task Map(HotelModel hotelModel)
		{
			Type = "Hotel";
			Name = hotelModel.Name;
			TotalRooms = hotelModel.TotalRooms;
			await Map(hotelModel.Etablissement);
			if (hotelModel.Etablissement != null && hotelModel.Etablissement.roadsToHappiness != null)
			{
				// Each road becomes its own view model with an https image URL; the list stays
				// unchanged when the establishment or its roads are null.
				HappinessRoads = hotelModel.Etablissement.roadsToHappiness.ConvertAll(roadModel => new HappinessRoadViewModel(NavigationService, _configurationService, _userService, _websiteAuthentificationService)
				{
					Title = roadModel.Title,
					Image = roadModel.Picture.ToHttpsUrl(),
					Url = roadModel.Url
				});
			}
			// Takes up to five room images, ordered by their position within each room, so the
			// first image of every room comes before any second image. For example, rooms A [a0,
			// a1] and B [b0, b1] give a0, b0, a1, b1; the stable sort keeps the room order within
			// each position.
			RoomsImages = hotelModel.Rooms?.Where(r => r.Images != null)
					.SelectMany(room => room.Images?.Select((image, i) => new { i, image }))
					.Where(r => r != null && !string.IsNullOrEmpty(r.image))
					.OrderBy(r => r.i)
					.Take(5)
					.Select(i => i.image.ToHttpsUrl()).ToList();

			// Disabled rooms are skipped and the rest are ordered by their minimum price
			// ascending. A null Rooms collection leaves RoomsList null.
			RoomsList = hotelModel.Rooms?.Where(r => !r.Disabled)
				.Select(room =>
				{
					// Each room view model comes from the dependency container, so its own
					// dependencies are injected there.
					RoomViewModel roomViewModel = App.DependencyContainer.Resolve<RoomViewModel>();
					roomViewModel.Images = room.Images?.Where(i => i != null).Select(i => i.ToHttpsUrl()).ToArray();
					roomViewModel.Description = StringExtensions.CleanHtmlList(room.LongDescription, "&#8226;");
					roomViewModel.Title = string.IsNullOrEmpty(room.Name) ? string.Empty : room.Name.ToUpper();
					// A price is formatted in the user's current currency only when it is
					// positive; zero leaves FormattedPrice unset on the room.
					if (room.MinPrice > 0)
						roomViewModel.FormattedPrice = _currencyConverter.GetConvertedDisplayPrice(room.MinPrice, hotelModel.Currency, _configurationService.CurrentCurrency);
					roomViewModel.Id = room.Id.ToString();
					roomViewModel.SynxisId = room.SynxisId;
					roomViewModel.SynxisHotelId = hotelModel.Etablissement?.SynxisId;
					roomViewModel.Price = room.MinPrice;
					roomViewModel.InitailPrice = room.MinPrice;
					roomViewModel.Currency = hotelModel.Currency;
					return roomViewModel;
				})?.OrderBy(r => r.Price)?.ToArray();

			if (hotelModel.Services != null)
			{
				// The addon mapper returns null for entries without a title, and those are
				// filtered out.
				AddonServices = hotelModel.Services.
					Select(s => Map(s, hotelModel.Currency)).
					Where(s => s != null).
					ToArray();
			}

			// The lowest positive price among enabled rooms: for rooms at 0, 180 and 120, plus a
			// disabled one at 90, the result is 120. With no such room, MinPrice is 0 and
			// BookFromCta shows the plain booking text.
			double? minPrice = hotelModel.Rooms?.Where(M => (M.MinPrice > 0) && !M.Disabled)?.OrderBy(M => M.MinPrice)?.FirstOrDefault()?.MinPrice;
			if (minPrice.HasValue)
			{
				MinPrice = minPrice.Value;
				FormattedPrice = _currencyConverter.GetConvertedDisplayPrice(minPrice.Value, hotelModel.Currency, _configurationService.CurrentCurrency);
			}
			else
			{
				MinPrice = 0;
				FormattedPrice = string.Empty;
			}
			OnPropertyChanged("BookFromCta");

			// Replaces the direct dial command from the shared mapper: the hotel button calls a
			// phone number chosen for the caller's country instead.
			CallEstablishmentCommand = new Command(async () =>
			{
				// Stays "OTHER" when location permission is refused, no last known location exists
				// or reverse geocoding returns no placemark.
				string countryCode = "OTHER";
				if (await CheckPermissionsAsync<Permissions.LocationWhenInUse>())
				{
					var loc = await GetLastKnownLocationAsync();
					if (loc != null)
					{
						var p = await Geocoding.GetPlacemarksAsync(loc);
						if (p != null && p.Any())
						{
							countryCode = p.First().CountryCode;
						}
					}
				}
				// A null result from the country lookup means no call is placed; dialer exceptions
				// are discarded as in PhoneCommand.
				var resDefinition = await _searchService.GetPhoneCountry(_configurationService.CurrentLanguageDefinition.ToApiValue, countryCode);
				if (resDefinition != null)
				{
					try
					{
						PhoneDialer.Open(resDefinition.Phone);
					}
					catch (Exception)
					{
					}
				}
			});
			// InitializeAsync later replaces this command with one bound to OpenMapAction, which
			// builds the same pins.
			OpenMapCommand = new Command(async () =>
			{
				var mapViewModel = new MapViewModel(NavigationService, _configurationService, _userService);
				mapViewModel.MinZoomRadius = 10;
				Position position = new Position(Position.Latitude, Position.Longitude);
				CustomPin mainCustomPin = new CustomPin
				{
					PinType = Type.Equals("Hotel", StringComparison.InvariantCultureIgnoreCase) ? CustomPinType.Hotel : CustomPinType.Restaurant,
					Position = position,
					Label = !string.IsNullOrWhiteSpace(Name) ? Name : " ",
					DetailImg = Images?.Count > 0 ? (Images)?.First() : string.Empty,
					Address = Address1 + "," + Address2,
					AllowCluster = false
				};
				mainCustomPin.Clicked += async (CustomPin clickedPin) =>
				{
					Location location = new Location(clickedPin.Position.Latitude, clickedPin.Position.Longitude);
					MapLaunchOptions options = new MapLaunchOptions { NavigationMode = NavigationMode.Driving, Name = clickedPin.Label + ", " + clickedPin.Address };
					await Xamarin.Essentials.Map.OpenAsync(location, options);
				};
				mapViewModel.Pins.Add(mainCustomPin);
				mapViewModel.Pins.AddRange(_pointsOfInterests);
				await NavigationService.PushModal(typeof(ModalMap), mapViewModel);
			});
			// Opens the gallery at the image currently shown in the carousel.
			OpenGalleryCommand = new Command(async () =>
			{
				var galleryViewModel = new GalleryViewModel(NavigationService, _configurationService, _userService, Images);
				galleryViewModel.CurrentImageIndex = CurrentImageIndex;
				await NavigationService.PushModal(typeof(Gallery), galleryViewModel);
			});
			ShareCommand = new Command(async () =>
			{
				ShareTextRequest request = new ShareTextRequest
				{
					Text = AppResources.ShareHotelMessage,
					Title = AppResources.ShareHotelTitle,
					Uri = ShareUrl,
				};
				await Share.RequestAsync(request);
			});
			ExperienceTappedCommand = new Command<ExperienceViewModel>(async (ExperienceViewModel xp) =>
			{
				IsBusy = true;
				await NavigationService.NavigateToAsync(typeof(ExperiencePage), xp, false, true);
				IsBusy = false;
			});

			// Both buttons share one command instance, which opens the rooms page with the mapped
			// room list and the hotel model.
			BookCommand = SeeRoomsTappedCommand = new Command(async () =>
				await PushTo<RoomsPageViewModel>(new RoomsPageParams(RoomsList, hotelModel), true));

			// Sets exactly one of the three button flags to true: online booking without a DMC,
			// plan-a-trip when a DMC exists and booking or the plan button is enabled, and central
			// booking in every other case, including a null establishment.
			if (hotelModel.Etablissement != null &&
					hotelModel.Etablissement.HasOnlineBooking && hotelModel.Etablissement.DMC == null)
			{
				ShowBookingButton = true;
			}
			else if (hotelModel.Etablissement != null && (hotelModel.Etablissement.DisplayPlanATripButton || hotelModel.Etablissement.HasOnlineBooking) && hotelModel.Etablissement.DMC != null)
			{
				ShowPlanTripButton = true;
			}
			else
			{
				ShowCentralBookingButton = true;
			}

			// Hotels have no chef block, so these fields are cleared.
			ChefImagePath = string.Empty;
			ChefName = string.Empty;
			ChefComment = string.Empty;
			if (hotelModel.Etablissement != null)
			{
				// The hotel share link uses the country slug and the establishment slug, with no
				// type segment.
				ShareUrl = _configurationService.GetBaseUrl(_configurationService.CurrentLanguageDefinition.value) + "/" + hotelModel.Etablissement.Country.Slug + "/" + hotelModel.Etablissement.SlugUrl;

				// Plan-a-trip opens the same page as ShareUrl inside a modal web view with the
				// app's user agent appended.
				PlanTripCommand = new Command(async () =>
				{
					WebViewViewModel viewModel = new WebViewViewModel(NavigationService, _configurationService, _userService, _websiteAuthentificationService)
					{
						Url = _configurationService.GetBaseUrl(_configurationService.CurrentLanguageDefinition.value) + "/" + hotelModel.Etablissement.Country.Slug + "/" + hotelModel.Etablissement.SlugUrl,
						CanNavigate = true,
						AllowTargetBlank = true,
						UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat)
					};
					await NavigationService.PushModal(typeof(ModalWebView), viewModel);
				});
				// Central booking opens the request form for this establishment id on the site for
				// the current language.
				CentralBookCommand = new Command(async () =>
				{
					WebViewViewModel viewModel = new WebViewViewModel(NavigationService, _configurationService, _userService, _websiteAuthentificationService)
					{
						Url = $"{_configurationService.GetBaseUrl(_configurationService.CurrentLanguageDefinition.value)}/request-a-property-popin/{hotelModel.Etablissement.Id}",
						CanNavigate = true,
						AllowTargetBlank = true,
						UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat),
					};
					await NavigationService.PushModal(typeof(ModalWebView), viewModel);
				});
			}
		}

		private string FixVideoUrl(string videoUrl)
		{
			if (!string.IsNullOrEmpty(videoUrl))
			{
				// Everything after ".mp4" is dropped, so "clip.mp4?t=1" becomes "clip.mp4"; a URL
				// without ".mp4" keeps its full length. Null or empty input is returned unchanged.
				int indexStart = videoUrl.IndexOf(".mp4");
				if (indexStart >= 0)
					videoUrl = videoUrl.Substring(0, indexStart + 4);

				// Runs after the cut at ".mp4". Every "&" becomes "&amp;", and then "&amp;amp;"
				// collapses back, so an already escaped ampersand is not escaped twice. For
				// example, "a&b&amp;c" becomes "a&amp;b&amp;c". Double quotes are removed.
				return videoUrl.Replace("&", "&amp;").Replace("&amp;amp;", "&amp;").Replace("\"", "");
			}
			return videoUrl;
		}
		/// <summary>
		/// Fills every field shared by hotels and restaurants. A null model returns at once,
		/// leaving _establishmentId and the shared fields unset. It awaits the points-of-interest
		/// query, so callers must await it before reading PointOfInterests or _establishmentId.
		/// </summary>
		private async Task Map(EtablissementModel etablissementModel)
		{
			if (etablissementModel == null)
				return;
			_establishmentId = etablissementModel.Id;
			// A linked Hotel marks the light restaurant variant, which later hides the commitments
			// text and the scroll to experiences.
			IsRestoLightPage = etablissementModel.Hotel != null;

			VideoThumbnail = etablissementModel.VideoThumbnail;
			Video = etablissementModel.VideoUrl;
			// On Android the media source is built only when a URL exists and IsVideoLoading turns
			// on; on other platforms the video source is assigned regardless, and ShowIOSVideo
			// gates whether it is shown.
			if (Device.RuntimePlatform == "Android")
			{
				HasVideoPiksel = !string.IsNullOrWhiteSpace(etablissementModel.UrlVideoPiksel);
				if (HasVideoPiksel)
				{
					AndroidUrlVideoPiksel = MediaSource.FromUri(new Uri(FixVideoUrl(etablissementModel.UrlVideoPiksel)));
					IsVideoLoading = true;
				}
			}
			else
			{
				HasVideoPiksel = !string.IsNullOrWhiteSpace(etablissementModel.UrlVideoPiksel);
				IOSUrlVideoPiksel = VideoSource.FromUri(FixVideoUrl(etablissementModel.UrlVideoPiksel));
			}
			Location = etablissementModel.GetLocalisation();

			// A missing Qualitelis object passes null to Convert.ToDecimal, which gives 0; the
			// average is then divided by Constants.EstablishmentRateRatio to get the displayed
			// note.
			NoteElsaNor = (Convert.ToDecimal(etablissementModel.Qualitelis?.SatisfactionAverage, CultureInfo.InvariantCulture)) / Constants.EstablishmentRateRatio;
			NoteElsaNorId = etablissementModel.Qualitelis?.Id;
			NoteTripAdvisor = etablissementModel.TripadvisorRating.HasValue ?
				Convert.ToDecimal(etablissementModel.TripadvisorRating, CultureInfo.InvariantCulture) : 0;
			ElsaNorReviewCount = etablissementModel.Qualitelis?.NbAnsweredSurveys ?? 0;
			// Absent TripAdvisor counts become 0, which makes ReviewDetailAction return early for
			// that source.
			TripAdvisorReviewCount = etablissementModel.TripadvisorNumReviews.HasValue ? Convert.ToInt16(etablissementModel.TripadvisorNumReviews) : 0;
			TripAdvisorSubratings = etablissementModel.Subratings;
			Phone = etablissementModel.Phone;
			Fax = etablissementModel.Fax;
			WebSite = etablissementModel.Website;
			WorkMessage= HtmlSuppressor.StripTagsRegexCompiled(HttpUtility.HtmlDecode(etablissementModel.WorkMessage), string.Empty);
			Subtitle = etablissementModel.ShortName;
			OwnerName = etablissementModel.OwnerName;
			EntranceYear = Convert.ToString(etablissementModel.EntranceYear);
			DirectorName = etablissementModel.DirectorName;
			// A non-empty short description is wrapped in double quotes; an empty one stays empty
			// so no stray quotes appear.
			ShortDescription = !string.IsNullOrEmpty(etablissementModel.ShortDescription) ? "\"" + etablissementModel.ShortDescription + "\"" : string.Empty;
			LongDescription = HtmlSuppressor.StripTagsRegexCompiled(HttpUtility.HtmlDecode(etablissementModel.LongDescription), string.Empty);
			// Tags are stripped before decoding here, the reverse of the order used for
			// LongDescription.
			CommitmentsDescription = !IsRestoLightPage ? HttpUtility.HtmlDecode(HtmlSuppressor.StripTagsRegexCompiled(etablissementModel.CommitmentDescription, string.Empty)) : string.Empty;
			Airport = HttpUtility.HtmlDecode(etablissementModel.AirportDistanceDescription);
			TrainStation = HttpUtility.HtmlDecode(etablissementModel.TrainStationDistanceDescription);
			Access = HttpUtility.HtmlDecode(etablissementModel.Access);
			GpsDescription = HttpUtility.HtmlDecode(etablissementModel.GpsDescription);
			HasHelico = etablissementModel.HasHelico;
			// Reads the hour offset from the first three characters and the minutes from
			// characters five and six. For "+02:30", the hours parse to 2 and the minutes to 30,
			// giving UTC plus 2 h 30. With fewer than six characters, or unparsable minutes, only
			// the hours are applied. LocalTime is computed once here and does not advance by
			// itself.
			if (etablissementModel.Timezone?.Length >= 3 && int.TryParse(etablissementModel.Timezone.Substring(0, 3), out int diffTime))
			{
				if (etablissementModel.Timezone.Length >= 6 && int.TryParse(etablissementModel.Timezone.Substring(4, 2), out int diffMinutes))
				{
					LocalTime = DateTime.UtcNow
						.AddHours(diffTime)
						.AddMinutes(diffMinutes).TimeOfDay;
				}
				else
				{
					LocalTime = DateTime.UtcNow
						.AddHours(diffTime)
						.TimeOfDay;
				}
			}
			// Establishment images are used first; the first cover image is the fallback only when
			// that list is empty.
			List<string> imagesList = new List<string>();
			if (etablissementModel.Images != null)
			{
				imagesList.AddRange(etablissementModel.Images?.Select(img => img.ToHttpsUrl()));
			}
			if (!imagesList.Any() && etablissementModel.ImageCover != null)
			{
				imagesList.Add(etablissementModel.ImageCover?.FirstOrDefault().ToHttpsUrl());
			}
			// Duplicates are removed before display, and the index reset makes PhotoCount start at
			// "1/N".
			Images = new ObservableList<string>(imagesList.Distinct().ToList());
			CurrentImageIndex = 0;
			if (etablissementModel.EtablissementExperiences != null)
			{
				Experiences = etablissementModel.EtablissementExperiences.Select(MapExperiences).
					ToArray();
			}

			// Coordinates are parsed with the invariant culture so a decimal point is read the
			// same way on every device locale.
			double latitude = Convert.ToDouble(etablissementModel.Latitude, CultureInfo.InvariantCulture);
			double longitude = Convert.ToDouble(etablissementModel.Longitude, CultureInfo.InvariantCulture);
			// A 10-mile span around the establishment gives a bounding box: each edge is the
			// center plus or minus half of the span's degrees.
			var mapSpan = MapSpan.FromCenterAndRadius(new Position(Convert.ToDouble(latitude, CultureInfo.InvariantCulture), Convert.ToDouble(longitude, CultureInfo.InvariantCulture)), Distance.FromMiles(10));
			double nordPoint = mapSpan.Center.Latitude + (mapSpan.LatitudeDegrees / 2);
			double sudPoint = mapSpan.Center.Latitude - (mapSpan.LatitudeDegrees / 2);
			double eastPoint = mapSpan.Center.Longitude + (mapSpan.LongitudeDegrees / 2);
			double westPoint = mapSpan.Center.Longitude - (mapSpan.LongitudeDegrees / 2);

			// Nearby points of interest are fetched for that box; a null result leaves
			// PointOfInterests null.
			var pois = await _searchService.GetPointsOfInterest(_configurationService.CurrentLanguageDefinition.ToApiValue, sudPoint, nordPoint, westPoint, eastPoint);
			PointOfInterests = pois?.Select(i => MapPoi(i)).ToArray();
			Position = new Position(latitude, longitude);
			Address1 = etablissementModel.Address1;
			Address2 = etablissementModel.GetAddress2();
			Address3 = etablissementModel.GetLocalisation();
			// Dials the establishment's own number and discards any dialer exception;
			// Map(HotelModel) replaces this command for hotels.
			CallEstablishmentCommand = new Command(() =>
			{
				try
				{
					PhoneDialer.Open(etablissementModel.Phone);
				}
				catch (Exception)
				{
				}
			});
			// Newlines and carriage returns become spaces after HTML decoding, so the closing
			// texts display on one line; null or empty input gives an empty string.
			AnnualClosing = !string.IsNullOrEmpty(etablissementModel.AnnualClosingDescription) ? HtmlSuppressor.StripTagsRegexCompiled(HttpUtility.HtmlDecode(etablissementModel.AnnualClosingDescription).Replace('\n', ' ').Replace('\r', ' '), string.Empty) : string.Empty;
			Closing = !string.IsNullOrEmpty(etablissementModel.ClosingDescription) ? HtmlSuppressor.StripTagsRegexCompiled(HttpUtility.HtmlDecode(etablissementModel.ClosingDescription).Replace('\n', ' ').Replace('\r', ' '), string.Empty) : string.Empty;
			// The grouping mapper returns null for a null array, which becomes an empty list so
			// the payment loop below can always iterate.
			this.Services = Map(etablissementModel.Services) ?? new List<EstablishmentServiceViewModel>();
			// Collects up to five highlighted service keys in their numbered order, skipping empty
			// ones.
			var highlightKeyServices = new List<string>();
			if (!string.IsNullOrEmpty(etablissementModel.KeyServiceOne))
			{
				highlightKeyServices.Add(etablissementModel.KeyServiceOne);
			}

			if (!string.IsNullOrEmpty(etablissementModel.KeyServiceTwo))
			{
				highlightKeyServices.Add(etablissementModel.KeyServiceTwo);
			}

			if (!string.IsNullOrEmpty(etablissementModel.KeyServiceThree))
			{
				highlightKeyServices.Add(etablissementModel.KeyServiceThree);
			}

			if (!string.IsNullOrEmpty(etablissementModel.KeyServiceFour))
			{
				highlightKeyServices.Add(etablissementModel.KeyServiceFour);
			}

			if (!string.IsNullOrEmpty(etablissementModel.KeyServiceFive))
			{
				highlightKeyServices.Add(etablissementModel.KeyServiceFive);
			}

			// First picks, from the raw services, those whose description is one of the keys and
			// whose code detail is present.
			if (highlightKeyServices.Count > 0 && etablissementModel.Services != null)
			{
				MainServices = etablissementModel.Services.
					Where(i =>
					  i.Service?.Description != null && !string.IsNullOrEmpty(i?.Service?.CodeDetail) && highlightKeyServices.Contains(i.Service.Description)).Select(
					  s => new EstablishmentServiceItemViewModel(s.Service.Description ?? string.Empty, s.Service.CodeDetail ?? string.Empty)).ToArray();
			}

			// Rebuilds MainServices in key order: an item matched by Id is reused; otherwise the
			// localized resource text for the key is used for both arguments. A key with neither a
			// match nor a resource string is dropped.
			if (highlightKeyServices.Count > 0)
			{
				List<EstablishmentServiceItemViewModel> List = new List<EstablishmentServiceItemViewModel>();
				foreach (string s in highlightKeyServices)
				{
					var item = MainServices?.FirstOrDefault(i => i.Id.Equals(s));
					if (item != null)
					{
						List.Add(item);
					}
					else
					{
						string key = AppResources.ResourceManager.GetString(s);
						if (!string.IsNullOrEmpty(key))
						{
							List.Add(new EstablishmentServiceItemViewModel(key, key));
						}
					}
				}
				// Replaces the filtered list from the previous step; with no highlighted keys
				// MainServices keeps whatever it had.
				MainServices = List;
			}

			if (etablissementModel.Restaurants != null)
			{
				Restaurants = etablissementModel.Restaurants.Select(restaurant => Map(restaurant, etablissementModel))
					.ToArray();
			}
			// Assigned late, but the setter raises Email, so the mail address binding updates.
			ShortName = etablissementModel.ShortName;
			// Only services with the payment icon are inspected, and only items whose Id contains
			// "rcCarte".
			List<string> paymentImages = new List<string>();
			foreach (EstablishmentServiceViewModel service in Services)
			{
				if (service.Icon == "ico-payment")
				{
					foreach (EstablishmentServiceItemViewModel servicesItem in service.ServicesItems)
					{
						if (servicesItem.Id != null && servicesItem.Id.Contains("rcCarte"))
						{
							// The prefix is removed and the rest lowercased, so "rcCarteVisa"
							// becomes "visa" and adds the visa image. Card names outside the five
							// cases add nothing.
							switch (servicesItem.Id.Replace("rcCarte", string.Empty).ToLower())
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
							}
						}
					}
				}
			}
			PaymentImages = paymentImages;
		}

		/// <summary>
		/// Turns one point of interest into a map pin with a callout. Type "3" maps to
		/// EntertainmentAndCulture, "2" to TourismAndSport and any other value to Other; a blank
		/// title becomes a single space.
		/// </summary>
		private static CustomPin MapPoi(PointOfInterestModel i) => new CustomPin
		{
			Position = new Position(Convert.ToDouble(i.Latitude, CultureInfo.InvariantCulture), Convert.ToDouble(i.Longitude, CultureInfo.InvariantCulture)),
			DetailImg = i.Medias?.FirstOrDefault()?.ToHttpsUrl(),
			Label = !string.IsNullOrWhiteSpace(i.Title) ? i.Title : " ",
			PinType = i.Type == "3" ? CustomPinType.EntertainmentAndCulture : i.Type == "2" ? CustomPinType.TourismAndSport : CustomPinType.Other,
			ShowCallOut = true
		};

		/// <summary>
		/// The first carousel image becomes the thumbnail. The full image list is built only when
		/// that first image exists, otherwise it stays default; the category is the first label in
		/// upper case, or empty.
		/// </summary>
		private ExperienceViewModel MapExperiences(EtablissementExperienceModel i)
		{
			var vm = new ExperienceViewModel(NavigationService, _configurationService, _userService, _searchService)
			{
				ImagePath = i.CarouselMedias?.FirstOrDefault()?.ToHttpsUrl(),
				Images = i.CarouselMedias?.FirstOrDefault() != null ? i.CarouselMedias?.Select(img => img.ToHttpsUrl())?.ToArray() : default,
				Category = i.Categories?.FirstOrDefault()?.Label?.ToUpper() ?? string.Empty,
				Title = i.CarouselTitle,
				Description = HtmlSuppressor.StripTagsRegexCompiled(HttpUtility.HtmlDecode(i.CitationText), string.Empty)
			};
			return vm;
		}

		/// <summary>
		/// Returns null for a null model or an empty title, which Map(HotelModel) filters out. A
		/// price is shown only when positive, converted from the hotel currency to the user's
		/// current one.
		/// </summary>
		private AddonServiceViewModel Map(AddonServiceModel addonModel, CurrencyModel currency)
		{
			if (!string.IsNullOrEmpty(addonModel?.Title))
			{
				return new AddonServiceViewModel
				{
					Image = addonModel.Image?.ToHttpsUrl(),
					Title = addonModel.Title,
					Description = addonModel.Description?.CleanHtmlList("&#8226;"),
					FormattedPrice = addonModel.Price > 0 ? _currencyConverter.GetConvertedDisplayPrice(addonModel.Price, currency, _configurationService.CurrentCurrency) : string.Empty,
				};
			}
			return null;
		}

		/// <summary>
		/// Builds the compact card for one restaurant of an establishment, with a shortened
		/// citation, the chef's rectangle image and name, and a command to open the restaurant's
		/// full page.
		/// </summary>
		private RestaurantLightViewModel Map(RestaurantModel restaurantModel, EtablissementModel etablissementModel)
		{
			string citation = string.Empty;
			string chefImage = string.Empty;
			string chefName = string.Empty;
			string description = (!string.IsNullOrWhiteSpace(restaurantModel.CitationInfo?.Quote) ? restaurantModel.CitationInfo?.Quote : restaurantModel.Chef?.Speech);
			if (!string.IsNullOrEmpty(description))
			{
				citation = HtmlSuppressor.StripTagsRegexCompiled(HttpUtility.HtmlDecode(description), string.Empty);
				// A citation over 250 characters is cut at the first space at or after index 250,
				// or at 250 when no later space exists, then "..." is appended. For example, a
				// space at 263 keeps 263 characters.
				if (!string.IsNullOrEmpty(citation) && citation.Length > 250)
				{
					int indexEnd = citation.IndexOf(' ', 250);
					citation = citation.Substring(0, indexEnd > 0 ? indexEnd : 250) + "...";
				}
			}
			if (restaurantModel.Chef != null)
			{
				chefImage = restaurantModel.Chef.RectangleMedias?.FirstOrDefault()?.ToHttpsUrl();
				chefName = restaurantModel.Chef.Name;
			}
			// Uses the restaurant's first picture, else the establishment's first cover image,
			// else an empty string.
			string mealPictures = !(restaurantModel.Pictures?.Length > 0) ? etablissementModel.ImageCover?.FirstOrDefault()?.ToHttpsUrl() ?? string.Empty : restaurantModel.Pictures.First().ToHttpsUrl();
			var restoLight = new RestaurantLightViewModel(NavigationService, _configurationService, _userService, this, _websiteAuthentificationService, restaurantModel.Id, restaurantModel.RestaurantName, restaurantModel.ReservationUrl ?? string.Empty, restaurantModel.ReservationSystem ?? string.Empty, mealPictures, chefImage, chefName, citation);
			// Goes back when this page was opened from that same restaurant; otherwise pushes a
			// new restaurant page with this page's id as its origin.
			restoLight.SeeDetailCommand = new Command(async () =>
			{
				if (_navigationData.OriginId.HasValue && _navigationData.OriginId.Value == restoLight.Id)
				{
					await NavigationService.NavigateBackAsync();
				}
				else
				{
					EstablishmentPageParams param = new EstablishmentPageParams("Restaurant",
						restoLight.Name, string.Empty, restoLight.Id, CurrentItemId, false);
					await PushTo<EstablishmentPageViewModel>(param, true, true);
				}
			});
			return restoLight;
		}

		/// <summary>
		/// Groups services by category title, taking the title and icon from the first entry of
		/// each group; entries without a category are skipped. An item with a blank code detail
		/// uses the resource string named by its description as a fallback.
		/// </summary>
		private List<EstablishmentServiceViewModel> Map(ServiceElementModel[] services)
		{
			if (services == null)
				return null;
			return
				(services.Where(s => s.Service?.CategoryServices != null).GroupBy(s => s.Service.CategoryServices.Title).Select(s => new EstablishmentServiceViewModel
				{
					Title = s.First().Service.CategoryServices.Title,
					Icon = s.First().Service.CategoryServices.Picto,
					ServicesItems = s.Select(item => new EstablishmentServiceItemViewModel(item.Service.Description, string.IsNullOrWhiteSpace(item.Service.CodeDetail) ? AppResources.ResourceManager.GetString(item.Service.Description) : item.Service.CodeDetail)).ToList()
				}).ToList());
		}

		#region multilingual

		/// <summary>
		/// Re-raises every computed text built from resource strings so bindings re-read them after
		/// a language change; the stored values themselves are not remapped.
		/// </summary>
		public override void ChangeMultilingualProperties()
		{
			base.ChangeMultilingualProperties();

			OnPropertyChanged(nameof(DirectorNameText));
			OnPropertyChanged(nameof(OwnerNameText));
			OnPropertyChanged(nameof(EntranceYearText));
			OnPropertyChanged(nameof(NbRoomsText));
			OnPropertyChanged(nameof(ChefNameText));
			OnPropertyChanged(nameof(BookFromCta));
			OnPropertyChanged(nameof(DateAndServicesText));
			OnPropertyChanged(nameof(TripAdvisorReviewsText));
			OnPropertyChanged(nameof(ElsaNorReviewsText));
		}

		public string DirectorNameText => string.Format(AppResources.PropertyOwnerNameText, DirectorName);
		public string OwnerNameText => AppResources.Proprietors + " - " + OwnerName;
		public string EntranceYearText => string.Format(AppResources.MemberSince, EntranceYear);
		public string NbRoomsText => string.Format(AppResources.PropertyNbRoomsText, TotalRooms);
		public string ChefNameText => string.Format(AppResources.PropertyChefNameText, ChefName, AppResources.PropertyChefText);
		/// <summary>
		/// Empty until Type is set. A hotel with a positive MinPrice shows the from-price text with
		/// FormattedPrice, a hotel without one shows the plain booking text, and any other type
		/// shows the book-a-table text, all in upper case.
		/// </summary>
		public string BookFromCta => !string.IsNullOrEmpty(Type) ? (Type.Equals("Hotel", StringComparison.InvariantCultureIgnoreCase) ?
					   MinPrice > 0 ? string.Format(AppResources.PropertyBookFromCta, FormattedPrice) : AppResources.PropertyBookText : AppResources.PropertyBookATableText).ToUpper() : string.Empty;
		public string TripAdvisorReviewsText => $"{TripAdvisorReviewCount} {AppResources.PropertyReviewsText}";
		public string ElsaNorReviewsText => $"{ElsaNorReviewCount} {AppResources.PropertyReviewsText}";
		public string DateAndServicesText => AppResources.PropertyDateAndServicesText;

		#endregion

	}
}
