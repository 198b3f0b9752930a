/*
 * Loads a tree of destinations from the search service, shows it one level at a time, and writes
 * the chosen leaf back into the view model that opened this page. InitializeAsync maps the service
 * items under a synthetic root node and records the origin from the navigation data. Tapping a
 * node with children replaces Items with that node's children and raises ItemsReload. Tapping a
 * leaf, or the clear command, sets or nulls a destination property on the origin and navigates
 * back. The origin must be set by InitializeAsync before either action has any effect beyond
 * navigating back.
 */
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.ViewModels.Search;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class DestinationFilterViewModel : PageViewModel
    {
        #region Fields

        private readonly ISearchService _searchService;

        /// <summary>
        /// Synthetic root whose Children are the top-level destinations; it is the fallback level
        /// when the current node has no Parent.
        /// </summary>
        private ResultItemDestinationViewModel _destinationsRoot;
        /// <summary>
        /// Node whose children are currently listed; null until the first drill-down, so the first
        /// tap on a branch never matches it.
        /// </summary>
        private ResultItemDestinationViewModel _currentDestination;

        private List<ResultItemDestinationViewModel> _items;

        /// <summary>
        /// Raised after Items changes from a tap, so the view can refresh its list.
        /// </summary>
        public EventHandler ItemsReload;

        #endregion

        #region Properties

        public List<ResultItemDestinationViewModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }
        public BaseViewModel OriginViewModel { get; set; }

        #endregion

        #region Commands

        public ICommand TappedItemCommand { get; }
        public ICommand ClearFilterCommand { get; }

        #endregion

        #region Constructors

        public DestinationFilterViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService, ISearchService searchService) : base(navigationService, configurationService, userService)
        {
            _searchService = searchService;

            PageTitle = Resources.AppResources.DigitalPassportFiltreDestinationPageTitle;
            SelectedTabbedBarItem = TabbedBarItems.NoTabbedBar;

            Items = new List<ResultItemDestinationViewModel>(0);

            TappedItemCommand = new Command<ItemTappedEventArgs>(async item => await TappedItemAction(item.Item as ResultItemDestinationViewModel));
            ClearFilterCommand = new Command(async () => await ClearFilterAction());
        }

        #endregion

        #region Methods

        public override async Task InitializeAsync(object navigationData = null)
        {

            IsBusy = true;

            await base.InitializeAsync(navigationData);

            _destinationsRoot = new ResultItemDestinationViewModel();

            // When the result or its Items is null, Items keeps its previous value (an empty list
            // on first load).
            var result = await _searchService.GetDestinationsItems(_configurationService.CurrentLanguageDefinition.ToApiValue);
            if (result?.Items != null)
            {
                var list = result.Items.OrderBy(D => D.Label).Select(dest => Map(dest, _destinationsRoot)).ToList();
                _destinationsRoot.Children = list;
                // ToList copies the root's children, so Items is a separate list from the tree.
                Items = _destinationsRoot.Children.ToList();
            }


            // Only these two origin types are kept; for any other data OriginViewModel keeps its
            // existing value, so leaf taps and clear only navigate back.
            if (navigationData != null)
            {
                if (navigationData is DigitalPassportViewModel digitalPassportViewModel)
                {
                    OriginViewModel = digitalPassportViewModel;
                }
                else if (navigationData is OffersViewModel offersViewModel)
                {
                    OriginViewModel = offersViewModel;
                }
            }

            IsBusy = false;

        }

        #endregion

        #region Actions

        async Task TappedItemAction(ResultItemDestinationViewModel destination)
        {
            // Only a non-null, empty Children list counts as a leaf; a null Children makes the
            // comparison false and goes to the branch case.
            if (destination.Children?.Count == 0)
            {
                if (OriginViewModel is DigitalPassportViewModel digitalPassportViewModel)
                {
                    digitalPassportViewModel.DestinationSelected = destination;
                }
                else if (OriginViewModel is OffersViewModel offerViewModel)
                {
                    // Which origin property is written depends on the origin's active tab.
                    if (offerViewModel.OffersTab == OffersTab.ByEstablishment)
                    {
                        offerViewModel.DestinationSelected = destination;
                    }
                    else
                    {
                        offerViewModel.DestinationOfferSelected = destination;
                    }
                }

                await NavigationService.NavigateBackAsync();
                return;
            }
            else
            {
                // Each branch's header entry shares its node's Ids instance, so tapping it while
                // that node is current matches here and moves up one level (to the root when
                // Parent is null); any other tap drills into the tapped node.
                if (_currentDestination?.Ids?.Equals(destination?.Ids) == true)
                {
                    _currentDestination = _currentDestination.Parent != null ? _currentDestination.Parent : _destinationsRoot;
                }
                else
                {
                    _currentDestination = destination;
                }
            }

            Items = _currentDestination.Children.ToList();

            ItemsReload?.Invoke(this, new EventArgs());

        }

        async Task ClearFilterAction()
        {
            // Clears the same origin property that a leaf tap would set, chosen by origin type and
            // tab.
            if (OriginViewModel is DigitalPassportViewModel digitalPassportViewModel)
            {
                digitalPassportViewModel.DestinationSelected = null;
            }
            else if (OriginViewModel is OffersViewModel offerViewModel)
            {
                if (offerViewModel.OffersTab == OffersTab.ByEstablishment)
                {
                    offerViewModel.DestinationSelected = null;
                }
                else
                {
                    offerViewModel.DestinationOfferSelected = null;
                }
            }

            await NavigationService.NavigateBackAsync();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Recursively converts a service item and its descendants, sorted by label, into view
        /// models linked to their parent. For a branch, two entries go in front of the sorted
        /// children; both are inserted at index 0, so the later insert comes first. Example:
        /// "France" with children Alsace and Bretagne gets Children = [France header, "see all
        /// France", Alsace, Bretagne]. The "see all" entry has an empty Children list, so tapping
        /// it selects it as a leaf; its Ids come from GetRecursifChildrenIds over the node's
        /// children and Ids.
        /// </summary>
        private ResultItemDestinationViewModel Map(Models.Search.DestinationItemModel model, ResultItemDestinationViewModel parent)
        {
            var viewmodel = new ResultItemDestinationViewModel()
            {
                Ids = new[] { model.Id },
                Title = model.Label,
                Parent = parent
            };
            if (model.Children?.Count > 0)
            {
                viewmodel.Children = model.Children.OrderBy(C => C.Label).Select(dest => Map(dest, viewmodel)).ToList();
                viewmodel.Children.Insert(0, new ResultItemDestinationViewModel()
                {
                    Children = new List<ResultItemDestinationViewModel>(0),
                    Ids = viewmodel.GetRecursifChildrenIds(viewmodel.Children, viewmodel.Ids),
                    Title = String.Format(Resources.AppResources.SearchSeeAllText, viewmodel.Title)
                });
                // Header entry reuses viewmodel.Ids by reference, which lets TappedItemAction
                // recognise it as the current node and go up a level.
                viewmodel.Children.Insert(0, new ResultItemDestinationViewModel() { Title = viewmodel.Title, Ids = viewmodel.Ids });
            }
            else
            {
                // A leaf gets an empty list, not null, so TappedItemAction treats it as
                // selectable.
                viewmodel.Children = new List<ResultItemDestinationViewModel>();
            }

            return viewmodel;
        }

        #endregion





    }
}
