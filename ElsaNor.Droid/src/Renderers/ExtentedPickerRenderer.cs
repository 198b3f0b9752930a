/*
 * Android renderer registered for ExtendedPicker. When the picker has a positive border width, it
 * replaces the native control's background with a stroked rectangle in the border color. It
 * applies the border when a new element is attached, and again whenever BorderWidth or BorderColor
 * changes.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Views;

using ElsaNor.Controls;

using System.ComponentModel;

using Xamarin.Forms.Platform.Android;
using PickerRenderer = Xamarin.Forms.Platform.Android.PickerRenderer;

[assembly: Xamarin.Forms.ExportRenderer(typeof(ElsaNor.Controls.ExtendedPicker), typeof(ElsaNor.Droid.Renderers.ExtentedPickerRenderer))]

namespace ElsaNor.Droid.Renderers
{
    public class ExtentedPickerRenderer : PickerRenderer
    {
        public ExtentedPickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Picker> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // NewElement is null when the renderer is being detached, and the as cast gives
                // null for a plain Picker. In both cases the border is left untouched.
                var picker = e.NewElement as ExtendedPicker;

                if (picker != null)
                {
                    UpdateBorder(picker);
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == ExtendedPicker.BorderWidthProperty.PropertyName ||
                e.PropertyName == ExtendedPicker.BorderColorProperty.PropertyName)
            {
                UpdateBorder(Element as ExtendedPicker);
            }
        }

        private void UpdateBorder(ExtendedPicker picker)
        {
            // A null picker, or a width of zero or less, removes the control's background entirely
            // rather than restoring a previous one.
            if (picker != null && picker.BorderWidth > 0)
            {
                var border = new ShapeDrawable(new RectShape());
                border.Paint.Color = picker.BorderColor.ToAndroid();
                // For example, a BorderWidth of 2 gives a 10-pixel stroke.
                border.Paint.StrokeWidth = picker.BorderWidth * 5;  // by default picker border not clear. Need to simulate a strength value to separate bg and border
                border.Paint.SetStyle(Paint.Style.Stroke);
                Control.Background = border;
            }
            else
            {
                Control.Background = null;
            }
        }
    }
}
