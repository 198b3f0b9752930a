/*
 * A read-only summary row for one order in the orders list, built by MyBookingsViewModel.Map. Its
 * only behaviour is SeeDetailsCommand, which opens OrderDetailsViewModel with this order's Id
 * wrapped in OrderDetailsPageParams.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ElsaNor.Interfaces.Services;
using ElsaNor.ViewParameters;
using Xamarin.Forms;

namespace ElsaNor.ViewModels.Account
{
    public class OrderLightViewModel : BaseViewModel
    {
        public long Id { get; }

        public string Title { get; }

        public string SubTitle { get; }

        /// <summary>
        /// Holds at least one HTTPS image path, because Map returns no row for an order without
        /// images.
        /// </summary>
        public string[] Images { get; }

        public DateTime OrderDate { get; }

        /// <summary>
        /// Null for a single non-Coffret item. For several items it holds the summed non-cheque
        /// quantity.
        /// </summary>
        public int? Quantity { get; }

        public string FormattedTotalPrice { get; }

        public string Format { get; }

        public ICommand SeeDetailsCommand { get; }

        public OrderLightViewModel(long id, string title, string subTitle, string[] images, DateTime orderDate, int? quantity, string formattedTotalPrice, INavigationService navigationService, string format) : base(navigationService)
        {
            Id = id;
            Title = title;
            SubTitle = subTitle;
            Images = images;
            OrderDate = orderDate;
            Quantity = quantity;
            Format = format;
            FormattedTotalPrice = formattedTotalPrice;

            SeeDetailsCommand = new Command(async () => { await SeeDetailsAction(); });
        }

        private async Task SeeDetailsAction()
        {
            await NavigationService.NavigateToAsync<OrderDetailsViewModel>(new OrderDetailsPageParams(Id));
        }
    }
}
