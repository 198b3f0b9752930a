/*
 * Holds the state of a map page: an observable collection of custom pins, a minimum zoom radius
 * defaulting to 1.0, and a flag for centering on points of interest. The constructor starts with
 * no pins and hides navigation.
 */
using ElsaNor.Controls;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using MvvmHelpers;

namespace ElsaNor.ViewModels
{
    public class MapViewModel : PageViewModel
    {
        #region Fields

        #region Pins
        private ObservableRangeCollection<CustomPin> _pins;

        public ObservableRangeCollection<CustomPin> Pins
        {
            get => _pins;
            // Notifies only when SetProperty sees a different collection; adding pins to the
            // existing collection relies on the collection's own notifications.
            set => SetProperty(ref _pins, value, nameof(Pins));
        }
        #endregion

        private double _minZoomRadius = 1.0;
        public double MinZoomRadius
        {
            get => _minZoomRadius;
            set => SetProperty(ref _minZoomRadius, value, nameof(MinZoomRadius));
        }

        #endregion
        public MapViewModel(
            INavigationService navigationService,
            IConfigurationService configurationService,
            IUserService userService
        ) : base(navigationService, configurationService, userService)
        {
            // Assigned to the field directly, so no change notification fires during construction.
            _pins = new ObservableRangeCollection<CustomPin>();
            CenterPOIs = false;
            ShowNavigation = false;
        }

        public bool CenterPOIs { get; set; }
    }
}
