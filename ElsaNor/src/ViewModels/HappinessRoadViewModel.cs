/*
 * Holds the title, image and URL of a website and opens that URL in the in-app web view page when
 * OpenWebviewCommand runs.
 */
using ElsaNor.Interfaces.Services;
using ElsaNor.Resources;
using ElsaNor.ViewParameters;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    /// <summary>
    /// ViewModel for page <see cref="Views.HappinessRoad"/>
    /// </summary>
    public class HappinessRoadViewModel : PageViewModel
    {
        private IWebsiteAuthentificationService _websiteAuthentificationService;

        private string _title;
        /// <summary>
        /// Title of website
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private string _image;
        /// <summary>
        /// Image of website
        /// </summary>
        public string Image
        {
            get { return _image; }
            set { SetProperty(ref _image, value); }
        }

        private string _url;
        /// <summary>
        /// URL of website
        /// </summary>
        public string Url
        {
            get { return _url; }
            set { SetProperty(ref _url, value); }
        }

        /// <summary>
        /// Command implementation to display website in webview
        /// </summary>
        public ICommand OpenWebviewCommand { get; }

        /// <summary>
        /// Init view model
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="configurationService"></param>
        /// <param name="userService"></param>
        public HappinessRoadViewModel(INavigationService navigationService,
                                      IConfigurationService configurationService,
                                      IUserService userService,
                                      IWebsiteAuthentificationService websiteAuthentificationService)
            : base(navigationService, configurationService, userService)
        {
            _websiteAuthentificationService = websiteAuthentificationService;
            // Each execution builds fresh parameters, so the URL opened is the value of Url at the
            // time of the tap.
            OpenWebviewCommand = new Command(async () => await OpenWebviewAction());
        }

        private async Task OpenWebviewAction()
        {
            // The page title comes from AppResources and the user agent from
            // Constants.WebviewUserAgent with the Concat replacement mode; Url is passed as is,
            // even when null or empty.
            var param = new WebViewPageParams()
            {
                // Get URL from RDB
                Url = this.Url,
                UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, Enum.UserAgentReplacementMode.Concat),
                PageTitle = AppResources.RDBEtablissementPageTitleBloc
            };

            // Navigates to WebViewViewModel, which receives these parameters, passing true and
            // false as the two navigation flags PushTo takes.
            await this.PushTo<WebViewViewModel>(param, true, false);
        }
    }
}
