/*
 * A bindable staff entry with name, job and image text. Each setter stores the value and raises
 * PropertyChanged on every assignment, including when the new value equals the old one, so bound
 * views are told each time.
 */
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class StaffViewModel : BindableObject
    {
        #region Properties
        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        private string _job;

        public string Job
        {
            get
            {
                return _job;
            }
            set
            {
                _job = value;
                OnPropertyChanged(nameof(Job));
            }
        }

        private string _image;

        public string Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
                OnPropertyChanged(nameof(Image));
            }
        }
        #endregion
    }
}
