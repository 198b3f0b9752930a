/*
 * Drives the profile landing page. It loads a phone and a tablet background image, exposes the one
 * matching the device idiom, and offers sign-in, account creation and settings navigation. When
 * opened with a view model type as navigation data, it keeps that type, passes it on to the
 * connection page, and builds a dialog asking the user to log in to use the feature.
 */
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.Utils.Helpers;
using ElsaNor.ViewParameters;
using ElsaNor.Views;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class HomeConnectionViewModel : PageViewModel
    {
        private readonly IHomeScreenService _homeScreenService;

        public System.Windows.Input.ICommand UserSettingsCommand { get; set; }
        public System.Windows.Input.ICommand LoginCommand { get; set; }
        public System.Windows.Input.ICommand CreateCommand { get; set; }

        /// <summary>
        /// Set from navigation data in InitializeAsync; read when a login or create command runs,
        /// not when the commands are built.
        /// </summary>
        public Type OriginViewModel { get; set; }

        string _tabletHomeScreen;
        public string TabletHomeScreen
        {
            get
            {
                return _tabletHomeScreen;
            }
            set
            {
                _tabletHomeScreen = value;
                OnPropertyChanged(nameof(TabletHomeScreen));
                OnPropertyChanged(nameof(HomeScreen));
            }
        }

        string _phoneHomeScreen;
        public string PhoneHomeScreen
        {
            get
            {
                return _phoneHomeScreen;
            }
            set
            {
                _phoneHomeScreen = value;
                OnPropertyChanged(nameof(PhoneHomeScreen));
                OnPropertyChanged(nameof(HomeScreen));
            }
        }

        /// <summary>
        /// Phones get the phone image and every other idiom gets the tablet one; both setters raise
        /// this property so the bound image follows either change.
        /// </summary>
        public string HomeScreen { 
            get {
                
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    return PhoneHomeScreen;
                }
                else
                {
                    return TabletHomeScreen;
                }
            } 
        }

        public HomeConnectionViewModel(INavigationService navigationService, IConfigurationService configurationService, 
            IUserService userService, IHomeScreenService homeScreenService) : base(navigationService, configurationService, userService)
        {
            // Login and create open the connection page on the matching tab; the lambdas read
            // OriginViewModel when they run, so a value assigned later during initialization is
            // still passed on.
            LoginCommand = CommandFactory(async () => await this.PushTo<ConnectionViewModel>(new ConnectionParams(ConnectionTab.SignIn, OriginViewModel)), null);
            CreateCommand = CommandFactory(async () => await this.PushTo<ConnectionViewModel>(new ConnectionParams(ConnectionTab.Create, OriginViewModel)), null);
            UserSettingsCommand = CommandFactory(async () => await this.PushTo<UserSettingsViewModel>(), null);
            _homeScreenService = homeScreenService;

            ShowNavigation = false;
            SelectedTabbedBarItem = TabbedBarItems.Profile;
        }

        #region Methods

        public override async Task InitializeAsync(object navigationData = null)
        {
            // Without a home screen from the service, both idioms use the embedded background
            // resource. Otherwise each takes the first entry of its semicolon-separated image
            // list, passed through ToHttpsUrl.
            var homeScreen = await _homeScreenService.GetHomeScreen();

            if (homeScreen == null)
            {
                PhoneHomeScreen = "resource://ElsaNor.Resources.assets.background.png";
                TabletHomeScreen = "resource://ElsaNor.Resources.assets.background.png";
            }
            else
            {
                PhoneHomeScreen = homeScreen.ImagePhone.Split(';').FirstOrDefault().ToHttpsUrl();
                TabletHomeScreen = homeScreen.ImageTablet.Split(';').FirstOrDefault().ToHttpsUrl();
            }

            // Only a Type payload has an effect: it becomes OriginViewModel, and a login-prompt
            // dialog is built with its button style, message color and font size read from the
            // application's resources.
            if (navigationData != null)
            {
                if (navigationData is Type t)
                {
                    OriginViewModel = t;

                    Dialog = new DialogViewModel()
                    {
                        Message = AppResources.LogInToUseThisFeature,
                        CtaOneStyle = Application.Current.Resources["ButtonSmallAlt"] as Style,
                        MessageColor = (Color)Application.Current.Resources["ColorSecondary"],
                        MessageFontSize = (double)Application.Current.Resources["FontSizeSmaller"]
                    };
                }
            }
        }
        #endregion

        #region Commun Events

        /// <summary>
        /// Raises every translated text property so bindings re-read the resources after a language
        /// change.
        /// </summary>
        public override void ChangeMultilingualProperties()
        {
            base.ChangeMultilingualProperties();

            OnPropertyChanged(nameof(ConnectWithText));
            OnPropertyChanged(nameof(YourNextEscapeText));
            OnPropertyChanged(nameof(CreateCta));
            OnPropertyChanged(nameof(LoginCta));
            OnPropertyChanged(nameof(SettingsCta));
        }

        #endregion

        #region Property for translation
        public string ConnectWithText => ElsaNor.Resources.AppResources.ProfileBaseline1;

        public string YourNextEscapeText => ElsaNor.Resources.AppResources.ProfileBaseline2;

        public string CreateCta => ElsaNor.Resources.AppResources.ProfileCreateCta;

        public string LoginCta => ElsaNor.Resources.AppResources.ProfileLoginCta;

        public string SettingsCta => ElsaNor.Resources.AppResources.ProfileSettingsCta;

        #endregion
    }
}
