/*
 * Drives the screen shown when an app update is mandatory. It hides the tab bar and navigation and
 * exposes the two localized texts. GetAppCommand opens the store address read from the "ItunesUrl"
 * configuration value.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class UpdateRequiredViewModel : PageViewModel
    {
        public UpdateRequiredViewModel(
            INavigationService navigationService,
            IConfigurationService configurationService,
            IUserService userService) :
            base(navigationService, configurationService, userService)
        {
            SelectedTabbedBarItem = TabbedBarItems.NoTabbedBar;
            ShowNavigation = false;

            GetAppCommand = new Command(
                async () =>
                {
                    await GetAppAction();
                });
        }

        public ICommand GetAppCommand { get; set; }

        #region Texts
        /// <summary>
        /// Read from the resources on every get, so a language change shows only once
        /// PropertyChanged is raised for it.
        /// </summary>
        public string GetText
        {
            get
            {
                return AppResources.NewMandatoryAppTitleText;
            }
        }

        public string UpdateRequireText
        {
            get
            {
                return AppResources.NewMandatoryAppDescriptionText;
            }
        }
        #endregion

        private Task GetAppAction()
        {
            return Launcher.TryOpenAsync(new Uri(_configurationService.GetValue<string>("ItunesUrl", string.Empty)));
        }

        /// <summary>
        /// After a language switch, the base refresh runs first and then both text properties are
        /// announced so bindings read the new resource strings.
        /// </summary>
        public override void ChangeMultilingualProperties()
        {
            base.ChangeMultilingualProperties();
            OnPropertyChanged(nameof(GetText));
            OnPropertyChanged(nameof(UpdateRequireText));
        }
    }
}
