/*
 * Backs the login and account-creation screen. It holds the entry fields, one error flag per field
 * and a shared Message, and ConnectionTab selects which form is used. InitializeAsync builds the
 * feature tiles, reads ConnectionParams, tries a fingerprint autologin with stored credentials,
 * and loads the countries if the synchronous lookup returned none. Sign-in and account creation
 * both call the user service and pass each returned user through IsUserOk, which turns server
 * violations into error flags and Message. Once connected, both navigate back to OriginViewModel,
 * or on to the profile page when no origin was given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Plugin.Fingerprint;
using ElsaNor.Enum;
using ElsaNor.Extensions;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Account;
using ElsaNor.Resources;
using ElsaNor.ViewParameters;
using ElsaNor.Views.Modals;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class ConnectionViewModel : PageViewModel
    {
		#region Services
		private readonly ICountryService _countryService;
		#endregion

		#region Members
		/// <summary>
		/// Compared in CheckAutologin through the field, so it must be set from the navigation
		/// parameters before CheckAutologin runs.
		/// </summary>
		private ConnectionTab _connectionTab;
		/// <summary>
		/// When null, a successful sign-in or account creation pushes ProfileViewModel instead of
		/// navigating back.
		/// </summary>
		private Type _originViewModel;
		private string _firstname;
		private string _lastname;
		private string _email;
		private string _password;
		private bool _mustRememberMe;
		private string _message;
		private bool _acceptedTermsOfUse;
		private bool _acceptedNewsletter;
		private ICollection<TileViewModel> _tiles;
		/// <summary>
		/// Holds the list only after the Countries setter has filtered and sorted it, never the raw
		/// service result.
		/// </summary>
		private List<Country> _countries;
		private Country _selectedCountry;
		/// <summary>
		/// Login and creation flags are separate, but IsUserOk sets both email flags and both
		/// password flags from the same violation names.
		/// </summary>
		private bool _isLoginEmailError;
		private bool _isLoginPasswordError;
		private bool _isCreateFirstnameError;
		private bool _isCreateLastnameError;
		private bool _isCreateEmailError;
		private bool _isCreatePasswordError;
		private bool _isCountryOnError;
        #endregion

        #region Properties
		public ConnectionTab ConnectionTab
		{
			get { return _connectionTab; }
			set { SetProperty(ref _connectionTab, value); }
		}

		public Type OriginViewModel
		{
			get { return _originViewModel; }
			set { SetProperty(ref _originViewModel, value); }
		}

		public string Firstname
		{
			get { return _firstname; }
			set { SetProperty(ref _firstname, value); }
		}

		public string Lastname
		{
			get { return _lastname; }
			set { SetProperty(ref _lastname, value); }
		}

		public string Email
		{
			get { return _email; }
			set { SetProperty(ref _email, value); }
		}

		public string Password
		{
			get { return _password; }
			set { SetProperty(ref _password, value); }
		}

		public bool MustRememberMe
		{
			get { return _mustRememberMe; }
			set { SetProperty(ref _mustRememberMe, value); }
		}

		public string Message
		{
			get { return _message; }
			set { SetProperty(ref _message, value); }
		}

		public bool AcceptedTermsOfUse
		{
			get { return _acceptedTermsOfUse; }
			set { SetProperty(ref _acceptedTermsOfUse, value); }
		}

		public bool AcceptedNewsletter
		{
			get { return _acceptedNewsletter; }
			set { SetProperty(ref _acceptedNewsletter, value); }
		}

		public ICollection<TileViewModel> Tiles
		{
			get { return _tiles; }
			set { SetProperty(ref _tiles, value); }
		}

		public List<Country> Countries 
		{ 
			get { return _countries; }
			set
			{
				// Drops countries with blank labels and sorts the rest by label, so a null input
				// stays null; InitializeAsync relies on that null to fall back to the async
				// lookup.
				_countries = value?.FindAll(country => !string.IsNullOrWhiteSpace(country.Label))?
					.OrderBy(country => country.Label)?.ToList();
				OnPropertyChanged(nameof(Countries));
			}
		}

		public Country SelectedCountry
		{
			get { return _selectedCountry; }
			set
			{
				// Only a real change clears the country error and re-notifies IsCountrySelected,
				// which is computed and has no notification of its own.
				if (value != _selectedCountry)
				{
					_selectedCountry = value;
					OnPropertyChanged(nameof(SelectedCountry));

					IsCountryOnError = false;
					OnPropertyChanged(nameof(IsCountrySelected));
				}
			}
		}

		public bool IsCountrySelected
		{
			// Gates CreateAccountAction, which later reads SelectedCountry.Code without a null
			// check.
			get { return SelectedCountry != null; }
		}

		public bool IsLoginEmailError
		{
			get { return _isLoginEmailError; }
			set { SetProperty(ref _isLoginEmailError, value); }
		}

		public bool IsLoginPasswordError
		{
			get { return _isLoginPasswordError; }
			set { SetProperty(ref _isLoginPasswordError, value); }
		}

		public bool IsCreateFirstnameError
		{
			get { return _isCreateFirstnameError; }
			set { SetProperty(ref _isCreateFirstnameError, value); }
		}

		public bool IsCreateLastnameError
		{
			get { return _isCreateLastnameError; }
			set { SetProperty(ref _isCreateLastnameError, value); }
		}

		public bool IsCreateEmailError
		{
			get { return _isCreateEmailError; }
			set { SetProperty(ref _isCreateEmailError, value); }
		}

		public bool IsCreatePasswordError
		{
			get { return _isCreatePasswordError; }
			set { SetProperty(ref _isCreatePasswordError, value); }
		}

		public bool IsCountryOnError
		{
			get { return _isCountryOnError; }
			set { SetProperty(ref _isCountryOnError, value); }
		}

		// Multilingual
		public string Title { get { return AppResources.LoginTitle; } }

		public string EmailLabel { get { return AppResources.EmailLabel; } }

		public string PasswordLabel { get { return AppResources.PasswordLabel; } }

		public string PasswordLabelConfirm { get { return AppResources.PasswordLabelConfirm; } }

		public string FirstnameLabel { get { return AppResources.FirstnameLabel; } }

		public string LastnameLabel { get { return AppResources.LastnameLabel; } }

		public string CountryLabel { get { return AppResources.CountryLabel; } }

		public string PasswordForgottenLabel { get { return AppResources.LoginPasswordForgottenLabel; } }

		public string NoAccountLabel { get { return AppResources.LoginNoAccountLabel; } }

		public string CreateAccountLabel { get { return AppResources.LoginCreateAccountLabel; } }

		public string SignInLabel { get { return AppResources.LoginSignInLabel; } }

		public string CreateAccountTitle { get { return AppResources.CreateAccountTitle; } }

		public string CreateAccountSubTitle { get { return AppResources.CreateAccountSubtitle; } }

		public string CreateAccountButton { get { return AppResources.CreateAccountButton; } }

		public string SubmitConditions1 { get { return AppResources.BeSpoke_SubmitConditions1; } }

		public string SubmitConditionsCGUProgramme { get { return AppResources.BeSpoke_SubmitConditionsCGUProgramme; } }

		public string SubmitConditions2 { get { return AppResources.BeSpoke_SubmitConditions2; } }

		public string SubmitConditions3 { get { return AppResources.BeSpoke_SubmitConditions3; } }

		public string SubmitConditions4 { get { return AppResources.BeSpoke_SubmitConditions4; } }

		public string SubmitConditionsCGUHosp { get { return AppResources.BeSpoke_SubmitConditionsCGUHosp; } }

		public string CreateAccountCGUNewsletter { get { return AppResources.CreateAccountCGUNewsletter; } }

		public string CreateAccountCGUNewsletterSeeTerms { get { return AppResources.CreateAccountCGUNewsletterSeeTerms; } }

		public string RequiredFieldLabel { get { return AppResources.RequiredFieldLabel; } }

		public string LearnMoreLabel { get { return AppResources.BaseLearnMoreText; } }

		public string CreateTab { get { return AppResources.ProfileCreateCta; } }

		public string LoginTab { get { return AppResources.ProfileLoginCta; } }
		#endregion

		#region Commands
		public ICommand PasswordForgottenCommand { get; }

		public ICommand RememberMeCommand { get; }

		public ICommand SignInCommand { get; }

		public ICommand ChangeTabCommand { get; }

		public ICommand CheckPasswordCommand { get; }

		public ICommand ShowMoreLinkCommand { get; }

		public ICommand CGUProgrammeCommand { get; }

		public ICommand CGUHospCommand { get; }

		public ICommand CGUNewletterCommand { get; }

		public ICommand CreateAccountCommand { get; }
		#endregion

		#region Constructor
		public ConnectionViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService,
			ICountryService countryService) : base(navigationService, configurationService, userService)
		{
			PageTitle = AppResources.ConnectionPageTitle;

			// Stays raised until InitializeAsync reaches its end, so the page shows busy while
			// autologin and the country lookup run.
			IsBusy = true;

			Tiles = new List<TileViewModel>();
			SelectedTabbedBarItem = TabbedBarItems.Profile;

			_countryService = countryService;
			// May yield null; InitializeAsync then fetches the list asynchronously.
			Countries = _countryService.GetCountries();

			PasswordForgottenCommand = new Command(async () => await OpenPasswordForgottenModalAction());
			// Only flips the flag; nothing shown here reads it during sign-in.
			RememberMeCommand = new Command(() => MustRememberMe = !MustRememberMe);
			SignInCommand = new Command(async () => await SignInAction());
			ChangeTabCommand = new Command<string>(ChangeTabAction);
			CheckPasswordCommand = new Command(CheckPasswordAction);
			ShowMoreLinkCommand = new Command(async () => await PushTo<BeSpokeViewModel>());
			CGUProgrammeCommand = new Command(async () => await PushWebView(AppResources.BeSpoke_SubmitConditionsCGUProgrammeLink, SubmitConditionsCGUProgramme));
			CGUHospCommand = new Command(async () => await PushWebView(AppResources.BeSpoke_SubmitConditionsCGUHospLink, SubmitConditionsCGUHosp));
			// An empty title is passed because this link has no label property of its own, unlike
			// the two terms links.
			CGUNewletterCommand = new Command(async () => await PushWebView(AppResources.CreateAccountCGUNewsletterLink, string.Empty));
			CreateAccountCommand = new Command(async () => await CreateAccountAction());
		}
		#endregion

		public override async Task InitializeAsync(object navigationData = null)
		{
			var tiles = new List<TileViewModel>();

			// The three tiles are rebuilt on every initialization and assigned together, so the
			// bound view gets one change for the whole list.
			tiles.Add(new TileViewModel("travelbook", AppResources.CreateAccountTravelbookTitle, AppResources.CreateAccountTravelbookDescription, null));
			tiles.Add(new TileViewModel("offers", AppResources.CreateAccountOffersTitle, AppResources.CreateAccountOffersDescription, null));
			tiles.Add(new TileViewModel("events", AppResources.CreateAccountEventsTitle, AppResources.CreateAccountEventsDescription, null));

			Tiles = tiles;

			if (navigationData != null)
			{
				if (navigationData is ConnectionParams connectionParams)
				{
					// Must come before CheckAutologin, which runs only when the tab is Login.
					ConnectionTab = connectionParams.ConnectionTab;
					OriginViewModel = connectionParams.OriginViewModel;

					// Marks a redirect from a favorite action; a dialog then tells the user that
					// this feature needs a login.
					if (connectionParams.FromFavoriteAction)
					{
						Dialog = new DialogViewModel
						{
							Message = AppResources.LogInToUseThisFeature,
							CtaOneStyle = Application.Current.Resources["ButtonSmallAlt"] as Style,
							MessageColor = (Color)Application.Current.Resources["ColorSecondary"],
							MessageFontSize = (double)Application.Current.Resources["FontSizeSmaller"]
						};
					}
				}
			}

			// May sign the user in and navigate away before the country list below is loaded.
			await CheckAutologin();

			if (Countries == null)
			{
				List<Country> countries = await _countryService.GetCountriesAsync();

				Countries = countries;
			}

			await base.InitializeAsync(navigationData);
			IsBusy = false;
		}

		public override void ChangeMultilingualProperties()
		{
			base.ChangeMultilingualProperties();

			// Re-raises change for the user's entries and the tiles after the base refresh, so
			// bound views redraw them.
			OnPropertyChanged(nameof(Email));
			OnPropertyChanged(nameof(Password));
			OnPropertyChanged(nameof(Firstname));
			OnPropertyChanged(nameof(Lastname));
			OnPropertyChanged(nameof(Tiles));
		}

		#region Private methods
		private void ChangeTabAction(string tab)
		{
			// A tab string that does not parse, or the tab already shown, leaves all state
			// untouched. For example, "Login" while on Login does nothing.
			if (System.Enum.TryParse(tab, out ConnectionTab tabEnum) && ConnectionTab != tabEnum)
			{
				// Clears the field flags and Message so errors from one form do not show on the
				// other; IsCountryOnError is not reset here.
				IsLoginEmailError = IsLoginPasswordError = IsCreateFirstnameError
					= IsCreateLastnameError = IsCreateEmailError = IsCreatePasswordError = false;

				Message = string.Empty;

				ConnectionTab = tabEnum;
			}
		}

		/// <summary>
		/// Demande l'ouverture de la popup de mot de passe oublié.
		/// </summary>
		private async Task OpenPasswordForgottenModalAction()
		{
			// The modal gets its own view model, built with the Email entered so far and this
			// page's services.
			await NavigationService.PushModal(typeof(ForgotPasswordModal),
											  new ForgotPasswordViewModel(Email,
																		  NavigationService,
																		  _configurationService,
																		  _userService));
		}

		/// <summary>
		/// Connecte l'utilisateur sur le site.
		/// </summary>
		private async Task SignInAction()
		{
			IsBusy = true;
			// The first call checks the credentials. The second (Me) loads the profile, and
			// navigation happens only if both pass IsUserOk and IsConnected then holds.
			var user = await _userService.SignIn(_configurationService.CurrentLanguageDefinition.ToApiValue, Email, Password);

			if (IsUserOk(user))
			{
				user = await _userService.Me(_configurationService.CurrentLanguageDefinition.ToApiValue);

				if (IsUserOk(user) && IsConnected)
				{
					if (OriginViewModel == null)
					{
						await PushTo<ProfileViewModel>();
					}
					else
					{
						await NavigationService.NavigateBackToViewModelAsync(OriginViewModel);
					}
				}
			}

			// Reached on every path that does not throw, including failed checks, which leave
			// their errors in Message and the flags.
			IsBusy = false;
		}

		private async Task CreateAccountAction()
		{
			// An unaccepted terms box sets a message. A missing country returns silently and sets
			// no flag, so no field is marked.
			if (!AcceptedTermsOfUse)
			{
				Message = AppResources.CreateAccountToUNotAccepted;
				return;
			}

			if (!IsCountrySelected)
			{
				return;
			}

			IsBusy = true;
			var user = await _userService.CreateAccount(_configurationService.CurrentLanguageDefinition.ToApiValue,
				Firstname, Lastname, Email, Password, SelectedCountry.Code, AcceptedNewsletter);

			if (IsUserOk(user))
			{
				// Upgrade user to PR
				await _userService.UpgradeToPR(_configurationService.CurrentLanguageDefinition.ToApiValue);
				await _userService.RefreshMe(_configurationService.CurrentLanguageDefinition.ToApiValue);

				if (IsConnected)
				{
					if (OriginViewModel == null)
					{
						await PushTo<ProfileViewModel>();
					}
					else
					{
						await NavigationService.NavigateBackToViewModelAsync(OriginViewModel);
					}
				}
			}

			IsBusy = false;
		}

		private bool IsUserOk(User user)
		{
			// A null array counts as no error, because the null-conditional comparison is false
			// and the method returns true.
			var messages = user.GetErrorMessages();

			if (messages?.Length > 0)
			{
				// Each flag is reassigned, so a flag from an earlier attempt is cleared when its
				// property is no longer in violation.
				IsLoginEmailError = user.HasPropertyInViolations("email");
				IsLoginPasswordError = user.HasPropertyInViolations("password");

				IsCreateFirstnameError = user.HasPropertyInViolations("firstName");
				IsCreateLastnameError = user.HasPropertyInViolations("lastName");
				IsCreateEmailError = user.HasPropertyInViolations("email");
				IsCreatePasswordError = user.HasPropertyInViolations("password");
				IsCountryOnError = user.HasPropertyInViolations("country");

				// Joins all messages on separate lines. For example, two violations give a
				// two-line Message.
				Message = string.Join(Environment.NewLine, messages);

				return false;
			}

			return true;
		}

		private void CheckPasswordAction()
		{
			// Only null or empty counts as missing; a password of spaces passes this check.
			IsCreatePasswordError = string.IsNullOrEmpty(Password);
		}

		private async Task CheckAutologin()
		{
			// Autologin needs three things in order: the Login tab, available biometrics and
			// stored credentials. It returns quietly as soon as one is missing.
			if (_connectionTab != ConnectionTab.Login)
			{
				return;
			}

			var isBiometricsAvailable = await CrossFingerprint.Current.IsAvailableAsync();
			if (!isBiometricsAvailable)
			{
				return;
			}

			(string, string)? accountData = _userService.GetStoredCredientials();
			if (!accountData.HasValue)
			{
				return;
			}


			var biometricsResult = await CrossFingerprint.Current.AuthenticateAsync(AppResources.LoginSignInFingerprintLabel);
			switch (biometricsResult.Status)
			{
				case Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus.Succeeded:
					// The tuple's first item is used as the email and the second as the password,
					// and they go through the normal SignInAction path.
					Email = accountData.Value.Item1;
					Password = accountData.Value.Item2;
					await SignInAction();
					break;
				case Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus.Canceled:
				// User cancellation and fallback requests end without a message; any other failed
				// status shows the plugin's error text.
				case Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus.FallbackRequested:
					break;
				default:
					Message = biometricsResult.ErrorMessage;
					break;
			}
		}
		#endregion
	}
}
