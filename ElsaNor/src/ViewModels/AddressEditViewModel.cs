/*
 * Edits the signed-in user's postal address: type, two address lines, zip code, city, country and
 * state. The constructor loads countries and civilities synchronously, and InitializeAsync loads
 * again asynchronously any list that is still null. ApplyUser copies the User's values into the
 * bindable properties after each of these steps. States are derived from the selected country, so
 * the country must be set before a state can be matched. UpdateAddress sends the fields through
 * the user service, then either navigates back or shows the API's messages and flags the fields
 * they name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using ElsaNor.Extensions;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Account;
using ElsaNor.Models.State;
using ElsaNor.Resources;

using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    /// <summary>
    /// Address edit view model.
    /// </summary>
    public class AddressEditViewModel : PageViewModel
    {
        /// <summary>
        /// These constants are sent as the address type, and ApplyUser compares the personal one
        /// case-insensitively against User.AddressType.
        /// </summary>
        private const string AddressTypePersonal = "Personnelle";
        private const string AddressTypeProfesional = "Professionnelle";

        #region Fields

        /// <summary>
        /// The address fields are bound to the form and sent as they are by UpdateAddress, with no
        /// check in this class.
        /// </summary>
        private string _address1;
        private string _address2;
        private string _city;
        private string _zipCode;

        private readonly ICountryService _countryService;

        private readonly IStateService _stateService;
        /// <summary>
        /// The civility service.
        /// </summary>
        private readonly ICivilityService _civilityService;

        /// <summary>
        /// ApplyUser sets both flags together, so exactly one of the two options is true after it
        /// runs.
        /// </summary>
        private bool optionPersonalChecked;
        private bool optionProfessionalChecked;

        /// <summary>
        /// Text built by UpdateAddress from the API's error messages or from a generic error
        /// resource.
        /// </summary>
        private string _message;
        private Color messageColor;

        /// <summary>
        /// Holds only countries with a non-blank label, sorted by label, as the Countries setter
        /// leaves them.
        /// </summary>
        private List<Country> _countries;
        private Country _selectedCountry;
        private State _selectedState;

        private List<Civility> _civilities;
        /// <summary>
        /// Per-field error flags set by ManageViolations from API violations; changing the country
        /// or the state clears the matching flags.
        /// </summary>
        private bool _isCityOnError;
        private bool _isAddress1OnError;
        private bool _isAddress2OnError;
        private bool _isZipCodeOnError;
        private bool _isCountryOnError;
        private bool _isStateOnError;

        #endregion Fields

        #region Properties

        public string Address1
        {
            get
            {
                return _address1;
            }
            set
            {
                _address1 = value;
                OnPropertyChanged(nameof(Address1));
            }
        }

        public string Address2
        {
            get
            {
                return _address2;
            }
            set
            {
                _address2 = value;
                OnPropertyChanged(nameof(Address2));
            }
        }

        public string City
        {
            get
            {
                return _city;
            }
            set
            {
                _city = value;
                OnPropertyChanged(nameof(City));
            }
        }

        public string ZipCode
        {
            get
            {
                return _zipCode;
            }
            set
            {
                _zipCode = value;
                OnPropertyChanged(nameof(ZipCode));
            }
        }

        public bool OptionPersonalChecked
        {
            get
            {
                return optionPersonalChecked;
            }
            set
            {
                optionPersonalChecked = value;
                OnPropertyChanged(nameof(OptionPersonalChecked));
            }
        }

        public bool OptionProfessionalChecked
        {
            get
            {
                return optionProfessionalChecked;
            }
            set
            {
                optionProfessionalChecked = value;
                OnPropertyChanged(nameof(OptionProfessionalChecked));
            }
        }

        /// <summary>
        /// True when either address type option is set.
        /// </summary>
        public bool AddressTypeOneChecked =>
            OptionPersonalChecked ||
            OptionProfessionalChecked;

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        public Color MessageColor
        {
            get
            {
                return messageColor;
            }

            set
            {
                messageColor = value;
                OnPropertyChanged(nameof(MessageColor));
            }
        }

        public List<Country> Countries
        {
            get
            {
                return _countries;
            }
            set
            {
                // Keeps only countries whose label is not blank and orders them by label. A null
                // value stores null, so InitializeAsync then tries the asynchronous load.
                _countries = value?.FindAll(country => !string.IsNullOrWhiteSpace(country.Label))?.OrderBy(country => country.Label)?.ToList();
                OnPropertyChanged(nameof(Countries));
            }
        }

        public Country SelectedCountry
        {
            get
            {
                return _selectedCountry;
            }
            set
            {
                // Setting the same instance again raises nothing.
                if (value != _selectedCountry)
                {
                    _selectedCountry = value;
                    OnPropertyChanged(nameof(SelectedCountry));
                    // A new country clears both location error flags and raises States, which is
                    // recomputed from that country.
                    IsStateOnError = false;
                    IsCountryOnError = false;
                    OnPropertyChanged(nameof(IsCountrySelected));
                    OnPropertyChanged(nameof(States));
                }
            }
        }

        public State SelectedState
        {
            get
            {
                return _selectedState;
            }
            set
            {
                // A new state clears only the state error flag and raises IsStateSelected.
                if (value != _selectedState)
                {
                    _selectedState = value;
                    OnPropertyChanged(nameof(SelectedState));
                    IsStateOnError = false;
                    OnPropertyChanged(nameof(IsStateSelected));
                }
            }
        }

        public List<Civility> Civilities
        {
            get
            {
                return _civilities;
            }
            set
            {
                _civilities = value;
                OnPropertyChanged(nameof(Civilities));
            }
        }

        /// <summary>
        /// Recomputed on every read: the selected country's states with a non-blank label, sorted
        /// by label. Null when no country is selected or the country has no states list.
        /// </summary>
        public List<State> States =>
            SelectedCountry?.States?.Where(S => !string.IsNullOrWhiteSpace(S.Label))?.OrderBy(S => S.Label)?.ToList();

        public bool IsCountrySelected => SelectedCountry != null;

        public bool IsStateSelected => SelectedState != null;

        public bool IsCityOnError
        {
            get
            {
                return _isCityOnError;
            }
            set
            {
                _isCityOnError = value;
                OnPropertyChanged(nameof(IsCityOnError));
            }
        }

        public bool IsAddress1OnError
        {
            get
            {
                return _isAddress1OnError;
            }
            set
            {
                _isAddress1OnError = value;
                OnPropertyChanged(nameof(IsAddress1OnError));
            }
        }
        public bool IsAddress2OnError
        {
            get
            {
                return _isAddress2OnError;
            }
            set
            {
                _isAddress2OnError = value;
                OnPropertyChanged(nameof(IsAddress2OnError));
            }
        }

        public bool IsZipCodeOnError
        {
            get
            {
                return _isZipCodeOnError;
            }
            set
            {
                _isZipCodeOnError = value;
                OnPropertyChanged(nameof(IsZipCodeOnError));
            }
        }

        public bool IsCountryOnError
        {
            get
            {
                return _isCountryOnError;
            }
            set
            {
                _isCountryOnError = value;
                OnPropertyChanged(nameof(IsCountryOnError));
            }
        }

        public bool IsStateOnError
        {
            get
            {
                return _isStateOnError;
            }
            set
            {
                _isStateOnError = value;
                OnPropertyChanged(nameof(IsStateOnError));
            }
        }

        /// <summary>
        /// Expression-bodied, so CommandFactory is called again on each read of this property.
        /// </summary>
        public ICommand UpdateAddressCommand => CommandFactory(async () => await UpdateAddress());

        #endregion Properties

        #region Contructor

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:ElsaNor.ViewModels.AddressEditViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">Navigation service.</param>
        /// <param name="configurationService">
        /// Configuration service.
        /// </param>
        /// <param name="userService">User service.</param>
        public AddressEditViewModel(INavigationService navigationService,
                                    IConfigurationService configurationService,
                                    IUserService userService,
                                    ICountryService countryService,
                                    IStateService stateService,
                                    ICivilityService civilityService)
            : base(navigationService, configurationService, userService)
        {
            PageTitle = AppResources.AboutMePageMyAddressBlocButtonText;
            _countryService = countryService;
            _stateService = stateService;
            _configurationService = configurationService;
            _civilityService = civilityService;

            // The synchronous loads come first so that ApplyUser can already match the country
            // inside the constructor.
            Civilities = _civilityService.GetCivilities();
            Countries = _countryService.GetCountries();
            ApplyUser();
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
            // Only lists still null after construction are fetched.
            if (Countries == null)
            {
                Countries = await _countryService.GetCountriesAsync();
            }
            if (Civilities == null)
            {
                Civilities = await _civilityService.GetCivilitiesAsync();
            }
            IsBusy = false;
            // ApplyUser runs again so that a country list loaded here can be matched. IsBusy is
            // already cleared before this and before base initialisation.
            ApplyUser();
            await base.InitializeAsync(navigationData);
        }

        /// <summary>
        /// Does nothing when User is null.
        /// </summary>
        private void ApplyUser()
        {
            if (User == null)
            {
                return;
            }

            // A blank type, or "Personnelle" in any case, selects personal; any other value, such
            // as "Professionnelle", selects professional.
            OptionPersonalChecked = string.IsNullOrWhiteSpace(User.AddressType) || AddressTypePersonal.Equals(User.AddressType, StringComparison.OrdinalIgnoreCase);
            OptionProfessionalChecked = !OptionPersonalChecked;

            Address1 = User.Address1;
            Address2 = User.Address2;
            ZipCode = User.ZipCode;
            City = User.City;

            if (!string.IsNullOrEmpty(User?.Country))
            {
                // The country is matched by Code; an unknown code sets SelectedCountry to null.
                SelectedCountry = Countries?.FirstOrDefault(C => C.Code == User.Country);
            }

            if (!string.IsNullOrEmpty(User?.State))
            {
                // Must follow the country step, because States is derived from SelectedCountry;
                // with no country the state lookup gives null.
                SelectedState = States?.FirstOrDefault(S => S.Code == User.State);
            }
        }

        /// <summary>
        /// When no user is connected, only IsBusy is toggled.
        /// </summary>
        private async System.Threading.Tasks.Task UpdateAddress()
        {
            this.IsBusy = true;

            if (_userService.ConnectedUser != null)
            {
                // The state sent is null when there are no states (or no country), an empty string
                // when states exist but none is chosen, and otherwise the chosen code.
                string tState = null;
                if (States != null && States.Count > 0)
                {
                    tState = SelectedState?.Code ?? string.Empty;
                }

                // The address type is sent as one of the two constants, depending on
                // OptionPersonalChecked.
                var result = await _userService.UpdateAddress(_configurationService.CurrentLanguageDefinition.ToApiValue,
                                                              OptionPersonalChecked ? AddressTypePersonal : AddressTypeProfesional,
                                                              Address1,
                                                              Address2,
                                                              ZipCode,
                                                              City,
                                                              SelectedCountry?.Code,
                                                              tState);

                if (result != null)
                {
                    // Any returned error message takes priority over Success: the fields are
                    // flagged and the messages shown one per line.
                    var messages = result.GetErrorMessages();
                    if (messages != null && messages.Length > 0)
                    {
                        ManageViolations(result);
                        Message = string.Join(Environment.NewLine, messages);
                    }
                    else if (!result.Success)
                    {
                        // A result with no messages that is still not successful shows a generic
                        // unknown-error text.
                        Message = AppResources.ResetPasswordUnknownError;
                    }
                    else
                    {
                        // Only a successful result with no messages navigates back.
                        await NavigationService.NavigateBackAsync();
                    }
                }
                else
                {
                    // A null result shows the same generic text.
                    Message = AppResources.ResetPasswordUnknownError;
                }
            }

            // Cleared on every path, including after navigating back.
            this.IsBusy = false;
        }

        /// <summary>
        /// Sets every flag, so a field no longer named in the violations has its flag cleared. The
        /// keys are property names checked against the API result.
        /// </summary>
        private void ManageViolations(Models.Base.ApiItem apiItem)
        {
            IsCityOnError = apiItem.HasPropertyInViolations("city");
            IsAddress1OnError = apiItem.HasPropertyInViolations("address1");
            IsAddress2OnError = apiItem.HasPropertyInViolations("address2");
            IsZipCodeOnError = apiItem.HasPropertyInViolations("zipCode");
            IsCountryOnError = apiItem.HasPropertyInViolations("country");
            IsStateOnError = apiItem.HasPropertyInViolations("state");
        }
        #endregion OverrideMethods
    }
}
