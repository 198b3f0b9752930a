/*
 * Drives a search page that offers a browsable destination tree, recent searches, text
 * autocomplete and hand-offs to location or map searches, all filtered by a selected
 * hotel/restaurant tab. InitializeAsync loads the destination tree once, and UpdateTypeSearch then
 * fills the one ResultItems collection according to SearchType. Typing runs through
 * SearchAutocompleteAction, which debounces with a swapped CancellationTokenSource before
 * DoSearchAutocompleteAction replaces the results. Tapping an item either opens an establishment,
 * pushes a result page, or moves _currentDestination up or down the tree. SearchType,
 * SeletectedTab, SearchText and the token are shared across these paths, and each handler reads
 * them at the moment it runs.
 */
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Search;
using ElsaNor.Resources;
using ElsaNor.Services;
using ElsaNor.ViewModels.Search;
using ElsaNor.ViewParameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmHelpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using ElsaNor.Helpers;

namespace ElsaNor.ViewModels
{
    public class SearchDestinationViewModel : PageViewModel
    {
        #region Private
        private readonly ISearchService _searchService;

        /// <summary>
        /// Built in the constructor with three tiles whose positions 0, 1 and 2 line up with the
        /// cases in getSelectedSearchTab.
        /// </summary>
        private List<TileViewModel> _tabItems;
        private int _seletectedTab;

        /// <summary>
        /// Synthetic top node with no Ids of its own; its Children hold the sorted top-level
        /// destinations, and it is the fallback when navigating up from a node without a Parent.
        /// </summary>
        private ResultItemDestinationViewModel _destinationsRoot;
        private ICommand _tabControlSelectedChangedCommand;
        private ICommand _searchCompletedCommand;
        private ICommand _searchAutocompleteCommand;
        private ICommand _clearPlaceHolderCommand;
        private bool _focusTextSearchOnInit;
        private ICommand _showPlaceHolderCommand;
        private ICommand _searchTypeTappedCommand;

        private SearchType _searchType;
        /// <summary>
        /// Recent searches for the current tab; reloaded each time the RecentSearch mode is shown.
        /// </summary>
        private List<ResultItemEstablishmentViewModel> _recents;
        private ObservableRangeCollection<ResultItemBaseViewModel> _resultItems;
        private string _searchText;
        private ICommand _tappedItemCommand;
        private bool _isSeeMoreResultsVisible;
        /// <summary>
        /// Destination whose children are listed now; null until the first drill-down, which is
        /// treated as being at the root.
        /// </summary>
        private ResultItemDestinationViewModel _currentDestination;
        /// <summary>
        /// Replaced on every qualifying keystroke so that only the newest debounce delay can
        /// complete; DoSearchAutocompleteAction also checks it before writing results.
        /// </summary>
        private CancellationTokenSource SearchAutocompleteActionToken = new CancellationTokenSource();
        #endregion

        #region ViewModel Props

        public List<TileViewModel> TabItems
        {
            get => _tabItems;
            set
            {
                _tabItems = value;
                OnPropertyChanged(nameof(TabItems));
            }
        }

        public int SeletectedTab
        {
            get => _seletectedTab;
            set
            {
                _seletectedTab = value;
                OnPropertyChanged(nameof(SeletectedTab));
            }
        }

        public string SearchPlaceHolder { get => AppResources.SearchPlaceHolder; }
        public string SearchPlaceHolderText { get; set; }
        public string SeeAllText { get => AppResources.SearchSeeAllText; }

        public ICommand TabControlSelectedChangedCommand
        {
            get => _tabControlSelectedChangedCommand;
            set
            {
                _tabControlSelectedChangedCommand = value;
                OnPropertyChanged(nameof(TabControlSelectedChangedCommand));
            }
        }

        public ICommand SearchCompletedCommand
        {
            get => _searchCompletedCommand;
            set
            {
                _searchCompletedCommand = value;
                OnPropertyChanged(nameof(SearchCompletedCommand));
            }
        }

        public ICommand SearchAutocompleteCommand
        {
            get => _searchAutocompleteCommand;
            set
            {
                _searchAutocompleteCommand = value;
                OnPropertyChanged(nameof(SearchAutocompleteCommand));
            }
        }

        public ICommand ClearPlaceHolderCommand
        {
            get => _clearPlaceHolderCommand;
            set
            {
                _clearPlaceHolderCommand = value;
                OnPropertyChanged(nameof(ClearPlaceHolderCommand));
            }
        }

        public bool FocusTextSearchOnInit
        {
            get => _focusTextSearchOnInit;
            set
            {
                if (_focusTextSearchOnInit != value)
                {
                    _focusTextSearchOnInit = value;
                    OnPropertyChanged(nameof(FocusTextSearchOnInit));
                }
            }
        }

        public ICommand ShowPlaceHolderCommand
        {
            get => _showPlaceHolderCommand;
            set
            {
                _showPlaceHolderCommand = value;
                OnPropertyChanged(nameof(ShowPlaceHolderCommand));
            }
        }
        public ICommand SearchTypeTappedCommand
        {
            get => _searchTypeTappedCommand;
            set
            {
                _searchTypeTappedCommand = value;
                OnPropertyChanged(nameof(SearchTypeTappedCommand));
            }
        }

        public SearchType SearchType
        {
            get => _searchType;
            set
            {
                if (_searchType != value)
                {
                    _searchType = value;
                    OnPropertyChanged(nameof(SearchType));
                }
            }
        }
        public ObservableRangeCollection<ResultItemBaseViewModel> ResultItems
        {
            get => _resultItems;
            set
            {
                _resultItems = value;
                OnPropertyChanged(nameof(ResultItems));
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }

        public ICommand TappedItemCommand
        {
            get => _tappedItemCommand;
            set
            {
                _tappedItemCommand = value;
                OnPropertyChanged(nameof(TappedItemCommand));
            }
        }

        public bool IsSeeMoreResultsVisible
        {
            get { return _isSeeMoreResultsVisible; }
            set { SetProperty(ref _isSeeMoreResultsVisible, value); }
        }
        #endregion

        public SearchDestinationViewModel(INavigationService navigationService, ISearchService searchService, IConfigurationService configurationService, IUserService userService)
            : base(navigationService, configurationService, userService)
        {
            // Stays busy until InitializeAsync has loaded the destination tree and cleared the
            // flag.
            IsBusy = true;
            SearchType = SearchType.Destinations;
            PageTitle = AppResources.SearchPageTitle;
            ResultItems = new ObservableRangeCollection<ResultItemBaseViewModel>();

            #region Actions
            // The command parameter is a SearchType name as text; SearchTypeTappedAction ignores
            // strings that do not parse.
            SearchTypeTappedCommand = new Command<string>(async type => await SearchTypeTappedAction(type));
            TappedItemCommand = new Command<ItemTappedEventArgs>(async item => await TappedItemAction(item.Item as ResultItemBaseViewModel));
            SearchAutocompleteCommand = new Command(async () => await SearchAutocompleteAction());
            SearchCompletedCommand = new Command(async () => await SearchCompletedAction());
            ClearPlaceHolderCommand = new Command(() =>
            {
                SearchPlaceHolderText = string.Empty;
                OnPropertyChanged(nameof(SearchPlaceHolderText));
            });
            ShowPlaceHolderCommand = new Command(() =>
            {
                SearchPlaceHolderText = SearchPlaceHolder;
                OnPropertyChanged(nameof(SearchPlaceHolderText));
            });
            // A tab change alters both autocomplete results and recents, so the current list is
            // rebuilt for the new tab.
            TabControlSelectedChangedCommand = new Command(async () =>
            {
                await RefreshSearch();
            });
            #endregion

            SearchPlaceHolderText = SearchPlaceHolder;

            _searchService = searchService;

            // Index 0 is the combined tile, 1 hotels, 2 restaurants; getSelectedSearchTab maps any
            // other index to the combined tab as well.
            TabItems = new List<TileViewModel>
            {
                new TileViewModel(AppResources.SearchHostelTab.ToUpper() +" &", AppResources.SearchRestaurantTab.ToUpper()),
                new TileViewModel("resource://ElsaNor.Resources.svg.hotel.svg", AppResources.SearchHostelTab.ToUpper(), ""),
                new TileViewModel("resource://ElsaNor.Resources.svg.restaurant.svg", AppResources.SearchRestaurantTab.ToUpper(), "")
            };
        }

        /// <summary>
        /// With text present the autocomplete query is re-run for the new tab; otherwise the list
        /// for the current SearchType is rebuilt.
        /// </summary>
        private async Task RefreshSearch()
        {
            if (!string.IsNullOrEmpty(SearchText))
                await DoSearchAutocompleteAction();
            else
                await UpdateTypeSearch();
        }
        public override async Task InitializeAsync(object navigationData = null)
        {
            IsBusy = true;
            // Base initialization runs first, then navigation parameters may override the default
            // Destinations mode before the list is filled.
            await base.InitializeAsync(navigationData);

            if (navigationData is SearchPageParams searchParams)
            {
                SearchType = searchParams.SearchMode;
                FocusTextSearchOnInit = searchParams.FocusTextSearch;
            }
            
            // The tree is rebuilt on each initialization; if the service returns no items the root
            // keeps no children and the Destinations mode leaves the list as it was.
            _destinationsRoot = new ResultItemDestinationViewModel();
            var dests = await _searchService.GetDestinationsItems(_configurationService.CurrentLanguageDefinition.ToApiValue);
            if (dests?.Items != null)
            {
                var destChildren = dests.Items.OrderBy(D => D.Label).Select(dest => Map(dest, _destinationsRoot)).ToList();
                _destinationsRoot.Children = destChildren;
            }
            // Must follow the tree load because the Destinations case reads
            // _destinationsRoot.Children.
            await UpdateTypeSearch();
            IsBusy = false;
            IsInitialized = true;
        }
        private async Task LoadRecents()
        {
            var recentsReults = await _searchService.SearchRecent(getSelectedSearchTab());
            // A null result from the service leaves _recents null rather than empty.
            _recents = recentsReults?.Select(Map).ToList();
        }
        private SearchTab getSelectedSearchTab()
        {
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
        /// <summary>
        /// Fills ResultItems for the current mode. AroundMe and WorldMap push another page,
        /// resetting SearchType to Destinations first so the destination tree is shown on return.
        /// </summary>
        private async Task UpdateTypeSearch()
        {
            switch (SearchType)
            {
                case SearchType.Text:
                    ResultItems.Clear();
                    break;
                case SearchType.Destinations:
                    if (_destinationsRoot.Children != null)
                        ResultItems.ReplaceRange(_destinationsRoot.Children);
                    break;
                case SearchType.RecentSearch:
                    await LoadRecents();
                    ResultItems.ReplaceRange(_recents);
                    break;
                // Needs a location-when-in-use permission and a last known location; if either is
                // missing the list is cleared and the mode stays AroundMe.
                case SearchType.AroundMe:

                    var hasPermission = await CheckPermissionsAsync<Permissions.LocationWhenInUse>(AppResources.BaseDataErrorTitle, AppResources.HaveToAcceptLocalization, AppResources.SettingsTitle2);

                    if (hasPermission)
                    {
                        var location = await GetLastKnownLocationAsync();

                        if (location != null)
                        {
                            var aroundMeParams = new AroundMeSearchParams(SearchType.AroundMe, getSelectedSearchTab(), location);
                            // Reset before the push so that coming back to this page shows
                            // destinations instead of re-triggering the location search.
                            SearchType = SearchType.Destinations;

                            await PushTo<SearchResultViewModel>(aroundMeParams);
                            ResultItems.ReplaceRange(_destinationsRoot.Children);
                        }
                        else
                        {
                            ResultItems.Clear();
                        }
                    }
                    else
                    {
                        ResultItems.Clear();
                    }
                    break;

                case SearchType.WorldMap:
                    ResultItems.Clear();
                    // Set before building the parameters, so WorldMapSearchParams receives
                    // Destinations as its search type, not WorldMap.
                    SearchType = SearchType.Destinations;
                    await PushTo<WorldMapViewModel>(new WorldMapSearchParams(SearchType, getSelectedSearchTab()));
                    ResultItems.ReplaceRange(_destinationsRoot.Children);
                    break;
                default:
                    break;
            }
        }
        private ResultItemEstablishmentViewModel Map(EstablishmentPageParams model)
        {
            return new ResultItemEstablishmentViewModel() { Id = model.Id, SubTitle = model.SubTitle, Title = model.Title, Type = model.Type };
        }
        /// <summary>
        /// Builds the subtitle from location parts, dropping State when empty; for example Country
        /// "France", State "", City "Paris" gives "France - Paris", while State "IDF" gives "France
        /// - IDF - Paris".
        /// </summary>
        private ResultItemEstablishmentViewModel Map(AutocompleteResultItemModel model)
        {
            var vm = new ResultItemEstablishmentViewModel();
            vm.Id = model.Id;
            vm.SubTitle = !string.IsNullOrEmpty(model.State) ? $"{model.Country} - {model.State} - {model.City}" : $"{model.Country} - {model.City}";
            vm.Title = model.Title;
            // The enum name is lowercased so Type is plain lowercase text for
            // EstablishmentPageParams.
            vm.Type = model.Type.ToString().ToLower();
            return vm;
        }
        /// <summary>
        /// Recursively converts a destination and its sorted descendants, linking each to its
        /// parent. A node with children gets two entries at the front: a header copy of itself and
        /// a "see all" entry. For region R with children A, B, C the list ends as [R, see-all R, A,
        /// B, C].
        /// </summary>
        private ResultItemDestinationViewModel Map(DestinationItemModel model, ResultItemDestinationViewModel parent)
        {
            ResultItemDestinationViewModel viewmodel = new ResultItemDestinationViewModel { Ids = new long[] { model.Id }, Title = model.Label, Parent = parent };
            if (model.Children?.Count > 0)
            {
                viewmodel.Children = model.Children.OrderBy(C => C.Label).Select(dest => Map(dest, viewmodel)).ToList();
                // The see-all entry has an empty Children list, so tapping it opens a result page;
                // its Ids concatenate every child's Ids, e.g. A{1}, B{2}, C{3,4} give {1,2,3,4}.
                viewmodel.Children.Insert(0, new ResultItemDestinationViewModel { Children = new List<ResultItemDestinationViewModel>(0), Ids = viewmodel.Children.SelectMany(child => child.Ids).ToArray(), Title = string.Format(SeeAllText, viewmodel.Title) });
                // The header has null Children and shares the parent's Ids array instance, so
                // TappedItemAction treats a tap on it as a step back up.
                viewmodel.Children.Insert(0, new ResultItemDestinationViewModel { Title = viewmodel.Title, Ids = viewmodel.Ids });
            }
            else
                viewmodel.Children = new List<ResultItemDestinationViewModel>();
            return viewmodel;
        }
        /// <summary>
        /// Captures the query text so that results arriving after the user typed further are thrown
        /// away.
        /// </summary>
        private async Task DoSearchAutocompleteAction()
        {
            var searchValue = SearchText;
            var results = await _searchService.GetAutocompleteResult(_configurationService.CurrentLanguageDefinition.ToApiValue, getSelectedSearchTab(), SearchText);
            // Takes up to 10 items on the combined tab and 5 on hotel or restaurant tabs; the
            // sequence is lazy, so it is enumerated again by ReplaceRange and by Count.
            var items = results?.Items?.Take(getSelectedSearchTab().Equals(SearchTab.Etablissement) ? 10 : 5).Select(Map);
            if (!SearchAutocompleteActionToken.IsCancellationRequested && searchValue == SearchText)
            {
                ResultItems.ReplaceRange(items);
                // Shown once the cap is reached on single tabs: 12 hotel hits are cut to 5, giving
                // true; on the combined tab any count from 5 to 10 gives true.
                IsSeeMoreResultsVisible = items?.Count() >= 5;
            }
        }
        private async Task SearchTypeTappedAction(string type)
        {
            // A non-Text mode clears the query so its stale text does not steer a later tab
            // refresh into autocomplete.
            if (System.Enum.TryParse(type, out SearchType searchType))
            {
                if (searchType != SearchType.Text)
                    SearchText = string.Empty;
                SearchType = searchType;
                await UpdateTypeSearch();
            }
        }
        private async Task TappedItemAction(ResultItemBaseViewModel item)
        {
            if (item is ResultItemEstablishmentViewModel establishmentItem)
            {
                var establishmentPageParams = new EstablishmentPageParams(establishmentItem.Type, establishmentItem.Title, establishmentItem.SubTitle, establishmentItem.Id);
                await PushTo<EstablishmentPageViewModel>(establishmentPageParams);
            }
            else if (item is ResultItemDestinationViewModel destinationItem)
            {
                // Leaves and see-all entries have an empty Children list and open results; header
                // entries with null Children fall through to the navigation branch.
                if (destinationItem.Children?.Count == 0)
                {
                    var SearchPageHostelParams = new DestinationsSearchParams(SearchType, getSelectedSearchTab(), destinationItem.Title, destinationItem.Ids);
                    await PushTo<SearchResultViewModel>(SearchPageHostelParams);
                }
                else
                {
                    // Arrays compare by reference here, so only the header entry, which shares its
                    // node's Ids array, matches; tapping it moves to the parent, or to the root
                    // when the node has none. Any other branch tap drills into that node.
                    if (_currentDestination?.Ids != null && destinationItem?.Ids != null && _currentDestination.Ids.Equals(destinationItem.Ids))
                        _currentDestination = _currentDestination?.Parent ?? _destinationsRoot;
                    else
                        _currentDestination = destinationItem;

                    ResultItems.ReplaceRange(_currentDestination.Children);
                    // Raised after the list is swapped so a listener can react to the new level.
                    ResultItemsReload?.Invoke(this, new EventArgs());

                }
            }
        }
        private async Task SearchAutocompleteAction()
        {
            // Queries start at three characters; shorter text falls back to the destination list
            // if the page was in text mode.
            if (SearchText?.Length > 2)
            {
                // Swaps in a fresh token and cancels the previous one, so an earlier pending delay
                // ends cancelled and only the latest keystroke survives the 0.3 second wait.
                var cancellationActionToken = Interlocked.Exchange(ref this.SearchAutocompleteActionToken, new CancellationTokenSource());
                cancellationActionToken.Cancel();

                try
                {
                    // The continuation runs only if the delay finished uncancelled, and it runs on
                    // the UI synchronization context because it updates ResultItems.
                    await Task.Delay(TimeSpan.FromSeconds(0.3), SearchAutocompleteActionToken.Token)
                              .ContinueWith(async a => await DoSearchAutocompleteAction(), CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
                }
                catch
                {
                    //canceled
                }

                if (SearchType != SearchType.Text)
                    SearchType = SearchType.Text;
            }
            else
            {
                if (SearchType == SearchType.Text)
                {
                    SearchType = SearchType.Destinations;
                    await UpdateTypeSearch();
                }
            }
        }
        /// <summary>
        /// Raised by TappedItemAction each time the destination level changes.
        /// </summary>
        public EventHandler ResultItemsReload;

        private async Task SearchCompletedAction()
        {
            // Busy only while the result page is being pushed.
            IsBusy = true;
            var searchPageParams = new TextSearchParams(SearchType, getSelectedSearchTab(), SearchText);
            await PushTo<SearchResultViewModel>(searchPageParams);
            IsBusy = false;
        }

        /// <summary>
        /// Re-raises change notifications so bindings reread the localized strings from
        /// AppResources.
        /// </summary>
        public override void ChangeMultilingualProperties()
        {
            base.ChangeMultilingualProperties();
            this.PageTitle = AppResources.SearchPageTitle;
            OnPropertyChanged(nameof(SeeAllText));
            OnPropertyChanged(nameof(SearchPlaceHolder));
            OnPropertyChanged(nameof(SearchPlaceHolderText));
        }
    }
}
