/*
 * Models a user's stated preferences as nested objects read from and written to JSON, with JSON-LD
 * style @context, @id and @type keys at the top level. UserDesires holds a numeric id, four
 * category objects and a free-text Unforgettable note. Each category class exposes one bool per
 * option, keyed by a dotted name. Every notifying setter stores the value first and then calls the
 * inherited OnPropertyChanged with its own property name, so listeners see the new value when the
 * event fires, whether Newtonsoft.Json or other code made the change.
 */
using Newtonsoft.Json;
using ElsaNor.ViewModels;

namespace ElsaNor.Models.Account
{
    /// <summary>
    /// Only Unforgettable raises change notifications here. The metadata, id and category
    /// references are plain auto-properties, so swapping a whole category object notifies no one.
    /// </summary>
    public class UserDesires : BaseNotifyPropertyChanged
    {
        [JsonProperty("@context")]
        public string Context { get; set; }

        [JsonProperty("@id")]
        public string Id { get; set; }

        [JsonProperty("@type")]
        public string Type { get; set; }

        /// <summary>
        /// Stored as a long; a missing id deserializes to 0.
        /// </summary>
        [JsonProperty("id")]
        public long UserDesiresId { get; set; }

        /// <summary>
        /// If the JSON lacks this key the reference stays null, so callers must check it before
        /// reading a flag.
        /// </summary>
        [JsonProperty("favouriteCultural")]
        public FavouriteCultural FavouriteCultural { get; set; }

        [JsonProperty("favouriteBeautyAndFitness")]
        public FavouriteBeautyAndFitness FavouriteBeautyAndFitness { get; set; }

        /// <summary>
        /// Cooking, like the other three categories, is created by Newtonsoft.Json only when its
        /// key is present in the input.
        /// </summary>
        [JsonProperty("cooking")]
        public Cooking Cooking { get; set; }

        [JsonProperty("otherActivities")]
        public OtherActivities OtherActivities { get; set; }

        /// <summary>
        /// Unforgettable is the one free-text preference; null or empty text is stored as given.
        /// </summary>
        private string unforgettable;
        [JsonProperty("unforgettable")]
        public string Unforgettable
        {
            get => unforgettable;
            // There is no equality check, so assigning the same text again still raises
            // PropertyChanged.
            set
            {
                unforgettable = value;
                OnPropertyChanged(nameof(Unforgettable));
            }
        }
    }

    /// <summary>
    /// Culinary flags. Any option key missing from the JSON leaves its bool at false, so an absent
    /// option and an explicit false look the same.
    /// </summary>
    public class Cooking : BaseNotifyPropertyChanged
    {
        private bool culinaryPreferencesOptionsCookingClasses;
        /// <summary>
        /// The dotted name is one literal JSON key, not a path into a nested
        /// culinary_preferences_options object.
        /// </summary>
        [JsonProperty("culinary_preferences_options.cooking_classes")]
        public bool CulinaryPreferencesOptionsCookingClasses
        {
            get => culinaryPreferencesOptionsCookingClasses;
            set
            {
                culinaryPreferencesOptionsCookingClasses = value;
                OnPropertyChanged(nameof(CulinaryPreferencesOptionsCookingClasses));
            }
        }

        /// <summary>
        /// CulinaryPreferencesOptionsExceptionalCellar is equal to true if user can't live without exceptional cellars
        /// </summary>
        private bool culinaryPreferencesOptionsExceptionalCellar;
        /// <summary>
        /// Newtonsoft.Json assigns through this setter when reading, so loading data raises
        /// PropertyChanged once for each key present.
        /// </summary>
        [JsonProperty("culinary_preferences_options.exceptional_cellar")]
        public bool CulinaryPreferencesOptionsExceptionalCellar
        {
            get => culinaryPreferencesOptionsExceptionalCellar;
            set
            {
                culinaryPreferencesOptionsExceptionalCellar = value;
                OnPropertyChanged(nameof(CulinaryPreferencesOptionsExceptionalCellar));
            }
        }

        /// <summary>
        /// Backing field. Write through the property instead, because setting the field directly
        /// skips OnPropertyChanged and listeners would miss the change.
        /// </summary>
        private bool culinaryPreferencesOptionsWinery;
        [JsonProperty("culinary_preferences_options.winery")]
        public bool CulinaryPreferencesOptionsWinery
        {
            get => culinaryPreferencesOptionsWinery;
            set
            {
                culinaryPreferencesOptionsWinery = value;
                OnPropertyChanged(nameof(CulinaryPreferencesOptionsWinery));
            }
        }

        private bool culinaryPreferencesOptionsFoodWine;
        [JsonProperty("culinary_preferences_options.food_wine")]
        public bool CulinaryPreferencesOptionsFoodWine
        {
            get => culinaryPreferencesOptionsFoodWine;
            set
            {
                // Each setter names its own property via nameof, so renaming a property also
                // updates the event argument.
                culinaryPreferencesOptionsFoodWine = value;
                OnPropertyChanged(nameof(CulinaryPreferencesOptionsFoodWine));
            }
        }

        /// <summary>
        /// CulinaryPreferencesOptionsRenownedTables is equal to true if user wants the best of renowned tables
        /// </summary>
        private bool culinaryPreferencesOptionsRenownedTables;
        [JsonProperty("culinary_preferences_options.renowned_tables")]
        public bool CulinaryPreferencesOptionsRenownedTables
        {
            get => culinaryPreferencesOptionsRenownedTables;
            set
            {
                culinaryPreferencesOptionsRenownedTables = value;
                OnPropertyChanged(nameof(CulinaryPreferencesOptionsRenownedTables));
            }
        }

        /// <summary>
        /// CulinaryPreferencesOptionsMarketLocalProducers is equal to true if user likes local market/local producers
        /// </summary>
        private bool culinaryPreferencesOptionsMarketLocalProducers;
        /// <summary>
        /// Last culinary flag. The class maps six options in total, each a separate key in the
        /// cooking JSON object.
        /// </summary>
        [JsonProperty("culinary_preferences_options.market_local_producers")]
        public bool CulinaryPreferencesOptionsMarketLocalProducers
        {
            get => culinaryPreferencesOptionsMarketLocalProducers;
            set
            {
                culinaryPreferencesOptionsMarketLocalProducers = value;
                OnPropertyChanged(nameof(CulinaryPreferencesOptionsMarketLocalProducers));
            }
        }
    }

    /// <summary>
    /// Mixes two key prefixes, sports_healthbeauty_options and favourite_sports_options. The JSON
    /// object must carry both families for all eleven flags to be filled.
    /// </summary>
    public class FavouriteBeautyAndFitness : BaseNotifyPropertyChanged
    {
        private bool sportsHealthbeautyOptionsRunning;
        [JsonProperty("sports_healthbeauty_options.running")]
        public bool SportsHealthbeautyOptionsRunning
        {
            get => sportsHealthbeautyOptionsRunning;
            set
            {
                sportsHealthbeautyOptionsRunning = value;
                OnPropertyChanged(nameof(SportsHealthbeautyOptionsRunning));
            }
        }

        private bool favouriteSportsOptionsYoga;
        /// <summary>
        /// Yoga, golf and horse riding use the favourite_sports_options prefix; the other eight
        /// flags use sports_healthbeauty_options.
        /// </summary>
        [JsonProperty("favourite_sports_options.yoga")]
        public bool FavouriteSportsOptionsYoga
        {
            get => favouriteSportsOptionsYoga;
            set
            {
                favouriteSportsOptionsYoga = value;
                OnPropertyChanged(nameof(FavouriteSportsOptionsYoga));
            }
        }

        /// <summary>
        /// Field and property are paired one to one, and the setter is the only place that both
        /// writes the field and raises the event.
        /// </summary>
        private bool sportsHealthbeautyOptionsThalassotherapy;
        [JsonProperty("sports_healthbeauty_options.thalassotherapy")]
        public bool SportsHealthbeautyOptionsThalassotherapy
        {
            get => sportsHealthbeautyOptionsThalassotherapy;
            set
            {
                sportsHealthbeautyOptionsThalassotherapy = value;
                OnPropertyChanged(nameof(SportsHealthbeautyOptionsThalassotherapy));
            }
        }

        private bool favouriteSportsOptionsGolf;
        [JsonProperty("favourite_sports_options.golf")]
        public bool FavouriteSportsOptionsGolf
        {
            get => favouriteSportsOptionsGolf;
            set
            {
                favouriteSportsOptionsGolf = value;
                OnPropertyChanged(nameof(FavouriteSportsOptionsGolf));
            }
        }

        private bool sportsHealthbeautyOptionsCycling;
        [JsonProperty("sports_healthbeauty_options.cycling")]
        public bool SportsHealthbeautyOptionsCycling
        {
            get => sportsHealthbeautyOptionsCycling;
            set
            {
                sportsHealthbeautyOptionsCycling = value;
                OnPropertyChanged(nameof(SportsHealthbeautyOptionsCycling));
            }
        }

        private bool favouriteSportsOptionsHorseRiding;
        [JsonProperty("favourite_sports_options.horse_riding")]
        public bool FavouriteSportsOptionsHorseRiding
        {
            get => favouriteSportsOptionsHorseRiding;
            set
            {
                favouriteSportsOptionsHorseRiding = value;
                OnPropertyChanged(nameof(FavouriteSportsOptionsHorseRiding));
            }
        }

        /// <summary>
        /// Racket sports is written to JSON as the key sports_healthbeauty_options.racket_sports,
        /// dot included, inside the favouriteBeautyAndFitness object.
        /// </summary>
        private bool sportsHealthbeautyOptionsRacketSports;
        [JsonProperty("sports_healthbeauty_options.racket_sports")]
        public bool SportsHealthbeautyOptionsRacketSports
        {
            get => sportsHealthbeautyOptionsRacketSports;
            set
            {
                sportsHealthbeautyOptionsRacketSports = value;
                OnPropertyChanged(nameof(SportsHealthbeautyOptionsRacketSports));
            }
        }

        private bool sportsHealthbeautyOptionsMotorSports;
        [JsonProperty("sports_healthbeauty_options.motor_sports")]
        public bool SportsHealthbeautyOptionsMotorSports
        {
            get => sportsHealthbeautyOptionsMotorSports;
            set
            {
                sportsHealthbeautyOptionsMotorSports = value;
                OnPropertyChanged(nameof(SportsHealthbeautyOptionsMotorSports));
            }
        }

        private bool sportsHealthbeautyOptionsWaterSports;
        [JsonProperty("sports_healthbeauty_options.water_sports")]
        public bool SportsHealthbeautyOptionsWaterSports
        {
            get => sportsHealthbeautyOptionsWaterSports;
            set
            {
                sportsHealthbeautyOptionsWaterSports = value;
                OnPropertyChanged(nameof(SportsHealthbeautyOptionsWaterSports));
            }
        }

        private bool sportsHealthbeautyOptionsThrills;
        [JsonProperty("sports_healthbeauty_options.thrills")]
        public bool SportsHealthbeautyOptionsThrills
        {
            get => sportsHealthbeautyOptionsThrills;
            set
            {
                sportsHealthbeautyOptionsThrills = value;
                OnPropertyChanged(nameof(SportsHealthbeautyOptionsThrills));
            }
        }

        /// <summary>
        /// Last flag of this class. A new option needs its own backing field, JsonProperty key and
        /// notifying setter in this same pattern.
        /// </summary>
        private bool sportsHealthbeautyOptionsWinterSports;
        [JsonProperty("sports_healthbeauty_options.winter_sports")]
        public bool SportsHealthbeautyOptionsWinterSports
        {
            get => sportsHealthbeautyOptionsWinterSports;
            set
            {
                sportsHealthbeautyOptionsWinterSports = value;
                OnPropertyChanged(nameof(SportsHealthbeautyOptionsWinterSports));
            }
        }
    }

    /// <summary>
    /// Seven cultural flags, all under the favourite_cultural_options prefix. Because they are
    /// non-nullable bools, each serializes as true or false, and a JSON null for one of them makes
    /// Newtonsoft.Json throw rather than default to false.
    /// </summary>
    public class FavouriteCultural : BaseNotifyPropertyChanged
    {
        private bool favouriteCulturalOptionsArchitectureDesign;
        /// <summary>
        /// The key text must match the server's exactly, including underscores. Newtonsoft.Json
        /// tolerates differences in letter case but not in spelling.
        /// </summary>
        [JsonProperty("favourite_cultural_options.architecture_design")]
        public bool FavouriteCulturalOptionsArchitectureDesign
        {
            get => favouriteCulturalOptionsArchitectureDesign;
            set
            {
                favouriteCulturalOptionsArchitectureDesign = value;
                OnPropertyChanged(nameof(FavouriteCulturalOptionsArchitectureDesign));
            }
        }

        private bool favouriteCulturalOptionsMusic;
        [JsonProperty("favourite_cultural_options.music")]
        public bool FavouriteCulturalOptionsMusic
        {
            get => favouriteCulturalOptionsMusic;
            set
            {
                favouriteCulturalOptionsMusic = value;
                OnPropertyChanged(nameof(FavouriteCulturalOptionsMusic));
            }
        }

        /// <summary>
        /// Changing a flag on this nested object raises the event on the FavouriteCultural
        /// instance. A listener must therefore subscribe to that instance directly, not to
        /// UserDesires.
        /// </summary>
        private bool favouriteCulturalOptionsPaintingSculpture;
        [JsonProperty("favourite_cultural_options.painting_sculpture")]
        public bool FavouriteCulturalOptionsPaintingSculpture
        {
            get => favouriteCulturalOptionsPaintingSculpture;
            set
            {
                favouriteCulturalOptionsPaintingSculpture = value;
                OnPropertyChanged(nameof(FavouriteCulturalOptionsPaintingSculpture));
            }
        }

        private bool favouriteCulturalOptionsPerformingArts;
        [JsonProperty("favourite_cultural_options.performing_arts")]
        public bool FavouriteCulturalOptionsPerformingArts
        {
            get => favouriteCulturalOptionsPerformingArts;
            set
            {
                favouriteCulturalOptionsPerformingArts = value;
                OnPropertyChanged(nameof(FavouriteCulturalOptionsPerformingArts));
            }
        }

        private bool favouriteCulturalOptionsCraftmanshipTraditions;
        [JsonProperty("favourite_cultural_options.craftmanship_traditions")]
        public bool FavouriteCulturalOptionsCraftmanshipTraditions
        {
            get => favouriteCulturalOptionsCraftmanshipTraditions;
            set
            {
                favouriteCulturalOptionsCraftmanshipTraditions = value;
                OnPropertyChanged(nameof(FavouriteCulturalOptionsCraftmanshipTraditions));
            }
        }

        private bool favouriteCulturalOptionsHistoricalArcheological;
        [JsonProperty("favourite_cultural_options.historical_archeological")]
        public bool FavouriteCulturalOptionsHistoricalArcheological
        {
            get => favouriteCulturalOptionsHistoricalArcheological;
            set
            {
                favouriteCulturalOptionsHistoricalArcheological = value;
                OnPropertyChanged(nameof(FavouriteCulturalOptionsHistoricalArcheological));
            }
        }

        private bool favouriteCulturalOptionsGardenScenery;
        [JsonProperty("favourite_cultural_options.garden_scenery")]
        public bool FavouriteCulturalOptionsGardenScenery
        {
            get => favouriteCulturalOptionsGardenScenery;
            set
            {
                favouriteCulturalOptionsGardenScenery = value;
                OnPropertyChanged(nameof(FavouriteCulturalOptionsGardenScenery));
            }
        }
    }

    /// <summary>
    /// Three activity flags under special_request_activity_options. Like the other categories, it
    /// has no constructor, so every flag starts false until JSON or other code sets it.
    /// </summary>
    public class OtherActivities : BaseNotifyPropertyChanged
    {
        private bool specialRequestActivityOptionsShopping;
        /// <summary>
        /// Shopping defaults to false when its key is absent from otherActivities.
        /// </summary>
        [JsonProperty("special_request_activity_options.shopping")]
        public bool SpecialRequestActivityOptionsShopping
        {
            get => specialRequestActivityOptionsShopping;
            set
            {
                specialRequestActivityOptionsShopping = value;
                OnPropertyChanged(nameof(SpecialRequestActivityOptionsShopping));
            }
        }

        private bool specialRequestActivityOptionsNatureWildlife;
        /// <summary>
        /// The key nature_wildlife maps to a single bool; there are no separate nature and wildlife
        /// entries.
        /// </summary>
        [JsonProperty("special_request_activity_options.nature_wildlife")]
        public bool SpecialRequestActivityOptionsNatureWildlife
        {
            get => specialRequestActivityOptionsNatureWildlife;
            set
            {
                specialRequestActivityOptionsNatureWildlife = value;
                OnPropertyChanged(nameof(SpecialRequestActivityOptionsNatureWildlife));
            }
        }

        private bool specialRequestActivityOptionsIdleness;
        [JsonProperty("special_request_activity_options.idleness")]
        public bool SpecialRequestActivityOptionsIdleness
        {
            get => specialRequestActivityOptionsIdleness;
            set
            {
                // Same write-then-notify order as every setter in this file. Reversing it would
                // let handlers read the old value.
                specialRequestActivityOptionsIdleness = value;
                OnPropertyChanged(nameof(SpecialRequestActivityOptionsIdleness));
            }
        }
    }
}
