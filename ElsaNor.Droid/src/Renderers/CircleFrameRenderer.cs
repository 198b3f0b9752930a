/*
 * Frame renderer that paints its element as a circle. Each Draw builds a rounded background from
 * the element's background colour and draws a filled circle in the border colour, then lets the
 * base frame draw on top.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;

using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(ElsaNor.Controls.CircleFrame), typeof(ElsaNor.Droid.Renderers.CircleFrameRenderer))]

namespace ElsaNor.Droid.Renderers
{
    public class CircleFrameRenderer : FrameRenderer
    {
        public CircleFrameRenderer(Context context) : base(context)
        {
        }

        public override void Draw(Canvas canvas)
        {
            // The smaller side sets the diameter, so a 200x120 canvas gives a circle 120 wide and
            // a corner radius of 60.
            var circleRectSize = Math.Min(canvas.Height, canvas.Width);

            GradientDrawable background = new GradientDrawable();
            background.SetCornerRadius((circleRectSize) / 2.0f);
            // There is one state set, enabled and not pressed; the minus sign marks a state that
            // must be absent.
            int[][] states =
            {
                new int[]
                {
                    global::Android.Resource.Attribute.StateEnabled, // enabled
                    -global::Android.Resource.Attribute.StatePressed // unpressed
                },
            };

            int[] colors =
            {
                Element.BackgroundColor.ToAndroid(),
            };

            // API 21 and above get a ColorStateList; older devices get the plain ARGB colour.
            if ((int) Build.VERSION.SdkInt >= 21)
            {
                background.SetColor(new Android.Content.Res.ColorStateList(states, colors));
            }
            else
            {
                background.SetColor(Element.BackgroundColor.ToAndroid().ToArgb());
            }

            // The drawable is rebuilt and reassigned on every Draw, so colour changes show on the
            // next redraw.
            Background = background;

            Rect rect = new Rect();
            canvas.GetClipBounds(rect);
            using (Paint borderPaint = new Paint())
            using (Path borderPath = new Path())
            using (Path.Direction direction = Path.Direction.Cw)
            using (Paint.Style pathStyle = Paint.Style.FillAndStroke)
            {
                borderPath.AddCircle(rect.Top + (canvas.Height / 2), rect.Left + (canvas.Width / 2), circleRectSize / 2, direction);
                borderPaint.SetStyle(pathStyle);
                borderPaint.Color = Element.BorderColor.ToAndroid();
                // The border circle is drawn before base.Draw, so the frame's content paints over
                // it.
                canvas.DrawPath(borderPath, borderPaint);
            }

            base.Draw(canvas);
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }
    }
}
