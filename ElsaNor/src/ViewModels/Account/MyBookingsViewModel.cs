/*
 * Backs a two-tab bookings screen: one tab lists stays, switchable between upcoming and past, and
 * the other lists orders. InitializeAsync loads the currency list and the upcoming stays. Past
 * stays are fetched the first time StayTypeTappedCommand asks for them and are then kept in their
 * own list. Orders are fetched the first time the orders tab is selected. ApplyStays points Stays
 * at one of the two per-type lists, so switching the stay type again makes no service call. Map
 * reduces each order to a summary row and drops orders that have no usable image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ElsaNor.Enum;
using ElsaNor.Extensions;
using ElsaNor.Interfaces.Converters;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Account;
using ElsaNor.Models.Configuration;
using ElsaNor.Resources;
using ElsaNor.Utils;
using MvvmHelpers;
using Xamarin.Forms;

namespace ElsaNor.ViewModels.Account
{
    public class MyBookingsViewModel : PageViewModel
    {
        private readonly ICurrencyConverter _currencyConverter;

        private List<TileViewModel> _tabItems;
        private int _seletectedTab;

        private BookingTab _bookingTab;
        /// <summary>
        /// Filled by InitializeAsync and used by Map to price single-cheque orders in the order's
        /// currency. It stays null until that load has finished.
        /// </summary>
        private IEnumerable<CurrencyModel> _currencies { get; set; }

        private StayType _stayType;

        private ObservableList<StayItemViewModel> _stays;

        private ObservableRangeCollection<OrderLightViewModel> _orders;

        private bool connectedState;
        public bool orderListEmpty = false;

        public List<TileViewModel> TabItems
        {
            get => _tabItems;
            set => SetProperty(ref _tabItems, value);
        }

        public int SeletectedTab
        {
            get => _seletectedTab;
            set => SetProperty(ref _seletectedTab, value);
        }

        /// <summary>
        /// ShowOrderTab and ShowBookingsTab are both computed from BookingTab, so they are
        /// re-announced every time BookingTab is set.
        /// </summary>
        public BookingTab BookingTab
        {
            get => _bookingTab;
            set
            {
                SetProperty(ref _bookingTab, value);
                OnPropertyChanged(nameof(ShowBookingsTab));
                OnPropertyChanged(nameof(ShowOrderTab));
            }
        }

        public bool ShowOrderTab => BookingTab == BookingTab.Order;
        public bool ShowBookingsTab => BookingTab == BookingTab.Stay;

        public StayType StayType
        {
            get => _stayType;
            set => SetProperty(ref _stayType, value);
        }

        public ObservableList<StayItemViewModel> Stays
        {
            get => _stays;
            set => SetProperty(ref _stays, value);
        }

        public ObservableRangeCollection<OrderLightViewModel> Orders
        {
            get => _orders;
            set => SetProperty(ref _orders, value);
        }
        public bool ConnectedState
        {
            get => connectedState;
            set => SetProperty(ref connectedState, value);
        }
        /// <summary>
        /// True only for a loaded, empty list. While Orders is still null, comparing null with 0
        /// gives false, so the empty state does not show before the first fetch.
        /// </summary>
        public bool OrderListEmpty => Orders?.Count == 0;

        public ICommand StayTypeTappedCommand { get; }
        public ICommand SelectedTabChangedCommand { get; }

        /// <summary>
        /// Per-type caches that persist while the stay type is switched. They are cleared and
        /// refilled in place rather than replaced, so Stays can keep pointing at the same instance.
        /// </summary>
        private readonly ObservableList<StayItemViewModel> _pastStays = new ObservableList<StayItemViewModel>();
        private readonly ObservableList<StayItemViewModel> _upcomingStays = new ObservableList<StayItemViewModel>();

        public MyBookingsViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService, ICurrencyConverter currencyConverter) : base(navigationService, configurationService, userService)
        {
            _currencyConverter = currencyConverter;

            PageTitle = AppResources.MyBookingsPageTitle;

            // The tab order must match the SeletectedTab index that BookingTabTappedAction reads:
            // index 0 is stays and any other index is orders.
            TabItems = new List<TileViewModel> { new TileViewModel(AppResources.StaysTabTitle.ToUpper(), string.Empty), new TileViewModel(AppResources.OrdersTabTitle.ToUpper(), string.Empty) };

            StayTypeTappedCommand = new Command<StayType>(async type => { await StayTypeTappedAction(type); });
            SelectedTabChangedCommand = new Command(async () => { await BookingTabTappedAction(); });
        }

        public override async Task InitializeAsync(object navigationData = null)
        {
            IsBusy = true;
            ConnectedState = true;

            _currencies = await _configurationService.GetCurrencies(_configurationService.CurrentLanguageDefinition.ToApiValue);

            // The callback given to the service sets ConnectedState to false. Select runs lazily,
            // so each stay is mapped with the ConnectedState value at the time Any and AddRange
            // enumerate the results, which is after the await.
            var upcomingStays = (await _userService.GetUpcomingStays(_configurationService.CurrentLanguageDefinition.ToApiValue, () =>
            {
                ConnectedState = false;
            }))?.Select(item => item.Map(StayType.Upcoming, NavigationService, connectedState:ConnectedState));
            // A null or empty result leaves the upcoming list empty instead of keeping earlier
            // entries.
            _upcomingStays.Clear();
            if (upcomingStays != null && upcomingStays.Any())
            {
                _upcomingStays.AddRange(upcomingStays);
            }
            await ApplyStays();

            IsBusy = false;
        }

        private async Task ApplyStays()
        {
            if (StayType == StayType.Past)
            {
                // Past stays are fetched only while the cache is empty. A non-empty result is
                // reused for the life of this view model, but an empty result is fetched again on
                // the next switch to past.
                if ((_pastStays?.Count ?? 0) == 0)
                {
                    IsBusy = true;
                    var paststays = (await _userService.GetPastStays(_configurationService.CurrentLanguageDefinition.ToApiValue))
                        ?.Select(item => item.Map(StayType.Past, NavigationService, connectedState:ConnectedState));
                    _pastStays.Clear();
                    if (paststays != null && paststays.Any())
                    {
                        _pastStays.AddRange(paststays);
                    }
                    IsBusy = false;
                }
            }

            // Runs for both stay types, so selecting upcoming simply swaps back to the list loaded
            // in InitializeAsync.
            Stays = StayType == StayType.Past ? _pastStays : _upcomingStays;
        }

        private async Task FillOrders()
        {
            IsBusy = true;
            var orders = await _userService.GetOrders(_configurationService.CurrentLanguageDefinition.ToApiValue);

            // A fresh collection is created on every fill. Because a null service result still
            // produces an empty, non-null Orders, BookingTabTappedAction will not fetch again.
            Orders = new ObservableRangeCollection<OrderLightViewModel>();
            orders?.ForEach(item =>
            {
                var vm = Map(item);
                // Map returns null for orders without an image, so those orders never reach the
                // list.
                if (vm != null)
                {
                    Orders.Add(vm);
                    OnPropertyChanged(nameof(OrderListEmpty));
                }
            });

            OnPropertyChanged(nameof(Orders));
            OnPropertyChanged(nameof(ShowOrderTab));
            OnPropertyChanged(nameof(ShowBookingsTab));
            IsBusy = false;
        }

        private async Task BookingTabTappedAction()
        {
            // Index 0 selects stays. Any other index selects orders, and they are loaded only
            // while Orders is still null, which means on the first visit.
            if (SeletectedTab == 0)
            {
                BookingTab = BookingTab.Stay;
            }
            else
            {
                BookingTab = BookingTab.Order;

                if (Orders == null)
                {
                    await FillOrders();
                }
            }
        }

        private Task StayTypeTappedAction(StayType type)
        {
            StayType = type;
            return ApplyStays();
        }

        /// <summary>
        /// Builds the summary row for one order, or returns null when none of its items provides an
        /// image. Type checks in this method compare exact, case-sensitive strings.
        /// </summary>
        private OrderLightViewModel Map(Order item)
        {
            string title = null, subTitle = null, format = null;
            int? quantity = null;
            string formattedPrice = null;

            // With exactly one item, that item supplies the title and subtitle, and its type
            // decides which extra detail is shown.
            if (item.Items.Count() == 1)
            {
                var onlyItem = item.Items.First();
                title = onlyItem.Title;
                subTitle = onlyItem.SubTitle;

                if (onlyItem.Type == "Coffret")
                {
                    quantity = onlyItem.Quantity.GetValueOrDefault();
                    format = onlyItem.Format;
                }
                else if (onlyItem.Type == "Cheque")
                {
                    // Converts the unit price from the order's currency, which is matched
                    // case-insensitively by code. If no currency matches, or the list has not
                    // loaded, a null currency is passed to the converter.
                    formattedPrice = _currencyConverter.GetConvertedDisplayPrice(onlyItem.Price.GetValueOrDefault(), _currencies?.FirstOrDefault(c => c.Code.Equals(item.Currency, StringComparison.OrdinalIgnoreCase)), _configurationService.CurrentCurrency);
                    format = onlyItem.Format;
                }
                else if (onlyItem.Type == "Prolongation" && string.IsNullOrEmpty(title))
                {
                    title = onlyItem.SubTitle;
                    subTitle = string.Empty;
                }
            }
            else
            {
                // With several items, quantities are summed and cheques are excluded. For example,
                // a Coffret with quantity 2, a Cheque with quantity 1 and an item with a null
                // quantity give 2 + 0 + 0 = 2.
                quantity = item.Items.Sum(i => i.Type != "Cheque" ? i.Quantity.GetValueOrDefault() : 0);
            }

            // Order number 0 is never shown. For number 1234, a title "Box" becomes "Box - N°
            // 1234", and an empty title becomes the OrderNumber resource text followed by 1234.
            if (!item.OrderNumber.Equals(0))
            {
                if (string.IsNullOrEmpty(title))
                {
                    title = $"{AppResources.OrderNumber} {item.OrderNumber}";
                }
                else
                {
                    title += $" - N° {item.OrderNumber}";
                }
            }

            // Takes the first image coded img_p1 (case-insensitive) from each typed, non-cheque
            // item, converts its path with ToHttpsUrl, and drops items where no path was found.
            var images = item.Items.Where(i => i.Type != null && i.Type != "Cheque" && i.Images != null).Select(i =>
            {
                var image = i.Images.FirstOrDefault(img => img.Code.Equals("img_p1", StringComparison.OrdinalIgnoreCase));
                return image?.Path?.ToHttpsUrl();
            }).Where(image => image != null).ToArray();

            if (images is null || !images.Any())
            {
                return null;
            }

            return new OrderLightViewModel(item.Id, title, subTitle, images, item.OrderDate, quantity, formattedPrice, NavigationService, format);
        }
    }
}
