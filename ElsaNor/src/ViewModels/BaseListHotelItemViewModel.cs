/*
 * Base view model for pages that list hotel and restaurant items. It tracks one selected item,
 * reports whether the list has entries, and toggles favorites. The Items setter moves the
 * CollectionChanged subscription to the new collection and calls the virtual ItemsChanged, and
 * every later add or remove also reaches ItemsChanged. ApplyFavorites pushes favorite state into
 * all items from a dictionary, while SwitchFavoriteCommand changes one item through the user
 * service or sends a signed-out user to sign-in.
 */
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.ViewParameters;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmHelpers;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class BaseListHotelItemViewModel : PageViewModel
    {
        #region - fields -

        private readonly bool _isFavoriteListPage;

        #endregion

        #region - properties -

        private HotelItemViewModel _selectedItem;
        public HotelItemViewModel SelectedItem
        {
            get => _selectedItem;
            // Only one item is kept marked Selected. The first callback runs before the field is
            // replaced, so it clears the old item's flag, and the second runs after and sets the
            // new one's. Setting the same item again does nothing.
            set => SetProperty(ref _selectedItem,
                            value,
                            nameof(SelectedItem),
                            _ =>
                            {
                                if (_selectedItem != null)
                                {
                                    _selectedItem.Selected = false;
                                }
                            },
                            () =>
                            {
                                if (_selectedItem != null)
                                {
                                    _selectedItem.Selected = true;
                                }
                            });
        }

        private ObservableRangeCollection<HotelItemViewModel> _items;
        public ObservableRangeCollection<HotelItemViewModel> Items
        {
            get => _items;
            // Unhooking the old collection before replacement stops a discarded list from still
            // triggering ItemsChanged. Setting null leaves no handler attached and makes HasItems
            // false.
            set =>
                SetProperty(ref _items,
                            value,
                            nameof(Items),
                            _ =>
                            {
                                if (_items != null)
                                {
                                    _items.CollectionChanged -= Items_CollectionChanged;
                                }
                            },
                            () =>
                            {
                                if (_items != null)
                                {
                                    // Delay HasItems to items property change
                                    _items.CollectionChanged += Items_CollectionChanged;
                                }
                                ItemsChanged();
                            });
        }

        /// <summary>
        /// A null Items makes the comparison null, which counts as false.
        /// </summary>
        public bool HasItems => Items?.Count > 0;
        #endregion

        #region - commands -

        public ICommand GoToDetailCommand { get; protected set; }
        public ICommand SwitchFavoriteCommand { get; }
        #endregion

        #region - ctor -

        public BaseListHotelItemViewModel(INavigationService navigationService,
                                          IConfigurationService configurationService,
                                          IUserService userService,
                                          bool isFavoriteListPage
            )
            : base(navigationService, configurationService, userService)
        {
            _isFavoriteListPage = isFavoriteListPage;

            Items = new ObservableRangeCollection<HotelItemViewModel>();

            GoToDetailCommand = new Command<HotelItemViewModel>(async (item) => { await GoToDetailAction(item); });
            // The can-execute check returns false while IsBusy is set, and SwitchFavoriteAction
            // holds IsBusy true during its service call.
            SwitchFavoriteCommand = new Command<HotelItemViewModel>(async (item) => { await SwitchFavoriteAction(item); }, (item) => { return !IsBusy; });
        }

        /// <summary>
        /// Sets every item's IsFavorite from ids grouped by favorite type, and a null dictionary or
        /// a missing type clears the flag. Restaurants are matched by Id under Restaurant and
        /// hotels by EtablissementId under Hotel. For example, a hotel with EtablissementId 42
        /// becomes favorite with {Hotel: [42]} but not with only {Restaurant: [42]}.
        /// </summary>
        protected void ApplyFavorites(IDictionary<FavoriteType, ICollection<long>>? favoriteIdDictionary)
        {
            foreach (var item in Items)
            {
                item.IsFavorite = favoriteIdDictionary != null
                    && favoriteIdDictionary.TryGetValue(item.IsHotelRestaurant ? FavoriteType.Restaurant : FavoriteType.Hotel, out var establishmentIds)
                    && establishmentIds.Contains(item.IsHotelRestaurant ? item.Id : item.EtablissementId);
            }
        }

        protected virtual async Task GoToDetailAction(HotelItemViewModel item)
        {
            var detailEstablishmentParams = new EstablishmentPageParams(item.Type, item.Title, item.Localisation, item.Id);
            await NavigationService.NavigateToAsync<EstablishmentPageViewModel>(detailEstablishmentParams);
        }

        protected virtual void ItemsChanged()
        {
            OnPropertyChanged(nameof(HasItems));
        }

        private async Task SwitchFavoriteAction(HotelItemViewModel item)
        {
            if (_userService.ConnectedUser != null)
            {
                IsBusy = true;

                // The flag is flipped before the call so the UI reacts at once. Its new value
                // decides between adding and removing, and the same type and id pairing as
                // ApplyFavorites is sent.
                item.IsFavorite = !item.IsFavorite;

                var added = false;
                if (item.IsFavorite)
                {
                    added = await _userService.AddFavorite(_configurationService.CurrentLanguageDefinition.api_value
                        , (item.IsHotelRestaurant) ? "Restaurant" : "Hotel"
                        , item.IsHotelRestaurant ? item.Id : item.EtablissementId
                        );
                }
                else
                {
                    added = await _userService.RemoveFavorite(_configurationService.CurrentLanguageDefinition.api_value
                       , (item.IsHotelRestaurant) ? "Restaurant" : "Hotel"
                       , item.IsHotelRestaurant ? item.Id : item.EtablissementId
                       );
                }

                // A false result from either call undoes the optimistic flip. For example, an item
                // going from not favorite to favorite returns to not favorite if adding fails.
                if (!added)
                {
                    item.IsFavorite = !item.IsFavorite;
                }
                IsBusy = false;
            }
            else
            {
                // Without a signed-in user nothing is toggled. The sign-in tab opens and this view
                // model's type is passed along.
                var connectionParams = new ConnectionParams(ConnectionTab.SignIn, GetType(), true);
                await NavigationService.NavigateToAsync<ConnectionViewModel>(connectionParams);
            }
        }
        #endregion

        #region - events -

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ItemsChanged();
        }

        #endregion
    }
}
