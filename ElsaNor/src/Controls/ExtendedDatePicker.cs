/*
 * Declares six bindable look settings on a date picker: border colour and width, corner radius,
 * shadow, padding and text alignment. Their defaults are Color.Default, 0, 0, false, an empty
 * Thickness and Start. None of them has a change callback, so this class applies nothing itself,
 * and a value has an effect only where other code reads the property. The wrappers only call
 * GetValue and SetValue, so styles and bindings that target the property fields behave the same as
 * the wrappers.
 */
using Xamarin.Forms;

namespace ElsaNor.Controls
{
    /// <summary>
    /// Date picker with the look settings of a framed field: border, corner radius, shadow, inner
    /// padding and text alignment, for the platform renderer to draw.
    /// </summary>
    public class ExtendedDatePicker : DatePicker
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ExtendedDatePicker), Color.Default);

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(float), typeof(ExtendedDatePicker), 0f);

        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(ExtendedDatePicker), 0f);

        public static readonly BindableProperty HasShadowProperty =
            BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(ExtendedDatePicker), false);

        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(ExtendedDatePicker), default(Thickness));

        /// <summary>
        /// Unlike the TextAlignment of ExtendedPicker, this one has no callback, so it never
        /// changes the picker's HorizontalTextAlignment.
        /// </summary>
        public static readonly BindableProperty TextAlignmentProperty =
            BindableProperty.Create(nameof(TextAlignment), typeof(TextAlignment), typeof(ExtendedDatePicker), TextAlignment.Start);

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

        public float CornerRadius
        {
            get => (float)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public bool HasShadow
        {
            get => (bool)GetValue(HasShadowProperty);
            set => SetValue(HasShadowProperty, value);
        }

        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        public TextAlignment TextAlignment
        {
            get => (TextAlignment)GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }
    }
}
