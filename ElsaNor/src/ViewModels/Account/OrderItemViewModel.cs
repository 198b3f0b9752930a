/*
 * A bindable row for one order line on the order detail page. OrderDetailsViewModel.Map fills it
 * once through an object initializer, and each property setter goes through SetProperty.
 */
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;

namespace ElsaNor.ViewModels.Account
{
    public class OrderItemViewModel : BaseViewModel
    {
        private long _id;
        /// <summary>
        /// Holds Coffret, Cheque or Default, as chosen from the line's type string.
        /// </summary>
        private OrderItemType _type;
        private string _title;
        private string _subTitle;
        /// <summary>
        /// Holds an HTTPS image path, or an empty string when the line has no img_p1 image, so it
        /// is not null when filled by Map.
        /// </summary>
        private string _image;
        private string _format;
        private string _deliveryMethod;
        private int _quantity;
        private string _formattedPrice;
        private bool _isMultipleOrder;

        public long Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public OrderItemType Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string SubTitle
        {
            get => _subTitle;
            set => SetProperty(ref _subTitle, value);
        }

        public string Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        public string Format
        {
            get => _format;
            set => SetProperty(ref _format, value);
        }

        public string DeliveryMethod
        {
            get => _deliveryMethod;
            set => SetProperty(ref _deliveryMethod, value);
        }

        public int Quantity
        {
            get => _quantity;
            set => SetProperty(ref _quantity, value);
        }

        /// <summary>
        /// Holds the converted price of unit price times quantity, not the unit price.
        /// </summary>
        public string FormattedPrice
        {
            get => _formattedPrice;
            set => SetProperty(ref _formattedPrice, value);
        }

        /// <summary>
        /// True when the whole order, counting every line including filtered ones, has more than
        /// one line.
        /// </summary>
        public bool IsMultipleOrder
        {
            get => _isMultipleOrder;
            set => SetProperty(ref _isMultipleOrder, value);
        }

        public OrderItemViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}
