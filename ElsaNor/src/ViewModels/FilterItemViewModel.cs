/*
 * Holds one selectable filter entry with a label, an id and child entries, and announces only real
 * changes to Selected.
 */
using Xamarin.Forms;
using System.Collections.Generic;

namespace ElsaNor.ViewModels
{
    public class FilterItemViewModel : BindableObject
    {
        public string Label { get; set; }
        public long Id { get; set; } = -1;

        public List<FilterItemViewModel> Children { get; set; } = new List<FilterItemViewModel>();

        private bool _selected;

        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                // Equal values are ignored, so neither PropertyChanging nor PropertyChanged fires
                // on a repeat set.
                if (_selected != value)
                {
                    OnPropertyChanging(nameof(Selected));
                    _selected = value;
                    OnPropertyChanged(nameof(Selected));
                }
            }
        }
    }
}
