/*
 * Backs the details page of one travel book entry, exposing its text, pictures, media links and
 * map positions as notifying properties. The Type value drives the derived heading, filter number,
 * call-to-action text, truncation length and page title. Two commands are built in the
 * constructor: one opens a link in the browser, and one builds a map view model holding two pins,
 * the entry and the establishment, and shows it as a modal.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using ElsaNor.Controls;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.Views.Modals;
using ElsaNor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Essentials;
using System.Globalization;

namespace ElsaNor.ViewModels
{
    public class TravelBookDetailsViewModel : PageViewModel
    {
        private readonly ISearchService _searchService;

        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        private string _picture;
        public string Picture
        {
            get { return _picture; }
            set { SetProperty(ref _picture, value); }
        }

        private IReadOnlyCollection<string> _pictures;
        public IReadOnlyCollection<string> Pictures
        {
            get { return _pictures; }
            set { SetProperty(ref _pictures, value); }
        }

        private string _pictureTitle;
        public string PictureTitle
        {
            get { return _pictureTitle; }
            set { SetProperty(ref _pictureTitle, value); }
        }

        private string _youtubeUri;
        public string YoutubeUri
        {
            get { return _youtubeUri; }
            set { SetProperty(ref _youtubeUri, value); }
        }

        private string _spotifyUri;
        public string SpotifyUri
        {
            get { return _spotifyUri; }
            set { SetProperty(ref _spotifyUri, value); }
        }

        private string _deezerUri;
        public string DeezerUri
        {
            get { return _deezerUri; }
            set { SetProperty(ref _deezerUri, value); }
        }

        private TravelBookDetailsType _type;
        public TravelBookDetailsType Type
        {
            get { return _type; }
            // After storing the value, this raises changes for TypeName and
            // DescriptionTruncateLength, whose getters read Type, and sets PageTitle from
            // TypeName; the order matters because TypeName must read the already stored Type.
            set
            {
                SetProperty(ref _type, value);
                OnPropertyChanged(nameof(TypeName));
                OnPropertyChanged(nameof(DescriptionTruncateLength));
                PageTitle = TypeName;
            }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private string _subTitle;
        public string SubTitle
        {
            get { return _subTitle; }
            set { SetProperty(ref _subTitle, value); }
        }

        private Position _position;
        public Position Position
        {
            get { return _position; }
            set { SetProperty(ref _position, value); }
        }

        /// <summary>
        /// Position of the establishment, used for the hotel pin in OpenMapAction, kept apart from
        /// Position, which places the entry's own pin.
        /// </summary>
        private Position _etabPosition;
        public Position EtabPosition
        {
            get { return _etabPosition; }
            set { SetProperty(ref _etabPosition, value); }
        }

        public bool IsMapVisible { get; set; }

        /// <summary>
        /// Upper-cased localized heading for the entry's section; Book, Movie and Playlist share
        /// one heading, and an unlisted Type falls back to its enum name as-is, not upper-cased.
        /// </summary>
        public string TypeName
        {
            get
            {
                switch (Type)
                {
                    case TravelBookDetailsType.Destination: return AppResources.TravelBookDestinationTitle.ToUpper();
                    case TravelBookDetailsType.Ambassador: return AppResources.TravelBookAmbassadeurTitle.ToUpper();
                    case TravelBookDetailsType.Book:
                    case TravelBookDetailsType.Movie:
                    case TravelBookDetailsType.Playlist: return AppResources.TravelBookPrepareTitle.ToUpper();
                    case TravelBookDetailsType.Experience: return AppResources.TravelBookExperienceTitle.ToUpper();
                    case TravelBookDetailsType.Activity: return AppResources.TravelBookActivitiesTitle.ToUpper();
                    default: return Type.ToString();
                }
            }
        }

        /// <summary>
        /// Maps Type to a numeric section code grouped the same way as TypeName: Book, Movie and
        /// Playlist all give 3, and any unlisted Type gives 0.
        /// </summary>
        public long MatchingFilter
        {
            get
            {
                switch (Type)
                {
                    case TravelBookDetailsType.Destination: return 1;
                    case TravelBookDetailsType.Ambassador: return 2;
                    case TravelBookDetailsType.Book:
                    case TravelBookDetailsType.Movie:
                    case TravelBookDetailsType.Playlist: return 3;
                    case TravelBookDetailsType.Experience: return 4;
                    case TravelBookDetailsType.Activity: return 5;
                    default: return 0;
                }
            }
        }

        /// <summary>
        /// Unlike TypeName, each of the seven listed types gets its own upper-cased call-to-action
        /// text; unlisted types fall back to the enum name.
        /// </summary>
        public string DetailsCtaText
        {
            get
            {
                switch (Type)
                {
                    case TravelBookDetailsType.Destination: return AppResources.TravelBookDestinationCTA.ToUpper();
                    case TravelBookDetailsType.Ambassador: return AppResources.TravelBookAmbassadeurCTA.ToUpper();
                    case TravelBookDetailsType.Book: return AppResources.TravelBookBookCTA.ToUpper();
                    case TravelBookDetailsType.Movie: return AppResources.TravelBookMovieCTA.ToUpper();
                    case TravelBookDetailsType.Playlist: return AppResources.TravelBookPlaylistCTA.ToUpper();
                    case TravelBookDetailsType.Experience: return AppResources.TravelBookExperienceCTA.ToUpper();
                    case TravelBookDetailsType.Activity: return AppResources.TravelBookActivitiesCTA.ToUpper();
                    default: return Type.ToString();
                }
            }
        }

        /// <summary>
        /// Book and Movie descriptions get a limit of 200, while every other type gets
        /// short.MaxValue, 32767, as its limit.
        /// </summary>
        public short DescriptionTruncateLength
        {
            get
            {
                return ((Type == TravelBookDetailsType.Book ||
                        Type == TravelBookDetailsType.Movie) ? (short)200 : short.MaxValue);
            }
        }

        private List<TravelBookDetailsItemViewModel> _others;
        public List<TravelBookDetailsItemViewModel> Others
        {
            get { return _others; }
            set { SetProperty(ref _others, value); }
        }

        public ICommand OpenUriCommand { get; }
        public ICommand OpenMapCommand { get; }

        public TravelBookDetailsViewModel(INavigationService navigationService,
                IConfigurationService configurationService,
                IUserService userService,
                ISearchService searchService)
                                    : base(navigationService, configurationService, userService)
        {
            _searchService = searchService;

            // The lambda forwards the command parameter, so a bound string becomes the uri given
            // to OpenUriAction.
            OpenUriCommand = CommandFactory<string>(async uri => await OpenUriAction(uri));

            OpenMapCommand = new Command(async () => await OpenMapAction());
        }

        public async Task OpenUriAction(string uri)
        {
            // Null, empty or whitespace-only input returns without opening anything; otherwise the
            // string goes to Xamarin.Essentials Browser.OpenAsync unchanged.
            if (string.IsNullOrWhiteSpace(uri)) return;
            
            await Browser.OpenAsync(uri);
        }

        public async Task OpenMapAction()
        {
            // A new map view model is created on each call from the services this view model
            // holds.
            var viewModel = new MapViewModel(NavigationService, _configurationService, _userService);
            var position = new Position(Position.Latitude, Position.Longitude);

            // The entry's pin; Label falls back to a single space when Name is blank rather than
            // staying empty, and clustering is turned off.
            var poi = new CustomPin
            {
                PinType = CustomPinType.Cultural,
                Position = position,
                Label = !string.IsNullOrWhiteSpace(Name) ? Name : " ",
                DetailImg = Picture,
                Address = string.Empty,
                AllowCluster = false
            };

            // Tapping the entry pin opens an Apple Maps link with the label as destination and the
            // pin's coordinates, formatted with the invariant culture so the decimal separator is
            // always a dot. For example, Label "Old Harbor", an empty Address and position 49.49,
            // 0.1 give daddr=Old+Harbor,&sll=49.49,0.1.
            poi.Clicked += (CustomPin clickedPin) =>
            {
                var lat = clickedPin.Position.Latitude.ToString(CultureInfo.InvariantCulture);
                var lng = clickedPin.Position.Longitude.ToString(CultureInfo.InvariantCulture);
                // Ampersands are removed because one would end the daddr query parameter early,
                // and spaces become plus signs, the query form of a space; other characters pass
                // through unescaped.
                var label = (clickedPin.Label + "," + clickedPin.Address).Replace("&", string.Empty).Replace(" ", "+");

                Device.OpenUri(new Uri("http://maps.apple.com/?daddr=" + label + "&sll=" + lat + "," + lng));
            };

            // Hotel pin at EtabPosition with empty texts; no Clicked handler is attached to it
            // here.
            var etablissement = new CustomPin
            {
                PinType = CustomPinType.Hotel,
                Position = EtabPosition,
                Label = string.Empty,
                DetailImg = string.Empty,
                Address = string.Empty,
                AllowCluster = false
            };

            // The entry pin is added before the establishment pin, and both are in place before
            // the modal is pushed, so the map view model already holds them when ModalMap receives
            // it.
            viewModel.Pins.Add(poi);
            viewModel.Pins.Add(etablissement);

            viewModel.CenterPOIs = true;

            await NavigationService.PushModal(typeof(ModalMap), viewModel);
        }
    }
}
