/*
 * Entry renderer that removes the native background, margins and padding, so only the text is
 * shown. These changes are applied only when the renderer gets its first element.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Debug = System.Diagnostics.Debug;

[assembly: Xamarin.Forms.ExportRenderer(typeof(ElsaNor.Controls.NoBorderEntry), typeof(ElsaNor.Droid.Renderers.NoBorderEntryRenderer))]

namespace ElsaNor.Droid.Renderers
{
    public class NoBorderEntryRenderer : EntryRenderer
    {
        public NoBorderEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                // Clearing the background removes the default EditText underline along with the
                // padding that comes from it.
                Control.Background = null;

                ViewGroup.MarginLayoutParams layoutParams =
                    new ViewGroup.MarginLayoutParams(Control.LayoutParameters);

                layoutParams.SetMargins(0, 0, 0, 0);

                // The same zero-margin parameters go on both the renderer and the native control,
                // and padding is cleared on both.
                LayoutParameters = layoutParams;

                Control.LayoutParameters = layoutParams;
                Control.SetPadding(0, 0, 0, 0);
                SetPadding(0, 0, 0, 0);
            }
        }
    }
}
