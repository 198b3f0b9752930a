/*
 * Loads the launch interstitial (an image plus a link) for the current screen size and language.
 * InitializeAsync asks the interstitial service for a result, copies its display duration and
 * launch flag into bindable properties, and, only when display on launch is enabled, sets the
 * image, link and a tap command. The tap command turns the link into an in-app navigation through
 * DeepUrlToAction.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using ElsaNor.Interfaces.Services;
using ElsaNor.Utils;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class InterstitialViewModel : PageViewModel
    {
        private readonly IInterstitialService _interstitialService;

        private int _displaySeconds;

        public int DisplaySeconds
        {
            get => _displaySeconds;
            set
            {
                _displaySeconds = value;
                OnPropertyChanged("DisplaySeconds");
            }
        }

        private bool _displayOnLaunch;

        public bool DisplayOnLaunch
        {
            get => _displayOnLaunch;
            set
            {
                _displayOnLaunch = value;
                OnPropertyChanged("DisplayOnLaunch");
            }
        }

        private string _url;

        public string Url
        {
            get => _url;
            set
            {
                _url = value;
                OnPropertyChanged("Url");
            }
        }

        private string _imageUrl;

        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                _imageUrl = value;
                OnPropertyChanged("ImageUrl");
            }
        }

        private ICommand _interstitialCommand;

        public ICommand InterstitialCommand
        {
            get => _interstitialCommand;
            set
            {
                _interstitialCommand = value;
                OnPropertyChanged("InterstitialCommand");
            }
        }

        public InterstitialViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService, IInterstitialService interstitialService)
            : base(navigationService, configurationService, userService)
        {
            _interstitialService = interstitialService;
        }

        public override async Task InitializeAsync(object navigationData = null)
        {
            var width = App.ScreenWidth;
            var height = App.ScreenHeight;

            // Tablets always request a fixed size: 768×1024 in portrait and 1024×768 in landscape,
            // whatever the real screen is.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                width = App.IsPortrait ? 768 : 1024;
                height = App.IsPortrait ? 1024 : 768;
            }

            // Only the part before the first underscore is sent, so a value such as "fr_FR"
            // becomes "fr".
            var language = this._configurationService.CurrentLanguageDefinition.ToApiValue.Split('_')[0];

            var interstitialResult = await _interstitialService.GetInterstitial(width, height, language);

            if (interstitialResult != null)
            {
                DisplaySeconds = System.Convert.ToInt32(interstitialResult.DisplaySeconds);
                // Every value other than the exact string "0" counts as enabled.
                DisplayOnLaunch = interstitialResult.DisplayOnLaunch != "0";

                // When display on launch is off, ImageUrl, Url and InterstitialCommand keep their
                // previous values.
                if (DisplayOnLaunch)
                {
                    ImageUrl = interstitialResult.ImageUrl.ToHttpsUrl();
                    Url = interstitialResult.Url;
                    InterstitialCommand = new Command(() =>
                    {
                        var action = DeepUrlToAction.Create(interstitialResult.Url, string.Empty, IsConnected, _configurationService);
                        if (action != null)
                        {
                            // Looks up the public PushTo method on the runtime type by name,
                            // closes it over the resolved view model type, and invokes it with the
                            // action's parameter and two false flags. Nothing happens when the
                            // link cannot be mapped to an action.
                            GetType().GetMethod("PushTo").MakeGenericMethod(action.actionType).Invoke(this, new object[] { action.parameter, false, false });
                        }
                    });
                }
            }
        }
    }
}
