/*
 * Loads the latest reviews and subratings of one establishment into bindable properties for a
 * reviews page. InitializeAsync reads an EstablishmentReviewsParam, copies its name, type and
 * rating, then branches on the type. Qualitelis data comes from GetQualitelisReviews and its tags.
 * Tripadvisor data comes from GetTripadvisorReviews plus a JSON subratings string carried in the
 * parameter. Each raw review passes through the matching Map overload into an
 * EstablishmentReviewItemViewModel, and the results replace the contents of Reviews in one step.
 * After a language change, ChangeMultilingualProperties re-raises the translated titles and picks
 * the page title again from Type.
 */
using MvvmHelpers;
using Newtonsoft.Json.Linq;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Establishment;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.ViewParameters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ElsaNor.ViewModels
{
    /// <summary>
    /// View model of page which displays latest comments of a particular establishment and subratings
    /// </summary>
    public class EstablishmentReviewsViewModel : PageViewModel
    {
        #region Fields

        /// <summary>
        /// Prefix of the resource keys for tag titles; the tag id is appended to it, so tag 3 looks
        /// up "QualitelisReviewsTag3".
        /// </summary>
        private const string QualitelisReviewsTagFieldName = "QualitelisReviewsTag";

        private ObservableRangeCollection<EstablishmentReviewItemViewModel> _reviews;
        private string _establishmentName;
        private ReviewType _type;
        private decimal _rating;
        private ICollection<SubrateItemViewModel> _subrateItems;

        private readonly ISearchService _searchService; 

        #endregion

        #region Properties

        /// <summary>
        /// Collection of latest reviews
        /// Its models are <see cref="EstablishmentReviewItemViewModel"/>
        /// </summary>
        public ObservableRangeCollection<EstablishmentReviewItemViewModel> Reviews
        {
            get { return _reviews; }
            // InitializeAsync never assigns a new collection here; it refills the instance created
            // in the constructor through ReplaceRange, which raises its own collection
            // notification.
            set { SetProperty(ref _reviews, value); }
        }

        /// <summary>
        /// Establishment name
        /// </summary>
        public string EstablishmentName
        {
            get { return _establishmentName; }
            set { SetProperty(ref _establishmentName, value); }
        }

        /// <summary>
        /// <see cref="ReviewType.Qualitelis"/> or <see cref="ReviewType.Tripadvisor"/>
        /// Defines source of subrates and reviews
        /// </summary>
        public ReviewType Type
        {
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }

        /// <summary>
        /// <inheritdoc cref="EstablishmentReviewsParam.Rating"/>
        /// </summary>
        public decimal Rating
        {
            get { return _rating; }
            // Starts as the value passed in the navigation parameter; for Qualitelis it is
            // overwritten with the average computed from the fetched reviews when a review list
            // arrives.
            set { SetProperty(ref _rating, value); }
        }

        /// <summary>
        /// Collection of subrates. Its models are <see cref="SubrateItemViewModel"/>
        /// </summary>
        public ICollection<SubrateItemViewModel> SubrateItems
        {
            get { return _subrateItems; }
            // Assigned as a whole new list on each load rather than edited in place, so bindings
            // see a single property change.
            set { SetProperty(ref _subrateItems, value); }
        } 
        #endregion

        #region Constructors

        /// <summary>
        /// Init viewmodel
        /// </summary>
        /// <param name="navigationService">Navigation service</param>
        /// <param name="configurationService">Configuration service</param>
        /// <param name="searchService">Search service</param>
        /// <param name="userService">User service</param>
        public EstablishmentReviewsViewModel(INavigationService navigationService,
                                             IConfigurationService configurationService,
                                             ISearchService searchService,
                                             IUserService userService)
                                            : base(navigationService, configurationService, userService)
        {
            _searchService = searchService;
            // Created up front so the view binds to a non-null collection from the start and
            // InitializeAsync can fill it without a null check.
            Reviews = new ObservableRangeCollection<EstablishmentReviewItemViewModel>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// <inheritdoc cref="PageViewModel.InitializeAsync(object)"/>
        /// Initialize <see cref="Reviews"/> with list of review models.
        /// Moreover, initialize <see cref="SubrateItems"/>
        /// </summary>
        /// <param name="navigationData"><see cref="EstablishmentReviewsParam"/> object</param>
        /// <returns></returns>
        public override async Task InitializeAsync(object navigationData = null)
        {
            // Any other argument, including null, loads nothing and leaves IsBusy unchanged.
            if (navigationData is EstablishmentReviewsParam param)
            {
                IsBusy = true;
                // The finally block clears IsBusy even when a service call or the subratings
                // parsing throws; the exception still propagates to the caller.
                try
                {

                // Expose some information in view
                Type = param.Type;
                EstablishmentName = param.Name;
                // Set before loading so the header shows the passed rating at once; the Qualitelis
                // branch may replace it below.
                Rating = param.Rating;

                // Only these two sources load data; any other ReviewType leaves Reviews,
                // SubrateItems and PageTitle untouched.
                if (param.Type == ReviewType.Qualitelis)
                {
                    // Qualitelis
                    QualitelisReviewsModel reviews = await _searchService.GetQualitelisReviews(param.Id);
                    // Both the review list and the overall average are updated only when the
                    // service returns a list; a null result keeps the parameter's rating and any
                    // earlier reviews.
                    if (reviews?.Reviews != null)
                    {
                        // Expose list of reviews
                        var models = reviews.Reviews
                                    .OrderByDescending(r => r.replyDate) // Sort by date desc
                                    .Select(Map)
                                    .ToList();
                        // ReplaceRange swaps the whole content and raises one reset notification
                        // instead of one per item.
                        Reviews.ReplaceRange(models);

                        // Rating contains total satisfaction
                        Rating = Convert.ToDecimal(reviews.SatisfactionAverage / Constants.EstablishmentRateRatio);
                    }

                    // Expose tags list as subrates
                    if (reviews?.Tags != null)
                    {
                        // Five is only the initial capacity; more tags still fit.
                        var subrates = new List<SubrateItemViewModel>(5);
                        foreach (var tag in reviews?.Tags)
                        {
                            // Get localized title
                            string title = AppResources.ResourceManager.GetString(QualitelisReviewsTagFieldName + tag.Id.ToString());
                            // Tags with no translated title in the resources are skipped, so the
                            // subrate list can be shorter than the tag list or empty.
                            if (!string.IsNullOrEmpty(title))
                            {
                                // Rounding 
                                var value = Math.Round(tag.SatisfactionAverage / 10d, 1);

                                // The tag average is treated as 0 to 100. For example, 54 gives a
                                // bar fraction of 0.54, and 54 divided by 10 and rounded to one
                                // decimal gives the text "5.4/10".
                                subrates.Add(new SubrateItemViewModel(title,
                                                                      // Normalize value between 0 and 1
                                                                      tag.SatisfactionAverage / 100d,
                                                                      // Text 5.4/10
                                                                      $"{value}/10")); 
                            }
                        }

                        // Expose tags
                        SubrateItems = subrates;
                    }

                    // Titles
                    PageTitle = QualitelisPageTitle;
                }
                else if (param.Type == ReviewType.Tripadvisor)
                {
                    // Tripadvidsor

                    // Initialize reviews
                    var reviews = await _searchService.GetTripadvisorReviews(_configurationService.CurrentLanguageDefinition.ToApiValue,
                                                                             param.Id,
                                                                             // Only 5 reviews
                                                                             5);
                    // Tripadvisor items keep the order the service returns them in and are not
                    // sorted here, unlike Qualitelis reviews.
                    if (reviews?.Items != null)
                    {
                        // Expose list of reviews
                        var models = reviews.Items
                                    .Select(Map)
                                    .ToList();
                        Reviews.ReplaceRange(models);
                    }

                    // Expose tags as subrates. Our list of subratings is a JSON string
                    if (!string.IsNullOrEmpty(param.Subratings))
                    {
                        // Parse string
                        IEnumerable<JProperty> properties = JObject.Parse(param.Subratings)
                                                                   .Properties();
                        var list = new List<SubrateItemViewModel>();
                        foreach (var prop in properties)
                        {
                            var value = prop.Value.ToString();

                            // Invariant culture for . instead of ,
                            var doubleValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                            list.Add(
                                new SubrateItemViewModel(prop.Name,
                                                            doubleValue,
                                                            // No text value
                                                            string.Empty));
                        }

                        // Expose tags
                        SubrateItems = list;
                    }

                    // Titles
                    PageTitle = TripadvisorPageTitle;
                }
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Builds one list item from a Qualitelis review. Fullname joins the first name, after
        /// Captitalize, with the upper-cased first letter of the last name and a period, so "Alex"
        /// and "martin" give "Alex M."; a null or empty last name leaves only " ." after the first
        /// name. StayDays counts whole days between stay start and end and drops the remainder, so
        /// an end 44 hours after the start gives 1. Rating divides the note by the same ratio used
        /// for the overall average.
        /// </summary>
        private EstablishmentReviewItemViewModel Map(QualitelisReviewItemModel model)
        {
            return new EstablishmentReviewItemViewModel
            {
                Comment = model.Comment,
                CommentTitle = model.CommentTitle.Captitalize().Quote(),
                Language = model.language,
                Fullname = $"{model.Firstname.Captitalize()} {(model.Lastname?.Length > 0 ? model.Lastname.Substring(0, 1).ToUpper() : "")}.",
                // Convert from note to double percentage
                Rating = model.Note / Constants.EstablishmentRateRatio,
                StayStart = model.stayStart,
                StayDays = model.stayEnd.Subtract(model.stayStart).Days,
                ReviewDate = model.replyDate
            };
        }

        private EstablishmentReviewItemViewModel Map(TripadvisorReviewModel model)
        {
            // Get title. If missing, get first 80 characters from body 
            var title = model.Title;
            // When the title is null or empty, the comment is used instead. A 200-character
            // comment becomes its first 80 characters plus "...", while a comment of 80 characters
            // or fewer is used whole.
            if (string.IsNullOrEmpty(title))
            {
                title = model.Comment;
                const int MAX_TITLE_LENGTH = 80;
                if (title.Length > MAX_TITLE_LENGTH)
                    title = title.Substring(0, MAX_TITLE_LENGTH) + "...";
            }

            // Match rating value from URL
            var matches = new Regex(@"(\d\.\d)", RegexOptions.IgnoreCase).Matches(model.Url);
            double? rating = null;
            // Only the first digit-dot-digit sequence anywhere in the URL counts, so a URL
            // containing "4.5" gives 4.5. With no such sequence, Rating stays null.
            if (matches.Count > 0)
            {
                // Use first match only
                try
                {
                    // A failed parse is swallowed and leaves rating null; RatingIcon still
                    // receives the URL below.
                    rating = double.Parse(matches[0].Value, NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                catch { }
            }

            // Unlike the Qualitelis mapping, StayStart and StayDays keep their defaults, while
            // Location and the owner response are filled.
            return new EstablishmentReviewItemViewModel
            {
                Comment = model.Comment,
                CommentTitle = title,
                Language = model.Locale,
                Fullname = model.Author,
                Location = model.UserLocation,
                // No rating value by input
                Rating = rating,
                // Icon URL
                RatingIcon = model.Url,
                ReviewDate = model.Date,
                OwnerComment = model.OwnerText,
                OwnerTitle = model.Owner
            };
        }

        /// <summary>
        /// <inheritdoc cref="IMultilingualViewModel.ChangeMultilingualProperties"/>
        /// </summary>
        public override void ChangeMultilingualProperties()
        {
            base.ChangeMultilingualProperties();
            // The two titles are computed from AppResources and hold no stored value, so raising
            // these changes makes bindings read them again in the new language.
            OnPropertyChanged(nameof(QualitelisPageTitle));
            OnPropertyChanged(nameof(TripadvisorPageTitle));
            // Any Type other than Qualitelis yields the Tripadvisor title.
            PageTitle = Type == ReviewType.Qualitelis ? QualitelisPageTitle : TripadvisorPageTitle;
        } 
        #endregion

        #region Translations

        /// <summary>
        /// Translated title for Qualitelis experiences page
        /// </summary>
        public string QualitelisPageTitle => AppResources.PropertyElsaNorReview;

        /// <summary>
        /// Translated title for Tripadvisor experiences page
        /// </summary>
        public string TripadvisorPageTitle => AppResources.TripAdvisorNote;

        /// <summary>
        /// Translated title of latest reviews
        /// </summary>
        public string LastReviewsText => AppResources.LastReviews;

        #endregion
    }
}
