// Stands in for Android.Widget (Mono.Android): text, edit, button, image and linear layout views that
// keep their text, hint, colours, input type and image.
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }

        public string Hint { get; set; }

        public int CurrentTextColor { get; private set; } = Color.Black.ToArgb();

        public InputTypes InputType { get; set; } = InputTypes.ClassText;

        public void SetTextColor(Color color)
        {
            CurrentTextColor = color.ToArgb();
        }

        /// <summary>About half an em (14 px text) per character, one line high.</summary>
        protected override (int Width, int Height) MeasureContent()
        {
            string shown = string.IsNullOrEmpty(Text) ? Hint ?? "" : Text;
            // Font, size and line breaks are ignored: "Hello" measures 40 by 20 whatever its
            // style, unlike Android, which measures the rendered text.
            return (shown.Length * 8, 20);
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public Bitmap Bitmap { get; private set; }

        public void SetImageBitmap(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        protected override (int Width, int Height) MeasureContent()
        {
            return Bitmap == null ? (0, 0) : (Bitmap.Width, Bitmap.Height);
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }
}
