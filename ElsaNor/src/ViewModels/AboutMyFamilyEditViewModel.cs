/*
 * Edits the signed-in user's partner and children on one page with two tabs, backed by a
 * FamilyMembers copy of the user service's family. The partner's names and birth date read and
 * write straight through that copy, while the child values live in their own fields. The
 * constructor builds the tabs and commands and copies the stored data. InitializeAsync then loads
 * the civility list, picks the tab from the navigation parameters and calls UpdateFamilyData again
 * so the civility picker and the child fields get filled. Each create command saves through the
 * user service and navigates back on success. The setters of the values each command depends on
 * re-evaluate its CanExecute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using ElsaNor.Enum;
using ElsaNor.Extensions;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Account;
using ElsaNor.Models.Base;
using ElsaNor.Resources;
using ElsaNor.ViewParameters;

using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    /// <summary>
    /// About my family edit view model.
    /// </summary>
    public class AboutMyFamilyEditViewModel : PageViewModel
    {
        #region Fields

        /// <summary>
        /// The civility service.
        /// </summary>
        private readonly ICivilityService _civilityService;

        /// <summary>
        /// The constructor builds two tiles: index 0 is the partner tab and index 1 is the children
        /// tab, which is the numbering SeletectedTab uses.
        /// </summary>
        private List<TileViewModel> _tabItems;
        private int _seletectedTab;

        /// <summary>
        /// Filled once, in InitializeAsync, with a placeholder that has only a label at index 0,
        /// followed by the civilities from the service.
        /// </summary>
        private List<Civility> _civilityList;
        private Civility _selectCivility;
        private string _childFisrtName;
        private DateTime? _childBirthDate;
        /// <summary>
        /// Id of the child being edited, taken from the navigation parameters; it stays null when
        /// none is given.
        /// </summary>
        private int? _childId;

        /// <summary>
        /// Male is the default option; GenderOneChecked stays true while either option is set.
        /// </summary>
        private bool optionMaleChecked = true;
        private bool optionFemaleChecked;
        private bool _displayErrorMessage;
        private bool _displaySuccessMessage;
        private bool _displayGDPRErrorMessage;
        private bool _displayGDPRChildErrorMessage;
        private bool _isGDPRChecked;
        private bool _isGDPRChildChecked;

        /// <summary>
        /// Working copy of the family; the constructor replaces this empty instance with one built
        /// from the user service's Family.
        /// </summary>
        private FamilyMembers _familyMembers = new FamilyMembers(null);

        #endregion Fields

        #region Properties
        public List<TileViewModel> TabItems
        {
            get
            {
                return _tabItems;
            }
            set
            {
                _tabItems = value;
                OnPropertyChanged(nameof(TabItems));
            }
        }

        public int SeletectedTab
        {
            get
            {
                return _seletectedTab;
            }
            set
            {
                _seletectedTab = value;
                OnPropertyChanged(nameof(SeletectedTab));
            }
        }


        public List<Civility> CivilityList
        {
            get
            {
                return _civilityList;
            }
            set
            {
                _civilityList = value;
                OnPropertyChanged(nameof(CivilityList));
            }
        }

        /// <summary>
        /// Setting the civility also raises IsCivilitySelected and re-evaluates
        /// CreatePartnerCommand, because both depend on the selection's Code.
        /// </summary>
        public Civility SelectedCivility
        {
            get
            {
                return _selectCivility;
            }
            set
            {
                _selectCivility = value;
                OnPropertyChanged(nameof(SelectedCivility));
                OnPropertyChanged(nameof(IsCivilitySelected));
                ((Command)CreatePartnerCommand).ChangeCanExecute();
            }
        }

        /// <summary>
        /// True only when the selection has a non-empty Code, so a selection whose Code is null or
        /// empty keeps partner creation disabled.
        /// </summary>
        public bool IsCivilitySelected => !string.IsNullOrEmpty(SelectedCivility?.Code);

        /// <summary>
        /// The value is stored in the FamilyMembers copy rather than in a field, so CreatePartner
        /// sends whatever that copy holds.
        /// </summary>
        public string FirstName
        {
            get
            {
                return _familyMembers.PartnerFirstName;
            }
            set
            {
                _familyMembers.PartnerFirstName = value;
                OnPropertyChanged(nameof(FirstName));
                ((Command)CreatePartnerCommand).ChangeCanExecute();
            }
        }

        public string LastName
        {
            get
            {
                return _familyMembers.PartnerLastName;
            }
            set
            {
                _familyMembers.PartnerLastName = value;
                OnPropertyChanged(nameof(LastName));

                ((Command)CreatePartnerCommand).ChangeCanExecute();
            }
        }

        /// <summary>
        /// The birth date is not part of CanCreatePartner, so this setter does not refresh
        /// CreatePartnerCommand.
        /// </summary>
        public DateTime? BirthDate
        {
            get
            {
                return _familyMembers.DateAnniversary;
            }
            set
            {
                _familyMembers.DateAnniversary = value;
                OnPropertyChanged(nameof(BirthDate));
            }
        }

        /// <summary>
        /// Child values are kept outside the FamilyMembers copy and are filled from it only when
        /// _childId matches an existing child.
        /// </summary>
        public string ChildFirstName
        {
            get
            {
                return _childFisrtName;
            }
            set
            {
                _childFisrtName = value;
                OnPropertyChanged(nameof(ChildFirstName));
                ((Command)CreateChildCommand).ChangeCanExecute();
            }
        }

        /// <summary>
        /// The create command is refreshed here, but CanCreateChild does not read the birth date,
        /// so an empty date does not block creation.
        /// </summary>
        public DateTime? ChildBirthDate
        {
            get
            {
                return _childBirthDate;
            }
            set
            {
                _childBirthDate = value;
                OnPropertyChanged(nameof(ChildBirthDate));
                ((Command)CreateChildCommand).ChangeCanExecute();
            }
        }

        /// <summary>
        /// Also raises GenderOneChecked, since that value is derived from both options.
        /// </summary>
        public bool OptionMaleChecked
        {
            get
            {
                return optionMaleChecked;
            }
            set
            {
                optionMaleChecked = value;
                OnPropertyChanged(nameof(OptionMaleChecked));
                OnPropertyChanged(nameof(GenderOneChecked));
            }
        }

        public bool OptionFemaleChecked
        {
            get
            {
                return optionFemaleChecked;
            }
            set
            {
                optionFemaleChecked = value;
                OnPropertyChanged(nameof(OptionFemaleChecked));
                OnPropertyChanged(nameof(GenderOneChecked));
            }
        }

        public bool GenderOneChecked => OptionMaleChecked || OptionFemaleChecked;

        public bool DisplayErrorMessage
        {
            get
            {
                return _displayErrorMessage;
            }
            set
            {
                _displayErrorMessage = value;
                OnPropertyChanged(nameof(DisplayErrorMessage));
            }
        }

        public bool DisplaySuccessMessage
        {
            get
            {
                return _displaySuccessMessage;
            }
            set
            {
                _displaySuccessMessage = value;
                OnPropertyChanged(nameof(DisplaySuccessMessage));
            }
        }

        public bool DisplayGDPRErrorMessage
        {
            get
            {
                return _displayGDPRErrorMessage;
            }
            set
            {
                _displayGDPRErrorMessage = value;
                OnPropertyChanged(nameof(DisplayGDPRErrorMessage));
            }
        }

        public bool DisplayGDPRChildErrorMessage
        {
            get
            {
                return _displayGDPRChildErrorMessage;
            }
            set
            {
                _displayGDPRChildErrorMessage = value;
                OnPropertyChanged(nameof(DisplayGDPRChildErrorMessage));
            }
        }

        /// <summary>
        /// Toggled by CheckGDPRCommand; the partner command stays disabled until this is true.
        /// </summary>
        public bool IsGDPRChecked
        {
            get
            {
                return _isGDPRChecked;
            }
            set
            {
                _isGDPRChecked = value;
                OnPropertyChanged(nameof(IsGDPRChecked));
                ((Command)CreatePartnerCommand).ChangeCanExecute();
            }
        }

        public bool IsGDPRChildChecked
        {
            get
            {
                return _isGDPRChildChecked;
            }
            set
            {
                _isGDPRChildChecked = value;
                OnPropertyChanged(nameof(IsGDPRChildChecked));
                ((Command)CreateChildCommand).ChangeCanExecute();
            }
        }

        public string GDPRMessage => AppResources.StayPreferencedGDPRMessage;

        public string GDPRErrorMessage => AppResources.StayPreferencedPleaseCheckGDPR;

        public string GenericSuccessText => AppResources.GenericUpdateSuccessMessage;

        public string GenericErrorText => AppResources.GenericUpdateErrorMessage;

        /// <summary>
        /// All five conditions must hold. For example, with both names filled and a civility chosen
        /// but consent unchecked, the command is disabled.
        /// </summary>
        public bool CanCreatePartner => !IsBusy &&
            !string.IsNullOrEmpty(LastName) &&
                           !string.IsNullOrEmpty(FirstName) &&
                           IsCivilitySelected &&
                           IsGDPRChecked;

        /// <summary>
        /// Needs a child first name, child consent and a page that is not busy.
        /// </summary>
        public bool CanCreateChild => !IsBusy && !string.IsNullOrEmpty(ChildFirstName) && IsGDPRChildChecked;

        public ICommand CheckGDPRCommand { get; private set; }
        public ICommand CheckGDPRChildCommand { get; private set; }

        /// <summary>
        /// Gets the create partner command.
        /// </summary>
        public ICommand CreatePartnerCommand { get; private set; }

        public ICommand CreateChildCommand { get; private set; }

        #endregion Properties

        #region Contructor

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:ElsaNor.ViewModels.AboutMyFamilyEditViewModel"/>.
        /// </summary>
        /// <param name="navigationService">Navigation service.</param>
        /// <param name="configurationService">
        /// Configuration service.
        /// </param>
        /// <param name="userService">User service.</param>
        public AboutMyFamilyEditViewModel(INavigationService navigationService,
                             IConfigurationService configurationService,
                             IUserService userService,
                             ICivilityService civilityService)
            : base(navigationService, configurationService, userService)
        {
            // Starts busy, so both CanCreate checks are false until InitializeAsync finishes
            // loading and clears the flag.
            IsBusy = true;

            _civilityService = civilityService ?? throw new ArgumentNullException(nameof(civilityService));
            _familyMembers = new FamilyMembers(userService.Family);

            PageTitle = AppResources.AboutMeEditPageTitle;

            // The order of the tiles fixes what SeletectedTab means: 0 is the partner tab, 1 the
            // children tab.
            TabItems = new List<TileViewModel>()
                            {
                                new TileViewModel(string.Empty, AppResources.MyFamilyDetailsPartnerTab.ToUpper(), string.Empty, null),
                                new TileViewModel(string.Empty, AppResources.MyFamilyDetailsChildrenTab.ToUpper(), string.Empty, null)
                            };

            // The CanExecute lambdas read the computed properties, so each ChangeCanExecute call
            // re-checks the current field values.
            CreatePartnerCommand = new Command(async () => await CreatePartner(), () => { return CanCreatePartner; });
            CreateChildCommand = new Command(async () => await CreateChildren(), () => { return CanCreateChild; });

            // Flips the consent flag, shows the consent error while it is unchecked and hides any
            // earlier success banner.
            CheckGDPRCommand = new Command(() =>
            {
                IsGDPRChecked = !IsGDPRChecked;
                DisplayGDPRErrorMessage = !IsGDPRChecked;
                DisplaySuccessMessage = false;
            });

            // Same toggle for child consent, which drives CreateChildCommand instead.
            CheckGDPRChildCommand = new Command(() =>
            {
                IsGDPRChildChecked = !IsGDPRChildChecked;
                DisplayGDPRChildErrorMessage = !IsGDPRChildChecked;
                DisplaySuccessMessage = false;
            });

            // CivilityList and _childId are still unset at this point, so only the partner names
            // and birth date are refreshed. The picker and the child fields are set by the second
            // call in InitializeAsync.
            UpdateFamilyData();

        }

        #endregion Constructor

        #region Override Methods
        /// <summary>
        /// Initializes the asynchronous.
        /// </summary>
        /// <returns>The asynchronous.</returns>
        public override async System.Threading.Tasks.Task InitializeAsync(object navigationData = null)
        {
            IsBusy = true;

            if (CivilityList == null)
            {
                // Civilities are fetched only on the first initialisation; a null service result
                // becomes an empty list so the placeholder can still be inserted.
                var tCivilityList = await _civilityService.GetCivilitiesAsync() ?? new List<Civility>(1);
                // This placeholder at index 0 is what CivilityList.First() returns in
                // UpdateFamilyData when no partner title matches.
                tCivilityList.Insert(0, new Civility() { Label = AppResources.GenericSelectMessage });

                CivilityList = tCivilityList;
            }

            if (_familyMembers == null)
            {
                // Fetches the family in the current API language only when no working copy is
                // held.
                FamilyMembers tFamilyMembers = await _userService.GetFamily(_configurationService.CurrentLanguageDefinition.ToApiValue);
                _familyMembers = new FamilyMembers(tFamilyMembers);
            }

            if (navigationData is AboutMyFamilyEditPageParams tNavigationParameters)
            {
                _childId = tNavigationParameters.ChildId;
                // Worked cases: ItemType Child gives tab 1, and ItemType New with an existing
                // partner also gives tab 1. New without a partner, or any other type, gives tab 0.
                SeletectedTab = (tNavigationParameters.ItemType == FamilyItemType.Child ||
                                 (tNavigationParameters.ItemType == FamilyItemType.New && _familyMembers.HasPartner())) ? 1 : 0;
            }

            // Runs after the civility list and _childId are set, so the picker selection and the
            // edited child's fields can now be filled.
            UpdateFamilyData();

            await base.InitializeAsync(navigationData);
            // IsBusy is cleared only after base initialisation completes, which is what finally
            // lets the create commands become executable.
            IsBusy = false;
        }

        #endregion OverrideMethods

        #region Methods

        /// <summary>
        /// Copies the stored family values into the bindable properties. The partner assignments
        /// write the same values back into _familyMembers, so their real effect is to raise change
        /// notifications and refresh CreatePartnerCommand.
        /// </summary>
        private void UpdateFamilyData()
        {
            if (_familyMembers == null)
            {
                return;
            }

            if (_childId.HasValue)
            {
                // Looks the child up by Id; an id with no match leaves the child fields untouched.
                var tChild = _familyMembers.Childs?.FirstOrDefault(child => child.Id.Equals(_childId.Value));
                if (tChild != null)
                {
                    ChildBirthDate = tChild.BirthDay;
                    ChildFirstName = tChild.FirstName;
                }
            }

            if (_familyMembers.HasPartner())
            {
                FirstName = _familyMembers.PartnerFirstName;
                LastName = _familyMembers.PartnerLastName;
                BirthDate = _familyMembers.DateAnniversary;

                if (CivilityList != null)
                {
                    // Matches each civility Id against PartnerTitle; with no match, the first
                    // entry (the inserted placeholder) is chosen.
                    SelectedCivility = CivilityList.Find(civility => civility.Id == _familyMembers.PartnerTitle) ?? CivilityList.First();
                }
            }
            else
            {
                if (CivilityList != null)
                {
                    SelectedCivility = CivilityList.First();
                }
            }
        }

        /// <summary>
        /// Invoked through CreatePartnerCommand, whose CanExecute requires a selected civility
        /// before SelectedCivility.Id is read here.
        /// </summary>
        private async System.Threading.Tasks.Task CreatePartner()
        {
            this.IsBusy = true;

            // Upserts the partner in the current API language; a true result navigates back, false
            // keeps the page open.
            if (await _userService.UpsertPartner(_configurationService.CurrentLanguageDefinition.ToApiValue,
                                          SelectedCivility.Id,
                                          LastName, FirstName,
                                          BirthDate))
            {
                await NavigationService.NavigateBackAsync();
            }
            else
            {
                this.DisplaySuccessMessage = false;
            }

            // Also reached after navigating back, so the busy state is cleared in both branches.
            IsBusy = false;
        }

        private async System.Threading.Tasks.Task CreateChildren()
        {
            this.IsBusy = true;

            // The row sent is one past the highest numeric NumRow. Rows "1", "3" and "x" give a
            // maximum of 3 ("x" counts as -1) and send "4". No children sends "1", and only
            // non-numeric rows give -1 and send "0".
            int childNumRow = 0;
            if (_familyMembers?.Childs?.Count > 0)
            {
                childNumRow = _familyMembers.Childs.Max(c => int.TryParse(c.NumRow, out int tNumRow) ? tNumRow : -1);
            }

            // The same computed row is sent whether _childId is null or names an existing child.
            string numRow = (childNumRow + 1).ToString();

            if (await _userService.UpsertChild(_configurationService.CurrentLanguageDefinition.ToApiValue,
                                               _childId,
                                               ChildFirstName,
                                               numRow,
                                               ChildBirthDate))
            {
                await NavigationService.NavigateBackAsync();
            }
            else
            {
                // On failure the success banner is hidden, the error banner is shown and the page
                // stays open.
                this.DisplaySuccessMessage = false;
                this.DisplayErrorMessage = true;
            }

            IsBusy = false;
        }
        #endregion Methods
    }
}
