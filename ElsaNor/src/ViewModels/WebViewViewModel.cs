/*
 * Drives a web page view. InitializeAsync copies the URL, title, tab, headers, user agent,
 * target-blank handling, cookies and gift-check flag from WebViewPageParams. When a user is
 * connected, it then replaces the cookies with a single PHPSESSID obtained from the website
 * authentication service, and only after that runs the base initialization. CheckGiftNumberCommand
 * scans a barcode and opens the gift check result page with the number read. When the parameters
 * ask for it, leaving the page refreshes the connected user's data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.ViewParameters;
using Xamarin.Forms;
using System.Windows.Input;
using ZXing.Net.Mobile.Forms;
using ZXing;
using ElsaNor.ViewModels.Account;

namespace ElsaNor.ViewModels
{
    public class WebViewViewModel : PageViewModel
    {
        #region Fields
        private string _url;
        /// <summary>
        /// Starts as an empty dictionary from the constructor, but InitializeAsync then assigns
        /// whatever the parameters hold.
        /// </summary>
        private Dictionary<string, string> _customHeaders;
        private WebViewUserAgent _userAgent;
        private bool _canNavigate;
        private bool _allowTargetBlank;
        private bool _openTargetBlankInNavigator;
        private Dictionary<string, string> _cookies;

        IWebsiteAuthentificationService _websiteAuthentificationService;

        private bool _displayCheckGiftAction;

        /// <summary>
        /// Copied from the page parameters' ReloadUserAfter and read in OnDisappearing.
        /// </summary>
        private bool ReloadUserOnDisappearing;
        #endregion

        #region Properties
        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
                OnPropertyChanged(nameof(Url));
            }
        }

        public Dictionary<string, string> CustomHeaders
        {
            get
            {
                return _customHeaders;
            }
            set
            {
                _customHeaders = value;
                OnPropertyChanged(nameof(CustomHeaders));
            }
        }

        public WebViewUserAgent UserAgent
        {
            get
            {
                return _userAgent;
            }
            set
            {
                _userAgent = value;
                OnPropertyChanged(nameof(UserAgent));
            }
        }

        public bool CanNavigate
        {
            get
            {
                return _canNavigate;
            }
            set
            {
                _canNavigate = value;
                OnPropertyChanged(nameof(CanNavigate));
            }
        }

        public bool AllowTargetBlank
        {
            get
            {
                return _allowTargetBlank;
            }
            set
            {
                _allowTargetBlank = value;
                OnPropertyChanged(nameof(AllowTargetBlank));
            }
        }

        public bool OpenTargetBlankInNavigator
        {
            get
            {
                return _openTargetBlankInNavigator;
            }
            set
            {
                _openTargetBlankInNavigator = value;
                OnPropertyChanged(nameof(OpenTargetBlankInNavigator));
            }
        }

        public Dictionary<string, string> Cookies
        {
            get
            {
                return _cookies;
            }
            set
            {
                // A null assignment is ignored, which keeps the previous cookies and raises no
                // change.
                if (value != null)
                {
                    _cookies = value;
                    OnPropertyChanged(nameof(Cookies));
                }
            }
        }

        public bool DisplayCheckGiftAction
        {
            get { return _displayCheckGiftAction; }
            set { SetProperty(ref _displayCheckGiftAction, value); }
        }

        public ICommand CheckGiftNumberCommand { get; private set; }
        #endregion

        public WebViewViewModel(INavigationService navigationService,
                                IConfigurationService configurationService,
                                IUserService userService,
                                IWebsiteAuthentificationService websiteAuthentificationService) : base(navigationService, configurationService, userService)
        {
            _customHeaders = new Dictionary<string, string>();

            _websiteAuthentificationService = websiteAuthentificationService;

            CheckGiftNumberCommand = new Command(
                async () =>
                {
                    await CheckGiftNumberAction();
                });
        }

        public override async Task InitializeAsync(object navigationData = null)
        {
            // Any other parameter type leaves these properties unset, with CanNavigate staying
            // false, but the session cookie step and the base initialization still run.
            if (navigationData is WebViewPageParams pageparams)
            {
                Url = pageparams.Url;
                PageTitle = pageparams.PageTitle;
                SelectedTabbedBarItem = pageparams.SelectedTabbedBar;
                CustomHeaders = pageparams.CustomHeaders;
                UserAgent = pageparams.UserAgent;
                // Always enabled for pages opened with parameters; the value does not come from
                // them.
                CanNavigate = true;
                AllowTargetBlank = pageparams.AllowTargetBlank;
                OpenTargetBlankInNavigator = pageparams.OpenTargetBlankInNavigator;
                ReloadUserOnDisappearing = pageparams.ReloadUserAfter;
                // The setter drops null cookies from the parameters.
                Cookies = pageparams.Cookies;
                DisplayCheckGiftAction = pageparams.DisplayCheckGiftAction;
            }

            // For a signed-in user, the cookies from the parameters are discarded. They are
            // replaced by awaiting the authentication service for a session id based on the user
            // token and email.
            if (_userService.ConnectedUser != null)
            {
                Cookies = new Dictionary<string, string>()
                {
                    { "PHPSESSID", await _websiteAuthentificationService.GetSessionId(_userService.Token,User.Email) }
                };
            }

            // Runs last, after the properties and cookies are in place.
            await base.InitializeAsync(navigationData);
        }

        /// <summary>
        /// Because this method is async void, the refresh finishes after the method has returned
        /// and the caller does not wait for it.
        /// </summary>
        public override async void OnDisappearing()
        {
            if (ReloadUserOnDisappearing)
            {
                await _userService.RefreshMe(_configurationService.CurrentLanguageDefinition.ToApiValue);
            }
        }

        /// <summary>
        /// Uses the same scan flow as GiftCheckResultViewModel.ScanGiftNumber, but instead of
        /// checking here it pops the scanner and pushes a new GiftCheckResultViewModel. That view
        /// model's InitializeAsync checks the number.
        /// </summary>
        private async Task CheckGiftNumberAction()
        {
            ZXingScannerPage scanPage = new ZXingScannerPage
            {
                Title = Resources.AppResources.GiftCheckScanPageTitle,
                BackgroundColor = Color.FromHex("#FFFFFF")
            };

            await Application.Current.MainPage.Navigation.PushAsync(scanPage);

            scanPage.OnScanResult += (result) =>
            {
                // Stops scanning on the first result, before moving to the UI thread.
                scanPage.IsScanning = false;

                // switch to UI thread
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (!string.IsNullOrEmpty(result?.Text))
                    {
                        // Only numeric text continues. For example "4567" opens the result page
                        // for 4567, while text with letters leaves the scanner open.
                        if (long.TryParse(result?.Text, out long giftNumber))
                        {
                            await Application.Current.MainPage.Navigation.PopAsync();

                            var giftCheckResultPageParameters = new GiftCheckResultPageParams
                            {
                                GiftNumber = giftNumber
                            };

                            await PushTo<GiftCheckResultViewModel>(giftCheckResultPageParameters);
                        }
                    }
                });
            };
        }
    }
}
