/*
 * Shows one experience of a hotel or restaurant, found by matching an inspiration id against the
 * establishment's experience list, and offers a button that leads back to that establishment.
 * InitializeAsync takes an ExperiencePageParams and fetches the establishment in the current API
 * language. It then sets the button label for the kind of establishment and stores an
 * EstablishmentPageParams that EstablishmentCommand later reuses for navigation. When the
 * experience is found, its title, plain-text description and image URLs are exposed; when it is
 * not, the page immediately redirects to the establishment page with ScrollToExperiences set.
 * EstablishmentCommand therefore relies on InitializeAsync having built the stored parameters
 * first.
 */
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Establishment;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.ViewParameters;
using Refit;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using Xamarin.Forms;
using Enum = ElsaNor.Enum;

namespace ElsaNor.ViewModels
{
    /// <summary>
    /// View model of an experience item in establishment's experience page
    /// </summary>
    public class ExperienceViewModel : PageViewModel
    {

        #region Fields

        private readonly ISearchService _searchService;

        /// <summary>
        /// Built in InitializeAsync for hotels and restaurants and reused by both the fallback
        /// redirect and EstablishmentCommand.
        /// </summary>
        private EstablishmentPageParams _establishmentPageParams;
        #endregion

        #region Properties
        private long? _establishmentId;
        public long? EstablishmentId
        {
            get { return _establishmentId; }
            set { SetProperty(ref _establishmentId, value); }
        }

        private string _imagePath;
        public string ImagePath
        {
            get { return _imagePath; }
            set { SetProperty(ref _imagePath, value); }
        }

        private ICollection<string> _images;
        public ICollection<string> Images
        {
            get { return _images; }
            set { SetProperty(ref _images, value); }
        }

        private string _category;
        public string Category
        {
            get { return _category; }
            set { SetProperty(ref _category, value); }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        private string _seeEstablishment;
        public string SeeEstablishment
        {
            get { return _seeEstablishment; }
            set { SetProperty(ref _seeEstablishment, value); }
        }

        private string _establishmentType;
        /// <summary>
        /// Title of button which leads to related establishment. Could be Hotel or Restaurant
        /// </summary>
        public string EstablishmentType
        {
            get { return _establishmentType; }
            set { SetProperty(ref _establishmentType, value); }
        }

        /// <summary>
        /// Command action on click on establishment button
        /// </summary>
        public ICommand EstablishmentCommand { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Init viewmodel
        /// </summary>
        /// <param name="navigationService"></param>
        public ExperienceViewModel(INavigationService navigationService,
                                   IConfigurationService configurationService,
                                   IUserService userService,
                                   ISearchService searchService)
            : base(navigationService, configurationService, userService)
        {
            _searchService = searchService;
            this.SelectedTabbedBarItem = Enum.TabbedBarItems.NoTabbedBar;

            // Each tap navigates with whatever parameters InitializeAsync stored last.
            EstablishmentCommand = new Command(async () => await EstablishmentAction());
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initialize current experience
        /// </summary>
        /// <param name="navigationData">ExperiencePageParams</param>
        /// <returns></returns>
        public override async Task InitializeAsync(object navigationData)
        {
            // Set before the base initialization and cleared only at the end of this method, so it
            // stays true through the fetch and any redirect.
            IsBusy = true;

            await base.InitializeAsync(navigationData);

            if (navigationData is ExperiencePageParams param)
            {
                // Get establishment
                EtablissementExperienceModel viewModel = null;
                // A negative id means there is nothing to load; the page navigates back and leaves
                // every displayed property unset.
                if (param.EstablishmentId < 0)
                {
                    // Back to mother page
                    await NavigationService.NavigateBackAsync();
                }
                else
                {
                    // Get establishment object
                    EstablishmentId = param.EstablishmentId;
                    // Fetched in the language currently selected in the configuration, using the
                    // type and id from the parameter; the result is then told apart by its runtime
                    // type.
                    var establishment = await _searchService.GetEstablishment(_configurationService.CurrentLanguageDefinition.ToApiValue, param.Type, param.EstablishmentId);
                    // EstablishmentType holds a fixed, untranslated "Hotel" or "Restaurant", while
                    // the button caption comes from the resources and is upper-cased.
                    if (establishment is HotelModel hotelModel)
                    {
                        // Hotel
                        EstablishmentType = "Hotel";
                        SeeEstablishment = AppResources.SeeHotelCta.ToUpper();

                        // Get experience and build establishment features' parameters
                        _establishmentPageParams = new EstablishmentPageParams("Hotel",
                                                                               string.Empty,
                                                                               string.Empty,
                                                                               EstablishmentId.Value,
                                                                               null,
                                                                               false,
                                                                               establishment);
                        if (hotelModel.Etablissement != null)
                        {
                            // Picks the first experience whose first category id equals the
                            // inspiration id. Categories after the first are not considered, and
                            // an experience without categories never matches.
                            viewModel = hotelModel.Etablissement
                                            .EtablissementExperiences
                                            .Where(e => e.Categories?.FirstOrDefault()?.Id == param.InspirationId)
                                            .FirstOrDefault();
                        }
                    }
                    else if (establishment is RestaurantModel restaurantModel)
                    {

                        // Restaurant
                        EstablishmentType = "Restaurant";
                        SeeEstablishment = AppResources.SeeRestaurantCta.ToUpper();

                        // Get experience and build establishment features' parameters
                        _establishmentPageParams = new EstablishmentPageParams("Restaurant",
                                                                               string.Empty,
                                                                               string.Empty,
                                                                               EstablishmentId.Value,
                                                                               null,
                                                                               false,
                                                                               establishment);
                        // Same matching as in the hotel branch, applied to the restaurant's
                        // experiences.
                        if (restaurantModel.Etablissement != null)
                        {
                            viewModel = restaurantModel.Etablissement
                                            .EtablissementExperiences
                                            .Where(e => e.Categories?.FirstOrDefault()?.Id == param.InspirationId)
                                            .FirstOrDefault();
                        }
                    }

                    // A match fills the visible fields; no match, from a wrong inspiration id or
                    // an empty experience list, sends the user to the establishment instead.
                    if (viewModel != null)
                    {
                        // Assign model into visible properties
                        Title = viewModel.CarouselTitle;
                        // HTML entities are decoded before tags are stripped. That way encoded
                        // markup such as "&lt;b&gt;" turns into a real tag and is removed as well.
                        // Stripping first would leave that markup visible as text.
                        Description = HtmlSuppressor.StripTagsRegexCompiled(HttpUtility.HtmlDecode(viewModel.CitationText), string.Empty);
                        // Images is assigned only when there is at least one media, so otherwise
                        // it keeps its previous value; each URL is passed through ToHttpsUrl.
                        if (viewModel.CarouselMedias != null && viewModel.CarouselMedias.Any())
                        {
                            Images = viewModel.CarouselMedias.Select(img => img.ToHttpsUrl()).ToArray();
                        }
                    }
                    else
                    {
                        // Bad navigation with null ViewModel
                        _establishmentPageParams.ScrollToExperiences = true;
                        // Called with animated set to false, so the jump from an unmatched
                        // experience to the establishment page is not animated.
                        await RedirectToEstablishmentPage(false);
                    }
                }
            }

            IsBusy = false;
        }

        /// <summary>
        /// Action on establishment button
        /// </summary>
        /// <returns></returns>
        private Task EstablishmentAction() => RedirectToEstablishmentPage();

        /// <summary>
        /// Shared by the fallback in InitializeAsync and by EstablishmentCommand; only the
        /// animation flag differs, and it is true for the button.
        /// </summary>
        private Task RedirectToEstablishmentPage(bool animated = true)
        {
            return NavigationService.NavigateToAsync<EstablishmentPageViewModel>(_establishmentPageParams, false, animated, true);
        }

        #endregion
    }
}
