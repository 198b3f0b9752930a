/*
 * Lists the languages from the configuration service, marks the current one as selected, and on a
 * tap switches the app language and goes to the home page. InitializeAsync builds the list and the
 * selection. ChangeLanguageAction looks the tapped entry's value up in the configuration again
 * before calling SetCurrentLanguage. ChangeMultilingualProperties re-raises the resource-backed
 * titles after a culture change.
 */
using System.Windows.Input;
using System.Collections.Generic;
using ElsaNor.Services.ReactiveService.PageParameter;
using System.Linq;
using Xamarin.Forms;
using ElsaNor.Interfaces.Services;
using System.Threading.Tasks;
using ElsaNor.Resources;
using ElsaNor.Models.Configuration;
using Plugin.Multilingual;

namespace ElsaNor.ViewModels
{
    public class UserSettingsLanguageViewModel : PageViewModel
    {
        #region - fields -

        private List<LanguageViewModel> _languagesDefinitions;
        private LanguageViewModel _selectedLanguageDefinition;

        #endregion

        #region - properties -

        public List<LanguageViewModel> LanguagesList
        {
            get => _languagesDefinitions;
            set
            {
                _languagesDefinitions = value;
                OnPropertyChanged(nameof(LanguagesList));
            }
        }

        public LanguageViewModel SelectedLanguageDefinition
        {
            get => _selectedLanguageDefinition;
            set
            {
                // The old entry's Selected flag is cleared before the new one's is set, so moving
                // the selection through this setter keeps a single entry marked. Assigning null
                // just clears the old entry.
                if (_selectedLanguageDefinition != null)
                {
                    _selectedLanguageDefinition.Selected = false;
                }
                _selectedLanguageDefinition = value;
                if (_selectedLanguageDefinition != null)
                {
                    _selectedLanguageDefinition.Selected = true;
                }
                OnPropertyChanged(nameof(SelectedLanguageDefinition));
            }
        }

        public ICommand ChangeLanguageCommand { get; set; }

        #endregion

        #region - ctor -

        public UserSettingsLanguageViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService)
            : base(navigationService, configurationService, userService)
        {
            // IsBusy stays true from construction until InitializeAsync finishes loading the list.
            IsBusy = true;

            PageTitle = AppResources.SettingsLanguagePageTitle;
            ChangeLanguageCommand = new Command<ItemTappedEventArgs>(async (args) => { await ChangeLanguageAction(args); });
        }

        #endregion

        #region - instance methods -

        public override async Task InitializeAsync(object navigationData = null)
        {
            await base.InitializeAsync(navigationData);

            var languageDefinitions = _configurationService.GetLanguagesDefinitions();
            // A null definition list yields an empty list, so LanguagesList is not null after
            // initialization.
            LanguagesList = languageDefinitions?.Select(l => new LanguageViewModel(l.value, l.label))?.ToList()
                ?? new List<LanguageViewModel>();

            if (_configurationService.CurrentLanguageDefinition != null)
            {
                var currentLocalisationValue = _configurationService.CurrentLanguageDefinition.value;
                // If no entry has the current value, FirstOrDefault gives null and nothing is
                // selected.
                SelectedLanguageDefinition = LanguagesList.FirstOrDefault(l => l.Value.Equals(currentLocalisationValue));
            }

            IsBusy = false;
        }
        #endregion

        #region - commands -

        private async Task ChangeLanguageAction(ItemTappedEventArgs args)
        {
            var item = args?.Item;
            if (item is LanguageViewModel selectedLanguage)
            {
                // The tapped row only carries a value and a label, so the full definition is
                // fetched again by value. No match means nothing happens.
                var languageDefinition = _configurationService.GetLanguagesDefinitions().FirstOrDefault(l => l.value.Equals(selectedLanguage.Value));
                if (languageDefinition != null)
                {
                    await _configurationService.SetCurrentLanguage(languageDefinition);
                    // Runs only after SetCurrentLanguage has been awaited, so the home page is
                    // pushed with the new language already stored.
                    await PushTo<HomeViewModel>(force: true);
                }
            }
        }

        #endregion

        #region - multi localisation -

        /// <summary>
        /// Title1 and Title2 read AppResources on each access, so raising their names is enough to
        /// show the new language.
        /// </summary>
        public override void ChangeMultilingualProperties()
        {
            base.ChangeMultilingualProperties();

            PageTitle = AppResources.SettingsLanguagePageTitle;

            OnPropertyChanged(nameof(Title1));
            OnPropertyChanged(nameof(Title2));
        }

        public string Title1 => AppResources.SettingsLanguageTitle1;
        public string Title2 => AppResources.SettingsLanguageTitle2;

        #endregion
    }
}
