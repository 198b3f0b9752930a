/*
 * Backs a two-tab stay-preferences page, Room and Food, by loading one StayPreference model from
 * the user service, exposing its flags for binding and saving one tab's section back.
 * InitializeAsync fetches the model, builds four picker arrays of label/flag pairs and preselects
 * the first flagged entry in each; the Change* commands later write a picker choice back into the
 * model's flags. Setting StayPreference attaches handlers to the model's nested sections, so edits
 * there re-raise the derived All/One-checked and text-filled properties that the view binds to.
 * Toggle-all commands flip whole groups of flags at once. SaveCommand requires the consent
 * checkbox and sends either the Room or the Food part depending on SeletectedTab, while
 * SeletectedTab, CheckGDPR and SaveAction all share the three Display* message flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Account;
using ElsaNor.Resources;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    /// <summary>
    /// Relies on its PageViewModel base for OnPropertyChanged, IsBusy, PageTitle, the virtual
    /// InitializeAsync and the _userService and _configurationService fields used below.
    /// </summary>
    public class StayPreferencesViewModel : PageViewModel
    {
        /// <summary>
        /// Index of the active tab in TabItems; SaveAction treats 0 as the Room tab and every other
        /// value as the Food tab.
        /// </summary>
        private int _seletectedTab;
        private List<TileViewModel> _tabItems;
        /// <summary>
        /// The loaded model; every derived flag and command below reads through it and does nothing
        /// or returns false while it is null.
        /// </summary>
        private StayPreference _stayPreferences;
        /// <summary>
        /// Each picker array pairs a display label with the model flag it stands for; index 0 is
        /// the GenericSelectMessage placeholder with false, and the Change* methods read the other
        /// entries by fixed index, so the order set in InitializeAsync must not change.
        /// </summary>
        private KeyValuePair<string, bool>[] _favoriteMoments;
        /// <summary>
        /// Nullable so it is null before InitializeAsync runs; when no entry is flagged it becomes
        /// default(KeyValuePair), which has a value with a null Key rather than being null.
        /// </summary>
        private KeyValuePair<string, bool>? _selectedFavoriteMoment;
        private KeyValuePair<string, bool>[] _breakfastPrefrence;
        private KeyValuePair<string, bool>? _selectedBreakfastPrefrence;
        private KeyValuePair<string, bool>[] _cuisinePreference;
        private KeyValuePair<string, bool>? _selectedCuisinePreference;
        private KeyValuePair<string, bool>[] _culinaryPreference;
        private KeyValuePair<string, bool>? _selectedCulinaryPreference;
        /// <summary>
        /// Consent flag; SaveAction only calls the service while it is true, and a successful save
        /// clears it so each save needs a fresh check.
        /// </summary>
        private bool _isGDPRChecked;
        /// <summary>
        /// Three message flags, set by SaveAction and CheckGDPR and all cleared when the tab
        /// changes.
        /// </summary>
        private bool _displayErrorMessage;
        private bool _displaySuccessMessage;
        private bool _displayGDPRErrorMessage;

        public int SeletectedTab
        {
            get
            {
                return _seletectedTab;
            }
            set
            {
                // The stored index is what SaveAction later uses to choose which section to send.
                _seletectedTab = value;
                OnPropertyChanged(nameof(SeletectedTab));

                // Reset all messages
                DisplaySuccessMessage = false;
                // Clearing every message here keeps a result shown on one tab from appearing on
                // the other after switching.
                DisplayErrorMessage = false;
                DisplayGDPRErrorMessage = false;
            }
        }

        public List<TileViewModel> TabItems
        {
            get { return _tabItems; }
            set
            {
                _tabItems = value;
                OnPropertyChanged(nameof(TabItems));
            }
        }

        /// <summary>
        /// Swaps the observed model: detaches the eight handlers from the old instance, stores and
        /// announces the new one, then attaches the same handlers to it.
        /// </summary>
        public StayPreference StayPreference
        {
            get { return _stayPreferences; }
            set
            {
                // Detaching first stops a replaced model from still raising this view model's
                // derived notifications after it is gone.
                if (_stayPreferences != null)
                {
                    // These lines dereference Room, Food and their sub-objects directly, so they
                    // require every one of those sections to be non-null on a model passed in
                    // here.
                    _stayPreferences.Room.SpecialRequests.PropertyChanged -= SpecialRequests_PropertyChanged;
                    _stayPreferences.Room.SleepingHabit.PropertyChanged -= SleepingHabit_PropertyChanged;
                    _stayPreferences.Room.BathroomHabit.PropertyChanged -= BathroomFacilities_PropertyChanged;
                    _stayPreferences.Room.SpecificServices.PropertyChanged -= SpecificServices_PropertyChanged;
                    _stayPreferences.Food.FoodConstraints.PropertyChanged -= FoodConstraints_PropertyChanged;
                    _stayPreferences.Food.PropertyChanged -= Food_PropertyChanged;
                    _stayPreferences.Food.Champagne.PropertyChanged -= Champagne_PropertyChanged;
                    _stayPreferences.Food.Wine.PropertyChanged -= Wine_PropertyChanged;
                }

                // The new value is stored and announced before the handlers are attached, so the
                // view rebinds to the new model before any section change can arrive.
                _stayPreferences = value;
                OnPropertyChanged(nameof(StayPreference));

                if (_stayPreferences != null)
                {
                    // Each nested section gets the handler that re-raises only the derived
                    // properties computed from that section.
                    _stayPreferences.Room.SpecialRequests.PropertyChanged += SpecialRequests_PropertyChanged;
                    _stayPreferences.Room.SleepingHabit.PropertyChanged += SleepingHabit_PropertyChanged;
                    _stayPreferences.Room.BathroomHabit.PropertyChanged += BathroomFacilities_PropertyChanged;
                    _stayPreferences.Room.SpecificServices.PropertyChanged += SpecificServices_PropertyChanged;
                    _stayPreferences.Food.FoodConstraints.PropertyChanged += FoodConstraints_PropertyChanged;
                    _stayPreferences.Food.PropertyChanged += Food_PropertyChanged;
                    _stayPreferences.Food.Champagne.PropertyChanged += Champagne_PropertyChanged;
                    _stayPreferences.Food.Wine.PropertyChanged += Wine_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Picker source for the favourite moment; filled once per InitializeAsync and left null if
        /// no model loads.
        /// </summary>
        public KeyValuePair<string, bool>[] FavoriteMoments
        {
            get
            {
                return _favoriteMoments;
            }
            set
            {
                _favoriteMoments = value;
                OnPropertyChanged(nameof(FavoriteMoments));
            }
        }

        /// <summary>
        /// Changing the selection also re-raises IsFavoriteMomentSelected because that flag is
        /// computed from this value; the model is only updated through ChangeFavoriteMomentCommand.
        /// </summary>
        public KeyValuePair<string, bool>? SelectedFavoriteMoment
        {
            get
            {
                return _selectedFavoriteMoment;
            }
            set
            {
                _selectedFavoriteMoment = value;
                OnPropertyChanged(nameof(SelectedFavoriteMoment));
                OnPropertyChanged(nameof(IsFavoriteMomentSelected));
            }
        }

        public KeyValuePair<string, bool>[] BreakfastPrefrence
        {
            get
            {
                return _breakfastPrefrence;
            }
            set
            {
                _breakfastPrefrence = value;
                OnPropertyChanged(nameof(BreakfastPrefrence));
            }
        }

        /// <summary>
        /// Same pattern as SelectedFavoriteMoment: the dependent IsBreakfastPrefrenceSelected is
        /// re-raised with it, and the model changes only through ChangeBreakfastPreferenceCommand.
        /// </summary>
        public KeyValuePair<string, bool>? SelectedBreakfastPrefrence
        {
            get
            {
                return _selectedBreakfastPrefrence;
            }
            set
            {
                _selectedBreakfastPrefrence = value;
                OnPropertyChanged(nameof(SelectedBreakfastPrefrence));
                OnPropertyChanged(nameof(IsBreakfastPrefrenceSelected));
            }
        }

        public KeyValuePair<string, bool>[] CuisinePreference
        {
            get
            {
                return _cuisinePreference;
            }
            set
            {
                _cuisinePreference = value;
                OnPropertyChanged(nameof(CuisinePreference));
            }
        }

        /// <summary>
        /// Re-raises IsCuisinePrefrenceSelected alongside itself; ChangeCuisinePreferenceCommand
        /// writes the choice into the model.
        /// </summary>
        public KeyValuePair<string, bool>? SelectedCuisinePreference
        {
            get
            {
                return _selectedCuisinePreference;
            }
            set
            {
                _selectedCuisinePreference = value;
                OnPropertyChanged(nameof(SelectedCuisinePreference));
                OnPropertyChanged(nameof(IsCuisinePrefrenceSelected));
            }
        }

        public KeyValuePair<string, bool>[] CulinaryPreference
        {
            get
            {
                return _culinaryPreference;
            }
            set
            {
                _culinaryPreference = value;
                OnPropertyChanged(nameof(CulinaryPreference));
            }
        }

        /// <summary>
        /// Re-raises IsCulinaryPreferenceSelected alongside itself; ChangeCulinaryPreferenceCommand
        /// writes the choice into the model.
        /// </summary>
        public KeyValuePair<string, bool>? SelectedCulinaryPreference
        {
            get
            {
                return _selectedCulinaryPreference;
            }
            set
            {
                _selectedCulinaryPreference = value;
                OnPropertyChanged(nameof(SelectedCulinaryPreference));
                OnPropertyChanged(nameof(IsCulinaryPreferenceSelected));
            }
        }

        /// <summary>
        /// Toggled through the CheckGDPR command; this setter only stores and notifies and touches
        /// no message flag.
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
            }
        }

        /// <summary>
        /// Handlers ignore which property changed and re-raise the derived flags for the whole
        /// section; the view then recomputes them from the current model.
        /// </summary>
        private void SpecialRequests_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(SpecialRequestsAllChecked));
            OnPropertyChanged(nameof(SpecialRequestsOneChecked));
        }

        private void SleepingHabit_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(SleepingHabitOneChecked));
        }

        private void BathroomFacilities_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(BathroomFacilitiesOneChecked));
        }

        private void SpecificServices_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(SpecificRequestsAllCheched));
            OnPropertyChanged(nameof(SpecificRequestsOneCheched));
        }

        private void FoodConstraints_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(FoodConstaintsAllChecked));
            OnPropertyChanged(nameof(FoodConstaintsOneChecked));
        }

        /// <summary>
        /// Raised by the Food object itself, which carries the free-text fields behind the three
        /// *Fill flags.
        /// </summary>
        private void Food_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(IsOtherFoodConstraintsFill));
            OnPropertyChanged(nameof(IsFavoriteCocktailFill));
            OnPropertyChanged(nameof(IsFavoriteChampagneFill));
        }

        private void Champagne_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(FavoriteChampagneAllChecked));
            OnPropertyChanged(nameof(FavoriteChampagneOneChecked));
        }

        private void Wine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(FavoriteWineAllChecked));
            OnPropertyChanged(nameof(FavoriteWineOneChecked));
        }

        /// <summary>
        /// True only when a model is loaded and all nine SpecialRequests flags are set; drives the
        /// "all" checkbox and decides which way ToogleAllSpecialRequest flips the group.
        /// </summary>
        public bool SpecialRequestsAllChecked
        {
            get
            {
                return (StayPreference != null && StayPreference.Room.SpecialRequests.SpecialNeedsOptionsWithView
                    && StayPreference.Room.SpecialRequests.SpecialNeedsOptionsAdjoiningRooms && StayPreference.Room.SpecialRequests.SpecialNeedsOptionsBalconyTerrace
                    && StayPreference.Room.SpecialRequests.SpecialNeedsOptionsCot && StayPreference.Room.SpecialRequests.SpecialNeedsOptionsDisabledAccessRoom
                    && StayPreference.Room.SpecialRequests.SpecialNeedsOptionsFirstFloor && StayPreference.Room.SpecialRequests.SpecialNeedsOptionsNoSmoking
                    && StayPreference.Room.SpecialRequests.SpecialNeedsOptionsPets && StayPreference.Room.SpecialRequests.SpecialNeedsOptionsSmokingAllowance);
            }
        }

        /// <summary>
        /// True when any one of the same nine flags is set; with eight cleared and one set this is
        /// true while SpecialRequestsAllChecked is false.
        /// </summary>
        public bool SpecialRequestsOneChecked
        {
            get
            {
                return (StayPreference != null && (StayPreference.Room.SpecialRequests.SpecialNeedsOptionsWithView
                    || StayPreference.Room.SpecialRequests.SpecialNeedsOptionsAdjoiningRooms || StayPreference.Room.SpecialRequests.SpecialNeedsOptionsBalconyTerrace
                    || StayPreference.Room.SpecialRequests.SpecialNeedsOptionsCot || StayPreference.Room.SpecialRequests.SpecialNeedsOptionsDisabledAccessRoom
                    || StayPreference.Room.SpecialRequests.SpecialNeedsOptionsFirstFloor || StayPreference.Room.SpecialRequests.SpecialNeedsOptionsNoSmoking
                    || StayPreference.Room.SpecialRequests.SpecialNeedsOptionsPets || StayPreference.Room.SpecialRequests.SpecialNeedsOptionsSmokingAllowance));
            }
        }

        /// <summary>
        /// All three specific-service flags set, and false with no model; ToogleAllSpecificRequest
        /// reads it to choose the new value.
        /// </summary>
        public bool SpecificRequestsAllCheched
        {
            get
            {
                return (StayPreference != null && (StayPreference.Room.SpecificServices.SpecificServicesOptionsBabysitting
                    && StayPreference.Room.SpecificServices.SpecificServicesOptionsSecureParking
                    && StayPreference.Room.SpecificServices.SpecificServicesOptionsTransferService));
            }
        }

        /// <summary>
        /// Any one of the three specific-service flags set.
        /// </summary>
        public bool SpecificRequestsOneCheched
        {
            get
            {
                return (StayPreference != null && (StayPreference.Room.SpecificServices.SpecificServicesOptionsBabysitting
                    || StayPreference.Room.SpecificServices.SpecificServicesOptionsSecureParking
                    || StayPreference.Room.SpecificServices.SpecificServicesOptionsTransferService));
            }
        }

        /// <summary>
        /// All ten allergy flags set; ToogleAllFoodConstraints inverts this to pick the value it
        /// writes.
        /// </summary>
        public bool FoodConstaintsAllChecked
        {
            get
            {
                return (StayPreference != null &&
                        (StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsEggs
                    && StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsFish && StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsMilk
                    && StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsMolluscs && StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsNuts
                    && StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsPeanuts && StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsSesame
                    && StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsShellfish && StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsSoya
                    && StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsWheat));
            }
        }

        /// <summary>
        /// Any one of the ten allergy flags set.
        /// </summary>
        public bool FoodConstaintsOneChecked
        {
            get
            {
                return (StayPreference != null && (StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsEggs
                    || StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsFish || StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsMilk
                    || StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsMolluscs || StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsNuts
                    || StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsPeanuts || StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsSesame
                    || StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsShellfish || StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsSoya
                    || StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsWheat));
            }
        }

        /// <summary>
        /// All five champagne flags set; read by ToogleAllFavoriteChampagne.
        /// </summary>
        public bool FavoriteChampagneAllChecked
        {
            get
            {
                return (StayPreference != null && (StayPreference.Food.Champagne.ChampagneDomPerignon
                    && StayPreference.Food.Champagne.ChampagneDuvalLeroy && StayPreference.Food.Champagne.ChampagneMoetChandon
                    && StayPreference.Food.Champagne.ChampagnePommery && StayPreference.Food.Champagne.ChampagneTaittinger));
            }
        }

        /// <summary>
        /// Any one of the five champagne flags set.
        /// </summary>
        public bool FavoriteChampagneOneChecked
        {
            get
            {
                return (StayPreference != null && (StayPreference.Food.Champagne.ChampagneDomPerignon
                    || StayPreference.Food.Champagne.ChampagneDuvalLeroy || StayPreference.Food.Champagne.ChampagneMoetChandon
                    || StayPreference.Food.Champagne.ChampagnePommery || StayPreference.Food.Champagne.ChampagneTaittinger));
            }
        }

        /// <summary>
        /// Any one of the ten wine flags set.
        /// </summary>
        public bool FavoriteWineOneChecked
        {
            get
            {
                return (StayPreference != null && (StayPreference.Food.Wine.WineAirenBlanc
                    || StayPreference.Food.Wine.WineCabernetSauvignonNoir || StayPreference.Food.Wine.WineChardonnayBlanc
                    || StayPreference.Food.Wine.WineGrenacheNoir || StayPreference.Food.Wine.WineMerlotNoir
                    || StayPreference.Food.Wine.WinePinotNoir || StayPreference.Food.Wine.WineSauvignonBlanc
                    || StayPreference.Food.Wine.WineSyrahNoire || StayPreference.Food.Wine.WineTempranilloNoir
                    || StayPreference.Food.Wine.WineTrebbianoToscanoBlanc));
            }
        }

        /// <summary>
        /// All ten wine flags set; read by ToogleAllFavoriteWine.
        /// </summary>
        public bool FavoriteWineAllChecked
        {
            get
            {
                return (StayPreference != null && (StayPreference.Food.Wine.WineAirenBlanc
                    && StayPreference.Food.Wine.WineCabernetSauvignonNoir && StayPreference.Food.Wine.WineChardonnayBlanc
                    && StayPreference.Food.Wine.WineGrenacheNoir && StayPreference.Food.Wine.WineMerlotNoir
                    && StayPreference.Food.Wine.WinePinotNoir && StayPreference.Food.Wine.WineSauvignonBlanc
                    && StayPreference.Food.Wine.WineSyrahNoire && StayPreference.Food.Wine.WineTempranilloNoir
                    && StayPreference.Food.Wine.WineTrebbianoToscanoBlanc));
            }
        }

        /// <summary>
        /// Only an "any" form exists for bedding; true when either bed option is set.
        /// </summary>
        public bool SleepingHabitOneChecked
        {
            get
            {
                return (StayPreference != null && (StayPreference.Room.SleepingHabit.SleepingHabitOptionsLargeBed || StayPreference.Room.SleepingHabit.SleepingHabitOptionsTwinBeds));
            }
        }

        /// <summary>
        /// True when either bathroom option is set.
        /// </summary>
        public bool BathroomFacilitiesOneChecked
        {
            get
            {
                return (StayPreference != null && (StayPreference.Room.BathroomHabit.BathroomFacilitiesOptionsBathtub || StayPreference.Room.BathroomHabit.BathroomFacilitiesOptionsShower));
            }
        }

        /// <summary>
        /// False in three cases: no selection yet (null), a selection whose Key is null or blank,
        /// such as the default pair chosen when no flag was true, or the placeholder entry at index
        /// 0.
        /// </summary>
        public bool IsFavoriteMomentSelected
        {
            get
            {
                // Check if fav moment isn't the default label
                return !string.IsNullOrWhiteSpace(SelectedFavoriteMoment?.Key) && (SelectedFavoriteMoment?.Key != ElsaNor.Resources.AppResources.GenericSelectMessage);
            }
        }

        /// <summary>
        /// Uses the same rule as IsFavoriteMomentSelected: a null or blank Key, or the placeholder
        /// label, gives false.
        /// </summary>
        public bool IsBreakfastPrefrenceSelected
        {
            get
            {
                // Check if breakfast preference isn't the default label
                return !string.IsNullOrWhiteSpace(SelectedBreakfastPrefrence?.Key) && (SelectedBreakfastPrefrence?.Key != ElsaNor.Resources.AppResources.GenericSelectMessage);
            }
        }

        public bool IsCuisinePrefrenceSelected
        {
            get
            {
                // Check if cuisine preference isn't the default label
                return !string.IsNullOrWhiteSpace(SelectedCuisinePreference?.Key) && (SelectedCuisinePreference?.Key != ElsaNor.Resources.AppResources.GenericSelectMessage);
            }
        }

        public bool IsCulinaryPreferenceSelected
        {
            get
            {
                // Check if culinary preference isn't the default label
                return !string.IsNullOrWhiteSpace(SelectedCulinaryPreference?.Key) && (SelectedCulinaryPreference?.Key != ElsaNor.Resources.AppResources.GenericSelectMessage);
            }
        }

        /// <summary>
        /// Null-conditional access makes this false when the model or Food is missing as well as
        /// when the text is null, empty or whitespace only, for example "   ".
        /// </summary>
        public bool IsOtherFoodConstraintsFill
        {
            get
            {
                return !string.IsNullOrWhiteSpace(StayPreference?.Food?.SpecialRequestsMeals);
            }
        }

        /// <summary>
        /// False for a missing model or Food, or for a blank cocktail text.
        /// </summary>
        public bool IsFavoriteCocktailFill
        {
            get
            {
                return !string.IsNullOrWhiteSpace(StayPreference?.Food?.Cocktail);
            }
        }

        /// <summary>
        /// False for a missing model or Food, or for a blank free-text champagne field.
        /// </summary>
        public bool IsFavoriteChampagneFill
        {
            get
            {
                return !string.IsNullOrWhiteSpace(StayPreference?.Food?.ChampagneOther);
            }
        }

        /// <summary>
        /// Set by SaveAction on a failed or skipped update and cleared on success or tab change.
        /// </summary>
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

        /// <summary>
        /// Set only after a successful update; cleared by CheckGDPR, a GDPR refusal in SaveAction,
        /// a failure and tab changes.
        /// </summary>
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

        /// <summary>
        /// Shown when saving without consent or when the consent box is unchecked; cleared on
        /// success and tab change.
        /// </summary>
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

        /// <summary>
        /// Each command property builds a new Command around its method every time it is read.
        /// </summary>
        public ICommand SpecialRequestsCommand => new Command(ToogleAllSpecialRequest);

        public ICommand SpecificRequestsCommand => new Command(ToogleAllSpecificRequest);

        /// <summary>
        /// Wraps SaveAction in an async lambda, so the command returns to the view before the
        /// update finishes; IsBusy covers the wait.
        /// </summary>
        public ICommand SaveCommand => new Command(async () => { await SaveAction(); });

        /// <summary>
        /// The Change* commands copy the current picker selection into the model and are separate
        /// from the Selected* setters, so a selection alone does not alter the model.
        /// </summary>
        public ICommand ChangeFavoriteMomentCommand => new Command(ChangeFavoriteMoment);

        public ICommand ChangeBreakfastPreferenceCommand => new Command(ChangeBreakfastPreference);

        public ICommand ChangeCuisinePreferenceCommand => new Command(ChangeCuisinePreference);

        public ICommand ChangeCulinaryPreferenceCommand => new Command(ChangeCulinaryPreference);

        public ICommand FoodConstaintsCommand => new Command(ToogleAllFoodConstraints);

        /// <summary>
        /// Touches no model data; it only re-raises IsOtherFoodConstraintsFill so the view re-reads
        /// the free-text field.
        /// </summary>
        public ICommand OtherFoodConstaintsCommand => new Command(() => { OnPropertyChanged(nameof(IsOtherFoodConstraintsFill)); });

        public ICommand FavoriteChampagneCommand => new Command(ToogleAllFavoriteChampagne);

        public ICommand FavoriteWineCommand => new Command(ToogleAllFavoriteWine);

        /// <summary>
        /// Flips consent and shows the GDPR error exactly when the box ends up unchecked: unchecked
        /// to checked clears the error, checked to unchecked shows it.
        /// </summary>
        public ICommand CheckGDPR => new Command(() =>
        {
            IsGDPRChecked = !IsGDPRChecked;
            DisplayGDPRErrorMessage = !IsGDPRChecked;
            // Any earlier success message is hidden as soon as consent is touched.
            DisplaySuccessMessage = false;
        });

        /// <summary>
        /// The *Text and label properties below expose localized resource strings for binding; each
        /// getter reads AppResources on every call.
        /// </summary>
        public string PreferedRoomText
        {
            get { return AppResources.StayPreferencePreferedRoom; }
        }

        public string AllOptionText
        {
            get { return AppResources.CheckboxAllOption; }
        }

        public string RoomWithViewText
        {
            get { return AppResources.StayPreferenceRoomWithAView; }
        }

        public string RoomWithBalconyText
        {
            get { return AppResources.StayPreferenceRoomWithABalcony; }
        }

        public string RoomNonSmokerText
        {
            get { return AppResources.StayPreferenceRoomNonSmoker; }
        }

        public string RoomSmokerText
        {
            get { return AppResources.StayPreferenceRoomSmoker; }
        }

        public string RoomAdjoiningRoomsText
        {
            get { return AppResources.StayPreferenceRoomAdjoiningRooms; }
        }

        public string RoomOnTheGroundFloorText
        {
            get { return AppResources.StayPreferenceRoomOnTheGroundFloor; }
        }

        public string RoomDisableAccessRoomText
        {
            get { return AppResources.StayPreferenceRoomDisableAccessRoom; }
        }

        public string RoomWithBabyFacilitiesText
        {
            get { return AppResources.StayPreferenceRoomWithBabyFacilities; }
        }

        public string RoomPetFriendlyText
        {
            get { return AppResources.StayPreferenceRoomPetFriendly; }
        }

        public string RoomSpecificServiceText
        {
            get { return AppResources.StayPreferenceRoomSpecificService; }
        }

        public string RoomBabySittingText
        {
            get { return AppResources.StayPreferenceRoomBabySitting; }
        }

        public string RoomTransferServiceText
        {
            get { return AppResources.StayPreferenceTransferService; }
        }

        public string RoomSecureParkingText
        {
            get { return AppResources.StayPreferenceSecureParking; }
        }

        public string GenericSuccessText
        {
            get { return AppResources.GenericUpdateSuccessMessage; }
        }

        public string GenericErrorText
        {
            get { return AppResources.GenericUpdateErrorMessage; }
        }

        public string SaveDetailsText
        {
            get { return AppResources.StayPreferenceSave; }
        }

        public string FavoriteMomentText
        {
            get { return AppResources.StayPreferenceFavoriteMoment; }
        }

        public string BreakfastPreferenceText
        {
            get { return AppResources.StayPreferenceBreakfastPreference; }
        }

        /// <summary>
        /// Same resource as the index-0 placeholder in every picker; the Is*Selected checks compare
        /// keys against this string.
        /// </summary>
        public string SelectText
        {
            get { return AppResources.GenericSelectMessage; }
        }

        public string CuisinePreferenceText
        {
            get { return AppResources.StayPreferencedFavoriteTypeCuisine; }
        }

        public string DietaryRequirementText
        {
            get { return AppResources.StayPreferencedDietaryRequirement; }
        }

        public string FoodToBeExcludedText
        {
            get { return AppResources.StayPreferencedFoodToBeExcluded; }
        }

        public string ExcludedGlutenText
        {
            get { return AppResources.StayPreferencedFoodExcludedGluten; }
        }

        public string ExcludedMilkText
        {
            get { return AppResources.StayPreferencedFoodExcludedMilk; }
        }

        public string ExcludedEggsText
        {
            get { return AppResources.StayPreferencedFoodExcludedEggs; }
        }

        public string ExcludedPeanutsText
        {
            get { return AppResources.StayPreferencedFoodExcludedPeanuts; }
        }

        public string ExcludedSoyaText
        {
            get { return AppResources.StayPreferencedFoodExcludedSoya; }
        }

        public string ExcludedNutsText
        {
            get { return AppResources.StayPreferencedFoodExcludedNuts; }
        }

        public string ExcludedFishText
        {
            get { return AppResources.StayPreferencedFoodExcludedFish; }
        }

        public string ExcludedSesameText
        {
            get { return AppResources.StayPreferencedFoodExcludedSesame; }
        }

        public string ExcludedShellfishText
        {
            get { return AppResources.StayPreferencedFoodExcludedShellfish; }
        }

        public string ExcludedMolluscsText
        {
            get { return AppResources.StayPreferencedFoodExcludedMolluscs; }
        }

        public string OtherText
        {
            get { return AppResources.StayPreferencedOther; }
        }

        public string FavoriteCocktailText
        {
            get { return AppResources.StayPreferencedFavoriteCocktail; }
        }

        public string FavoriteChampagneText
        {
            get { return AppResources.StayPreferencedFavoriteChampagne; }
        }

        public string PreferedWineText
        {
            get { return AppResources.StayPreferencedPreferedWine; }
        }

        public string PreferedBedding
        {
            get { return AppResources.StayPreferencedPreferedBedding; }
        }

        public string PreferToRelax
        {
            get { return AppResources.StayPreferencedPreferToRelax; }
        }

        public string AShower
        {
            get { return AppResources.StayPreferencedRoomAShower; }
        }

        public string ABathtub
        {
            get { return AppResources.StayPreferencedRoomABathbub; }
        }

        public string GDPRMessage
        {
            get { return AppResources.StayPreferencedGDPRMessage; }
        }

        public string GDPRErrorMessage
        {
            get { return AppResources.StayPreferencedPleaseCheckGDPR; }
        }

        public string LargeBed
        {
            get { return AppResources.StayPreferencedRoomLargeBed; }
        }

        public string TwinBed
        {
            get { return AppResources.StayPreferencedRoomTwinBeds; }
        }

        /// <summary>
        /// Sets the page title and the two tab tiles; the model itself is only loaded later by
        /// InitializeAsync.
        /// </summary>
        public StayPreferencesViewModel(INavigationService navigationService,
            IConfigurationService configurationService, IUserService userService)
            : base(navigationService, configurationService, userService)
        {
            PageTitle = AppResources.InformationsPageStayPreferencesOptionTitle;
            // Order matters: the Room tile is index 0 and the Food tile index 1, matching how
            // SaveAction reads SeletectedTab.
            var list = new List<TileViewModel>
            {
                new TileViewModel(string.Empty, AppResources.StayPreferencePageRoomTab.ToUpper(), string.Empty, null),
                new TileViewModel(string.Empty, AppResources.StayPreferencePageFoodTab.ToUpper(), string.Empty, null)
            };
            TabItems = list;
        }

        /// <summary>
        /// On finalization, detaches the same eight handlers that the StayPreference setter
        /// attached to the current model.
        /// </summary>
        ~StayPreferencesViewModel()
        {
            if (_stayPreferences != null)
            {
                _stayPreferences.Room.SpecialRequests.PropertyChanged -= SpecialRequests_PropertyChanged;
                _stayPreferences.Room.SleepingHabit.PropertyChanged -= SleepingHabit_PropertyChanged;
                _stayPreferences.Room.BathroomHabit.PropertyChanged -= BathroomFacilities_PropertyChanged;
                _stayPreferences.Room.SpecificServices.PropertyChanged -= SpecificServices_PropertyChanged;
                _stayPreferences.Food.FoodConstraints.PropertyChanged -= FoodConstraints_PropertyChanged;
                _stayPreferences.Food.PropertyChanged -= Food_PropertyChanged;
                _stayPreferences.Food.Champagne.PropertyChanged -= Champagne_PropertyChanged;
                _stayPreferences.Food.Wine.PropertyChanged -= Wine_PropertyChanged;
            }
        }


        /// <summary>
        /// Loads the model for the current language, then builds the four pickers and preselects an
        /// entry in each; IsBusy is true for the whole load.
        /// </summary>
        public override async Task InitializeAsync(object navigationData = null)
        {
            IsBusy = true;
            // The base initialization is awaited before the fetch, so its work is done before any
            // model data is read.
            await base.InitializeAsync(navigationData);
            try
            {
                // Passes the current language's API value; assigning through the property attaches
                // the section handlers to the result.
                StayPreference = await _userService
                    .GetStayPreference(_configurationService.CurrentLanguageDefinition.ToApiValue);
            }
            catch (Exception)
            {
            }

            // Any exception from the fetch is discarded and StayPreference keeps its previous
            // value, so with no model the pickers stay unset and only IsBusy is reset.
            if (StayPreference != null)
            {

                // Each entry takes its flag from the model; index 0 is the placeholder and indexes
                // 1 to 5 must match the fixed positions read in ChangeFavoriteMoment.
                FavoriteMoments = new KeyValuePair<string, bool>[]
                                {
                                    new KeyValuePair<string, bool>(AppResources.GenericSelectMessage, false),
                                    new KeyValuePair<string, bool>(AppResources.StayPreferenceFoodBreakfast, StayPreference.Food.FavoriteMoment.FoodPreferenceBreakfast),
                                    new KeyValuePair<string, bool>(AppResources.StayPreferenceFoodLunch, StayPreference.Food.FavoriteMoment.FoodPreferenceLunch),
                                    new KeyValuePair<string, bool>(AppResources.StayPreferenceFoodSnack, StayPreference.Food.FavoriteMoment.FoodPreferenceSnack),
                                    new KeyValuePair<string, bool>(AppResources.StayPreferenceFoodAperitif, StayPreference.Food.FavoriteMoment.FoodPreferenceAperitif),
                                    new KeyValuePair<string, bool>(AppResources.StayPreferenceFoodDiner, StayPreference.Food.FavoriteMoment.FoodPreferenceDiner),
                                };

                // Indexes 1 and 2 must match ChangeBreakfastPreference.
                BreakfastPrefrence = new KeyValuePair<string, bool>[]
                {
                    new KeyValuePair<string, bool>(AppResources.GenericSelectMessage, false),
                    new KeyValuePair<string, bool>(AppResources.StayPreferencedBreakfastPreferenceRestaurant, StayPreference.Food.Breakfast.FoodPreferenceRestaurant),
                    new KeyValuePair<string, bool>(AppResources.StayPreferencedBreakfastPreferenceBedroom, StayPreference.Food.Breakfast.FoodPreferenceBedroom)
                };

                // Indexes 1 to 4 must match ChangeCuisinePreference, which writes them back to the
                // same four model flags in this order.
                CuisinePreference = new KeyValuePair<string, bool>[]
                {
                    new KeyValuePair<string, bool>(AppResources.GenericSelectMessage, false),
                    new KeyValuePair<string, bool>(AppResources.StayPreferencedCuisineCreative, StayPreference.Food.GastronomicExperience.FoodPreferenceCreativeModern),
                    new KeyValuePair<string, bool>(AppResources.StayPreferencedCuisineTerroir, StayPreference.Food.GastronomicExperience.FoodPreferenceTraditional),
                    new KeyValuePair<string, bool>(AppResources.StayPreferencedCuisineTraditional, StayPreference.Food.GastronomicExperience.FoodPreferenceClassic),
                    new KeyValuePair<string, bool>(AppResources.StayPreferencedCuisineBistro, StayPreference.Food.GastronomicExperience.FoodPreferenceFromElsewhere)
                };

                // Indexes 1 and 2 must match ChangeCulinaryPreference.
                CulinaryPreference = new KeyValuePair<string, bool>[]
                {
                    new KeyValuePair<string, bool>(AppResources.GenericSelectMessage, false),
                    new KeyValuePair<string, bool>(AppResources.StayPreferencedFoodVegetarian, StayPreference.Food.CulinaryPreference.CulinaryPreferencesOptionsVegetarian),
                    new KeyValuePair<string, bool>(AppResources.StayPreferencedFoodVegan, StayPreference.Food.CulinaryPreference.CulinaryPreferencesOptionsVegan)
                };

                // Preselects the first entry whose flag is true; if the model had Lunch and Diner
                // both true, Lunch wins, and if none is true FirstOrDefault yields a pair with a
                // null Key, which IsFavoriteMomentSelected reports as not selected.
                SelectedFavoriteMoment = FavoriteMoments.FirstOrDefault((F) => F.Value == true);
                SelectedBreakfastPrefrence = BreakfastPrefrence.FirstOrDefault((B) => B.Value == true);
                SelectedCuisinePreference = CuisinePreference.FirstOrDefault((C) => C.Value == true);
                SelectedCulinaryPreference = CulinaryPreference.FirstOrDefault((C) => C.Value == true);
            }

            // Reached whether or not a model loaded.
            IsBusy = false;
        }

        /// <summary>
        /// Saves only the section for the active tab, and only with consent; without a model the
        /// call is skipped and the failure path runs.
        /// </summary>
        private async Task SaveAction()
        {
            IsBusy = true;
            if (IsGDPRChecked)
            {
                bool isUpdateSuccess = false;
                if (StayPreference != null)
                {
                    // Tab 0 sends StayPreference.Room; any other index sends StayPreference.Food,
                    // each with the current language's API value.
                    if (SeletectedTab == 0)
                    {
                        // save room tab
                        isUpdateSuccess = await _userService.
                            UpdateRoomStayPreference(_configurationService.CurrentLanguageDefinition.ToApiValue, StayPreference.Room);
                    }
                    else
                    {
                        // save food tab
                        isUpdateSuccess = await _userService.
                             UpdateFoodStayPreference(_configurationService.CurrentLanguageDefinition.ToApiValue, StayPreference.Food);
                    }
                }

                // Stays false when no model is loaded, so that case shows the generic error
                // message.
                if (isUpdateSuccess)
                {
                    // success case display success message and rest of turn back on briefing gdpr
                    DisplaySuccessMessage = true;
                    DisplayErrorMessage = false;
                    // Consent is cleared after success, so the next save again needs the checkbox.
                    IsGDPRChecked = false;
                    DisplayGDPRErrorMessage = false;
                }
                else
                {
                    // error case
                    DisplaySuccessMessage = false;
                    DisplayErrorMessage = true;
                }
            }
            else
            {
                // show briefing gpdr error message
                DisplayGDPRErrorMessage = true;
                DisplaySuccessMessage = false;
            }

            IsBusy = false;
        }

        /// <summary>
        /// Sets all nine special-request flags to the same value: all cleared if every one was set,
        /// otherwise all set, so 8 of 9 set becomes 9 of 9.
        /// </summary>
        private void ToogleAllSpecialRequest()
        {
            if (StayPreference != null)
            {
                // Captured once before writing because SpecialRequestsAllChecked is recomputed
                // from the very flags written below; reading it after the first write would give a
                // different answer.
                var check = SpecialRequestsAllChecked;

                StayPreference.Room.SpecialRequests.SpecialNeedsOptionsWithView = !check;
                StayPreference.Room.SpecialRequests.SpecialNeedsOptionsAdjoiningRooms = !check;
                StayPreference.Room.SpecialRequests.SpecialNeedsOptionsBalconyTerrace = !check;
                StayPreference.Room.SpecialRequests.SpecialNeedsOptionsCot = !check;
                StayPreference.Room.SpecialRequests.SpecialNeedsOptionsDisabledAccessRoom = !check;
                StayPreference.Room.SpecialRequests.SpecialNeedsOptionsFirstFloor = !check;
                StayPreference.Room.SpecialRequests.SpecialNeedsOptionsNoSmoking = !check;
                StayPreference.Room.SpecialRequests.SpecialNeedsOptionsPets = !check;
                StayPreference.Room.SpecialRequests.SpecialNeedsOptionsSmokingAllowance = !check;
            }
        }

        /// <summary>
        /// Sets the three service flags together: all cleared if all were set, otherwise all set.
        /// </summary>
        private void ToogleAllSpecificRequest()
        {
            if (StayPreference != null)
            {
                // Read once for the same reason as in ToogleAllSpecialRequest, since the getter
                // depends on the flags being written.
                var check = SpecificRequestsAllCheched;
                StayPreference.Room.SpecificServices.SpecificServicesOptionsBabysitting = !check;
                StayPreference.Room.SpecificServices.SpecificServicesOptionsSecureParking = !check;
                StayPreference.Room.SpecificServices.SpecificServicesOptionsTransferService = !check;
            }
        }

        /// <summary>
        /// Turns the single picker choice into five exclusive model flags: at most one becomes
        /// true, and selecting the placeholder clears all five.
        /// </summary>
        private void ChangeFavoriteMoment()
        {
            if(StayPreference != null)
            {
                // Equals compares the stored pair with the boxed nullable selection by both Key
                // and Value; a null selection never matches, so every flag becomes false. Choosing
                // index 2 sets Lunch true and the other four false.
                StayPreference.Food.FavoriteMoment.FoodPreferenceBreakfast = FavoriteMoments[1].Equals(SelectedFavoriteMoment);
                StayPreference.Food.FavoriteMoment.FoodPreferenceLunch = FavoriteMoments[2].Equals(SelectedFavoriteMoment);
                StayPreference.Food.FavoriteMoment.FoodPreferenceSnack = FavoriteMoments[3].Equals(SelectedFavoriteMoment);
                StayPreference.Food.FavoriteMoment.FoodPreferenceAperitif = FavoriteMoments[4].Equals(SelectedFavoriteMoment);
                StayPreference.Food.FavoriteMoment.FoodPreferenceDiner = FavoriteMoments[5].Equals(SelectedFavoriteMoment);
            }
        }

        /// <summary>
        /// Writes the two breakfast flags from the picker by fixed index; the placeholder or a null
        /// selection clears both.
        /// </summary>
        private void ChangeBreakfastPreference()
        {
            if (StayPreference != null)
            {
                StayPreference.Food.Breakfast.FoodPreferenceRestaurant = BreakfastPrefrence[1].Equals(SelectedBreakfastPrefrence);
                StayPreference.Food.Breakfast.FoodPreferenceBedroom = BreakfastPrefrence[2].Equals(SelectedBreakfastPrefrence);
            }
        }

        /// <summary>
        /// Writes the four cuisine flags from indexes 1 to 4; only the entry equal to the selection
        /// becomes true.
        /// </summary>
        private void ChangeCuisinePreference()
        {
            if (StayPreference != null)
            {
                StayPreference.Food.GastronomicExperience.FoodPreferenceCreativeModern = CuisinePreference[1].Equals(SelectedCuisinePreference);
                StayPreference.Food.GastronomicExperience.FoodPreferenceTraditional = CuisinePreference[2].Equals(SelectedCuisinePreference);
                StayPreference.Food.GastronomicExperience.FoodPreferenceClassic = CuisinePreference[3].Equals(SelectedCuisinePreference);
                StayPreference.Food.GastronomicExperience.FoodPreferenceFromElsewhere = CuisinePreference[4].Equals(SelectedCuisinePreference);
            }
        }

        /// <summary>
        /// Writes the vegetarian and vegan flags from indexes 1 and 2, so they can never both end
        /// up true through this path.
        /// </summary>
        private void ChangeCulinaryPreference()
        {
            if (StayPreference != null)
            {
                StayPreference.Food.CulinaryPreference.CulinaryPreferencesOptionsVegetarian = CulinaryPreference[1].Equals(SelectedCulinaryPreference);
                StayPreference.Food.CulinaryPreference.CulinaryPreferencesOptionsVegan = CulinaryPreference[2].Equals(SelectedCulinaryPreference);
            }
        }

        /// <summary>
        /// Sets all ten allergy flags together: all cleared if every one was set, otherwise all
        /// set, so an empty group becomes fully checked.
        /// </summary>
        private void ToogleAllFoodConstraints()
        {
            if (StayPreference != null)
            {
                // Captured before the writes because FoodConstaintsAllChecked is derived from
                // these same flags.
                var check = FoodConstaintsAllChecked;

                StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsEggs = !check;
                StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsFish = !check;
                StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsMilk = !check;
                StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsMolluscs = !check;
                StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsNuts = !check;
                StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsPeanuts = !check;
                StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsSesame = !check;
                StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsShellfish = !check;
                StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsSoya = !check;
                StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsWheat = !check;
            }
        }

        /// <summary>
        /// Sets all five champagne flags together, cleared if all were set and otherwise set.
        /// </summary>
        private void ToogleAllFavoriteChampagne()
        {
            if (StayPreference != null)
            {
                // Read once before writing, as the getter depends on the flags changed below.
                var check = FavoriteChampagneAllChecked;

                StayPreference.Food.Champagne.ChampagneDomPerignon = !check;
                StayPreference.Food.Champagne.ChampagneDuvalLeroy = !check;
                StayPreference.Food.Champagne.ChampagneMoetChandon = !check;
                StayPreference.Food.Champagne.ChampagnePommery = !check;
                StayPreference.Food.Champagne.ChampagneTaittinger = !check;
            }
        }

        /// <summary>
        /// Sets all ten wine flags together: all cleared if every one was set, otherwise all set.
        /// </summary>
        private void ToogleAllFavoriteWine()
        {
            if (StayPreference != null)
            {
                // Captured before the loop of writes because FavoriteWineAllChecked is recomputed
                // from these flags.
                var check = FavoriteWineAllChecked;

                StayPreference.Food.Wine.WineAirenBlanc = !check;
                StayPreference.Food.Wine.WineCabernetSauvignonNoir = !check;
                StayPreference.Food.Wine.WineChardonnayBlanc = !check;
                StayPreference.Food.Wine.WineGrenacheNoir = !check;
                StayPreference.Food.Wine.WineMerlotNoir = !check;
                StayPreference.Food.Wine.WinePinotNoir = !check;
                StayPreference.Food.Wine.WineSauvignonBlanc = !check;
                StayPreference.Food.Wine.WineSyrahNoire = !check;
                StayPreference.Food.Wine.WineTempranilloNoir = !check;
                StayPreference.Food.Wine.WineTrebbianoToscanoBlanc = !check;
            }
        }
    }
}
