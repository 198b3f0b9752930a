/*
 * Holds the display state of one room for a bound view: identifiers, texts, images, prices,
 * currency and availability flags, each setter raising a change notice through SetProperty. The
 * flags IsAvailable, IsFiltred and IsDetailsVisible feed two derived read-only values,
 * IsFiltredAndAvailable and CheckAvailabilityText, so their setters also announce those derived
 * names. Localized texts are read from AppResources on each get, and ChangeMultilingualProperties
 * re-announces them so bindings read them again after a language change.
 */
using ElsaNor.Interfaces;
using ElsaNor.Models.Configuration;
using ElsaNor.Resources;
using System.Collections.Generic;
using MvvmHelpers;

namespace ElsaNor.ViewModels
{
    public class RoomViewModel : BaseNotifyPropertyChanged, IMultilingualViewModel
    {
        #region Fields

        private ICollection<string> _images;
        private string _id;
        private string _synxisId;
        private string _title;
        private string _description;
        private string _formattedPrice;
        private CurrencyModel _currency;
        private double _price;
        private double _initialPrice;
        private string _synxisHotelId;
        private bool _isAvailable;
        private bool _isFiltred;
        private bool _isDetailsVisible;
        private ICollection<RoomPriceViewModel> _roomsAvailabled;

        private System.Windows.Input.ICommand _checkAvailabilityCommand;

        #endregion

        #region Properties

        public ICollection<string> Images
        {
            get => _images;
            set => SetProperty(ref _images, value);
        }
        public string Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }
        public string SynxisId
        {
            get => _synxisId;
            set => SetProperty(ref _synxisId, value);
        }
        /// <summary>
        /// Rate plan code sent to the checkout page when set.
        /// </summary>
        public string RoomTypeCode { get; set; }
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public string FormattedPrice
        {
            get => _formattedPrice;
            set => SetProperty(ref _formattedPrice, value);
        }

        public CurrencyModel Currency
        {
            get => _currency;
            set => SetProperty(ref _currency, value);
        }
        public double Price
        {
            get => _price;
            set => SetProperty(ref _price, value);
        }

        public double InitailPrice
        {
            get => _initialPrice;
            set => SetProperty(ref _initialPrice, value);
        }
        public string SynxisHotelId
        {
            get => _synxisHotelId;
            set => SetProperty(ref _synxisHotelId, value);
        }
        
        public bool IsAvailable
        {
            get => _isAvailable;
            // The callback re-announces both derived values, because neither has a setter that
            // could raise its own notice when availability changes.
            set => SetProperty(ref _isAvailable, value, nameof(IsAvailable), null, () =>
            {
                OnPropertyChanged(nameof(CheckAvailabilityText));
                OnPropertyChanged(nameof(IsFiltredAndAvailable));
            });
        }

        public bool IsFiltred
        {
            get => _isFiltred;
            // Filtering is half of the condition CheckAvailabilityText and IsFiltredAndAvailable
            // test, so both are re-announced here too.
            set => SetProperty(ref _isFiltred, value, nameof(IsFiltred), null, () =>
            {
                OnPropertyChanged(nameof(CheckAvailabilityText));
                OnPropertyChanged(nameof(IsFiltredAndAvailable));
            });
        }

        public bool IsDetailsVisible
        {
            get => _isDetailsVisible;
            // This flag only changes CheckAvailabilityText, switching it between the hide-rates
            // and show-rates wording while the room is filtered and available.
            set => SetProperty(ref _isDetailsVisible, value, nameof(IsDetailsVisible), null, () =>
            {
                OnPropertyChanged(nameof(CheckAvailabilityText));
                OnPropertyChanged(nameof(IsFiltredAndAvailable));
            });
        }
        /// <summary>
        /// Computed on every read and has no setter of its own; change notices come only from the
        /// IsAvailable, IsFiltred and IsDetailsVisible callbacks.
        /// </summary>
        public bool IsFiltredAndAvailable
        {
            get
            {
                return this.IsFiltred && this.IsAvailable;
            }
        }

        public ICollection<RoomPriceViewModel> RoomsAvailabled
        {
            get => _roomsAvailabled;
            set => SetProperty(ref _roomsAvailabled, value);
        }

        public System.Windows.Input.ICommand CheckAvailabilityCommand
        {
            get => _checkAvailabilityCommand;
            // Unlike the other properties, the notice is raised on every assignment, even when the
            // same command instance is set again.
            set
            {
                _checkAvailabilityCommand = value;
                OnPropertyChanged(nameof(CheckAvailabilityCommand));
            }
        }

        #endregion

        public RoomViewModel()
        {
            // Images starts as an empty collection rather than null, so bindings and callers can
            // read or add to it straight away.
            Images = new ObservableRangeCollection<string>();
            // Rooms start as available; with IsFiltred still false, CheckAvailabilityText gives
            // the check-availability wording until filtering is applied.
            IsAvailable = true;
        }

        #region Implementation of IMultilingualViewModel

        /// <summary>
        /// Each property raised here reads AppResources on its getter, so raising the notice is
        /// enough for the view to pick up the new language.
        /// </summary>
        public void ChangeMultilingualProperties()
        {
            OnPropertyChanged(nameof(BookFromText));
            OnPropertyChanged(nameof(CheckAvailabilityText));
            OnPropertyChanged(nameof(CheckoutPageTitle));
        }

        #endregion

        #region Texts

        /// <summary>
        /// Read on every get, so it always follows the current resource culture.
        /// </summary>
        public string BookFromText => AppResources.PropertyBookFrom;

        public string CheckAvailabilityText
        {
            get
            {
                // For example, IsFiltred true, IsAvailable true and IsDetailsVisible false give
                // the upper-cased show-rates text; if either of the first two is false, the
                // check-availability text is returned whatever IsDetailsVisible holds.
                if (IsFiltred && IsAvailable)
                {
                    // ToUpper without arguments uses the current culture's casing rules.
                    return IsDetailsVisible ? AppResources.PropertyHideRates.ToUpper() : AppResources.PropertyShowRates.ToUpper();
                }
                else
                {
                    return AppResources.PropertyCheckAvailability.ToUpper();
                }
            }
        }
        
        /// <summary>
        /// Computed on each read; its notice comes only from ChangeMultilingualProperties.
        /// </summary>
        public string CheckoutPageTitle => AppResources.CheckoutProcessPageTitle;

        #endregion
    }
}
