/*
 * A Frame with zero margin and padding that clips its content to its own bounds, and exposes a
 * bindable BorderWidth that defaults to 0.
 */
using Xamarin.Forms;

namespace ElsaNor.Controls
{
    public class CircleFrame : Frame
    {
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(CircleFrame),
                0.0, BindingMode.TwoWay);

        public double BorderWidth
        {
            get => (double)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public CircleFrame()
        {
            Margin = new Thickness(0);
            Padding = new Thickness(0);
            IsClippedToBounds = true;
        }
    }
}
