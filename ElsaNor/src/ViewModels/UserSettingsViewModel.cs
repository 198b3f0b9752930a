/*
 * Drives the settings page: it shows the app version and a list of currency and language rows. Its
 * commands open those pages, open web views for credits and legal text, and request a store
 * review. Localized texts are computed properties that read AppResources, so
 * ChangeMultilingualProperties re-raises their names and rebuilds the rows. Credit and legal URLs
 * come from language-keyed configuration values joined to a per-language base URL.
 */
using System;
using System.Windows.Input;
using ElsaNor.Interfaces.Services;
using ElsaNor.Resources;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Essentials;
using ElsaNor.Enum;
using ElsaNor.ViewParameters;

namespace ElsaNor.ViewModels
{
    public class UserSettingsViewModel : PageViewModel
    {
        #region - property fields

        private string _version;
        /// <summary>
        /// Obtained from the Xamarin.Forms DependencyService in the constructor instead of being
        /// injected like the other services.
        /// </summary>
        private readonly IReviewService _reviewService;

        #endregion

        #region - properties -

        public ICommand CreditCommand { get; set; }
        public ICommand LegalCommand { get; set; }
        public ICommand LanguageCommand { get; set; }
        public ICommand CurrencyCommand { get; set; }
        public ICommand EvaluateCommand { get; set; }
        public List<UserSettingsItemsViewModel> Items { get; private set; }

        /// <summary>
        /// VersionText embeds Version, so both names are raised.
        /// </summary>
        public string Version
        {
            get => _version;
            set
            {
                _version = value;
                OnPropertyChanged(nameof(Version));
                OnPropertyChanged(nameof(VersionText));
            }
        }

        #endregion

        #region - ctor -

        public UserSettingsViewModel(
            INavigationService navigationService,
            IConfigurationService configurationService,
            IUserService userService,
            ICacheService cacheService
            )
            : base(navigationService, configurationService, userService)
        {
            _reviewService = DependencyService.Get<IReviewService>();

            CreditCommand = new Command(async () => { await CreditAction(); });
            LegalCommand = new Command(async () => { await LegalAction(); });
            LanguageCommand = new Command(async () => { await PushTo<UserSettingsLanguageViewModel>(); });
            CurrencyCommand = new Command(async () => { await PushTo<UserSettingsCurrencyViewModel>(); });
            EvaluateCommand = new Command(EvaluateAction);

            // Marks the Profile tab as the selected tab for this page.
            SelectedTabbedBarItem = Enum.TabbedBarItems.Profile;
            PageTitle = AppResources.SettingsPageTitle;

            // AppInfo.VersionString is the app version from Xamarin.Essentials. It is set once
            // here and not refreshed.
            Version = AppInfo.VersionString;

            LoadItems();
        }

        /// <summary>
        /// Builds two rows, currency first and then language, each pushing its settings page.
        /// Titles are read from AppResources at build time, which is why
        /// ChangeMultilingualProperties calls this again.
        /// </summary>
        private void LoadItems()
        {
            var settingsItemViewModels = new List<UserSettingsItemsViewModel>
            {
                new UserSettingsItemsViewModel
                {
                    Title = AppResources.SettingsCurrencyTitle,
                    Subtitle = AppResources.SettingsCurrencyDescription,
                    TappedCommand = new Command(async () => { await PushTo<UserSettingsCurrencyViewModel>(); })
                },
                new UserSettingsItemsViewModel
                {
                    Title = AppResources.SettingsLanguageTitle,
                    Subtitle = AppResources.SettingsLanguageDescription,
                    TappedCommand = new Command(async () => { await PushTo<UserSettingsLanguageViewModel>(); })
                }
            };

            Items = settingsItemViewModels;
        }
        #endregion

        #region - commands -

        private async Task CreditAction()
        {
            // The path is looked up for the current language first, then for en-US, then falls
            // back to an empty string. For example, with language fr-FR the key CreditUrl-fr-FR is
            // tried first, then CreditUrl-en-US.
            var language = _configurationService.CurrentLanguageDefinition.value;
            var urlPath = _configurationService.GetValue<string>($"CreditUrl-{language}", null) ??
                         _configurationService.GetValue<string>("CreditUrl-en-US", string.Empty);
            var baseUrl = _configurationService.GetBaseUrl(language);
            // TrimStart strips leading slashes so exactly one slash separates the parts. For
            // example, base B and path /credits give B/credits, and an empty path leaves a
            // trailing slash.
            var url = $"{baseUrl}/{urlPath.TrimStart('/')}";

            var creditWebViewParameter =
                new WebViewPageParams()
                {
                    Url = url,
                    PageTitle = CreditPageTitle,
                    SelectedTabbedBar = TabbedBarItems.Profile,
                    UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat)
                };

            await PushTo<WebViewViewModel>(creditWebViewParameter);
        }

        /// <summary>
        /// Follows the same steps as CreditAction, using LegalUrl keys and the legal page title.
        /// </summary>
        private async Task LegalAction()
        {
            var language = _configurationService.CurrentLanguageDefinition.value;
            var urlPath = _configurationService.GetValue<string>($"LegalUrl-{language}", null) ??
                         _configurationService.GetValue<string>("LegalUrl-en-US", string.Empty);
            var baseUrl = _configurationService.GetBaseUrl(language);
            var url = $"{baseUrl}/{urlPath.TrimStart('/')}";

            var legalWebViewParameter =
                new WebViewPageParams()
                {
                    Url = url,
                    PageTitle = LegalPageTitle,
                    SelectedTabbedBar = TabbedBarItems.Profile,
                    UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat)
                };

            await PushTo<WebViewViewModel>(legalWebViewParameter);
        }

        private void EvaluateAction()
        {
            // IsBusy wraps a synchronous call, so it is true only while RequestReviewUrl runs on
            // this thread.
            IsBusy = true;
            _reviewService.RequestReviewUrl();
            IsBusy = false;
        }
        #endregion

        #region - multi localisation -

        /// <summary>
        /// Each raised name is a computed property reading AppResources, so raising it makes
        /// bindings re-read the value in the new culture. Items is rebuilt last for the same
        /// reason.
        /// </summary>
        public override void ChangeMultilingualProperties()
        {
            base.ChangeMultilingualProperties();

            OnPropertyChanged(nameof(PageTitle));
            OnPropertyChanged(nameof(Title1));
            OnPropertyChanged(nameof(Title2));
            OnPropertyChanged(nameof(Description));
            OnPropertyChanged(nameof(CreditCta));
            OnPropertyChanged(nameof(LegalCta));
            OnPropertyChanged(nameof(RateCta));

            OnPropertyChanged(nameof(CreditPageTitle));
            OnPropertyChanged(nameof(LegalPageTitle));
            OnPropertyChanged(nameof(VersionText));

            LoadItems();
        }

        public string Title1 => AppResources.SettingsTitle1;
        public string Title2 => AppResources.SettingsTitle2;
        public string Description => AppResources.SettingsDescription;
        public string CreditCta => AppResources.SettingsCreditCta;
        public string LegalCta => AppResources.SettingsLegalCta;
        public string RateCta => AppResources.SettingsRateCta;

        public string CreditPageTitle => AppResources.CreditPageTitle;
        public string LegalPageTitle => AppResources.LegalPageTitle;
        /// <summary>
        /// Puts the localized label first, then Version after one space.
        /// </summary>
        public string VersionText => $"{AppResources.SettingsVersion} {Version}";

        #endregion
    }

    /// <summary>
    /// One settings row: the title and subtitle notify on every set, and TappedCommand holds the
    /// action the row triggers.
    /// </summary>
    public class UserSettingsItemsViewModel : BaseNotifyPropertyChanged
    {
        private string _title;
        private string _subtitle;

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string Subtitle
        {
            get => _subtitle;
            set
            {
                _subtitle = value;
                OnPropertyChanged(nameof(Subtitle));
            }
        }

        public Command TappedCommand { get; set; }
    }
}
