/*
 * Presents one booked stay as a read-only list item. Every display value is passed in once through
 * the constructor, and four commands turn taps into navigation. The travel book command navigates
 * with the CRM id and the details command with the stay id. The digital passport command navigates
 * with no stay-specific value, and the reservation command opens a modal web view on the
 * reservation URL. Text properties build labels from localized resources, choosing singular or
 * plural words for the night and room counts.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.ViewParameters;
using ElsaNor.Views.Modals;
using Xamarin.Forms;

namespace ElsaNor.ViewModels.Account
{
    public class StayItemViewModel : BaseViewModel
    {
        private readonly IUserService _userService;
        private readonly IConfigurationService _configurationService;
        private readonly IWebsiteAuthentificationService _websiteAuthentificationService;

        public long Id { get; }

        public StayType StayType { get; }

        public string Title { get; }

        public string Localisation { get; }

        public string[] Images { get; }

        /// <summary>
        /// Gives string.Empty when Images is null or has no elements, so the first element is read
        /// only when one exists.
        /// </summary>
        public string FirstImage => Images != null && Images.Length != 0 ? Images[0] : string.Empty;

        public DateTime StartDate { get; }

        public DateTime EndDate { get; }

        public int NbNights { get; }

        public int NbRooms { get; }

        public string BookingNumber { get; }

        public string TravelBookUrl { get; }

        public string DigitalPassportUrl { get; }

        public string ReservationUrl { get; }

        public bool IsCanceled { get; }

        public bool IsRetire { get; }

        public bool ConnectedState { get; }

        /// <summary>
        /// Distinct from Id: the travel book page receives this value, while the details page
        /// receives Id.
        /// </summary>
        public long CrmID { get; }

        public ICommand TravelBookCommand { get; }

        public ICommand SeeDetailsCommand { get; }

        public ICommand DigitalPassportCommand { get; }

        public ICommand ReservationCommand { get; }

        public string TitlePush { get; }

        public StayItemViewModel(long id,
            long crmId,
            StayType stayType,
            string title,
            string localisation,
            string[] images,
            DateTime startDate,
            DateTime endDate,
            int nbNights,
            int nbRooms,
            string bookingNumber,
            string travelBookUrl,
            string digitalPassportUrl,
            string reservationUrl,
            bool isCanceled,
            bool isRetire,
            bool connectedState,
            string titlePush,
            INavigationService navigationService,
            IUserService userService,
            IConfigurationService configurationService,
            IWebsiteAuthentificationService websiteAuthentificationService
        ) : base(navigationService)
        {
            Id = id;
            CrmID = crmId;
            StayType = stayType;
            Title = title;
            Localisation = localisation;
            Images = images;
            StartDate = startDate;
            EndDate = endDate;
            NbNights = nbNights;
            NbRooms = nbRooms;
            BookingNumber = bookingNumber;
            TravelBookUrl = travelBookUrl;
            DigitalPassportUrl = digitalPassportUrl;
            ReservationUrl = reservationUrl;
            IsCanceled = isCanceled;
            IsRetire = isRetire;
            ConnectedState = connectedState;
            _userService = userService;
            _configurationService = configurationService;
            _websiteAuthentificationService = websiteAuthentificationService;
            TitlePush = titlePush;

            // Command takes a synchronous delegate, so each async lambda starts its navigation and
            // Execute returns before that navigation finishes.
            TravelBookCommand = new Command(async () => await TravelBookAction());
            SeeDetailsCommand = new Command(async () => await SeeDetailsAction());
            DigitalPassportCommand = new Command(async () => await DigitalPassportAction());
            ReservationCommand = new Command(async () => await ReservationAction());
        }

        private Task TravelBookAction()
        {
            return NavigationService.NavigateToAsync<TravelBookViewModel>(new TravelBookPageParams(CrmID));
        }

        private Task SeeDetailsAction()
        {
            return NavigationService.NavigateToAsync<StayDetailsViewModel>(new StayDetailsPageParams(Id));
        }

        private Task DigitalPassportAction()
        {
            // Unlike the other actions, nothing from this stay is passed, so the passport page
            // opened is the same whichever stay was tapped.
            return NavigationService.NavigateToAsync<DigitalPassportViewModel>(false, true);
        }

        private Task ReservationAction()
        {
            // A new web view model is built on each tap, sharing this item's services, with
            // navigation inside the page and target-blank links both enabled.
            return NavigationService.PushModal(typeof(ModalWebView), new WebViewViewModel(NavigationService, _configurationService, _userService, _websiteAuthentificationService) {Url = ReservationUrl, CanNavigate = true, AllowTargetBlank = true});
        }

        /// <summary>
        /// Resources are trimmed and spacing is added back here, so the labels join the dates in
        /// the view with exactly one space whatever whitespace the resource holds.
        /// </summary>
        public string StayFromText => $"{AppResources.StayFrom.Trim()} ";

        public string StayToText => $" {AppResources.StayTo.Trim()} ";

        public string BookingNumberText => $"{AppResources.StayReservationNumber.Trim()} ";

        /// <summary>
        /// Only a count of exactly 1 selects the singular word. For example, NbNights 1 and NbRooms
        /// 2 give the trimmed prefix, then 1 with the lowercased singular night word, a comma, and
        /// 2 with the lowercased plural room word. A count of 0 gets the plural form.
        /// </summary>
        public string StayNightsAndRoomsText => $"{AppResources.StayNightsAndRoomsText.Trim()} {NbNights} {(NbNights == 1 ? AppResources.StayNight : AppResources.StayNights).Trim().ToLower()}, {NbRooms} {(NbRooms == 1 ? AppResources.StayRoom : AppResources.StayRooms).Trim().ToLower()}";
    }
}
