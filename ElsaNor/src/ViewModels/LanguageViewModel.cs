/*
 * Holds one language choice: an identifier value and a display label, both required non-null.
 * Selected can be changed only from within the same assembly.
 */
using System;

namespace ElsaNor.ViewModels
{
    public class LanguageViewModel : BaseNotifyPropertyChanged
    {
        public string Value { get; private set; }
        public string Label { get; private set; }
        public bool Selected { get; internal set; }

        public LanguageViewModel(string value, string label)
        {
            this.Value = value ?? throw new ArgumentNullException(nameof(value));
            this.Label = label ?? throw new ArgumentNullException(nameof(label));
        }
    }
}
