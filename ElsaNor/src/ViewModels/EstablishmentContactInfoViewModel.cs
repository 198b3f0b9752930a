/*
 * Holds an establishment's contact details as bindable properties and exposes commands that open
 * the phone dialer, mail client and browser through Device.OpenUri. Four setters raise change
 * notifications for the formatted text property or address that depends on them, so bound labels
 * refresh when the source value changes. The commands read the current property values each time
 * they run, so later updates are used.
 */
using System.Collections.Generic;
using System.Windows.Input;
using ElsaNor.Interfaces.Services;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class EstablishmentContactInfoViewModel : PageViewModel
    {
        #region Fields

        private string _name;
        private string _shortName;
        private string _entranceYear;
        private string _directorName;
        private string _ownerName;
        private string _phone;
        private string _fax;
        private string _webSite;
        private string _closing;
        private string _annualClosing;

        private string _address1;
        private string _address2;

        private List<string> _paymentImages;

        #endregion

        #region Properties

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string ShortName
        {
            get => _shortName;
            set
            {
                // Email is derived from ShortName, so its change notification is raised here after
                // the value is stored.
                SetProperty(ref _shortName, value, postAction: () => OnPropertyChanged(nameof(Email)));
            }
        }

        public string EntranceYear
        {
            get => _entranceYear;
            set
            {
                SetProperty(ref _entranceYear, value, postAction: () => OnPropertyChanged(nameof(EntranceYearText)));
            }
        }

        public string DirectorName
        {
            get => _directorName;
            set
            {
                SetProperty(ref _directorName, value, postAction: () => OnPropertyChanged(nameof(DirectorNameText)));
            }
        }

        public string OwnerName
        {
            get => _ownerName;
            set
            {
                SetProperty(ref _ownerName, value, postAction: () => OnPropertyChanged(nameof(OwnerNameText)));
            }
        }

        public string Phone
        {
            get => _phone;
            set => SetProperty(ref _phone, value);
        }

        public string Fax
        {
            get => _fax;
            set => SetProperty(ref _fax, value);
        }

        /// <summary>
        /// Appends a fixed domain to ShortName; a null ShortName yields only the "@" and domain
        /// part, because string concatenation treats null as empty.
        /// </summary>
        public string Email => ShortName + "@elsanor.com";

        public string WebSite
        {
            get => _webSite;
            set => SetProperty(ref _webSite, value);
        }

        public string Closing
        {
            get => _closing;
            set => SetProperty(ref _closing, value);
        }

        public string AnnualClosing
        {
            get => _annualClosing;
            set => SetProperty(ref _annualClosing, value);
        }

        public string Address1
        {
            get => _address1;
            set => SetProperty(ref _address1, value);
        }

        public string Address2
        {
            get => _address2;
            set => SetProperty(ref _address2, value);
        }

        public List<string> PaymentImages
        {
            get => _paymentImages;
            set => SetProperty(ref _paymentImages, value);
        }

        /// <summary>
        /// These three are computed on each read and are kept current only by the postAction
        /// notifications in the matching setters; a null source value becomes an empty string in
        /// both Format and concatenation.
        /// </summary>
        public string EntranceYearText => string.Format(Resources.AppResources.MemberSince, EntranceYear);
        public string DirectorNameText => string.Format(Resources.AppResources.PropertyOwnerNameText, DirectorName);
        public string OwnerNameText => Resources.AppResources.Proprietors + " - " + OwnerName;

        #endregion

        #region Commands

        public ICommand PhoneCommand { get; }
        public ICommand EmailCommand { get; }
        public ICommand WebSiteCommand { get; }

        #endregion

        #region Constructors

        public EstablishmentContactInfoViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService) : base(navigationService, configurationService, userService)
        {
            ShowNavigation = false;

            // Starts with an empty list so bindings never receive null before details are
            // assigned.
            PaymentImages = new List<string>();

            PhoneCommand = new Command(() => Device.OpenUri(new System.Uri("tel:" + Phone)));
            EmailCommand = new Command(() => Device.OpenUri(new System.Uri("mailto:" + Email)));
            // WebSite must be an absolute URI string, since the System.Uri constructor throws on a
            // relative or null value; phone and mail build their URI from a scheme prefix.
            WebSiteCommand = new Command(() => Device.OpenUri(new System.Uri(WebSite)));
        }

        #endregion
    }
}
