/*
 * Backs the magazine block on a home page. The constructor maps the supplied articles into item
 * view models in a supported article language, picks the matching logo, fills the visible list and
 * builds the category filter bar. Changing the category narrows the list to at most six articles
 * of that category. The "All" label and the CTA text come from localized resources and are
 * refreshed through ChangeMultilingualProperties. Navigation goes through the parent page view
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ElsaNor.Comparer;
using ElsaNor.Enum;
using ElsaNor.Interfaces;
using ElsaNor.Interfaces.Localization;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Magazine;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.ViewParameters;
using ElsaNor.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElsaNor.ViewModels
{
    public class MagazineHomeViewModel : BaseViewModel, IMultilingualViewModel
    {
        private readonly PageViewModel _parentPageViewModel;
        private readonly IConfigurationService _configurationService;

        /// <summary>
        /// Article languages that have their own magazine; any other UI language falls back to the
        /// first entry.
        /// </summary>
        private readonly string[] _availableArticleLanguage = new string[] {"en-us", "fr-fr"};

        private List<MagazineItemViewModel> _homeMagazineArticleItems;

        public List<MagazineItemViewModel> HomeMagazineArticleItems
        {
            get => _homeMagazineArticleItems;
            set { _homeMagazineArticleItems = value; OnPropertyChanged(nameof(HomeMagazineArticleItems)); }
        }

        private List<FilterItemViewModel> _categories;

        public List<FilterItemViewModel> Categories
        {
            get => _categories;
            set { _categories = value; OnPropertyChanged(nameof(Categories)); }
        }

        private FilterItemViewModel _currentCateg;

        /// <summary>
        /// Sets Selected on every category so that only the matching instance is true. Categories
        /// must already be assigned before this setter runs.
        /// </summary>
        public FilterItemViewModel CurrentCateg
        {
            get => _currentCateg;
            set
            {
                _currentCateg = value;
                foreach (FilterItemViewModel category in Categories)
                {
                    category.Selected = category == value;
                }

                OnPropertyChanged(nameof(CurrentCateg));
            }
        }

        private MagazineArticleItem _currentArticle;

        public MagazineArticleItem CurrentArticle
        {
            get => _currentArticle;
            set
            {
                _currentArticle = value;
                OnPropertyChanged(nameof(CurrentArticle));
            }
        }

        public ICommand GoToListCommand { get; }

        public ICommand CurrentCategChangeCommand { get; }
        private int _magPosition;

        public int MagPosition
        {
            get => _magPosition;
            set
            {
                _magPosition = value;
                OnPropertyChanged(nameof(MagPosition));
            }
        }

        private readonly List<MagazineItemViewModel> _articleSources;


        private string _logoSource;
        public string LogoSource
        {
            get => _logoSource; set
            {
                if (_logoSource != value)
                {
                    _logoSource = value;
                    OnPropertyChanged(nameof(LogoSource));
                }
            }
        }

        /// <summary>
        /// When homeMagazineArticles is null, no sources, list, logo or categories are set, and
        /// only the two commands are created.
        /// </summary>
        public MagazineHomeViewModel(INavigationService navigationService, IConfigurationService configurationService, ICollection<MagazineArticleItem> homeMagazineArticles, PageViewModel parentPageViewModel) : base(navigationService)
        {
            _parentPageViewModel = parentPageViewModel;
            _configurationService = configurationService;
            if (homeMagazineArticles != null)
            {
                var articleLanguage = _configurationService.CurrentLanguageDefinition.value;
                // The match is case-insensitive, so "de-DE" falls back to "en-us" while "fr-FR" is
                // kept with its own casing.
                if(Array.IndexOf(_availableArticleLanguage, articleLanguage.ToLower()) < 0)
                {
                    articleLanguage = _availableArticleLanguage[0];
                }
                _articleSources = homeMagazineArticles?.Select(a => MapMagazineItem(a, articleLanguage)).ToList();
                LogoSource = articleLanguage.StartsWith("fr-", StringComparison.InvariantCultureIgnoreCase) ? "logo-magazine" : "logo-magazine-en";
                // Shows the first six articles of every category before the filter bar exists.
                // SetCategoryHeaderItems then selects "All" to match.
                SelectCategAction(string.Empty);
                SetCategoryHeaderItems();
            }


            GoToListCommand = new Command(async () => await _parentPageViewModel.PushTo<MagazineListViewModel>());
            CurrentCategChangeCommand = new Command(() => SelectCategAction(CurrentCateg?.Label));
        }

        /// <summary>
        /// A null or empty name, or the localized "All" label in any casing, shows all sources. Any
        /// other name keeps only articles whose Category equals it, ignoring case.
        /// </summary>
        public void SelectCategAction(string currentCateg)
        {
            IEnumerable<MagazineItemViewModel> items;
            if (string.IsNullOrEmpty(currentCateg) || currentCateg.ToLower() == AllCategText.ToLower())
            {
                IEnumerable<MagazineItemViewModel> x = _articleSources;
                items = x;
            }
            else
            {
                items = _articleSources.Where(a => currentCateg.Equals(a.Category, StringComparison.InvariantCultureIgnoreCase));

            }

            // The home block shows at most six articles, in source order.
            HomeMagazineArticleItems = items?.Take(6)?.ToList();
        }

        private void SetCategoryHeaderItems()
        {
            if (_articleSources == null)
            {
                return;
            }

            // Category order comes from a comma-separated resource string whose entries are
            // trimmed and whose empty entries are dropped.
            var categoryComparer = new MagazineCategorieComparer(
                AppResources.MagazineCategoryOrder.Split(new [] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToArray());

            var categories = _articleSources.Select(a => a.Category).Distinct().OrderBy(c => c, categoryComparer)
                .Select(c => new FilterItemViewModel() { Label = c }).ToList();

            // "All" always comes first and becomes the selected category through CurrentCateg.
            categories.Insert(0, new FilterItemViewModel() {Label = AllCategText});

            this.Categories = categories;
            this.CurrentCateg = Categories?.First();
        }

        private MagazineItemViewModel MapMagazineItem(MagazineArticleItem a, string articleLanguage)
        {
            // Every "|" in the title becomes a line break. The rubric title is used as the
            // category, and the cover image is preferred over the main image. The link is base URL
            // + "/magazine/" + rubric slug + "/" + sub-rubric slug + "/" + article slug, and a
            // missing slug leaves an empty segment, as in ".../magazine///slug".
            return new MagazineItemViewModel(
                a.Title?.Replace("|", "\n").TrimNewLines(), 
                a.GetBaseLine(), 
                a.SubRubric?.Rubric?.Title,
                a.CategoryId, 
                (a.CoverImage ?? a.Image)?.ToHttpsUrl(),
                string.Empty,
                _configurationService.GetBaseUrl(articleLanguage) + "/magazine/" + (a.SubRubric?.Rubric?.slug ?? string.Empty) + "/" + (a.SubRubric?.slug ?? string.Empty) + "/" + a.slug, 
                $"magazine-category-{a.CategoryId}",
                _parentPageViewModel);
        }

        public string MagazineCta => AppResources.HomeMagazineCta;

        public string AllCategText => AppResources.HomeMagazineAll;

        /// <summary>
        /// Rebuilding the categories relabels "All" in the new language and resets the selection to
        /// it. The visible article list itself is not re-filtered here.
        /// </summary>
        public void ChangeMultilingualProperties()
        {
            SetCategoryHeaderItems();
            OnPropertyChanged(nameof(MagazineCta));
            OnPropertyChanged(nameof(AllCategText));
        }
    }
}
