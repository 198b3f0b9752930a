/*
 * Shows the detail of one order. InitializeAsync loads the currency list, and when given
 * OrderDetailsPageParams it fetches that order by Id and fills the header fields: number, date,
 * delivery address and language. It then filters the order's lines through
 * Constants.OrderItemGalittCodeCoffretCheque, maps the remaining lines to OrderItemViewModel rows,
 * and computes the quantity and the converted total in the order's currency. Any other navigation
 * data leaves every field at its default.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElsaNor.Enum;
using ElsaNor.Extensions;
using ElsaNor.Interfaces.Converters;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Account;
using ElsaNor.Models.Configuration;
using ElsaNor.ViewParameters;
using System.Collections.Generic;
using ElsaNor.Resources;
using ElsaNor.Utils;

namespace ElsaNor.ViewModels.Account
{
    public class OrderDetailsViewModel : PageViewModel
    {
        private readonly ICurrencyConverter _currencyConverter;

        /// <summary>
        /// Kept when navigation data arrives, but not read again in this class.
        /// </summary>
        private OrderDetailsPageParams _navigationData;

        private long _orderId;
        private long _orderNumber;
        private DateTime _orderDate;
        private string _deliveryAddress;
        private int _quantity;
        private string _formattedtotalPrice;
        private string _language;
        private List<OrderItemViewModel> _items;
        private bool _isMultipleOrder;

        private IEnumerable<CurrencyModel> _currencies { get; set; }

        public long OrderId
        {
            get => _orderId;
            set => SetProperty(ref _orderId, value);
        }

        public long OrderNumber
        {
            get => _orderNumber;
            set => SetProperty(ref _orderNumber, value);
        }

        public DateTime OrderDate
        {
            get => _orderDate;
            set => SetProperty(ref _orderDate, value);
        }

        public string DeliveryAddress
        {
            get => _deliveryAddress;
            set => SetProperty(ref _deliveryAddress, value);
        }

        public int Quantity
        {
            get => _quantity;
            set => SetProperty(ref _quantity, value);
        }

        public string FormattedTotalPrice
        {
            get => _formattedtotalPrice;
            set => SetProperty(ref _formattedtotalPrice, value);
        }

        public string Language
        {
            get => _language;
            set => SetProperty(ref _language, value);
        }

        public List<OrderItemViewModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public bool IsMultipleOrder
        {
            get => _isMultipleOrder;
            set => SetProperty(ref _isMultipleOrder, value);
        }

        public OrderDetailsViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService, ICurrencyConverter currencyConverter) : base(navigationService, configurationService, userService)
        {
            _currencyConverter = currencyConverter;
            PageTitle = AppResources.OrderDetailsPageTitle;
        }

        public override async Task InitializeAsync(object navigationData = null)
        {
            IsBusy = true;

            _currencies = await _configurationService.GetCurrencies(_configurationService.CurrentLanguageDefinition.ToApiValue);

            if (navigationData != null)
            {
                if (navigationData is OrderDetailsPageParams param)
                {
                    _navigationData = param;
                    // OrderId is set before the fetch, so it holds the requested id even if the
                    // service returns no order.
                    OrderId = param.Id;

                    var orderModel = await _userService.GetOrder(_configurationService.CurrentLanguageDefinition.ToApiValue, param.Id);
                    if (orderModel != null)
                    {
                        OrderNumber = orderModel.OrderNumber;
                        OrderDate = orderModel.OrderDate;
                        // Produces "address, zip city". It is left empty when there is no shipping
                        // address, even if a zip code or city is present.
                        DeliveryAddress = !string.IsNullOrEmpty(orderModel.ShippingAddress) ? $"{orderModel.ShippingAddress}, {orderModel.ShippingZipCode} {orderModel.ShippingCity}" : string.Empty;
                        Language = orderModel.Language;

                        if (orderModel.Items != null)
                        {
                            // Stays null when the currency list is missing or has no code matching
                            // the order's currency, compared case-insensitively. The same value
                            // prices each line and the total.
                            CurrencyModel currency = null;
                            if (_currencies != null)
                            {
                                var orderCurrency = _currencies.FirstOrDefault(c => c.Code.Equals(orderModel.Currency, StringComparison.OrdinalIgnoreCase));
                                if (orderCurrency != null)
                                {
                                    currency = orderCurrency;
                                }
                            }
                            // Lines with a null type, or with a GalittCode in that constant set,
                            // are left out. The flag passed to Map counts all lines, including the
                            // ones left out.
                            Items = orderModel.Items.Where(i => i.Type != null && !Constants.OrderItemGalittCodeCoffretCheque.Contains(i.GalittCode)).Select(item => Map(item, currency, orderModel.Items.Count() > 1)).ToList();
                            // Sums quantities over every line whose GalittCode is not in the set,
                            // including lines with a null type, and treats a null quantity as 0.
                            Quantity = orderModel.Items.Sum(i => (Constants.OrderItemGalittCodeCoffretCheque.Contains(i.GalittCode)) ? 0 : i.Quantity.GetValueOrDefault());

                            // Unlike the flag given to each row, this counts only the rows that
                            // are shown.
                            IsMultipleOrder = Items.Count() > 1;
                            // The total is converted as a whole. A missing TotalPrice gives an
                            // empty string rather than a price of zero.
                            FormattedTotalPrice = orderModel.TotalPrice.HasValue ? _currencyConverter.GetConvertedDisplayPrice(orderModel.TotalPrice.Value, currency, _configurationService.CurrentCurrency) : string.Empty;
                        }
                    }
                }
            }

            IsBusy = false;
        }

        /// <summary>
        /// Types are compared case-insensitively: Coffret and Cheque have their own enum values and
        /// anything else becomes Default. When the title is empty, the subtitle is shown as the
        /// title. Extension lines clear Format and DeliveryMethod. The image is the img_p1 path as
        /// HTTPS, or empty. The price is the line total, so a unit price of 25 with quantity 3
        /// converts 75, and a null price or quantity gives 0.
        /// </summary>
        private OrderItemViewModel Map(OrderItem item, CurrencyModel currency, bool isMultipleOrder)
        {
            return new OrderItemViewModel(NavigationService)
            {
                Id = item.Id,
                Type = item.Type.Equals("Coffret", StringComparison.OrdinalIgnoreCase) ? OrderItemType.Coffret : item.Type.Equals("Cheque", StringComparison.OrdinalIgnoreCase) ? OrderItemType.Cheque : OrderItemType.Default,
                Title = !string.IsNullOrEmpty(item.Title) ? item.Title : item.SubTitle,
                SubTitle = !string.IsNullOrEmpty(item.Title) ? item.SubTitle : string.Empty,
                Image = item.Images.Count() > 0 ? item.Images.FirstOrDefault(img => img.Code.Equals("img_p1", StringComparison.OrdinalIgnoreCase))?.Path?.ToHttpsUrl() ?? string.Empty : string.Empty,
                Format = item.Type.Equals("Prolongation", StringComparison.OrdinalIgnoreCase) ? string.Empty : item.Format,
                DeliveryMethod = item.Type.Equals("Prolongation", StringComparison.OrdinalIgnoreCase) ? string.Empty : item.DeliveryMethod,
                Quantity = item.Quantity.GetValueOrDefault(),
                FormattedPrice = _currencyConverter.GetConvertedDisplayPrice(item.Price.GetValueOrDefault() * item.Quantity.GetValueOrDefault(), currency, _configurationService.CurrentCurrency),
                IsMultipleOrder = isMultipleOrder
            };
        }
    }
}
