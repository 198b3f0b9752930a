/*
 * Holds one room of a stay as bindable state, and every setter goes through SetProperty so the
 * view hears about changes. Prices arrive as preformatted strings, so this class does no
 * arithmetic or currency formatting. Three toggle commands flip the visibility flags for the
 * detailed price, guarantee and rate sections. Toggling details also raises a change for
 * DetailedPriceText, whose label switches between the show and hide resources.
 */
using System.Windows.Input;
using ElsaNor.Interfaces.Services;
using ElsaNor.Resources;
using ElsaNor.Utils;
using Xamarin.Forms;

namespace ElsaNor.ViewModels.Account
{
    public class StayRoomViewModel : BaseViewModel
    {
        private long _id;
        private string _name;
        private string _shortDescription;
        private string _longDescription;
        private string[] _images;
        private string _ratePlanName;
        private string _ratePlanDescription;
        private string _ratePaymentCode;
        private string _ratePaymentDescription;
        private string _cancelPenaltyCode;
        private string _cancelPenaltyDescription;
        private string _formattedPriceBeforeTax;
        private string _formattedPriceAfterTax;
        private string _formattedFees;
        private string _formattedTaxes;
        private string _formattedFeesAndTaxes;
        /// <summary>
        /// All three visibility flags default to false, so every expandable section starts
        /// collapsed.
        /// </summary>
        private bool _isDetailsVisible;
        private bool _isGuaranteeVisible;
        private bool _isRatesVisible;

        public long Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string ShortDescription
        {
            get => _shortDescription;
            set => SetProperty(ref _shortDescription, value);
        }

        public string LongDescription
        {
            get => _longDescription;
            set => SetProperty(ref _longDescription, value);
        }

        public string[] Images
        {
            get => _images;
            set => SetProperty(ref _images, value);
        }

        public string RatePlanName
        {
            get => _ratePlanName;
            set => SetProperty(ref _ratePlanName, value);
        }

        public string RatePlanDescription
        {
            get => _ratePlanDescription;
            set => SetProperty(ref _ratePlanDescription, value);
        }

        public string RatePaymentCode
        {
            get => _ratePaymentCode;
            set => SetProperty(ref _ratePaymentCode, value);
        }

        public string RatePaymentDescription
        {
            get => _ratePaymentDescription;
            set => SetProperty(ref _ratePaymentDescription, value);
        }

        public string CancelPenaltyCode
        {
            get => _cancelPenaltyCode;
            set => SetProperty(ref _cancelPenaltyCode, value);
        }

        public string CancelPenaltyDescription
        {
            get => _cancelPenaltyDescription;
            set => SetProperty(ref _cancelPenaltyDescription, value);
        }

        public string FormattedPriceBeforeTax
        {
            get => _formattedPriceBeforeTax;
            set => SetProperty(ref _formattedPriceBeforeTax, value);
        }

        public string FormattedPriceAfterTax
        {
            get => _formattedPriceAfterTax;
            set => SetProperty(ref _formattedPriceAfterTax, value);
        }

        public string FormattedFees
        {
            get => _formattedFees;
            set => SetProperty(ref _formattedFees, value);
        }

        public string FormattedTaxes
        {
            get => _formattedTaxes;
            set => SetProperty(ref _formattedTaxes, value);
        }

        public string FormattedFeesAndTaxes
        {
            get => _formattedFeesAndTaxes;
            set => SetProperty(ref _formattedFeesAndTaxes, value);
        }

        public bool IsDetailsVisible
        {
            get => _isDetailsVisible;
            // DetailedPriceText is computed from this flag and has no backing field or setter, so
            // without this extra notification its bound label would keep the old text after a
            // toggle.
            set => SetProperty(ref _isDetailsVisible, value, onChanged: () => OnPropertyChanged(nameof(DetailedPriceText)));
        }

        public bool IsGuaranteeVisible
        {
            get => _isGuaranteeVisible;
            set => SetProperty(ref _isGuaranteeVisible, value);
        }

        public bool IsRatesVisible
        {
            get => _isRatesVisible;
            set => SetProperty(ref _isRatesVisible, value);
        }

        /// <summary>
        /// Uppercased at read time; a false flag gives the show label and a true flag gives the
        /// hide label.
        /// </summary>
        public string DetailedPriceText => !IsDetailsVisible ? AppResources.StayRoomShowDetailedPrice.ToUpper() : AppResources.StayRoomHideDetailedPrice.ToUpper();

        public ICommand SeeDetailsCommand { get; }

        /// <summary>
        /// Unlike SeeDetailsCommand, this command and RatesTappedCommand have public setters, so a
        /// caller can replace the default toggles assigned in the constructor.
        /// </summary>
        public ICommand PenaltyTappedCommand { get; set; }

        public ICommand RatesTappedCommand { get; set; }

        public StayRoomViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Each command negates the current flag, so repeated taps alternate between open and
            // closed. For example, two taps on SeeDetailsCommand bring IsDetailsVisible back to
            // false and DetailedPriceText back to the show label.
            SeeDetailsCommand = new Command(() => IsDetailsVisible = !IsDetailsVisible);
            PenaltyTappedCommand = new Command(() => IsGuaranteeVisible = !IsGuaranteeVisible);
            RatesTappedCommand = new Command(() => IsRatesVisible = !IsRatesVisible);
        }
    }
}
