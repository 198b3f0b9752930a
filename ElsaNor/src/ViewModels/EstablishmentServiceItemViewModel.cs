using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    /// <summary>
    /// View model of an item in subset of <see cref="EstablishmentServiceViewModel.ServicesItems"/>
    /// </summary>
    public class EstablishmentServiceItemViewModel : BindableObject
    {
        #region Properities
        private string _id;
        private string _label;

        /// <summary>
        /// Service object identifier
        /// </summary>
        public string Id
        {
            get { return _id; }
            set
            {
                // Id is stored as given. This class does not check it for null or duplicates.
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        /// <summary>
        /// Service item label
        /// </summary>
        public string Label
        {
            get { return _label; }
            set 
            { 
                _label = value;
                OnPropertyChanged(nameof(Label));
            }
        }
        #endregion

        public EstablishmentServiceItemViewModel(string id, string label)
        {
            // Fields are set directly, so no PropertyChanged is raised. That is fine here because
            // nothing is bound yet during construction.
            _label = label;
            _id = id;
        }
    }
}
