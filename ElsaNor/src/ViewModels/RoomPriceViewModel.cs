/*
 * Bindable view model for one room rate, holding its name, description, raw price, preformatted
 * price and tax strings, a list of individual taxes, a penalty description and a booking command.
 * Two toggle commands flip the visibility of the guarantee section and the rates section. The
 * localized label properties join resource strings with the formatted values, and
 * ChangeMultilingualProperties re-raises them. Every setter raises change notification without an
 * equality check.
 */
using ElsaNor.Interfaces;
using ElsaNor.Resources;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class RoomPriceViewModel : BindableObject, IMultilingualViewModel
    {
        #region Fields
        private string _name;
        private string _description;
        /// <summary>
        /// Raw numeric price; the labels use the preformatted strings instead.
        /// </summary>
        private double _PriceBeforeTax;
        private string _FormattedPriceBeforeTax;
        private string _FormattedPriceAfterTax;
        private string _FormatedTotalTaxAmount;
        private string _PenaltyDescription;
        private List<RoomTaxViewModel> _Taxes;
        private ICommand _BookActionCommand;
        /// <summary>
        /// Requested visibility only; the effective value returned by IsGuaranteeVisible also needs
        /// a non-blank PenaltyDescription.
        /// </summary>
        private bool _IsGuaranteeVisible;
        private bool _IsRatesVisible;
        #endregion

        #region Properties

        #region Name
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        #endregion

        #region Description
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }
        #endregion

        #region PriceBeforeTax
        public double PriceBeforeTax
        {
            get { return _PriceBeforeTax; }
            set
            {
                _PriceBeforeTax = value;
                OnPropertyChanged(nameof(PriceBeforeTax));
            }
        }

        #endregion

        #region FormattedPriceBeforeTax       
        public string FormattedPriceBeforeTax
        {
            get { return _FormattedPriceBeforeTax; }
            set
            {
                _FormattedPriceBeforeTax = value;
                OnPropertyChanged(nameof(FormattedPriceBeforeTax));
            }
        }
        #endregion

        #region FormattedPriceAfterTax
        public string FormattedPriceAfterTax
        {
            get { return _FormattedPriceAfterTax; }
            set
            {
                _FormattedPriceAfterTax = value;
                OnPropertyChanged(nameof(FormattedPriceAfterTax));
            }
        }
        #endregion

        #region FormatedTotalTaxAmount
        public string FormatedTotalTaxAmount
        {
            get { return _FormatedTotalTaxAmount; }
            set
            {
                _FormatedTotalTaxAmount = value;
                OnPropertyChanged(nameof(FormatedTotalTaxAmount));
            }
        }
        #endregion

        #region PenaltyDescription
        public string PenaltyDescription
        {
            get { return _PenaltyDescription; }
            set
            {
                _PenaltyDescription = value;
                OnPropertyChanged(nameof(PenaltyDescription));
            }
        }
        #endregion

        #region Taxes
        public List<RoomTaxViewModel> Taxes
        {
            get { return _Taxes; }
            set
            {
                _Taxes = value;
                OnPropertyChanged(nameof(Taxes));
            }
        }
        #endregion

        #region BookActionCommand
        public ICommand BookActionCommand
        {
            get { return _BookActionCommand; }
            set
            {
                _BookActionCommand = value;
                OnPropertyChanged(nameof(BookActionCommand));
            }
        }
        #endregion

        #region IsGuaranteeVisible
        public bool IsGuaranteeVisible
        {
            get
            {
                // Visible only when the flag is set and the penalty text is not blank; for
                // example, a set flag with PenaltyDescription "  " returns false.
                return _IsGuaranteeVisible && !string.IsNullOrWhiteSpace(PenaltyDescription);
            }
            set
            {
                _IsGuaranteeVisible = value;
                OnPropertyChanged(nameof(IsGuaranteeVisible));
            }
        }
        #endregion

        #region IsRatesVisible       
        public bool IsRatesVisible
        {
            get
            {
                return _IsRatesVisible;
            }
            set
            {
                _IsRatesVisible = value;
                OnPropertyChanged(nameof(IsRatesVisible));
            }
        }
        #endregion


        #region PenaltyTappedCommand
        public Command PenaltyTappedCommand { get; set; }
        #endregion


        #region RatesTappedCommand
        public Command RatesTappedCommand { get; set; }
        #endregion




        #endregion

        #region Constructors

        public RoomPriceViewModel()
        {
            PenaltyTappedCommand = new Command(() =>
            {
                // Toggles the backing field rather than the getter's combined result. For example,
                // a cleared flag with blank penalty text becomes set, even though the getter keeps
                // returning false until penalty text is present.
                IsGuaranteeVisible = !_IsGuaranteeVisible;
            });

            RatesTappedCommand = new Command(() =>
            {
                // Flips the rates section; unlike the penalty toggle, its getter has no extra
                // condition.
                IsRatesVisible = !IsRatesVisible;
            });
        }

        #endregion

        /// <summary>
        /// Re-raises every resource-based label so bindings re-read the strings in the new
        /// language.
        /// </summary>
        public void ChangeMultilingualProperties()
        {
            OnPropertyChanged(nameof(BookText));
            OnPropertyChanged(nameof(ViewPriceBreakdown));
            OnPropertyChanged(nameof(RoomTotalBeforeTax));
            OnPropertyChanged(nameof(RoomTotalAfterTax));
            OnPropertyChanged(nameof(TaxesAndCharges));
            OnPropertyChanged(nameof(GuaranteeAndCancellationPolicies));
        }

        #region Texts

        #region Book text

        /// <summary>
        /// The booking label is uppercased using the current culture.
        /// </summary>
        public string BookText => AppResources.PropertyBookText.ToUpper();

        #endregion

        #region Price Breakdown

        public string ViewPriceBreakdown => AppResources.PropertyViewPriceBreakdown;

        /// <summary>
        /// The label and formatted price are joined as "label : price"; a null formatted price
        /// leaves "label : ".
        /// </summary>
        public string RoomTotalBeforeTax => $"{AppResources.PropertyRoomTotal} : {FormattedPriceBeforeTax}";

        public string RoomTotalAfterTax => $"{AppResources.PropertyTotal} : {FormattedPriceAfterTax}";

        /// <summary>
        /// When Taxes has entries, only the label is shown. When Taxes is null or empty,
        /// Taxes?.Count &gt; 0 is false, so " : " plus the total tax amount is appended; for
        /// example, null Taxes gives "label : total".
        /// </summary>
        public string TaxesAndCharges => AppResources.PropertyTaxesAndCharges + (Taxes?.Count > 0 ? string.Empty : $" : {FormatedTotalTaxAmount}");

        public string GuaranteeAndCancellationPolicies => AppResources.PropertyGuaranteeAndCancellationPolicies;

        #endregion

        #endregion
    }
}
