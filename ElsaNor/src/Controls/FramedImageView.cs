/*
 * Builds a fixed tree in the constructor: a Frame with padding 4 and no shadow holds a Grid, where
 * a cached, aspect-filling picture sits beneath a centred label. Five bindable properties each
 * push their new value into one of those children. The children are readonly and exist before any
 * property can change, so every callback can reach them. A callback fires only on a change, so a
 * property left at its default leaves the child's own default in place.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace ElsaNor.Controls
{
    /// <summary>
    /// A picture in a frame of FrameColor, with an optional caption (Text, in FontSize and
    /// TextColor) centred over it.
    /// </summary>
    public class FramedImageView : ContentView
    {
        /// <summary>
        /// Setting null clears the picture's source.
        /// </summary>
        public static readonly BindableProperty PictureSourceProperty =
            BindableProperty.Create(nameof(PictureSource), typeof(ImageSource), typeof(FramedImageView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((FramedImageView)bindable)._picture.Source = (ImageSource)newValue);

        public static readonly BindableProperty FrameColorProperty =
            BindableProperty.Create(nameof(FrameColor), typeof(Color), typeof(FramedImageView), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((FramedImageView)bindable)._frame.BorderColor = (Color)newValue);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(FramedImageView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((FramedImageView)bindable)._caption.Text = (string)newValue);

        /// <summary>
        /// The default of -1 never reaches the label, because callbacks fire only on a change; the
        /// label keeps its own font size until FontSize is set.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(FramedImageView), -1d,
                propertyChanged: (bindable, oldValue, newValue) => ((FramedImageView)bindable)._caption.FontSize = (double)newValue);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(FramedImageView), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((FramedImageView)bindable)._caption.TextColor = (Color)newValue);

        private readonly Frame _frame;
        private readonly CachedImage _picture;
        private readonly Label _caption;

        public FramedImageView()
        {
            // AspectFill fills the whole cell and crops whatever overflows, so the frame shows no
            // empty bands.
            _picture = new CachedImage { Aspect = Aspect.AspectFill };
            _caption = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            _frame = new Frame
            {
                Padding = new Thickness(4),
                HasShadow = false,
                Content = new Grid { Children = { _picture, _caption } }
            };
            // The view's content is set only after the whole tree is built.
            Content = _frame;
        }

        public ImageSource PictureSource
        {
            get => (ImageSource)GetValue(PictureSourceProperty);
            set => SetValue(PictureSourceProperty, value);
        }

        public Color FrameColor
        {
            get => (Color)GetValue(FrameColorProperty);
            set => SetValue(FrameColorProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }
    }
}
