/*
 * Bindable view model for one tax line, holding its name and preformatted amount; FormatedTax
 * joins them as "name : amount".
 */
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class RoomTaxViewModel : BindableObject
    {
        #region Fields
        private string _FormatedTaxAmount;
        private string _TaxName;
        #endregion

        #region Properties

        #region FormatedTaxAmount
        public string FormatedTaxAmount
        {
            get { return _FormatedTaxAmount; }
            set
            {
                _FormatedTaxAmount = value;
                OnPropertyChanged(nameof(FormatedTaxAmount));
            }
        }
        #endregion

        #region TaxName
        public string TaxName
        {
            get { return _TaxName; }
            set
            {
                _TaxName = value;
                OnPropertyChanged(nameof(TaxName));
            }
        }
        #endregion

        /// <summary>
        /// Computed on read, with no change notification of its own; setting TaxName or
        /// FormatedTaxAmount raises only that property's name.
        /// </summary>
        public string FormatedTax
        {
            get
            {
                return $"{TaxName} : {FormatedTaxAmount}";
            }
        }
        #endregion
    }
}
