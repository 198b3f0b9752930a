using Plugin.Fingerprint.Abstractions;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElsaNor.ViewModels
{
    /// <summary>
    /// View model of the gallery
    /// </summary>
    public class GalleryViewModel : PageViewModel
    {
        /// <summary>
        /// List of images
        /// </summary>
        public IReadOnlyList<string> Images { get; }

        public int _currentImageIndex;
        /// <summary>
        /// Index of the current image
        /// </summary>
        public int CurrentImageIndex
        {
            get { return _currentImageIndex; }
            // Nothing in this class ties CurrentImageIndex to Images.Count.
            set { this.SetProperty(ref _currentImageIndex, value); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="navigationService">Navigation Service</param>
        /// <param name="configurationService">Configuration Sevice</param>
        /// <param name="userService">User service</param>
        public GalleryViewModel(INavigationService navigationService,
            IConfigurationService configurationService,
            IUserService userService,
            IEnumerable<string> images)
            : base(navigationService, configurationService, userService)
        {
            // The gallery is the page that allows every device orientation.
            this._mobileOrientationAllowed = DeviceOrientationAllowed.All;
            // A null source becomes an empty list, so Images is never null. ToList copies the
            // sequence, so later changes to the caller's collection do not show here.
            var imagesList = images != null ? images.ToList() : null;
            if (imagesList == null)
            {
                imagesList = new List<string>();
            }
            this.Images = imagesList;
        }
    }
}
