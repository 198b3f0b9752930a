/*
 * Drives a page that shows one of the user's travel books. InitializeAsync fetches the stay list
 * for the current language, turns it into TravelBooks, picks one stay and loads its full content
 * through GetTravelBook; a user with no stays gets suggested hotels instead. MapTravelBook is the
 * one place that copies a fetched book into the hotel fields, stay dates, Details, Addresses and
 * Filters, and it relies on TravelBookListItem and TravelBooks having the same order. The derived
 * texts and filtered lists are computed on each read from those fields, SelectedIndex and
 * CurrentFilter, so they refresh only when a change notification is raised for them. Commands page
 * between stays, open detail pages and hand an address to the public maps web service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElsaNor.Enum;
using ElsaNor.Models.Account;
using ElsaNor.Extensions;
using ElsaNor.Interfaces.Converters;
using ElsaNor.Interfaces.Services;
using ElsaNor.Resources;
using ElsaNor.Services.Tracking;
using ElsaNor.Utils;
using ElsaNor.ViewParameters;
using ElsaNor.ViewModels.Account;
using ElsaNor.Views;
using ElsaNor.Views.Account;
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Essentials;
using ElsaNor.Models.Establishment;
using Newtonsoft.Json;
using System.Globalization;
using System.Windows.Input;
using ElsaNor.Models.Configuration;

namespace ElsaNor.ViewModels
{
    /// <summary>
    /// Uses IsBusy, Dialog, NavigationService and the configuration and user services from
    /// PageViewModel, and passes those services on to the child view models it creates.
    /// </summary>
    public class TravelBookViewModel : PageViewModel
    {
        private readonly ITravelBookService _travelBookService;
        private readonly ISearchService _searchService;
        private readonly ICurrencyConverter _currencyConverter;

        /// <summary>
        /// Kept from InitializeAsync so SeeDetailsAction can tell whether the page was opened for
        /// the stay now on show; null when the page was opened without TravelBookPageParams.
        /// </summary>
        private TravelBookPageParams _navigationData;

        /// <summary>
        /// Loaded only when the user has no travel books, just before the suggestions are mapped,
        /// because Map(EtablissementModel) reads it to pick each hotel's price currency; otherwise
        /// it stays null and the current currency is used.
        /// </summary>
        IEnumerable<CurrencyModel> _currencies { get; set; }

        private List<HotelItemViewModel> _suggestedEstablishments;
        /// <summary>
        /// Filled only in the no-stay branch of InitializeAsync, and left untouched when the
        /// service returns no suggestions.
        /// </summary>
        public List<HotelItemViewModel> SuggestedEstablishments
        {
            get => _suggestedEstablishments;
            set => SetProperty(ref _suggestedEstablishments, value);
        }

        /// <summary>
        /// Raw stay list in service order; MapTravelBook finds a fetched book's entry here by
        /// TravelBookItemId and uses that entry's position to index TravelBooks.
        /// </summary>
        public List<TravelBookListItem> TravelBookListItem { get; set; }

        private List<TravelBookItemViewModel> _travelBooks;
        /// <summary>
        /// One entry per item of TravelBookListItem, in the same order; after InitializeAsync it is
        /// never null, only empty when the service returns null.
        /// </summary>
        public List<TravelBookItemViewModel> TravelBooks
        {
            get => _travelBooks;
            set => SetProperty(ref _travelBooks, value);
        }

        private int _selectedIndex;
        /// <summary>
        /// Position of the shown stay in TravelBooks, or -1 when the stay was loaded by id. The
        /// change callback refreshes every derived text and list and re-queries both paging
        /// commands, because none of those raise their own notifications.
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set => SetProperty(ref _selectedIndex, value, () =>
            {
                OnPropertyChanged(nameof(NavigationText));
                OnPropertyChanged(nameof(HotelImageText));
                OnPropertyChanged(nameof(HotelImageSubText));
                OnPropertyChanged(nameof(SeeDetailsText));
                OnPropertyChanged(nameof(BooksAndMoviesTitleText));
                OnPropertyChanged(nameof(ExperiencesTitleText));
                OnPropertyChanged(nameof(ActivitiesTitleText));
                OnPropertyChanged(nameof(AddressesTitleText));

                OnPropertyChanged(nameof(SelectedGetReadyItems));
                OnPropertyChanged(nameof(SelectedExperiences));
                OnPropertyChanged(nameof(SelectedActivities));

                ((Command)PreviousTravelBookCommand).ChangeCanExecute();
                ((Command)NextTravelBookCommand).ChangeCanExecute();
            });
        }

        private List<FilterItemViewModel> _filters = new List<FilterItemViewModel>(0);
        public List<FilterItemViewModel> Filters
        {
            get => _filters;
            set => SetProperty(ref _filters, value);
        }

        private FilterItemViewModel _currentFilter;
        public FilterItemViewModel CurrentFilter
        {
            get => _currentFilter;
            set => SetProperty(ref _currentFilter, value, () =>
            {
                // Only the chosen filter keeps Selected set, within whatever list Filters holds at
                // this moment.
                foreach (var filter in Filters)
                {
                    filter.Selected = filter == value;
                }

                OnPropertyChanged(nameof(SelectedDestinationAndAmbassador));
            });
        }

        private long _hotelId;
        public long HotelId
        {
            get => _hotelId; set => SetProperty(ref _hotelId, value);
        }
        private string _hotelName;
        public string HotelName { get => _hotelName; set => SetProperty(ref _hotelName, value); }
        private string _hotelLocalisation;
        public string HotelLocalisation { get => _hotelLocalisation; set => SetProperty(ref _hotelLocalisation, value); }
        private string _hotelImage;
        public string HotelImage { get => _hotelImage; set => SetProperty(ref _hotelImage, value); }
        private long _stayId;
        public long StayId
        {
            get => _stayId; set => SetProperty(ref _stayId, value);
        }
        private DateTime _stayStartDate;
        public DateTime StayStartDate
        {
            get => _stayStartDate;
            set => SetProperty(ref _stayStartDate, value);
        }

        private DateTime _stayEndDate;
        public DateTime StayEndDate
        {
            get => _stayEndDate;
            set => SetProperty(ref _stayEndDate, value);
        }
        private string _digitalPassportUrl;
        public string DigitalPassportUrl { get => _digitalPassportUrl; set => SetProperty(ref _digitalPassportUrl, value); }
        private string _ownerImage;
        public string OwnerImage { get => _ownerImage; set => SetProperty(ref _ownerImage, value); }

        private List<TravelBookDetailsViewModel> _details;
        public List<TravelBookDetailsViewModel> Details
        {
            get => _details;
            set => SetProperty(ref _details, value);
        }

        private List<TravelBookAddressViewModel> _addresses;
        public List<TravelBookAddressViewModel> Addresses
        {
            get => _addresses;
            set => SetProperty(ref _addresses, value);
        }

        /// <summary>
        /// Content for the filter bar. "See all" (Id 0, or no filter yet) gives the destination and
        /// ambassador items. Ids 1 and 2 give the items whose MatchingFilter equals that Id. Any
        /// other Id, such as the address filter 6, gives an empty list. Results are ordered by
        /// Type, and the list is null while Details is null.
        /// </summary>
        public List<TravelBookDetailsViewModel> SelectedDestinationAndAmbassador
        {
            get
            {
                if (CurrentFilter == null || CurrentFilter.Id == 0)
                {
                    return Details?.FindAll(T => T.Type == TravelBookDetailsType.Destination || T.Type == TravelBookDetailsType.Ambassador)
                        .OrderBy(T => T.Type)
                        .ToList();
                }
                else if (CurrentFilter.Id == 1)
                {
                    return Details?.FindAll(T => T.MatchingFilter == 1)
                        .OrderBy(T => T.Type)
                        .ToList();

                }
                else if (CurrentFilter.Id == 2)
                {
                    return Details?.FindAll(T => T.MatchingFilter == 2)
                        .OrderBy(T => T.Type)
                        .ToList();
                }

                return new List<TravelBookDetailsViewModel>(0);
            }
        }

        /// <summary>
        /// These three lists are rebuilt on each read and come back null until a book has been
        /// mapped.
        /// </summary>
        public List<TravelBookDetailsViewModel> SelectedGetReadyItems
        {
            get => Details?.FindAll(T => T.Type == TravelBookDetailsType.Book || T.Type == TravelBookDetailsType.Movie || T.Type == TravelBookDetailsType.Playlist);
        }
        public List<TravelBookDetailsViewModel> SelectedExperiences
        {
            get => Details?.FindAll(T => T.Type == TravelBookDetailsType.Experience);
        }
        public List<TravelBookDetailsViewModel> SelectedActivities
        {
            get => Details?.FindAll(T => T.Type == TravelBookDetailsType.Activity);
        }

        private int bePreparedIndex;
        public int BePreparedIndex
        {
            get { return bePreparedIndex; }
            set
            {
                if (bePreparedIndex != value)
                {
                    bePreparedIndex = value;
                    OnPropertyChanged(nameof(BePreparedIndex));
                }
            }
        }

        private int experiencesIndex;
        public int ExperiencesIndex
        {
            get { return experiencesIndex; }
            set
            {
                if (experiencesIndex != value)
                {
                    experiencesIndex = value;
                    OnPropertyChanged(nameof(ExperiencesIndex));
                }
            }
        }

        private int activitiesIndex;
        public int ActivitiesIndex
        {
            get { return activitiesIndex; }
            set
            {
                if (activitiesIndex != value)
                {
                    activitiesIndex = value;
                    OnPropertyChanged(nameof(ActivitiesIndex));
                }
            }
        }

        private int addressesIndex;
        public int AddressesIndex
        {
            get { return addressesIndex; }
            set
            {
                if (addressesIndex != value)
                {
                    addressesIndex = value;
                    OnPropertyChanged(nameof(AddressesIndex));
                }
            }
        }

        private TravelBookAddressViewModel _selectedAddress;
        /// <summary>
        /// TravelBookAddressTappedCommand reads this instead of its command parameter and clears it
        /// afterwards, so choosing the same address again counts as a change.
        /// </summary>
        public TravelBookAddressViewModel SelectedAddress
        {
            get
            {
                return _selectedAddress;
            }
            set
            {
                if (_selectedAddress != value)
                {
                    _selectedAddress = value;
                    OnPropertyChanged(nameof(SelectedAddress));
                }
            }
        }

        /// <summary>
        /// Empty with no list, a single stay, or a stay loaded by id; otherwise a 1-based position,
        /// e.g. SelectedIndex 2 of five stays is formatted with 3 and 5.
        /// </summary>
        public string NavigationText
        {
            get
            {
                if (TravelBooks == null || TravelBooks.Count <= 1 || SelectedIndex == -1)
                {
                    return string.Empty;
                }

                return string.Format(ElsaNor.Resources.AppResources.TravelBookNavigationMessage, SelectedIndex + 1, TravelBooks.Count);
            }
        }
        /// <summary>
        /// Classifies the stay against today's date. Either date at DateTime.MinValue means nothing
        /// is mapped yet and gives an empty text. An end before today is a past stay, today between
        /// the dates (both inclusive) is the current stay, and a start after today is the next
        /// stay.
        /// </summary>
        public string HotelImageText
        {
            get
            {
                if (StayStartDate.Equals(DateTime.MinValue) || StayEndDate.Equals(DateTime.MinValue))
                {
                    return string.Empty;
                }

                if (StayEndDate.Date < DateTime.Now.Date)
                {
                    return ElsaNor.Resources.AppResources.TravelBookMyPastStay;
                }
                if (StayStartDate.Date <= DateTime.Now.Date && StayEndDate.Date >= DateTime.Now.Date)
                {
                    return ElsaNor.Resources.AppResources.TravelBookMyCurrentStay;
                }
                if (StayStartDate.Date > DateTime.Now.Date)
                {
                    return ElsaNor.Resources.AppResources.TravelBookMyNextStay;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Counts whole days to the start of a future stay: a start tomorrow gives the single-day
        /// text, and a start in 4 days gives the plural text formatted with 4 and upper-cased.
        /// Past, current and unset stays give an empty text, since their start is not after today.
        /// </summary>
        public string HotelImageSubText
        {
            get
            {
                if (StayStartDate.Date > DateTime.Now.Date)
                {
                    int remainingDays = (int)(StayStartDate.Date - DateTime.Now.Date).TotalDays;
                    if (remainingDays == 1)
                    {
                        return ElsaNor.Resources.AppResources.TravelBookBeginDay;
                    }
                    else
                    {
                        return string.Format(ElsaNor.Resources.AppResources.TravelBookBeginDays, remainingDays).ToUpper();
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Button text that matches SeeDetailsAction: once the stay has ended it offers the digital
        /// passport, otherwise the stay details; empty until stay dates are set.
        /// </summary>
        public string SeeDetailsText
        {
            get
            {
                if (StayStartDate.Equals(DateTime.MinValue) || StayEndDate.Equals(DateTime.MinValue))
                {
                    return string.Empty;
                }

                if (StayEndDate.Date < DateTime.Now.Date)
                {
                    return ElsaNor.Resources.AppResources.TravelBookPassportCTA.ToUpper();
                }

                return ElsaNor.Resources.AppResources.TravelBookSeeDetailsCTA.ToUpper();
            }
        }

        /// <summary>
        /// Section titles are the upper-cased resource followed by the item count in brackets, with
        /// 0 when the list is null; e.g. two books, a movie and a playlist give "(4)" here.
        /// </summary>
        public string BooksAndMoviesTitleText
        {
            get
            {
                return $"{ElsaNor.Resources.AppResources.TravelBookPrepareTitle.ToUpper()} ({SelectedGetReadyItems?.Count ?? 0})";
            }
        }
        public string ExperiencesTitleText { get => $"{ElsaNor.Resources.AppResources.TravelBookExperienceTitle.ToUpper()} ({SelectedExperiences?.Count ?? 0})"; }
        public string ActivitiesTitleText { get => $"{ElsaNor.Resources.AppResources.TravelBookActivitiesTitle.ToUpper()} ({SelectedActivities?.Count ?? 0})"; }
        public string AddressesTitleText { get => $"{ElsaNor.Resources.AppResources.TravelBookAddressTitle.ToUpper()} ({Addresses?.Count ?? 0})"; }

        public ICommand PreviousTravelBookCommand { get; }

        public ICommand NextTravelBookCommand { get; }

        public ICommand SeeDetailsCommand { get; }

        public ICommand GoToTravelBookDetailsCommand { get; }

        public ICommand TravelBookAddressTappedCommand { get; }

        /// <summary>
        /// Only wires the commands; the CanExecute checks of the paging commands are re-run by the
        /// SelectedIndex setter, not here.
        /// </summary>
        public TravelBookViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService, ITravelBookService travelBookService, ISearchService searchService, ICurrencyConverter currencyConverter)
            : base(navigationService, configurationService, userService)
        {
            ForceInitEachTime = true;
            _travelBookService = travelBookService;
            _searchService = searchService;
            _currencyConverter = currencyConverter;

            PageTitle = AppResources.MyTravelBookPageTitle;

            // Previous is enabled from index 1 upward. Next needs an index from 0 up to one before
            // the last: with three stays it is enabled at 0 and 1 only. When TravelBooks is null,
            // the lifted comparison with a null count is false, so Next stays disabled, as it does
            // at -1.
            PreviousTravelBookCommand = new Command(async () => await GetTravelBook(SelectedIndex - 1), () => SelectedIndex > 0);
            NextTravelBookCommand = new Command(async () => await GetTravelBook(SelectedIndex + 1), () => SelectedIndex < (TravelBooks?.Count - 1) && SelectedIndex > -1);
            SeeDetailsCommand = new Command(async () => await SeeDetailsAction());
            GoToTravelBookDetailsCommand = new Command<TravelBookDetailsViewModel>(async (param) => await GoToTravelBookDetailsAction(param));

            // Does nothing when no address is selected; the tapped parameter itself is not used.
            TravelBookAddressTappedCommand = new Command<TravelBookAddressViewModel>((param) =>
            {
                if (SelectedAddress == null)
                {
                    return;
                }

                // The invariant culture makes the URL always use a dot as decimal separator,
                // whatever the device language.
                var latitude = SelectedAddress.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                var longitude = SelectedAddress.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Joins the three address lines with commas and collapses one empty middle line,
                // e.g. "A", "" and "C" give "A,C"; an empty last line still leaves a trailing
                // comma.
                var address = $"{SelectedAddress.Address1},{SelectedAddress.Address2},{SelectedAddress.Address3}".Replace(",,", ",");
                // Removes ampersands, which would start a new query parameter in the URL, and
                // turns spaces into plus signs, e.g. "Sea & Sun" becomes "Sea++Sun".
                var displayName = $"{SelectedAddress.Name},{address}".Replace("&", string.Empty).Replace(" ", "+");

                SelectedAddress = null;
                // The built name goes in as destination address and the coordinates as search
                // location of the maps web URL.
                Device.OpenUri(new Uri($"http://maps.apple.com/?daddr={displayName}&sll={latitude},{longitude}"));

            });
        }

        /// <summary>
        /// Loads the stay list and then chooses what to show: the stay named by
        /// TravelBookPageParams, otherwise a default stay, otherwise suggested hotels when there
        /// are no stays.
        /// </summary>
        public override async Task InitializeAsync(object navigationData = null)
        {
            IsBusy = true;

            // Get travelBooks list detail items
            var travelBooksItem = await _travelBookService.GetTravelBooks(_configurationService.CurrentLanguageDefinition.ToApiValue);
            // Kept as returned because MapTravelBook looks entries up in it by id and position.
            TravelBookListItem = travelBooksItem;

            // Convert to travelBooks viewModel items
            TravelBooks = travelBooksItem?.Select(item => Map(new TravelBook(item))).ToList() ?? new List<TravelBookItemViewModel>(0);

            // Set selected index
            if (navigationData != null && navigationData is TravelBookPageParams)
            {
                _navigationData = navigationData as TravelBookPageParams;

                if (_navigationData.StayId > 0)
                {
                    await GetTravelBook(_navigationData.StayId);
                }
            }
            else if (TravelBooks.Any())
            {
                // Default stay: the first one running today, else the first one starting after
                // today, else the last in the list; e.g. with two past stays the second is shown.
                // LastOrDefault cannot be null here because the list is not empty.
                var travelBook = TravelBooks.FirstOrDefault(t => t.StayStartDate.Date <= DateTime.Now.Date && t.StayEndDate.Date >= DateTime.Now.Date)
                                    ?? TravelBooks.FirstOrDefault(t => t.StayStartDate.Date > DateTime.Now.Date)
                                    ?? TravelBooks.LastOrDefault();
                await GetTravelBook(TravelBooks.IndexOf(travelBook));
            }
            else
            {
                // Currencies must be loaded before the suggestions are mapped, since
                // Map(EtablissementModel) reads _currencies.
                _currencies = await _configurationService.GetCurrencies(_configurationService.CurrentLanguageDefinition.ToApiValue);


                var etablissements = await _travelBookService.SuggestedEtablissement(_configurationService.CurrentLanguageDefinition.ToApiValue);

                if (etablissements != null)
                {
                    SuggestedEstablishments = etablissements.Select(i => Map(i)).ToList() ?? new List<HotelItemViewModel>(0);
                }
            }

            IsBusy = false;
        }

        /// <summary>
        /// Loads a stay by its id rather than by position. MapTravelBook then gets index -1, which
        /// leaves SelectedIndex at -1: paging is disabled, NavigationText is empty and the stay
        /// dates are taken from the matching entry of the stay list.
        /// </summary>
        async Task GetTravelBook(long stayId)
        {
            IsBusy = true;

            // Get travelBook detail item
            var travelbookItem = await _travelBookService.GetTravelBook(_configurationService.CurrentLanguageDefinition.ToApiValue, stayId);

            if (travelbookItem != null)
            {
                MapTravelBook(travelbookItem);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Copies a fetched book into the page state. index is the book's position in TravelBooks,
        /// or -1 when it was loaded by id, and ends up in SelectedIndex. The method expects
        /// TravelBookListItem to hold the entry whose TravelBookItemId equals the book's Id.
        /// </summary>
        void MapTravelBook(TravelBookItem travelBookItem, int index = -1)
        {
            var travelBookListeItem = TravelBookListItem.Find(item => item.TravelBookItemId == travelBookItem.Id);

            var travelBookModel = new TravelBook(travelBookListeItem, travelBookItem);

            // Without an establishment, the hotel fields keep whatever the previous book set.
            if (travelBookModel.Etablissement != null)
            {
                HotelId = travelBookModel.Etablissement.Id;
                HotelName = travelBookModel.Etablissement.Name;
                // Reads "Country, State, City" when a state exists, else "Country, City"; missing
                // labels leave empty parts between the commas.
                HotelLocalisation = travelBookModel.Etablissement.State != null
                                ? $"{travelBookModel.Etablissement.Country?.Label}, {travelBookModel.Etablissement.State?.Label}, {travelBookModel.Etablissement.City?.Label}"
                                : $"{travelBookModel.Etablissement.Country?.Label}, {travelBookModel.Etablissement.City?.Label}";
                HotelImage = travelBookModel.Etablissement.Images?.FirstOrDefault().ToHttpsUrl();
            }
            // StayId is the list entry's booking id; when the position is known, it is also
            // written back to that TravelBooks entry.
            StayId = travelBookListeItem.BookingId;

            if (index != -1)
            {
                TravelBooks.ElementAt(index).StayId = travelBookListeItem.BookingId;
            }

            // Without an index the dates come from the stay list entry at the same position as
            // the matching list item. Only when none is found are they set one year after
            // DateTime.MinValue, which passes the "unset" checks in HotelImageText and
            // SeeDetailsText and counts as a stay that has already ended.
            var dateIndex = index != -1 ? index : TravelBookListItem.IndexOf(travelBookListeItem);
            // The positions line up because TravelBooks was built from TravelBookListItem in the
            // same order, one entry per item.
            StayStartDate = dateIndex != -1 ? TravelBooks.ElementAt(dateIndex).StayStartDate : DateTime.MinValue.AddYears(1);
            StayEndDate = dateIndex != -1 ? TravelBooks.ElementAt(dateIndex).StayEndDate : DateTime.MinValue.AddYears(1);

            DigitalPassportUrl = travelBookModel.DigitalPassportUrl;

            OwnerImage = travelBookModel.OwnerImage;

            // The welcome dialog is raised only when today falls within the stay, both ends
            // inclusive. Its style, color and font size come from application resource keys, so
            // those keys must exist for the casts to succeed.
            if (StayStartDate.Date <= DateTime.Now.Date)
            {
                if (StayEndDate.Date >= DateTime.Now.Date)
                {
                    Dialog = new DialogViewModel
                    {
                        Message = ElsaNor.Resources.AppResources.TravelBookCurrentStayWelcomeMessage,
                        CtaOneStyle = Application.Current.Resources["ButtonSmallAlt"] as Style,
                        MessageColor = (Color)Application.Current.Resources["ColorSecondary"],
                        MessageFontSize = (double)Application.Current.Resources["FontSizeSmall"]
                    };
                }
            }

            // Details are built in a fixed order: destination, ambassador, playlists, books,
            // movies, experiences, activities. The filtered lists and SetFilters all read from
            // this one list.
            List<TravelBookDetailsViewModel> travelBookDetails = new List<TravelBookDetailsViewModel>();
            // The destination is added only when its name is not blank; the ambassador must also
            // be non-null.
            if (!string.IsNullOrWhiteSpace(travelBookModel.Destination.Name))
            {
                travelBookDetails.Add(new TravelBookDetailsViewModel(NavigationService, _configurationService, _userService, _searchService)
                {
                    Name = travelBookModel.Destination.Name,
                    Description = travelBookModel.Destination.Description,
                    Picture = travelBookModel.Destination.Image?.FirstOrDefault() ?? string.Empty,
                    Type = TravelBookDetailsType.Destination
                });
            }
            if (travelBookModel.Ambassador != null && !string.IsNullOrWhiteSpace(travelBookModel.Ambassador.Name))
            {
                travelBookDetails.Add(new TravelBookDetailsViewModel(NavigationService, _configurationService, _userService, _searchService)
                {
                    Name = travelBookModel.Ambassador.Name,
                    Description = travelBookModel.Ambassador.Description,
                    Picture = travelBookModel.Ambassador.Image?.FirstOrDefault() ?? string.Empty,
                    Type = TravelBookDetailsType.Ambassador
                });
            }
            if (travelBookModel.Playlists?.Count > 0)
            {
                // Playlist items start with hidden text, and GoToTravelBookDetailsAction reveals
                // the first one on opening. The subtitle is formatted with the item count, which
                // formats as empty when Items is null.
                travelBookDetails.AddRange(travelBookModel.Playlists.Select(P => new TravelBookDetailsViewModel(NavigationService, _configurationService, _userService, _searchService)
                {
                    Picture = P.Image?.FirstOrDefault() ?? string.Empty,
                    PictureTitle = P.Name,
                    SubTitle = string.Format(AppResources.TravelBookPlaylistSubtitle, P.Items?.Count),
                    Type = TravelBookDetailsType.Playlist,
                    Title = P.Name,
                    YoutubeUri = P.YoutubeUri,
                    DeezerUri = P.DeezerUri,
                    SpotifyUri = P.SpotifyUri,
                    Others = P.Items?.Select(T => new TravelBookDetailsItemViewModel { Title = T.Title, Text = T.OtherText, TextIsVisible = false }).ToList()
                }));
            }

            if (travelBookModel.Books?.Count > 0)
            {
                // Books and movies follow one pattern: a fixed suggestion label as Name, the
                // work's title and subtitle, and its extra entries with visible text.
                travelBookDetails.AddRange(travelBookModel.Books.Select(B => new TravelBookDetailsViewModel(NavigationService, _configurationService, _userService, _searchService)
                {
                    Name = AppResources.TravelBookBookSuggestion,
                    Description = B.Description,
                    Picture = B.Image?.FirstOrDefault() ?? string.Empty,
                    Type = TravelBookDetailsType.Book,
                    Title = B.Name,
                    SubTitle = B.SubTitle,
                    Others = B.Others?.Select(T => new TravelBookDetailsItemViewModel { Title = T.Title, Text = T.OtherText, TextIsVisible = true }).ToList()
                }));
            }

            if (travelBookModel.Movies?.Count > 0)
            {
                travelBookDetails.AddRange(travelBookModel.Movies.Select(M => new TravelBookDetailsViewModel(NavigationService, _configurationService, _userService, _searchService)
                {
                    Name = AppResources.TravelBookMovieSuggestion,
                    Description = M.Description,
                    Picture = M.Image?.FirstOrDefault() ?? string.Empty,
                    Type = TravelBookDetailsType.Movie,
                    Title = M.Name,
                    SubTitle = M.SubTitle,
                    Others = M.Others?.Select(T => new TravelBookDetailsItemViewModel { Title = T.Title, Text = T.OtherText, TextIsVisible = true }).ToList()
                }));
            }

            if (travelBookModel.Experiences?.Count > 0)
            {
                // Experiences keep every image in Pictures, which GoToTravelBookDetailsAction
                // copies into ExperienceViewModel.Images, and the first image as Picture.
                travelBookDetails.AddRange(travelBookModel.Experiences.Select(E => new TravelBookDetailsViewModel(NavigationService, _configurationService, _userService, _searchService)
                {
                    Name = E.Name,
                    Description = E.Description,
                    Picture = E.Image?.ToList().FirstOrDefault() ?? string.Empty,
                    Pictures = E.Image?.ToList() ?? new List<string>(),
                    Type = TravelBookDetailsType.Experience,
                }));
            }

            if (travelBookModel.Activities?.Count > 0)
            {
                // Each activity carries its own position and the hotel's position. IsMapVisible
                // treats 0,0 as no location, so latitude 0 with longitude 2.3 still shows a map.
                // The hotel's coordinates are read from the establishment, so a book with
                // activities needs one.
                travelBookDetails.AddRange(travelBookModel.Activities.Select(A => new TravelBookDetailsViewModel(NavigationService, _configurationService, _userService, _searchService)
                {
                    Name = A.Name,
                    Description = A.Description,
                    Picture = A.Image?.FirstOrDefault() ?? string.Empty,
                    Type = TravelBookDetailsType.Activity,
                    Position = new Position(A.Latitude, A.Longitude),
                    EtabPosition = new Position(travelBookModel.Etablissement.Latitude,
                    travelBookModel.Etablissement.Longitude),
                    IsMapVisible = A.Latitude != 0 || A.Longitude != 0
                }));
            }

            Details = travelBookDetails;

            // Address names are upper-cased; with no addresses the list is null and
            // AddressesTitleText shows 0.
            Addresses = travelBookModel.Addresses?.Select(a => new TravelBookAddressViewModel(a.Name.ToUpper(), a.Address1, a.Address2, a.Address3)).ToList();

            // SetFilters reads both Details and Addresses, so it must run after both are set.
            SetFilters();

            // The SelectedIndex callback only runs when the value changes, e.g. not when two books
            // in a row are loaded by id (-1 both times). The same notifications are raised again
            // below so the page refreshes in every case.
            SelectedIndex = index;

            OnPropertyChanged(nameof(NavigationText));
            OnPropertyChanged(nameof(HotelImageText));
            OnPropertyChanged(nameof(HotelImageSubText));
            OnPropertyChanged(nameof(SeeDetailsText));
            OnPropertyChanged(nameof(BooksAndMoviesTitleText));
            OnPropertyChanged(nameof(ExperiencesTitleText));
            OnPropertyChanged(nameof(ActivitiesTitleText));
            OnPropertyChanged(nameof(AddressesTitleText));

            OnPropertyChanged(nameof(SelectedGetReadyItems));
            OnPropertyChanged(nameof(SelectedExperiences));
            OnPropertyChanged(nameof(SelectedActivities));
        }

        /// <summary>
        /// Loads the book at a position in TravelBooks. The index must be valid, which the paging
        /// commands' CanExecute checks and InitializeAsync's default choice ensure. A null result
        /// leaves the page as it was.
        /// </summary>
        async Task GetTravelBook(int newIndex)
        {
            IsBusy = true;

            // Get travelBook detail item
            var travelbookItem = await _travelBookService.GetTravelBook(_configurationService.CurrentLanguageDefinition.ToApiValue, TravelBooks.ElementAt(newIndex).travelBookId);

            if (travelbookItem != null)
            {
                MapTravelBook(travelbookItem, newIndex);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Turns a suggested establishment into a hotel card. The price currency is the entry of
        /// _currencies whose code matches SynxisCurrencyCode, ignoring case, else the user's
        /// current currency. The converter receives that currency together with the current one.
        /// </summary>
        HotelItemViewModel Map(EtablissementModel item)
        {
            var displayCurrencyModel = _configurationService.CurrentCurrency;

            if (_currencies != null && !string.IsNullOrEmpty(item.SynxisCurrencyCode))
            {
                var convertCurrencyModel = _currencies.FirstOrDefault(c => c.Code.Equals(item.SynxisCurrencyCode, StringComparison.InvariantCultureIgnoreCase));

                if (convertCurrencyModel != null)
                {
                    displayCurrencyModel = convertCurrencyModel;
                }
            }
            else
            {
                displayCurrencyModel = _configurationService.CurrentCurrency;
            }

            var convertedPrice = _currencyConverter.GetConvertedDisplayPrice(item.Hotel.MinPrice, displayCurrencyModel, _configurationService.CurrentCurrency);

            var images = item.Images;
            // An empty image array is replaced by one empty entry, so the card still gets one
            // image slot. At most five images are kept, each turned into an https URL.
            if (images != null && images.Length == 0)
            {
                images = new[] { "" };
            }

            return new HotelItemViewModel(NavigationService, _configurationService, _userService, _configurationService.CurrentLanguageDefinition.api_value, false)
            {
                Id = long.Parse(item.Hotel.StringId.Split('/').Last()),
                EtablissementId = item.Id,
                Filters = new string[0],
                Images = images?.Take(5)?.Select(img => img.ToHttpsUrl())?.ToArray(),
                Localisation = item.State != null && !string.IsNullOrEmpty(item.State.Label) ? $"{item.City.Label} - {item.State.Label} - {item.Country.Label}" : $"{item.City.Label} - {item.Country.Label}",
                PriceFrom = item.Hotel.MinPrice,
                PriceFromFormated = convertedPrice,
                Rate = (item.Qualitelis != null) ? ((item.Qualitelis.SatisfactionAverage.Value) / Constants.EstablishmentRateRatio) : 0,
                SubTitle = item.Subtitle,
                Title = item.Name,
                Type = SearchTab.Hotel.ToString().ToLower(),
                Available = true
            };
        }

        /// <summary>
        /// Builds the filter bar: one filter per distinct TypeName and MatchingFilter pair with a
        /// non-zero filter, then the address filter with Id 6 when there are addresses, then "see
        /// all" with Id 0 put first. Anonymous types compare by value, so several books of one type
        /// give a single filter.
        /// </summary>
        private void SetFilters()
        {
            var _filters = new List<FilterItemViewModel>();

            Details.Select(d => new { TypeName = d.TypeName, Filter = d.MatchingFilter }).Distinct().ToList().ForEach(
                d =>
                {
                    if (d.Filter != 0)
                    {
                        _filters.Add(new FilterItemViewModel
                        {
                            Id = d.Filter,
                            Label = d.TypeName.ToUpper()
                        });
                    }
                });

            if (Addresses?.Any() ?? false)
            {
                _filters.Add(new FilterItemViewModel
                {
                    Id = 6,
                    Label = AppResources.TravelBookAddressTitle.ToUpper()
                });
            }

            FilterItemViewModel allFilter = new FilterItemViewModel
            {
                Id = 0,
                Label = AppResources.TravelBookFilterSeeAll.ToUpper(),
                Selected = true
            };

            _filters.Insert(0, allFilter);
            // CurrentFilter is assigned before Filters, so its selection loop runs over the
            // previous list. The new "see all" item is therefore marked Selected in its own
            // initializer.
            CurrentFilter = allFilter;
            Filters = _filters;
        }

        /// <summary>
        /// Follows the same date rule as SeeDetailsText: after the stay's end date it opens the
        /// digital passport, otherwise the stay's details.
        /// </summary>
        private Task SeeDetailsAction()
        {
            if (StayEndDate.Date < DateTime.Now.Date)
            {
                return NavigationService.NavigateToAsync<DigitalPassportViewModel>(false, true);
            }
            else
            {
                // Uses the booking id of the stay on show. When this page was opened for
                // the same stay, going back returns to that stay's page instead of stacking
                // another one. A StayId of 0 does nothing.
                var stayId = StayId;
                if (_navigationData != null && _navigationData.StayId == stayId)
                {
                    return NavigationService.NavigateBackAsync();
                }
                else if (StayId != 0)
                {
                    return NavigationService.NavigateToAsync<StayDetailsViewModel>(new StayDetailsPageParams(stayId), false, true, false);
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Chooses the page by the item's Type: playlists, experiences and activities have their
        /// own pages, and every other type (destination, ambassador, book, movie) uses the generic
        /// details page.
        /// </summary>
        private async Task GoToTravelBookDetailsAction(TravelBookDetailsViewModel param)
        {
            IsBusy = true;
            if (param.Type == TravelBookDetailsType.Playlist)
            {
                if(param.Others?.Count > 0)
                {
                    // The first item's text stays visible on this item afterwards, so it is still
                    // shown if the playlist is opened again.
                    param.Others[0].TextIsVisible = true;
                }

                await NavigationService.NavigateToAsync(typeof(TravelBookPlaylistPage), param, false, true);
            }
            else if (param.Type == TravelBookDetailsType.Experience)
            {
                // Experiences get a new ExperienceViewModel built from the item's pictures, name
                // and description, rather than the item itself.
                var pageModel = new ExperienceViewModel(NavigationService, _configurationService, _userService, _searchService)
                {
                    ImagePath = param.Picture,
                    Images = new ObservableRangeCollection<string>(param.Pictures),
                    Title = param.Name,
                    Description = param.Description
                };

                await NavigationService.NavigateToAsync(typeof(ExperiencePage), pageModel, false, true);
            }
            else if (param.Type == TravelBookDetailsType.Activity)
            {
                await NavigationService.NavigateToAsync(typeof(TravelBookActivityPage), param, false, true);
            }
            else
            {
                await NavigationService.NavigateToAsync(typeof(TravelBookDetailsPage), param, false, true);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Builds a list entry; a stay with no establishment gets hotel id 0 and an empty name.
        /// </summary>
        TravelBookItemViewModel Map(TravelBook model)
        {
            return new TravelBookItemViewModel(model.Etablissement?.Id ?? 0, model.Etablissement?.Name ?? string.Empty, model.StayId, model.StayStartDate, model.StayEndDate, model.Id);
        }
    }
}
