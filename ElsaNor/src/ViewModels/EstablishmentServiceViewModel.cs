using Xamarin.Forms;
using System.Collections.Generic;

namespace ElsaNor.ViewModels
{
    /// <summary>
    /// View model of an item in page <see cref="Views.EstablishmentService"/>
    /// </summary>
    public class EstablishmentServiceViewModel : BindableObject
    {
        #region Properities
        
        private string _title;
        private string _icon;
        /// <summary>
        /// The setter only notifies on a new list. Adding to or removing from the current list in
        /// place does not update the view.
        /// </summary>
        private List<EstablishmentServiceItemViewModel> _servicesItems;

        /// <summary>
        /// Title of service item
        /// </summary>
        public string Title
        {
            get { return _title; }
            set 
            { 
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Icon name value of service item
        /// Find IonIcons name values at http://ionicons.com/
        /// </summary>
        public string Icon
        {
            // Icon holds an IonIcons name value, not an image path.
            get { return _icon; }
            set
            {
                _icon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }

        /// <summary>
        /// Child services list
        /// </summary>
        public List<EstablishmentServiceItemViewModel> ServicesItems
        {
            get { return _servicesItems; }
            set
            {
                _servicesItems = value;
                OnPropertyChanged(nameof(ServicesItems));
            }
        }
        #endregion
    }
}
