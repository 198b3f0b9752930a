/*
 * Drives a page where the user records a stay or a culinary experience at one establishment in
 * their digital passport. InitializeAsync loads the user's favorite ids and the establishment
 * named by the navigation parameters. It then decides from the establishment's hotel/restaurant
 * links which option applies, and maps it into one HotelItemViewModel for display. Every option
 * and date setter re-queries AddEstablishmentCommand's CanExecute, so the command becomes enabled
 * once the chosen option has its dates. AddEstablishmentAction validates those dates, sends the
 * experience to the digital passport service and navigates back to the view model type held in
 * OriginViewModel.
 */
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Establishment;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.ViewModels.Base;
using ElsaNor.ViewParameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class DigitalPassportAddEstablishmentViewModel : PageViewModel
    {
        private readonly ISearchService _searchService;
        private readonly IDigitalPassportService _digitalPassportService;

        private bool _isDigitalPassportEmpty;
        private HotelItemViewModel _establishment;
        private List<HotelItemViewModel> _establishments;
        private bool _isHotelOnly;
        private bool _isRestaurantOnly;

        private bool _optionStayChecked;
        private bool _optionCulinaryExperienceChecked;
        private DateTime? _stayStartDate;
        private DateTime? _stayEndDate;
        private DateTime? _culinaryExperienceDate;
        private string _stayErrorMessage;
        private string _culinaryExperienceErrorMessage;

        /// <summary>
        /// Taken from the navigation parameters and used as the target of
        /// NavigateBackToViewModelAsync after a successful add.
        /// </summary>
        public Type OriginViewModel { get; set; }

        #region Properties

        public bool IsDigitalPassportEmpty
        {
            get => _isDigitalPassportEmpty;
            set => SetProperty(ref _isDigitalPassportEmpty, value);
        }

        public HotelItemViewModel Establishment
        {
            get => _establishment;
            set => SetProperty(ref _establishment, value);
        }

        public List<HotelItemViewModel> Establishments
        {
            get => _establishments;
            set => SetProperty(ref _establishments, value);
        }

        /// <summary>
        /// True when the loaded hotel lists no restaurant; it takes first place when
        /// ExperienceDateText picks its label.
        /// </summary>
        public bool IsHotelOnly
        {
            get => _isHotelOnly;
            set => SetProperty(ref _isHotelOnly, value);
        }

        /// <summary>
        /// True when the loaded restaurant has no linked hotel; Map also reads it to choose which
        /// favorite list to check.
        /// </summary>
        public bool IsRestaurantOnly
        {
            get => _isRestaurantOnly;
            set => SetProperty(ref _isRestaurantOnly, value);
        }

        /// <summary>
        /// Setting either option raises ExperienceDateText, because that label depends on
        /// OptionStayChecked, and re-queries CanExecute, because the command predicate reads both
        /// option flags.
        /// </summary>
        public bool OptionStayChecked
        {
            get => _optionStayChecked;
            set => SetProperty(ref _optionStayChecked, value, () => {
                OnPropertyChanged("ExperienceDateText");
                (AddEstablishmentCommand as Command).ChangeCanExecute();
            });
        }

        public bool OptionCulinaryExperienceChecked
        {
            get => _optionCulinaryExperienceChecked;
            set => SetProperty(ref _optionCulinaryExperienceChecked, value, () => {
                OnPropertyChanged("ExperienceDateText");
                (AddEstablishmentCommand as Command).ChangeCanExecute();
            });
        }

        /// <summary>
        /// Each date setter re-queries CanExecute so the add button enables as soon as the dates
        /// the chosen option needs are present.
        /// </summary>
        public DateTime? StayStartDate
        {
            get => _stayStartDate;
            set => SetProperty(ref _stayStartDate, value, () => (AddEstablishmentCommand as Command).ChangeCanExecute());
        }

        public DateTime? StayEndDate
        {
            get => _stayEndDate;
            set => SetProperty(ref _stayEndDate, value, () => (AddEstablishmentCommand as Command).ChangeCanExecute());
        }

        public DateTime? CulinaryExperienceDate
        {
            get => _culinaryExperienceDate;
            set => SetProperty(ref _culinaryExperienceDate, value, () => (AddEstablishmentCommand as Command).ChangeCanExecute());
        }

        public string StayErrorMessage
        {
            get => _stayErrorMessage;
            set => SetProperty(ref _stayErrorMessage, value);
        }

        public string CulinaryExperienceErrorMessage
        {
            get => _culinaryExperienceErrorMessage;
            set => SetProperty(ref _culinaryExperienceErrorMessage, value);
        }

        /// <summary>
        /// The two only-flags have no change notification of their own for this text, so
        /// InitializeAsync sets them before the option flags, whose setters raise it; an
        /// establishment offering both kinds gets the singular label unless the stay option is
        /// checked.
        /// </summary>
        public string ExperienceDateText
        {
            get
            {
                if (IsHotelOnly)
                {
                    return AppResources.DigitalPassportStayDates;
                }
                if (IsRestaurantOnly)
                {
                    return AppResources.DigitalPassportExperienceDate;
                }
                if (!OptionStayChecked)
                {
                    return AppResources.DigitalPassportDate;
                }
                return AppResources.DigitalPassportDates;
            }
        }

        #endregion Properties

        #region Commands

        public ICommand AddEstablishmentCommand { get; }

        #endregion Commands

        public DigitalPassportAddEstablishmentViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService,
            ISearchService searchService, IDigitalPassportService digitalPassportService) : base(navigationService, configurationService, userService)
        {
            _searchService = searchService;
            _digitalPassportService = digitalPassportService;

            PageTitle = AppResources.DigitalPassportPageTitle;

            // The predicate only checks that dates are present: stay checked with both dates, or
            // culinary checked with its date; stay checked with just a start date keeps it
            // disabled. Date order and future dates are checked later in AddEstablishmentAction.
            AddEstablishmentCommand = new Command(async () => await AddEstablishmentAction(), () =>
            {
                return (OptionStayChecked && StayStartDate.HasValue && StayEndDate.HasValue)
                || (OptionCulinaryExperienceChecked && CulinaryExperienceDate.HasValue);
            });
        }

        public override async Task InitializeAsync(object navigationData = null)
        {
            IsBusy = true;

            // Fills the user service's favorite ids, which Map reads through FavoriteIdDictionary
            // to set IsFavorite, so this must finish before any mapping.
            await _userService.GetFavoriteIds(_configurationService.CurrentLanguageDefinition.ToApiValue);

            if (navigationData != null)
            {
                if (navigationData is DigitalPassportAddEstablishmentPageParams viewParameters)
                {
                    IsDigitalPassportEmpty = viewParameters.IsDigitalPassportEmpty;
                    OriginViewModel = viewParameters.OriginViewModel;

                    // A result that is neither HotelModel nor RestaurantModel leaves Establishment
                    // null and Establishments empty.
                    var establishment = await _searchService.GetEstablishment(_configurationService.CurrentLanguageDefinition.ToApiValue, viewParameters.Type, viewParameters.Id);

                    if (establishment is HotelModel hotel)
                    {
                        // The expression is null when Etablissement or Restaurants is null, and ??
                        // turns that into true; an empty list also gives true. Only a hotel
                        // listing at least one restaurant is not hotel-only, and a stay is
                        // preselected for every hotel.
                        IsHotelOnly = !hotel.Etablissement?.Restaurants?.Any() ?? true;
                        OptionStayChecked = true;

                        if (hotel.Etablissement != null)
                        {
                            Establishment = Map(hotel.Etablissement, nameof(LabelType.Hotel), hotel.Id);
                        }
                    }
                    else if (establishment is RestaurantModel restaurant)
                    {
                        // A restaurant without a linked hotel preselects the culinary option; a
                        // restaurant inside a hotel preselects a stay instead.
                        IsRestaurantOnly = restaurant.Etablissement?.Hotel == null;
                        OptionStayChecked = !IsRestaurantOnly;
                        OptionCulinaryExperienceChecked = IsRestaurantOnly;

                        if (restaurant.Etablissement != null)
                        {
                            // Only the restaurant branch passes pictures and carousel images,
                            // which Map prefers over the establishment's own images.
                            Establishment = Map(restaurant.Etablissement, nameof(LabelType.Restaurant), restaurant.Id, restaurant.Pictures, restaurant.CarouselInformations);
                        }
                    }

                    // The list holds zero or one item, the mapped Establishment.
                    var establishments = new List<HotelItemViewModel>(1);
                    if (Establishment != null)
                    {
                        establishments.Add(Establishment);
                    }
                    Establishments = establishments;
                }
            }

            IsBusy = false;
        }

        #region Private functions

        /// <summary>
        /// Image source order is pictures, then carousel informations, then item.Images; if all are
        /// empty, a single empty string keeps one image slot. At most five images are kept, each
        /// passed through ToHttpsUrl. The rate is the satisfaction average divided by
        /// Constants.EstablishmentRateRatio, rounded to one decimal, or 0 without an average; with
        /// a ratio of 20, an average of 86 would give 4.3.
        /// </summary>
        private HotelItemViewModel Map(EtablissementModel item, string type, long id, string[] pictures = null, string[] carouselInformations = null)
        {
            var images = item.Images;
            if (pictures != null && pictures.Any())
            {
                images = pictures;
            }
            else if (carouselInformations != null && carouselInformations.Any())
            {
                images = carouselInformations;
            }

            if (images == null || !images.Any())
            {
                images = new string[] { string.Empty };
            }

            var rate = item.Qualitelis?.SatisfactionAverage.HasValue ?? false ? Math.Round((double)item.Qualitelis.SatisfactionAverage.Value / Constants.EstablishmentRateRatio, 1) : 0;
            // True only for a restaurant that is linked to a hotel. Such an item is looked up in
            // the Restaurant favorites by the restaurant's own id, and all others in the Hotel
            // favorites by the establishment id.
            var isRestaurant = type.Equals(nameof(LabelType.Restaurant), StringComparison.OrdinalIgnoreCase) && !IsRestaurantOnly;
            var isFavorite = _userService.FavoriteIdDictionary != null
                                && _userService.FavoriteIdDictionary.TryGetValue(isRestaurant ? FavoriteType.Restaurant : FavoriteType.Hotel, out ICollection<long> favoriteList)
                                && favoriteList.Contains(isRestaurant ? id : item.Id);
            return new HotelItemViewModel(NavigationService, _configurationService, _userService, _configurationService.CurrentLanguageDefinition.api_value)
            {
                Id = id,
                EtablissementId = item.Id,
                Images = images?.Take(5)?.Select(img => img.ToHttpsUrl())?.ToArray(),
                Localisation = item.GetCityFirstLocalisation(", "),
                Rate = rate,
                SubTitle = item.Subtitle,
                Title = item.Name,
                Type = type.ToLower(),
                Available = true,
                IsFavoritable = true,
                IsFavorite = isFavorite,
                EtablissementCommand = new Command(async () =>
                {
                    await Task.CompletedTask;
                }),
                SwitchFavoriteCommand = new Command(async () =>
                {
                    await Task.CompletedTask;
                }),
            };
        }

        /// <summary>
        /// When both options are checked, the stay branch runs and the culinary date is ignored. A
        /// stay needs a start day strictly before its end day and an end day not after today; a
        /// culinary experience needs a day not after today and is sent with equal start and end
        /// dates. For example, a start and end on the same day sets the start-date error and
        /// nothing is sent.
        /// </summary>
        private async Task AddEstablishmentAction()
        {
            IsBusy = true;
            DateTime? startDate = null;
            DateTime? endDate = null;
            if (OptionStayChecked)
            {
                // The message is cleared before validating, because the IsNullOrEmpty check below
                // decides from it whether the dates are accepted.
                StayErrorMessage = string.Empty;
                // Returns silently when a date is missing; the command predicate normally keeps
                // the button disabled in that case.
                if (!StayStartDate.HasValue || !StayEndDate.HasValue)
                {
                    IsBusy = false;
                    return;
                }

                // Only the date parts are compared, so times of day are ignored and two values on
                // the same day count as equal.
                if (StayStartDate.Value.Date >= StayEndDate.Value.Date)
                {
                    StayErrorMessage = AppResources.DigitalPassportStayStartDateErrorMessage;
                }
                else if (StayEndDate.Value.Date > DateTime.Today.Date)
                {
                    StayErrorMessage = AppResources.DigitalPassportStayEndDateErrorMessage;
                }

                if (string.IsNullOrEmpty(StayErrorMessage))
                {
                    startDate = StayStartDate;
                    endDate = StayEndDate;
                }
            }
            else if (OptionCulinaryExperienceChecked)
            {
                CulinaryExperienceErrorMessage = string.Empty;
                if (!CulinaryExperienceDate.HasValue)
                {
                    IsBusy = false;
                    return;
                }

                if (CulinaryExperienceDate.Value.Date > DateTime.Today.Date)
                {
                    CulinaryExperienceErrorMessage = AppResources.DigitalPassportExperienceDateErrorMessage;
                }

                if (string.IsNullOrEmpty(CulinaryExperienceErrorMessage))
                {
                    startDate = CulinaryExperienceDate;
                    endDate = CulinaryExperienceDate;
                }
            }

            // startDate and endDate are only set when validation left no error, so any failed
            // check skips both the service call and the navigation.
            if ((OptionStayChecked || OptionCulinaryExperienceChecked) && startDate.HasValue && endDate.HasValue)
            {
                // The experience is recorded against the establishment id (EtablissementId), not
                // the hotel or restaurant Id.
                await _digitalPassportService.AddExperience(_configurationService.CurrentLanguageDefinition.ToApiValue, Establishment.EtablissementId, startDate.Value, endDate.Value);
                // Navigation happens only after AddExperience completes; IsBusy is cleared
                // afterwards either way.
                await NavigationService.NavigateBackToViewModelAsync(OriginViewModel);
            }
            IsBusy = false;
        }

        #endregion Private functions
    }
}
