/*
 * Edits the personal notes for one establishment: InitializeAsync keeps the navigation parameters,
 * preloads the existing notes and asks for editor focus. SaveAction sends the notes for that
 * establishment id and navigates back.
 */
using ElsaNor.Interfaces.Services;
using ElsaNor.Resources;
using ElsaNor.ViewModels.Base;
using ElsaNor.ViewParameters;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class DigitalPassportPersonalNotesViewModel : PageViewModel
    {
        private readonly IDigitalPassportService _digitalPassportService;

        /// <summary>
        /// Kept because SaveAction needs its EstablishmentId; it is only set in InitializeAsync
        /// from DigitalPassportPersonalNotesPageParams, so saving depends on that initialization
        /// having run.
        /// </summary>
        private DigitalPassportPersonalNotesPageParams _navigationData;
        private string _notes;
        private bool _focusNotesEditorOnInit;
        
        public string Notes
        {
            get => _notes;
            set => SetProperty(ref _notes, value);
        }

        public bool FocusNotesEditorOnInit
        {
            get => _focusNotesEditorOnInit;
            set => SetProperty(ref _focusNotesEditorOnInit, value);
        }

        #region Commands

        public ICommand SaveCommand { get; }

        #endregion Commands

        public DigitalPassportPersonalNotesViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService,
            IDigitalPassportService digitalPassportService) : base(navigationService, configurationService, userService)
        {
            _digitalPassportService = digitalPassportService;

            PageTitle = AppResources.DigitalPassportPageTitle;

            SaveCommand = new Command(async () => await SaveAction());
        }

        public override async Task InitializeAsync(object navigationData = null)
        {
            IsBusy = true;

            await base.InitializeAsync(navigationData);

            if (navigationData != null)
            {
                if (navigationData is DigitalPassportPersonalNotesPageParams viewParameters)
                {
                    _navigationData = viewParameters;

                    Notes = viewParameters.Notes;
                    // Set only after notes were loaded from parameters, so the editor is focused
                    // on a page opened with notes data.
                    FocusNotesEditorOnInit = true;
                }
            }

            IsBusy = false;
        }

        #region Private functions
        
        /// <summary>
        /// Navigation back waits for the update call to finish, and IsBusy is cleared only after
        /// navigation.
        /// </summary>
        private async Task SaveAction()
        {
            IsBusy = true;

            await _digitalPassportService.UpdateEstablishmentPersonalNotes(_configurationService.CurrentLanguageDefinition.ToApiValue, _navigationData.EstablishmentId, Notes);

            await NavigationService.NavigateBackAsync();

            IsBusy = false;
        }

        #endregion Private functions
    }
}
