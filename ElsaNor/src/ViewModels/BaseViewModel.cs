/*
 * Root of the view models: it holds the navigation service and navigation data, tracks device
 * orientation and an initialized flag, and provides a no-op InitializeAsync for subclasses to
 * override. SwitchCulture applies a new culture to the app and then lets the view model refresh
 * its localized text.
 */
using ElsaNor.Interfaces.Services;
using System.Threading.Tasks;

namespace ElsaNor.ViewModels
{
    public abstract class BaseViewModel : BaseNotifyPropertyChanged
    {
        #region - fields -

        protected readonly INavigationService NavigationService;
        private Enum.DeviceOrientation _deviceOrientation;
        private bool _isInitialised;
        #endregion

        #region - properties -

        public object NavigationData { get; set; }
        public Enum.DeviceOrientation DeviceOrientation
        {
            get => _deviceOrientation;
            set => SetProperty(ref _deviceOrientation, value);
        }

        public bool IsInitialized
        {
            get => _isInitialised;
            set => SetProperty(ref _isInitialised, value);
        }
        public bool ForceInitEachTime { get; internal set; } = false;
        #endregion

        #region - ctor -

        public BaseViewModel(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }
        #endregion

        #region - methods -

        public virtual Task InitializeAsync(object? navigationData = null)
        {
            return Task.CompletedTask;
        }

        public void SwitchCulture(System.Globalization.CultureInfo culture)
        {
            // The chained assignment sets the thread's current culture and the plugin's culture to
            // the same object. The resources then take the plugin's value, so all three agree.
            Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo = System.Globalization.CultureInfo.CurrentCulture = culture;
            Resources.AppResources.Culture = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            // These defaults are read after AppResources.Culture changes, so they come out in the
            // new language.
            Controls.LearnMore.MoreTextDefault = Resources.AppResources.BaseLearnMoreText;
            Controls.LearnMore.LessTextDefault = Resources.AppResources.BaseLearnLessText;

            if (this is Interfaces.IMultilingualViewModel multilingualViewModel)
            {
                multilingualViewModel.ChangeMultilingualProperties();
            }
        }
        #endregion
    }
}
