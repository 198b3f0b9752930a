/*
 * Holds a titled text block whose TextIsVisible flag flips each time ToogleTextCommand runs; only
 * TextIsVisible goes through SetProperty, while Title and Text are plain auto-properties.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class TravelBookDetailsItemViewModel : BaseNotifyPropertyChanged
    {
        private bool _textIsVisible;
        public ICommand ToogleTextCommand { get; }

        public string Title { get; set; }

        public string Text { get; set; }

        public bool TextIsVisible
        {
            get { return _textIsVisible; }
            set { SetProperty(ref _textIsVisible, value); }
        }

        public TravelBookDetailsItemViewModel() : base()
        {
            // The backing field starts false, so the first run sets TextIsVisible to true and the
            // next sets it back.
            ToogleTextCommand = new Command(() =>
            {
                TextIsVisible = !TextIsVisible;
            });
        }
    }
}
