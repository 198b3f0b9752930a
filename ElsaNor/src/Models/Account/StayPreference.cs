/*
 * Guest stay preferences, split into a room section and a food section. Each section is made of
 * option groups whose flags map to dotted JSON keys such as "food_preference.lunch"; Newtonsoft
 * treats the dot as part of the key name, not as a path. The six classes deriving from
 * BaseNotifyPropertyChanged store a new value in a private backing field, then call the inherited
 * OnPropertyChanged with the property's name. The other groups are plain auto-properties. Only
 * public properties carry JsonProperty, so with default serializer settings the backing fields
 * never appear in the JSON.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Models.Account
{
    /// <summary>
    /// Root object with "room" and "food" keys; either is null if the payload omits it.
    /// </summary>
    public class StayPreference
    {
        [JsonProperty("room")]
        public Room Room { get; set; }

        [JsonProperty("food")]
        public Food Food { get; set; }
    }

    /// <summary>
    /// Food preferences mixing nested option groups with free-text fields. Only the three free-text
    /// strings notify on change; replacing a nested group through its auto-property does not.
    /// </summary>
    public class Food : BaseNotifyPropertyChanged
    {

        /// <summary>
        /// Backing fields for the three notifying strings; they start null.
        /// </summary>
        private string specialRequestsMeals;
        private string cocktail;
        private string champagneOther;


        /// <summary>
        /// Opaque id string; Room reads the same JSON key name for its own value.
        /// </summary>
        [JsonProperty("easiwareId")]
        public string EasiwareId { get; set; }

        [JsonProperty("favoriteMoment")]
        public FavoriteMoment FavoriteMoment { get; set; }

        [JsonProperty("breakfast")]
        public Breakfast Breakfast { get; set; }

        [JsonProperty("gastronomicExperience")]
        public GastronomicExperience GastronomicExperience { get; set; }

        [JsonProperty("culinaryPreference")]
        public CulinaryPreference CulinaryPreference { get; set; }

        [JsonProperty("foodConstraints")]
        public FoodConstraints FoodConstraints { get; set; }

        /// <summary>
        /// The setter stores the value before notifying, so a listener that reads
        /// SpecialRequestsMeals during the notification already gets the new text. It notifies on
        /// every assignment, equal or not.
        /// </summary>
        [JsonProperty("specialRequestsMeals")]
        public string SpecialRequestsMeals
        {
            get => specialRequestsMeals;
            set
            {
                specialRequestsMeals = value;
                OnPropertyChanged(nameof(SpecialRequestsMeals));
            }
        }

        /// <summary>
        /// Same store-then-notify setter. Newtonsoft assigns through this setter when
        /// deserializing, so loading a payload that has the key also raises the notification.
        /// </summary>
        [JsonProperty("cocktail")]
        public string Cocktail
        {
            get => cocktail;
            set
            {
                cocktail = value;
                OnPropertyChanged(nameof(Cocktail));
            }
        }

        /// <summary>
        /// Champagne is an object of per-choice flags, while ChampagneOther below holds free text
        /// beside it.
        /// </summary>
        [JsonProperty("champagne")]
        public Champagne Champagne { get; set; }

        [JsonProperty("champagneOther")]
        public string ChampagneOther
        {
            get => champagneOther;
            set
            {
                champagneOther = value;
                OnPropertyChanged(nameof(ChampagneOther));
            }
        }

        [JsonProperty("wine")]
        public Wine Wine { get; set; }
    }

    /// <summary>
    /// Where breakfast is taken: two independent flags, so both, one or neither may be true; plain
    /// properties with no change notification.
    /// </summary>
    public class Breakfast
    {
        [JsonProperty("food_preference.restaurant")]
        public bool FoodPreferenceRestaurant { get; set; }

        [JsonProperty("food_preference.bedroom")]
        public bool FoodPreferenceBedroom { get; set; }
    }

    /// <summary>
    /// One flag per champagne choice, each a notifying property; the flags are independent, so
    /// several can be set at once.
    /// </summary>
    public class Champagne : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields, all false until set or loaded.
        /// </summary>
        private bool champagneMoetChandon;
        private bool champagneDuvalLeroy;
        private bool champagneTaittinger;
        private bool champagnePommery;
        private bool champagneDomPerignon;

        /// <summary>
        /// Each JSON key is a single literal name with the dot included; a payload that nests the
        /// choice as a child object under "champagne" would not fill this flag.
        /// </summary>
        [JsonProperty("champagne.moet_chandon")]
        public bool ChampagneMoetChandon
        {
            get => champagneMoetChandon;
            set
            {
                champagneMoetChandon = value;
                OnPropertyChanged(nameof(ChampagneMoetChandon));
            }
        }

        [JsonProperty("champagne.duval_leroy")]
        public bool ChampagneDuvalLeroy
        {
            get => champagneDuvalLeroy;
            set
            {
                // Assigns first, then notifies with nameof, which keeps the notified name in step
                // if the property is renamed.
                champagneDuvalLeroy = value;
                OnPropertyChanged(nameof(ChampagneDuvalLeroy));
            }
        }

        [JsonProperty("champagne.taittinger")]
        public bool ChampagneTaittinger
        {
            get => champagneTaittinger;
            set
            {
                champagneTaittinger = value;
                OnPropertyChanged(nameof(ChampagneTaittinger));
            }
        }

        [JsonProperty("champagne.pommery")]
        public bool ChampagnePommery
        {
            get => champagnePommery;
            set
            {
                champagnePommery = value;
                OnPropertyChanged(nameof(ChampagnePommery));
            }
        }

        [JsonProperty("champagne.dom_perignon")]
        public bool ChampagneDomPerignon
        {
            get => champagneDomPerignon;
            set
            {
                champagneDomPerignon = value;
                OnPropertyChanged(nameof(ChampagneDomPerignon));
            }
        }
    }

    /// <summary>
    /// Vegetarian and vegan are separate flags, so both can be true; no change notification here.
    /// </summary>
    public class CulinaryPreference
    {
        [JsonProperty("culinary_preferences_options.vegetarian")]
        public bool CulinaryPreferencesOptionsVegetarian { get; set; }

        [JsonProperty("culinary_preferences_options.vegan")]
        public bool CulinaryPreferencesOptionsVegan { get; set; }
    }

    /// <summary>
    /// Five independent meal-moment flags, each false when its key is missing.
    /// </summary>
    public class FavoriteMoment
    {
        [JsonProperty("food_preference.breakfast")]
        public bool FoodPreferenceBreakfast { get; set; }

        [JsonProperty("food_preference.lunch")]
        public bool FoodPreferenceLunch { get; set; }

        [JsonProperty("food_preference.snack")]
        public bool FoodPreferenceSnack { get; set; }

        [JsonProperty("food_preference.aperitif")]
        public bool FoodPreferenceAperitif { get; set; }

        [JsonProperty("food_preference.diner")]
        public bool FoodPreferenceDiner { get; set; }
    }

    /// <summary>
    /// Four independent cuisine-style flags, not an exclusive choice; a payload may set several or
    /// none.
    /// </summary>
    public class GastronomicExperience
    {
        [JsonProperty("food_preference.creative_modern")]
        public bool FoodPreferenceCreativeModern { get; set; }

        [JsonProperty("food_preference.traditional")]
        public bool FoodPreferenceTraditional { get; set; }

        [JsonProperty("food_preference.classic")]
        public bool FoodPreferenceClassic { get; set; }

        [JsonProperty("food_preference.from_elsewhere")]
        public bool FoodPreferenceFromElsewhere { get; set; }
    }

    /// <summary>
    /// Room section grouping four option sets, each null when its key is absent from the payload.
    /// </summary>
    public class Room
    {
        /// <summary>
        /// Same JSON key name as the id on Food, though each section keeps its own value.
        /// </summary>
        [JsonProperty("easiwareId")]
        public string EasiwareId { get; set; }

        [JsonProperty("specialRequests")]
        public SpecialRequests SpecialRequests { get; set; }

        [JsonProperty("sleepingHabit")]
        public SleepingHabit SleepingHabit { get; set; }

        [JsonProperty("bathroomHabit")]
        public BathroomHabit BathroomHabit { get; set; }

        [JsonProperty("specificServices")]
        public SpecificServices SpecificServices { get; set; }
    }

    /// <summary>
    /// Shower and bathtub are two independent notifying flags; setting one does not clear the
    /// other, so both can end up true.
    /// </summary>
    public class BathroomHabit : BaseNotifyPropertyChanged
    {
        private bool bathroomFacilitiesOptionsShower;
        private bool bathroomFacilitiesOptionsBathtub;

        [JsonProperty("bathroom_facilities_options.shower")]
        public bool BathroomFacilitiesOptionsShower
        {
            get => bathroomFacilitiesOptionsShower;
            set
            {
                bathroomFacilitiesOptionsShower = value;
                OnPropertyChanged(nameof(BathroomFacilitiesOptionsShower));
            }
        }

        [JsonProperty("bathroom_facilities_options.bathtub")]
        public bool BathroomFacilitiesOptionsBathtub
        {
            get => bathroomFacilitiesOptionsBathtub;
            set
            {
                bathroomFacilitiesOptionsBathtub = value;
                OnPropertyChanged(nameof(BathroomFacilitiesOptionsBathtub));
            }
        }
    }

    /// <summary>
    /// Large bed and twin beds are separate flags, and neither setter clears the other when one is
    /// set, so both can be true at once.
    /// </summary>
    public class SleepingHabit : BaseNotifyPropertyChanged
    {

        private bool sleepingHabitOptionsLargeBed;
        private bool sleepingHabitOptionsTwinBeds;

        [JsonProperty("sleeping_habit_options.large_bed")]
        public bool SleepingHabitOptionsLargeBed
        {
            get => sleepingHabitOptionsLargeBed;
            set
            {
                sleepingHabitOptionsLargeBed = value;
                OnPropertyChanged(nameof(SleepingHabitOptionsLargeBed));
            }
        }

        [JsonProperty("sleeping_habit_options.twin_beds")]
        public bool SleepingHabitOptionsTwinBeds
        {
            get => sleepingHabitOptionsTwinBeds;
            set
            {
                sleepingHabitOptionsTwinBeds = value;
                OnPropertyChanged(nameof(SleepingHabitOptionsTwinBeds));
            }
        }
    }

    /// <summary>
    /// Nine independent notifying flags for room requests. No-smoking and smoking-allowance are
    /// separate flags that the setters never reconcile, so each is saved exactly as set.
    /// </summary>
    public class SpecialRequests : BaseNotifyPropertyChanged
    {

        /// <summary>
        /// All nine start false; a flag whose key is missing from the payload keeps that false.
        /// </summary>
        private bool specialNeedsOptionsWithView;
        private bool specialNeedsOptionsBalconyTerrace;
        private bool specialNeedsOptionsNoSmoking;
        private bool specialNeedsOptionsSmokingAllowance;
        private bool specialNeedsOptionsAdjoiningRooms;
        private bool specialNeedsOptionsFirstFloor;
        private bool specialNeedsOptionsDisabledAccessRoom;
        private bool specialNeedsOptionsCot;
        private bool specialNeedsOptionsPets;

        /// <summary>
        /// Each setter raises the notification unconditionally, so a repeated write of the same
        /// value still notifies each time.
        /// </summary>
        [JsonProperty("special_needs_options.with_view")]
        public bool SpecialNeedsOptionsWithView
        {
            get => specialNeedsOptionsWithView;
            set
            {
                specialNeedsOptionsWithView = value;
                OnPropertyChanged(nameof(SpecialNeedsOptionsWithView));
            }
        }

        [JsonProperty("special_needs_options.balcony_terrace")]
        public bool SpecialNeedsOptionsBalconyTerrace
        {
            get => specialNeedsOptionsBalconyTerrace;
            set
            {
                specialNeedsOptionsBalconyTerrace = value;
                OnPropertyChanged(nameof(SpecialNeedsOptionsBalconyTerrace));
            }
        }

        [JsonProperty("special_needs_options.no_smoking")]
        public bool SpecialNeedsOptionsNoSmoking
        {
            get => specialNeedsOptionsNoSmoking;
            set
            {
                specialNeedsOptionsNoSmoking = value;
                OnPropertyChanged(nameof(SpecialNeedsOptionsNoSmoking));
            }
        }

        [JsonProperty("special_needs_options.smoking_allowance")]
        public bool SpecialNeedsOptionsSmokingAllowance
        {
            get => specialNeedsOptionsSmokingAllowance;
            set
            {
                specialNeedsOptionsSmokingAllowance = value;
                OnPropertyChanged(nameof(SpecialNeedsOptionsSmokingAllowance));
            }
        }

        [JsonProperty("special_needs_options.adjoining_rooms")]
        public bool SpecialNeedsOptionsAdjoiningRooms
        {
            get => specialNeedsOptionsAdjoiningRooms;
            set
            {
                specialNeedsOptionsAdjoiningRooms = value;
                OnPropertyChanged(nameof(SpecialNeedsOptionsAdjoiningRooms));
            }
        }

        [JsonProperty("special_needs_options.first_floor")]
        public bool SpecialNeedsOptionsFirstFloor
        {
            get => specialNeedsOptionsFirstFloor;
            set
            {
                specialNeedsOptionsFirstFloor = value;
                OnPropertyChanged(nameof(SpecialNeedsOptionsFirstFloor));
            }
        }

        [JsonProperty("special_needs_options.disabled_access_room")]
        public bool SpecialNeedsOptionsDisabledAccessRoom
        {
            get => specialNeedsOptionsDisabledAccessRoom;
            set
            {
                specialNeedsOptionsDisabledAccessRoom = value;
                OnPropertyChanged(nameof(SpecialNeedsOptionsDisabledAccessRoom));
            }
        }

        [JsonProperty("special_needs_options.cot")]
        public bool SpecialNeedsOptionsCot
        {
            get => specialNeedsOptionsCot;
            set
            {
                specialNeedsOptionsCot = value;
                OnPropertyChanged(nameof(SpecialNeedsOptionsCot));
            }
        }

        /// <summary>
        /// Last flag of the group. Adding a flag means a backing field, a dotted JsonProperty key
        /// and a setter that notifies with its own nameof, as in the ones above.
        /// </summary>
        [JsonProperty("special_needs_options.pets")]
        public bool SpecialNeedsOptionsPets
        {
            get => specialNeedsOptionsPets;
            set
            {
                specialNeedsOptionsPets = value;
                OnPropertyChanged(nameof(SpecialNeedsOptionsPets));
            }
        }
    }

    /// <summary>
    /// Three independent notifying service flags for the room section, following the same
    /// store-then-notify pattern as SpecialRequests.
    /// </summary>
    public class SpecificServices : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields, false by default and kept out of the JSON.
        /// </summary>
        private bool specificServicesOptionsBabysitting;
        private bool specificServicesOptionsTransferService;
        private bool specificServicesOptionsSecureParking;

        [JsonProperty("specific_services_options.babysitting")]
        public bool SpecificServicesOptionsBabysitting
        {
            get => specificServicesOptionsBabysitting;
            set
            {
                specificServicesOptionsBabysitting = value;
                OnPropertyChanged(nameof(SpecificServicesOptionsBabysitting));
            }
        }

        [JsonProperty("specific_services_options.transfer_service")]
        public bool SpecificServicesOptionsTransferService
        {
            get => specificServicesOptionsTransferService;
            set
            {
                specificServicesOptionsTransferService = value;
                OnPropertyChanged(nameof(SpecificServicesOptionsTransferService));
            }
        }

        [JsonProperty("specific_services_options.secure_parking")]
        public bool SpecificServicesOptionsSecureParking
        {
            get => specificServicesOptionsSecureParking;
            set
            {
                // If the nameof here named a different property, this flag's notification would go
                // out under that other name while its own would never fire.
                specificServicesOptionsSecureParking = value;
                OnPropertyChanged(nameof(SpecificServicesOptionsSecureParking));
            }
        }
    }
}
