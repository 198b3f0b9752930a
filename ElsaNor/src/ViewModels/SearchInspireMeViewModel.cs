/*
 * Backs the inspire-me search page. It loads thematic and inspiration items for the current
 * language into two bindable lists, tracks the chosen tab and search type, and opens search
 * results when an item is tapped. The constructor sets defaults and the busy flag, and
 * InitializeAsync fills both lists and clears that flag. A tapped item's id is passed on in one of
 * two id lists, depending on whether SearchType is Experiences. After a language change, the text
 * properties are raised again so that bound labels re-read the resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Search;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.ViewModels.Search;
using ElsaNor.ViewParameters;
using MvvmHelpers;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class SearchInspireMeViewModel : PageViewModel
    {
        /// <summary>
        /// Used only by InitializeAsync to fetch the items for the page.
        /// </summary>
        private ISearchService _searchService { get; }

        #region Constructor

        public SearchInspireMeViewModel(INavigationService navigationService, IConfigurationService configurationService, ISearchService searchService, IUserService userService) : base(navigationService, configurationService, userService)
        {
            _searchService = searchService;

            // Default type; it decides which id list TappedItemAction fills until a type tap
            // changes it.
            SearchType = SearchType.Experiences;
            PageTitle = AppResources.SearchPageTitle;

            // Initialize collection
            Thematics = new ObservableRangeCollection<SearchInspireMeItemViewModel>();
            Inspirations = new ObservableRangeCollection<SearchInspireMeItemViewModel>();

            SearchTabTappedCommand = new Command<string>(SearchTabTappedAction);
            SearchTypeTappedCommand = new Command<string>(SearchTypeTappedAction);
            TappedItemCommand = new Command(async (item) => await TappedItemAction(item));

            // Tile order matters: getSelectedSearchTab maps SeletectedTab 1 to Hotel, 2 to
            // Restaurant and anything else, including this first combined tile at index 0, to
            // Etablissement.
            TabItems = new List<TileViewModel>
            {
                new TileViewModel($"{AppResources.SearchHostelTab.ToUpper()} &", $"{AppResources.SearchRestaurantTab.ToUpper()}".ToUpper()),
                new TileViewModel($"resource://{nameof(ElsaNor)}.Resources.svg.hotel.svg", $"{AppResources.SearchHostelTab.ToUpper()}".ToUpper(), string.Empty),
                new TileViewModel($"resource://{nameof(ElsaNor)}.Resources.svg.restaurant.svg", $"{AppResources.SearchRestaurantTab.ToUpper()}".ToUpper(), string.Empty),
            };

            // Stays true until InitializeAsync reaches its last line, so the page shows as loading
            // while the items are fetched.
            IsBusy = true;
        }

        /// <summary>
        /// Anything that is not a SearchInspireMeItemViewModel is ignored, so taps on other bound
        /// objects do nothing.
        /// </summary>
        async Task TappedItemAction(object item)
        {
            if (item is SearchInspireMeItemViewModel model)
            {
                // The tab comes from the SeletectedTab index, not from the SearchTab property that
                // SearchTabTappedAction sets.
                var selectedTab = getSelectedSearchTab();

                // Under Experiences the id goes in the fourth argument, otherwise in the third.
                // For example, item Id 42 with SearchType Experiences sends an empty list and
                // [42], and with any other type it sends [42] and an empty list.
                if (SearchType.Experiences.Equals(SearchType))
                {
                    await PushTo<SearchResultViewModel>(new InspireMeSearchParams(SearchType,
                                                                                  selectedTab, 
                                                                                  new List<long>(), 
                                                                                  new List<long> { model.Id }), true);
                }
                else
                {
                    await PushTo<SearchResultViewModel>(new InspireMeSearchParams(SearchType,
                                                                                  selectedTab, 
                                                                                  new List<long> { model.Id }, 
                                                                                  new List<long>()), true);
                }
            }
        }


        #endregion

        #region PageViewModel

        public async override Task InitializeAsync(object navigationData = null)
        {
            // The language is sent in its API form, so the returned labels match the current UI
            // language.
            var inspireMeItems = await _searchService.GetInspireMeItems(_configurationService.CurrentLanguageDefinition.ToApiValue);
            if (inspireMeItems != null)
            {
                // Hydrate inspirations
                var inspirationToDisplay = inspireMeItems?.Inspirations?.Where(exp => exp != null)?.Select(Map)?.ToList();
                if (inspirationToDisplay != null)
                {
                    // ReplaceRange swaps the whole contents instead of adding items one at a time.
                    Inspirations.ReplaceRange(inspirationToDisplay);
                }
                // Hydrate thematics
                var thematicnToDisplay = inspireMeItems?.Experiences?.Where(exp => exp != null)?.Select(Map)?.ToList();
                if (thematicnToDisplay != null)
                {
                    Thematics.ReplaceRange(thematicnToDisplay);
                }
            }

            IsBusy = false;
        }

        /// <summary>
        /// Thematic items get an empty subtitle and a key built from their id in the last slot, for
        /// example id 7 gives "inspireme_7".
        /// </summary>
        SearchInspireMeItemViewModel Map(ThematicItemModel model) => new SearchInspireMeItemViewModel(model.Id, model.Label, string.Empty, $"inspireme_{model.Id}");
        /// <summary>
        /// Entities in the subtitle are decoded first, then tags are stripped, so encoded markup is
        /// removed as well. A missing image becomes an empty string instead of null.
        /// </summary>
        SearchInspireMeItemViewModel Map(InspirationItemModel model) => new SearchInspireMeItemViewModel(model.Id, model.Label, HtmlSuppressor.StripTagsRegexCompiled(HttpUtility.HtmlDecode(model.Subtitle), string.Empty), model.Image?.ToHttpsUrl() ?? string.Empty);
        #endregion

        private List<TileViewModel> _tabItems;

        public List<TileViewModel> TabItems
        {
            get
            {
                return _tabItems;
            }
            set
            {
                _tabItems = value;
                OnPropertyChanged(nameof(TabItems));
            }
        }

        /// <summary>
        /// Index of the chosen tile in TabItems, read only by getSelectedSearchTab when an item is
        /// tapped.
        /// </summary>
        private int _seletectedTab;

        public int SeletectedTab
        {
            get
            {
                return _seletectedTab;
            }
            set
            {
                _seletectedTab = value;
                OnPropertyChanged(nameof(SeletectedTab));
            }
        }

        private SearchTab _searchTab;

        public SearchTab SearchTab
        {
            get
            {
                return _searchTab;
            }
            set
            {
                // Notifies only on a real change, so setting the same tab again does not refresh
                // bindings.
                if(_searchTab != value)
                {
                    _searchTab = value;
                    OnPropertyChanged(nameof(SearchTab));
                }
            }
        }


        private SearchType _searchType;

        public SearchType SearchType
        {
            get { return _searchType; }
            set {
                // As with SearchTab, a notification is raised only when the value differs.
                if (_searchType != value)
                {
                    _searchType = value;
                    OnPropertyChanged(nameof(SearchType));
                }
            }
        }

        private ICommand _searchTabTappedCommand;

        public ICommand SearchTabTappedCommand
        {
            get { return _searchTabTappedCommand; }
            set
            {
                _searchTabTappedCommand = value;
                OnPropertyChanged(nameof(SearchTabTappedCommand));
            }
        }

        private ICommand _searchTypeTappedCommand;

        public ICommand SearchTypeTappedCommand
        {
            get { return _searchTypeTappedCommand; }
            set
            {
                _searchTypeTappedCommand = value;
                OnPropertyChanged(nameof(SearchTypeTappedCommand));
            }
        }

        private ObservableRangeCollection<SearchInspireMeItemViewModel> _inspirations;

        public ObservableRangeCollection<SearchInspireMeItemViewModel> Inspirations
        {
            get { return _inspirations; }
            set
            {
                _inspirations = value;
                OnPropertyChanged(nameof(Inspirations));
            }
        }

        private ObservableRangeCollection<SearchInspireMeItemViewModel> _thematics;

        public ObservableRangeCollection<SearchInspireMeItemViewModel> Thematics
        {
            get { return _thematics; }
            set
            {
                _thematics = value;
                OnPropertyChanged(nameof(Thematics));
            }
        }

        private ICommand _tappedItemCommand;

        public ICommand TappedItemCommand
        {
            get { return _tappedItemCommand; }
            set
            {
                _tappedItemCommand = value;
                OnPropertyChanged(nameof(TappedItemCommand));
            }
        }

        #region Event Handler

        private void Thematics_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Raises the property name of the whole collection so that bindings re-read Thematics.
            OnPropertyChanged(nameof(Thematics));
        }

        private void Inspirations_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Same as the thematics handler, for Inspirations.
            OnPropertyChanged(nameof(Inspirations));
        }

        #endregion

        #region Action Handler

        void SearchTypeTappedAction(string type)
        {
            // The string must match a SearchType name; Enum.TryParse is case-sensitive here and
            // also accepts numeric strings. Unparseable input leaves the type unchanged without
            // any error.
            if(System.Enum.TryParse(type, out SearchType searchType))
            {
                if(searchType != this.SearchType)
                {
                    SearchType = searchType;
                }
            }
        }

        void SearchTabTappedAction(string tab)
        {
            // Same parsing rule as for the search type. An unknown tab string is ignored.
            if (System.Enum.TryParse(tab, out SearchTab searchTab))
            {
                if (SearchTab != searchTab)
                {
                    SearchTab = searchTab;
                }
            }
        }

        #endregion

        #region PageViewModel
        public override void ChangeMultilingualProperties()
        {
            // The base refresh runs first, then each localized text of this page is raised so
            // bindings fetch the new AppResources values.
            base.ChangeMultilingualProperties();
            OnPropertyChanged(nameof(HostelTab));
            OnPropertyChanged(nameof(RestaurantTab));
            OnPropertyChanged(nameof(ThematicsTabText));
            OnPropertyChanged(nameof(InspirationsTabText));
            OnPropertyChanged(nameof(SeeAllCtaText));
        }
        #endregion

        #region Multilingual


        /// <summary>
        /// Read from AppResources on every get, so the value follows the current culture.
        /// </summary>
        public string HostelTab => AppResources.SearchHostelTab;

        public string RestaurantTab => AppResources.SearchRestaurantTab;

        public string ThematicsTabText => AppResources.InspireMeThematicsTab;

        public string InspirationsTabText => AppResources.InspireMeExperiencesTab;

        public string SeeAllCtaText => AppResources.SearchSeeAllCta;

        #endregion

        private SearchTab getSelectedSearchTab()
        {
            // Index 0 and any value outside 1 and 2 fall back to Etablissement, so a stale or
            // unset index still produces a valid tab.
            switch (SeletectedTab)
            {
                case 1:
                    return SearchTab.Hotel;
                case 2:
                    return SearchTab.Restaurant;
                default:
                    return SearchTab.Etablissement;
            }
        }
    }
}
