/*
 * Loads the user's desires through the user service and lets the page edit and save them. The page
 * binds check boxes to the four option groups of UserDesires and to its Unforgettable text. For
 * each group, OneChecked and AllChecked are computed on every read, and a toggle command sets the
 * whole group at once. The UserDesires setter hooks each nested object's PropertyChanged so these
 * computed flags are raised again whenever an option changes. SaveCommand only sends the object
 * once the GDPR flag is set, and a successful save clears that flag again.
 */
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Account;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
	public class MyDesiresViewModel : PageViewModel
	{
		private UserDesires _userDesires;
		/// <summary>
		/// Consent flag; SaveAction refuses to send anything while it is false.
		/// </summary>
		private bool _isGDPRChecked;
		/// <summary>
		/// Shown after a save call that did not succeed, including when UserDesires is null.
		/// </summary>
		private bool _displayErrorMessage;
		private bool _displaySuccessMessage;
		/// <summary>
		/// Shown when a save is tried without consent, or when CheckGDPR leaves consent unticked.
		/// </summary>
		private bool _displayGDPRErrorMessage;

		public UserDesires UserDesires
		{
			get => _userDesires;
			// Besides storing the object, the setter subscribes to the PropertyChanged events of
			// the four option groups and of the object itself. The computed flags below have no
			// backing fields, so these subscriptions are the only way the page learns that they
			// changed.
			set
			{
				_userDesires = value;
				OnPropertyChanged(nameof(UserDesires));

				_userDesires.FavouriteCultural.PropertyChanged += FavouriteCultural_PropertyChanged;
				_userDesires.FavouriteBeautyAndFitness.PropertyChanged += FavouriteBeautyAndFitness_PropertyChanged;
				_userDesires.Cooking.PropertyChanged += Cooking_PropertyChanged;
				_userDesires.OtherActivities.PropertyChanged += OtherActivities_PropertyChanged;
				_userDesires.PropertyChanged += UserDesires_PropertyChanged;
			}
		}

		/// <summary>
		/// Each group handler ignores which option changed and re-raises both flags, because any
		/// single box can change either result.
		/// </summary>
		private void FavouriteCultural_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(nameof(FavouriteCulturalAllChecked));
			OnPropertyChanged(nameof(FavouriteCulturalOneChecked));
		}

		private void FavouriteBeautyAndFitness_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(nameof(FavouriteBeautyAndFitnessAllChecked));
			OnPropertyChanged(nameof(FavouriteBeautyAndFitnessOneChecked));
		}

		private void Cooking_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(nameof(CookingAllChecked));
			OnPropertyChanged(nameof(CookingOneChecked));
		}

		private void OtherActivities_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(nameof(OtherActivitiesAllChecked));
			OnPropertyChanged(nameof(OtherActivitiesOneChecked));
		}

		/// <summary>
		/// Any change on the root object is treated as a possible change to Unforgettable, so only
		/// IsUnforgettableFilled is refreshed.
		/// </summary>
		private void UserDesires_PropertyChanged(object sender, PropertyChangedEventArgs e)
			=> OnPropertyChanged(nameof(IsUnforgettableFilled));

		/// <summary>
		/// True when at least one of the seven cultural options is set. It is false while
		/// UserDesires is null, before loading finishes.
		/// </summary>
		public bool FavouriteCulturalOneChecked => UserDesires != null &&
			   (UserDesires.FavouriteCultural.FavouriteCulturalOptionsArchitectureDesign ||
			   UserDesires.FavouriteCultural.FavouriteCulturalOptionsCraftmanshipTraditions ||
			   UserDesires.FavouriteCultural.FavouriteCulturalOptionsGardenScenery ||
			   UserDesires.FavouriteCultural.FavouriteCulturalOptionsHistoricalArcheological ||
			   UserDesires.FavouriteCultural.FavouriteCulturalOptionsMusic ||
			   UserDesires.FavouriteCultural.FavouriteCulturalOptionsPaintingSculpture ||
			   UserDesires.FavouriteCultural.FavouriteCulturalOptionsPerformingArts);

		/// <summary>
		/// True only when all seven cultural options are set. ToggleAllFavouriteCultural reads it
		/// to decide which way to flip.
		/// </summary>
		public bool FavouriteCulturalAllChecked => UserDesires != null &&
			   (UserDesires.FavouriteCultural.FavouriteCulturalOptionsArchitectureDesign &&
			   UserDesires.FavouriteCultural.FavouriteCulturalOptionsCraftmanshipTraditions &&
			   UserDesires.FavouriteCultural.FavouriteCulturalOptionsGardenScenery &&
			   UserDesires.FavouriteCultural.FavouriteCulturalOptionsHistoricalArcheological &&
			   UserDesires.FavouriteCultural.FavouriteCulturalOptionsMusic &&
			   UserDesires.FavouriteCultural.FavouriteCulturalOptionsPaintingSculpture &&
			   UserDesires.FavouriteCultural.FavouriteCulturalOptionsPerformingArts);


		/// <summary>
		/// Covers eleven options: three FavouriteSports ones and eight SportsHealthbeauty ones.
		/// </summary>
		public bool FavouriteBeautyAndFitnessOneChecked => UserDesires != null &&
			   (UserDesires.FavouriteBeautyAndFitness.FavouriteSportsOptionsGolf ||
			   UserDesires.FavouriteBeautyAndFitness.FavouriteSportsOptionsHorseRiding ||
			   UserDesires.FavouriteBeautyAndFitness.FavouriteSportsOptionsYoga ||
			   UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsCycling ||
			   UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsMotorSports ||
			   UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsRacketSports ||
			   UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsRunning ||
			   UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsThalassotherapy ||
			   UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsThrills ||
			   UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsWaterSports ||
			   UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsWinterSports);

		public bool FavouriteBeautyAndFitnessAllChecked => UserDesires != null &&
			   (UserDesires.FavouriteBeautyAndFitness.FavouriteSportsOptionsGolf &&
			   UserDesires.FavouriteBeautyAndFitness.FavouriteSportsOptionsHorseRiding &&
			   UserDesires.FavouriteBeautyAndFitness.FavouriteSportsOptionsYoga &&
			   UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsCycling &&
			   UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsMotorSports &&
			   UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsRacketSports &&
			   UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsRunning &&
			   UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsThalassotherapy &&
			   UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsThrills &&
			   UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsWaterSports &&
			   UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsWinterSports);

		/// <summary>
		/// Covers six culinary options; CookingAllChecked below uses the same six.
		/// </summary>
		public bool CookingOneChecked => UserDesires != null &&
			   (UserDesires.Cooking.CulinaryPreferencesOptionsCookingClasses ||
			   UserDesires.Cooking.CulinaryPreferencesOptionsExceptionalCellar ||
			   UserDesires.Cooking.CulinaryPreferencesOptionsFoodWine ||
			   UserDesires.Cooking.CulinaryPreferencesOptionsMarketLocalProducers ||
			   UserDesires.Cooking.CulinaryPreferencesOptionsRenownedTables ||
			   UserDesires.Cooking.CulinaryPreferencesOptionsWinery);

		public bool CookingAllChecked => UserDesires != null &&
			   (UserDesires.Cooking.CulinaryPreferencesOptionsCookingClasses &&
			   UserDesires.Cooking.CulinaryPreferencesOptionsExceptionalCellar &&
			   UserDesires.Cooking.CulinaryPreferencesOptionsFoodWine &&
			   UserDesires.Cooking.CulinaryPreferencesOptionsMarketLocalProducers &&
			   UserDesires.Cooking.CulinaryPreferencesOptionsRenownedTables &&
			   UserDesires.Cooking.CulinaryPreferencesOptionsWinery);

		/// <summary>
		/// Covers the three special-request activities.
		/// </summary>
		public bool OtherActivitiesOneChecked => UserDesires != null &&
			   (UserDesires.OtherActivities.SpecialRequestActivityOptionsIdleness ||
			   UserDesires.OtherActivities.SpecialRequestActivityOptionsNatureWildlife ||
			   UserDesires.OtherActivities.SpecialRequestActivityOptionsShopping);

		public bool OtherActivitiesAllChecked => UserDesires != null &&
			   (UserDesires.OtherActivities.SpecialRequestActivityOptionsIdleness &&
			   UserDesires.OtherActivities.SpecialRequestActivityOptionsNatureWildlife &&
			   UserDesires.OtherActivities.SpecialRequestActivityOptionsShopping);

		/// <summary>
		/// False for a null UserDesires, and for a null, empty or whitespace-only Unforgettable
		/// text.
		/// </summary>
		public bool IsUnforgettableFilled => !string.IsNullOrWhiteSpace(UserDesires?.Unforgettable);


		public bool IsGDPRChecked
		{
			get => _isGDPRChecked;
			set
			{
				_isGDPRChecked = value;
				OnPropertyChanged("IsGDPRChecked");
			}
		}

		public bool DisplayErrorMessage
		{
			get => _displayErrorMessage;
			set
			{
				_displayErrorMessage = value;
				OnPropertyChanged("DisplayErrorMessage");
			}
		}

		public bool DisplaySuccessMessage
		{
			get => _displaySuccessMessage;
			set
			{
				_displaySuccessMessage = value;
				OnPropertyChanged("DisplaySuccessMessage");
			}
		}

		public bool DisplayGDPRErrorMessage
		{
			get => _displayGDPRErrorMessage;
			set
			{
				_displayGDPRErrorMessage = value;
				OnPropertyChanged("DisplayGDPRErrorMessage");
			}
		}

		/// <summary>
		/// Every read of this property, and of the other command properties below, builds a new
		/// Command instance.
		/// </summary>
		public ICommand FavouriteCulturalCommand => new Command(ToggleAllFavouriteCultural);
		/// <summary>
		/// Flips consent and shows the GDPR error exactly when the new value is unticked. It also
		/// hides any earlier success message so it does not stay next to a changed consent state.
		/// </summary>
		public ICommand CheckGDPR => new Command(() =>
		{
			IsGDPRChecked = !IsGDPRChecked;
			DisplayGDPRErrorMessage = !IsGDPRChecked;
			DisplaySuccessMessage = false;
		});

		/// <summary>
		/// Wraps the async SaveAction; the Command is given an async lambda, so any exception from
		/// the save is not returned to a caller.
		/// </summary>
		public ICommand SaveCommand => new Command(async () =>
		{
			await SaveAction();
		});

		public ICommand FavouriteBeautyAndFitnessCommand => new Command(ToggleAllFavouriteBeautyAndFitness);
		public ICommand CookingCommand => new Command(ToggleAllCooking);
		public ICommand OtherActivitiesCommand => new Command(ToggleOtherActivities);

		public string AllOptionText => Resources.AppResources.CheckboxAllOption;
		public string GDPRMessage => Resources.AppResources.StayPreferencedGDPRMessage;
		public string GDPRErrorMessage => Resources.AppResources.StayPreferencedPleaseCheckGDPR;
		public string GenericSuccessText => Resources.AppResources.GenericUpdateSuccessMessage;
		public string GenericErrorText => Resources.AppResources.GenericUpdateErrorMessage;

		public MyDesiresViewModel(
			INavigationService navigationService,
			IConfigurationService configurationService,
			IUserService userService)
			: base(navigationService, configurationService, userService)
		{

			PageTitle = Resources.AppResources.InformationsPageDesiresOptionTitle;
		}

		/// <summary>
		/// Sets IsBusy around the base initialisation and the load. A failed load is swallowed,
		/// which leaves UserDesires at its previous value.
		/// </summary>
		public override async Task InitializeAsync(object navigationData = null)
		{
			IsBusy = true;
			await base.InitializeAsync(navigationData);
			try
			{
				// Assigning through the property, not the field, is what wires up the change
				// handlers for the new object.
				UserDesires = await _userService.GetDesires(_configurationService.CurrentLanguageDefinition.ToApiValue);
			}
			catch (Exception)
			{
			}
			// Raised even when the load threw, so the bindings read the current value either way.
			OnPropertyChanged(nameof(UserDesires));
			IsBusy = false;
		}

		/// <summary>
		/// Shows exactly one outcome. Success, or a failed or impossible call, shows the matching
		/// message; missing consent shows the GDPR error and hides any success message.
		/// </summary>
		private async Task SaveAction()
		{
			IsBusy = true;
			if (IsGDPRChecked)
			{
				bool succeed = false;
				// With no loaded desires, succeed stays false and the error message is shown
				// without a service call.
				if (UserDesires != null)
				{
					succeed = await _userService.UpdateUserDesires(_configurationService.CurrentLanguageDefinition.ToApiValue, UserDesires);
				}

				if (succeed)
				{
					DisplaySuccessMessage = true;
					DisplayErrorMessage = false;
					// Consent is cleared after each successful save, so the next save needs the
					// box ticked again. After a failure it stays ticked, so the user can retry at
					// once.
					IsGDPRChecked = false;
					DisplayGDPRErrorMessage = false;
				}
				else
				{
					DisplaySuccessMessage = false;
					DisplayErrorMessage = true;
				}
			}
			else
			{
				// DisplayErrorMessage is left as it was, so an earlier save error can still be
				// shown alongside the GDPR error.
				DisplayGDPRErrorMessage = true;
				DisplaySuccessMessage = false;
			}
			IsBusy = false;
		}

		/// <summary>
		/// Clears the group when every option is already set and sets every option otherwise. For
		/// example, with 3 of 7 set, AllChecked is false, so all 7 become true.
		/// </summary>
		private void ToggleAllFavouriteCultural()
		{
			if (UserDesires != null)
			{
				// The flag is read once before any assignment. Re-reading it after the first
				// assignment could give a different answer partway through.
				bool allValue = FavouriteCulturalAllChecked;
				UserDesires.FavouriteCultural.FavouriteCulturalOptionsArchitectureDesign = !allValue;
				UserDesires.FavouriteCultural.FavouriteCulturalOptionsCraftmanshipTraditions = !allValue;
				UserDesires.FavouriteCultural.FavouriteCulturalOptionsGardenScenery = !allValue;
				UserDesires.FavouriteCultural.FavouriteCulturalOptionsHistoricalArcheological = !allValue;
				UserDesires.FavouriteCultural.FavouriteCulturalOptionsMusic = !allValue;
				UserDesires.FavouriteCultural.FavouriteCulturalOptionsPaintingSculpture = !allValue;
				UserDesires.FavouriteCultural.FavouriteCulturalOptionsPerformingArts = !allValue;
			}
		}
		/// <summary>
		/// Same rule for the eleven beauty-and-fitness options: all set means clear them all,
		/// otherwise set them all.
		/// </summary>
		private void ToggleAllFavouriteBeautyAndFitness()
		{
			if (UserDesires != null)
			{
				bool allValue = FavouriteBeautyAndFitnessAllChecked;
				UserDesires.FavouriteBeautyAndFitness.FavouriteSportsOptionsGolf = !allValue;
				UserDesires.FavouriteBeautyAndFitness.FavouriteSportsOptionsHorseRiding = !allValue;
				UserDesires.FavouriteBeautyAndFitness.FavouriteSportsOptionsYoga = !allValue;
				UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsCycling = !allValue;
				UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsMotorSports = !allValue;
				UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsRacketSports = !allValue;
				UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsRunning = !allValue;
				UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsThalassotherapy = !allValue;
				UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsThrills = !allValue;
				UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsWaterSports = !allValue;
				UserDesires.FavouriteBeautyAndFitness.SportsHealthbeautyOptionsWinterSports = !allValue;
			}
		}

		/// <summary>
		/// Same all-or-nothing toggle for the six cooking options.
		/// </summary>
		private void ToggleAllCooking()
		{
			if (UserDesires != null)
			{
				bool allValue = CookingAllChecked;
				UserDesires.Cooking.CulinaryPreferencesOptionsCookingClasses = !allValue;
				UserDesires.Cooking.CulinaryPreferencesOptionsExceptionalCellar = !allValue;
				UserDesires.Cooking.CulinaryPreferencesOptionsFoodWine = !allValue;
				UserDesires.Cooking.CulinaryPreferencesOptionsMarketLocalProducers = !allValue;
				UserDesires.Cooking.CulinaryPreferencesOptionsRenownedTables = !allValue;
				UserDesires.Cooking.CulinaryPreferencesOptionsWinery = !allValue;
			}
		}

		/// <summary>
		/// Same all-or-nothing toggle for the three other activities.
		/// </summary>
		private void ToggleOtherActivities()
		{
			if (UserDesires != null)
			{
				bool allValue = OtherActivitiesAllChecked;
				UserDesires.OtherActivities.SpecialRequestActivityOptionsIdleness = !allValue;
				UserDesires.OtherActivities.SpecialRequestActivityOptionsNatureWildlife = !allValue;
				UserDesires.OtherActivities.SpecialRequestActivityOptionsShopping = !allValue;
			}
		}
	}
}
