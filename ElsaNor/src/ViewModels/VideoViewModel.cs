/*
 * A page view model for a video page whose only state is Source. Setting Source raises
 * PropertyChanged every time, and the constructor only passes the services on to the base class.
 */
using ElsaNor.Interfaces.Services;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class VideoViewModel : PageViewModel
    {
        private MediaSource _source;

        public MediaSource Source
        {
            get
            {
                return _source;
            }
            set
            {
                _source = value;
                OnPropertyChanged(nameof(Source));
            }
        }

        public VideoViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService) : base(navigationService, configurationService, userService)
        {

        }
    }
}
