/*
 * Holds the display data for one add-on service: image, title, description and a preformatted
 * price, each raising a change notification whenever it is set. PriceFromFormated is derived from
 * FormattedPrice, so the price setter notifies both names.
 */
using ElsaNor.Resources;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class AddonServiceViewModel : BindableObject
    {
        #region - fields -

        private string _image;
        private string _title;
        private string _description;
        private string _formattedPrice;

        #endregion

        #region - properties -

        public string Image
        {
            get => _image;
            set
            {
                _image = value;
                OnPropertyChanged(nameof(Image));
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public string FormattedPrice
        {
            get => _formattedPrice;
            set
            {
                _formattedPrice = value;
                OnPropertyChanged(nameof(FormattedPrice));
                // PriceFromFormated has no setter of its own, so bindings only refresh it through
                // this second notification.
                OnPropertyChanged(nameof(PriceFromFormated));
            }
        }

        /// <summary>
        /// An empty or whitespace price gives an empty string, so no prefix shows on its own.
        /// Otherwise the localized prefix and the price are joined with one space.
        /// </summary>
        public string PriceFromFormated => string.IsNullOrWhiteSpace(FormattedPrice)
            ? string.Empty
            : $"{AppResources.PropertyBookFrom} {FormattedPrice}";

        #endregion
    }
}
