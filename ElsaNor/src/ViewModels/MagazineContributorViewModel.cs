/*
 * View model for one magazine contributor card. It holds the name, job, image and profile URL.
 * Tapping the card opens the URL in a modal web view that uses the app's web view user agent and
 * allows target-blank links.
 */
using System;
using System.Windows.Input;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.ViewParameters;
using ElsaNor.Views;
using ElsaNor.Views.Modals;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class MagazineContributorViewModel : BaseNotifyPropertyChanged
    {

        private readonly IConfigurationService _configurationService;

        private readonly IUserService _userService;
        private readonly INavigationService _navigationService;
        private IWebsiteAuthentificationService _websiteAuthentificationService;

        public string Name { get; }

        public string Job { get; }

        public string Image { get; }

        public string Url { get; }

        public ICommand ContributorTappedCommand { get; }

        /// <summary>
        /// All four strings and the configuration, user and navigation services must be non-null or
        /// ArgumentNullException is thrown. The website authentication service may be null and is
        /// passed as-is to the web view model.
        /// </summary>
        public MagazineContributorViewModel(string name, string job, string image, string url, IConfigurationService configurationService, IUserService userService,  INavigationService navigationService, IWebsiteAuthentificationService websiteAuthentificationService)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Job = job ?? throw new ArgumentNullException(nameof(job));
            Image = image ?? throw new ArgumentNullException(nameof(image));
            Url = url ?? throw new ArgumentNullException(nameof(url));

            _configurationService = configurationService ?? throw new ArgumentNullException(nameof(configurationService));
            _userService = userService ?? throw new ArgumentNullException(nameof(userService));
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _websiteAuthentificationService = websiteAuthentificationService;
            ContributorTappedCommand = new Command(async () => { await ContributorTappedAction(); });
        }

        private async System.Threading.Tasks.Task ContributorTappedAction()
        {
            // Url is never null after construction, so this check only skips empty or whitespace
            // URLs.
            if (!string.IsNullOrWhiteSpace(Url))
            {
                var webviewModel = new WebViewViewModel(_navigationService, _configurationService, _userService, _websiteAuthentificationService)
                {
                    Url = Url,
                    CanNavigate = true,
                    AllowTargetBlank = true,
                    UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat)
                };
                await _navigationService.PushModal(typeof(ModalWebView), webviewModel );
            }
        }
    }
}
