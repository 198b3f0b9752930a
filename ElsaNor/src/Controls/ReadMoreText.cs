using Xamarin.Forms;

namespace ElsaNor.Controls
{
    /// <summary>
    /// Bind to get a text display in the this "Read more / Read less "
    /// </summary>
    public class ReadMoreText : BindableObject
    {
        /// <summary>
        /// Property Text for text of this "Read more / Read less"
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ReadMoreText), string.Empty);

        /// <summary>
        /// Property Title for text title of this "Read more / Read less"
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(ReadMoreText), string.Empty);

        /// <summary>
        /// An item whose Text is null, empty or whitespace is skipped entirely by ReadMore, title
        /// included.
        /// </summary>
        public string Text
        {
            get => (string) GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// This is optional. A blank title adds no span, and a set one is styled with
        /// ReadMore.TitleStyle.
        /// </summary>
        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
    }
}
