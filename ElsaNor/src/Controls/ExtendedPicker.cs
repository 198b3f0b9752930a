/*
 * Adds border colour, border width, padding and text alignment to a picker as bindable properties.
 * The first three are only stored, with defaults Color.Default, 0 and an empty Thickness.
 * TextAlignment is the only one that acts: it copies each new value onto the picker's own
 * HorizontalTextAlignment.
 */
using Xamarin.Forms;

namespace ElsaNor.Controls
{
    /// <summary>
    /// Picker with a border (drawn by the platform renderer from BorderColor and BorderWidth), an
    /// inner padding and a text alignment.
    /// </summary>
    public class ExtendedPicker : Picker
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ExtendedPicker), Color.Default);

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(float), typeof(ExtendedPicker), 0f);

        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(ExtendedPicker), default(Thickness));

        /// <summary>
        /// Passed on to the picker's HorizontalTextAlignment.
        /// </summary>
        public static readonly BindableProperty TextAlignmentProperty =
            BindableProperty.Create(nameof(TextAlignment), typeof(TextAlignment), typeof(ExtendedPicker), TextAlignment.Start,
                propertyChanged: (bindable, oldValue, newValue) => ((Picker)bindable).HorizontalTextAlignment = (TextAlignment)newValue);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public float BorderWidth
        {
            get => (float)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        /// <summary>
        /// The copy happens only when the value changes, so setting Start, which is already the
        /// default, leaves HorizontalTextAlignment as it was.
        /// </summary>
        public TextAlignment TextAlignment
        {
            get => (TextAlignment)GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }
    }
}
