/*
 * Loads up to 200 magazine articles when the page initializes and wraps each one in an item view
 * model with a language-dependent article URL. It also builds a single contributors item from the
 * articles' contributors, with duplicates removed, and an ordered list of category filters headed
 * by an "all" entry. Selecting a category through CurrentCateg filters the stored article items
 * and splices the contributors item into the visible list. _articleSources and _contributorsItem
 * are the unfiltered state that InitializeAsync fills and the category setter reads, so
 * InitializeAsync must run before any filtering.
 */
using ElsaNor.Comparer;
using ElsaNor.Controls;
using ElsaNor.Enum;
using ElsaNor.Interfaces;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Magazine;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.Views.Modals;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class MagazineListViewModel : PageViewModel
    {
        #region Fields

        /// <summary>
        /// Required; the constructor throws ArgumentNullException when it is null.
        /// </summary>
        private readonly IMagazineService _magazineService;

        #region Default Items

        /// <summary>
        /// Every article item built in InitializeAsync, unfiltered; the category setter filters
        /// from it and never modifies it.
        /// </summary>
        private ICollection<MagazineItemViewModel> _articleSources;

        /// <summary>
        /// Single item that holds all contributors; stays null when no article has contributors,
        /// and otherwise is added to every filtered list.
        /// </summary>
        private MagazineItemViewModel _contributorsItem;

        #endregion

        #region Filtered items

        private ICollection<MagazineItemViewModel> _magazineArticleItems;
        /// <summary>
        /// Replaced as a whole list rather than mutated, so change notification depends on the
        /// reference differing.
        /// </summary>
        public ICollection<MagazineItemViewModel> MagazineArticleItems
        {
            get => _magazineArticleItems;
            set
            {
                if (_magazineArticleItems != value)
                {
                    _magazineArticleItems = value;
                    OnPropertyChanged(nameof(MagazineArticleItems));
                }
            }
        }

        #endregion

        #region Category Properties

        private ICollection<FilterItemViewModel> _categories;
        /// <summary>
        /// Raises change notification on every set, without an equality check.
        /// </summary>
        public ICollection<FilterItemViewModel> Categories
        {
            get => _categories;
            set
            {
                _categories = value;
                OnPropertyChanged(nameof(Categories));
            }
        }

        private FilterItemViewModel _currentCateg;
        /// <summary>
        /// Selecting a category marks only the matching filter as selected, rebuilds the visible
        /// list from _articleSources, then announces the new selection.
        /// </summary>
        public FilterItemViewModel CurrentCateg
        {
            get => _currentCateg;
            set
            {
                if (_currentCateg != value)
                {
                    _currentCateg = value;
                    foreach (var cat in Categories)
                    {
                        cat.Selected = cat == value;
                    }

                    IEnumerable<MagazineItemViewModel> filterItems;
                    // Case-insensitive match on the localized "all" label, lowering both sides;
                    // this shows every article unfiltered.
                    if (_currentCateg.Label.ToLower() == AllCategText.ToLower())
                    {
                        filterItems = _articleSources;
                    }
                    else
                    {
                        // Other categories use an exact, case-sensitive match between the filter
                        // label and each article's Category.
                        filterItems = _articleSources.Where(a => a.Category == _currentCateg.Label);
                    }

                    var newItems = filterItems.ToList();
                    // The contributors item becomes the fourth entry when there are more than
                    // three articles; for example, five articles A to E give A, B, C,
                    // Contributors, D, E. With three or fewer it goes last, so two articles give
                    // A, B, Contributors.
                    if (_contributorsItem != null && newItems.Count > 3)
                    {
                        newItems.Insert(3, _contributorsItem);
                    }
                    else if (_contributorsItem != null)
                    {
                        newItems.Add(_contributorsItem);
                    }

                    // A fresh list on every call, so the reference check in the
                    // MagazineArticleItems setter always passes.
                    MagazineArticleItems = newItems;
                    OnPropertyChanged(nameof(CurrentCateg));
                }
            }
        }

        #endregion

        #region Search properties

        private MagazineArticleItem _currentArticle;
        public MagazineArticleItem CurrentArticle
        {
            get => _currentArticle;
            set
            {
                if (_currentArticle != value)
                {
                    _currentArticle = value;
                    OnPropertyChanged(nameof(CurrentArticle));
                }
            }
        }

        #endregion

        private string _logoSource;
        public string LogoSource
        {
            get => _logoSource;
            set
            {
                if (_logoSource != value)
                {
                    _logoSource = value;
                    OnPropertyChanged(nameof(LogoSource));
                }
            }
        }

        /// <summary>
        /// Languages that have article URLs; the first entry is the fallback.
        /// </summary>
        private readonly string[] _availableArticleLanguage = new[]
        {
            "en-us",
            "fr-fr"
        };

        private IWebsiteAuthentificationService _websiteAuthentificationService;

        #endregion

        public MagazineListViewModel(
            IMagazineService magazineService,
            INavigationService navigationService,
            IConfigurationService configurationService,
            IUserService userService,
            IWebsiteAuthentificationService websiteAuthentificationService
        ) : base(navigationService, configurationService, userService)
        {
            _magazineService = magazineService ?? throw new ArgumentNullException(nameof(magazineService));
            // Unlike the magazine service, this is stored without a null check and is passed on to
            // each contributor view model.
            _websiteAuthentificationService = websiteAuthentificationService;

            PageTitle = AppResources.MagazinePageTitle;

            SelectedTabbedBarItem = TabbedBarItems.Magazine;
        }

        #region Initialize and displaying


        /// <summary>
        /// IsBusy covers the whole load. If the result or its Items is null, no items, categories
        /// or logo are set.
        /// </summary>
        public override async Task InitializeAsync(object navigationData = null)
        {
            IsBusy = true;

            await base.InitializeAsync(navigationData);

            var articleResult = await _magazineService.GetMagazineArticles(200);
            if (articleResult?.Items != null)
            {             
                //Default items
                string articleLanguage = _configurationService.CurrentLanguageDefinition.value;

                // The configured language is lowercased before the lookup; an unsupported value
                // such as "de-de" falls back to "en-us".
                if (Array.IndexOf(_availableArticleLanguage, articleLanguage.ToLower()) < 0)
                    articleLanguage = _availableArticleLanguage[0];

                // Each title has "|" turned into line breaks before newline trimming. The cover
                // image is preferred over the plain image. The URL is base + "/magazine/" + rubric
                // slug + "/" + subrubric slug + "/" + article slug, and missing slugs leave empty
                // segments such as "/magazine///slug".
                _articleSources = articleResult.Items.Select(a =>
                     new MagazineItemViewModel(
                         title: a.Title.Replace("|", "\n").TrimNewLines(),
                         subTitle: a.SubTitle,
                         category: a.Category,
                         categoryId: a.CategoryId,
                         image: (a.CoverImage ?? a.Image)?.ToHttpsUrl(),
                         baseLine: a.GetBaseLine(),
                         itemUrl: _configurationService.GetBaseUrl(articleLanguage)  + "/magazine/" + (a.SubRubric?.Rubric?.slug ?? string.Empty) + "/" + (a.SubRubric?.slug ?? string.Empty) + "/" + a.slug,
                         logoCategory: $"magazine-category-{a.CategoryId}",
                         parentPageViewModel: this)
                     ).ToList();

                //Get contributors
                var contributorVMs = articleResult.Items?.SelectMany(c => c.Contributors)
                                                  .GroupBy(contributor => contributor.Name)
                                                  .Select(group =>
                                                  {
                                                      // Contributors are grouped by Name, so each name
                                                      // appears once, and the first occurrence supplies
                                                      // the job, image and URL.
                                                      var contributor = group.First();
                                                      if (contributor == null)
                                                          return null;

                                                      return new MagazineContributorViewModel(
                                                          name: contributor.Name,
                                                          job: contributor.Job,
                                                          image: contributor.Image.ToHttpsUrl(),
                                                          url: contributor.Url,
                                                          configurationService: this._configurationService,
                                                          userService: this._userService,
                                                          navigationService: this.NavigationService,
                                                          websiteAuthentificationService: this._websiteAuthentificationService);
                                                  })
                                                  .Where(contributorVM => contributorVM != null);

                // The contributors item is created only when at least one contributor survived the
                // null filter.
                if (contributorVMs.Any())
                    _contributorsItem = new MagazineItemViewModel(contributorVMs.ToList(), this);

                //Filtered items

                var categoryComparer = new MagazineCategorieComparer(AppResources.MagazineCategoryOrder.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToArray());

                // Categories are de-duplicated, then ordered by a comparer built from the
                // comma-separated MagazineCategoryOrder resource, with empty entries dropped and
                // each entry trimmed.
                var categVMs = _articleSources?.Select(a => a.Category)
                                              .Distinct()
                                              .OrderBy(c => c, categoryComparer)
                                              .Select(c => new FilterItemViewModel() { Label = c })
                                              .ToList();

                // The "all" entry is inserted at the front after sorting, so the comparer never
                // moves it.
                categVMs.Insert(0, new FilterItemViewModel() { Label = AllCategText });
                Categories = categVMs;
                // Must follow the Categories assignment, because the CurrentCateg setter iterates
                // Categories; selecting "all" fills MagazineArticleItems with every article.
                CurrentCateg = Categories.First();

                // Uses the resolved language, after any fallback: a "fr-" prefix selects the
                // French logo, and anything else, including the "en-us" fallback, selects the
                // English one.
                LogoSource = articleLanguage.StartsWith("fr-", StringComparison.OrdinalIgnoreCase) ? "logo-magazine" : "logo-magazine-en";
            }

            IsBusy = false;
        }

        #endregion

        #region Texts

        /// <summary>
        /// Localized label of the "all" filter, which the CurrentCateg setter also compares
        /// against.
        /// </summary>
        public string AllCategText => AppResources.MagazineAll;

        public string ContributorsText => AppResources.MagazineContributorsText;

        #endregion

        /// <summary>
        /// Property updates are dispatched to the main thread so bindings refresh from the UI
        /// thread after a language change.
        /// </summary>
        public override void ChangeMultilingualProperties()
        {
            base.ChangeMultilingualProperties();

            Device.BeginInvokeOnMainThread(() =>
            {
                PageTitle = AppResources.MagazinePageTitle;
                OnPropertyChanged(nameof(AllCategText));
                OnPropertyChanged(nameof(ContributorsText));
            });
        }
    }
}
