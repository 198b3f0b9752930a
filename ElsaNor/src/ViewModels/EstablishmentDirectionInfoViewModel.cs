/*
 * Holds an establishment's access and travel details as bindable properties, each stored through
 * SetProperty so bound views are notified of changes; the class has no other logic.
 */
using ElsaNor.Interfaces.Services;

namespace ElsaNor.ViewModels
{
    public class EstablishmentDirectionInfoViewModel : PageViewModel
    {
        #region Fields

        private string _name;
        private string _airport;
        private string _trainStation;
        private string _access;
        private string _gpsDescription;
        private bool _hasHelico;

        #endregion

        #region Properties

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string Airport
        {
            get => _airport;
            set => SetProperty(ref _airport, value);
        }

        public string TrainStation
        {
            get => _trainStation;
            set => SetProperty(ref _trainStation, value);
        }

        public string Access
        {
            get => _access;
            set => SetProperty(ref _access, value);
        }

        public string GpsDescription
        {
            get => _gpsDescription;
            set => SetProperty(ref _gpsDescription, value);
        }

        public bool HasHelico
        {
            get => _hasHelico;
            set => SetProperty(ref _hasHelico, value);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Besides passing the services to the base class, the constructor only turns off the base
        /// ShowNavigation flag; every detail property starts at its default (null or false) until
        /// assigned.
        /// </summary>
        public EstablishmentDirectionInfoViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService) : base(navigationService, configurationService, userService)
        {
            ShowNavigation = false;
        }

        #endregion
    }
}
