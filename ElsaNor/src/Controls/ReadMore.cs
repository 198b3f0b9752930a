using System.Linq;
using Xamarin.Forms;

namespace ElsaNor.Controls
{
    /// <summary>
    /// Manage the text "Read more / Read less" of the Learn more
    /// </summary>
    public class ReadMore : StackLayout
    {
        #region Biding

        /// <summary>
        /// Public structure for the fill-in the text this "Read more / Read less "
        /// </summary>
        public ReadMoreText[] TextList
        {
            get => (ReadMoreText[]) GetValue(TextListProperty);
            set => SetValue(TextListProperty, value);
        }

        /// <summary>
        /// Allow you to manage and set the fill paragraph lines mas in the this "Read more / Read less"
        /// </summary>
        public int MaxLines
        {
            get => (int) GetValue(MaxLinesProperty);
            set => SetValue(MaxLinesProperty, value);
        }

        /// <summary>
        /// Public string for the text "less" of this "Read more / Read less"
        /// </summary>
        public string LessText
        {
            get => (string) GetValue(LessTextProperty);
            set => SetValue(LessTextProperty, value);
        }

        /// <summary>
        /// public string for the text "more" of this "Read more / Read less"
        /// </summary>
        public string MoreText
        {
            get => (string) GetValue(MoreTextProperty);
            set => SetValue(MoreTextProperty, value);
        }

        /// <summary>
        /// Public &lt;Style&gt; for the Title display in this "Read more / Read less"
        /// </summary>
        public Style TitleStyle
        {
            get => (Style) GetValue(TitleStyleProperty);
            set => SetValue(TitleStyleProperty, value);
        }

        /// <summary>
        /// Public &lt;Style&gt; for the text display in this "Read more / Read less"
        /// </summary>
        public Style TextStyle
        {
            get => (Style) GetValue(TextStyleProperty);
            set => SetValue(TextStyleProperty, value);
        }

        /// <summary>
        /// Public &lt;Style&gt; for the button display in this "Read more / Read less"
        /// </summary>
        public Style ButtonStyle
        {
            get => (Style) GetValue(ButtonStyleProperty);
            set => SetValue(ButtonStyleProperty, value);
        }

        #endregion

        /// <summary>
        /// Any change to the list rebuilds the spans and restarts measurement. TitleStyle and
        /// TextStyle are read only during that rebuild, so changing them later has no effect until
        /// the next one.
        /// </summary>
        public static readonly BindableProperty TextListProperty =
            BindableProperty.Create(nameof(TextList), typeof(ReadMoreText[]), typeof(ReadMore), null, BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) => ((ReadMore) bindable).UpdateText());

        /// <summary>
        /// The default of -1 means no limit. Any value of zero or below never applies truncation,
        /// so the text is never cut. Changing it rebuilds and re-measures like a list change.
        /// </summary>
        public static readonly BindableProperty MaxLinesProperty =
            BindableProperty.Create(nameof(MaxLines), typeof(int), typeof(ReadMore), -1, BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) => ((ReadMore) bindable).UpdateText());

        public static readonly BindableProperty LessTextProperty =
            BindableProperty.Create(nameof(LessText), typeof(string), typeof(ReadMore), LearnMore.LessTextDefault, BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) => ((ReadMore) bindable).UpdateBtnText());

        public static readonly BindableProperty MoreTextProperty =
            BindableProperty.Create(nameof(MoreText), typeof(string), typeof(ReadMore), LearnMore.MoreTextDefault, BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) => ((ReadMore) bindable).UpdateBtnText());

        public static readonly BindableProperty TitleStyleProperty =
            BindableProperty.Create(nameof(TitleStyle), typeof(Style), typeof(ReadMore), null, BindingMode.OneWay);

        public static readonly BindableProperty TextStyleProperty =
            BindableProperty.Create(nameof(TextStyle), typeof(Style), typeof(ReadMore), null, BindingMode.OneWay);

        /// <summary>
        /// This style goes straight onto the link, unlike the title and text styles, which are only
        /// read when spans are built.
        /// </summary>
        public static readonly BindableProperty ButtonStyleProperty =
            BindableProperty.Create(nameof(ButtonStyle), typeof(Style), typeof(ReadMore), null, BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) => ((ReadMore) bindable)._btnMore.Style = (Style) newValue);

        private readonly Label _lblTxt;
        private readonly Label _btnMore;
        private double? _lbtHeight;
        private bool _toggled;

        /// <inheritdoc />
        /// <summary>
        /// Initialize this &lt;ReadMore&gt;
        /// </summary>
        public ReadMore()
        {
            _lblTxt = new Label {FormattedText = new FormattedString()};
            // The link starts hidden, with the collapsed wording. ButtonStyle is still null here
            // until it is set.
            _btnMore = new Label {HorizontalOptions = LayoutOptions.Start, IsVisible = false, Text = MoreText, Style = ButtonStyle};
            _btnMore.GestureRecognizers.Add(new TapGestureRecognizer {Command = new Command(SwitchState)});

            // Handlers
            _lblTxt.SizeChanged += _lblTxt_SizeChanged;

            // Stack
            Children.Add(_lblTxt);
            Children.Add(_btnMore);
        }

        /// <summary>
        /// Measurement takes two passes. The first size change after UpdateText records the full,
        /// uncut height and only then applies the line limit. A later, smaller height means lines
        /// were cut, so the link is shown. For example, full text 200 high cut to 3 lines at 60
        /// gives 200 &gt; 60, which shows the link. Nothing here hides it again before the next
        /// rebuild.
        /// </summary>
        private void _lblTxt_SizeChanged(object sender, System.EventArgs e)
        {
            if (!(sender is Label lbl))
                return;
            if (_lbtHeight == null)
            {
                _lbtHeight = lbl.Height;
                if (MaxLines > 0)
                {
                    _lblTxt.LineBreakMode = LineBreakMode.TailTruncation;
                    _lblTxt.MaxLines = MaxLines;
                }
            }
            else if (_lbtHeight > lbl.Height)
                _btnMore.IsVisible = true;
        }

        /// <summary>
        /// Update the text line
        /// </summary>
        private void UpdateText()
        {
            // Clear previous span
            _lblTxt.FormattedText.Spans.Clear();
            // Build Formatted String
            var list = TextList?.Where(T => !string.IsNullOrWhiteSpace(T.Text));
            // Items with blank Text are dropped together with their title. Spans are joined with
            // no separator, so any line breaks must come from the strings themselves.
            if (list != null)

            {
                foreach (var t in list)
                {
                    if (!string.IsNullOrWhiteSpace(t.Title))
                        _lblTxt.FormattedText.Spans.Add(new Span {Text = t.Title, Style = TitleStyle});
                    _lblTxt.FormattedText.Spans.Add(new Span {Text = t.Text, Style = TextStyle});
                }
            }


            // Default state
            _btnMore.IsVisible = false;
            // These resets make the next size change measure the full text again: collapsed state,
            // no recorded height, word wrapping and no line limit.
            _toggled = false;
            _lbtHeight = null;
            _lblTxt.LineBreakMode = LineBreakMode.WordWrap;
            _lblTxt.MaxLines = -1;
            // With no spans the label is hidden. It is shown again once a rebuild yields text.
            if (_lblTxt.FormattedText.Spans.Count == 0)
                _lblTxt.IsVisible = false;
            else if (!_lblTxt.IsVisible)
                _lblTxt.IsVisible = true;
        }

        /// <summary>
        /// The wording follows the current state, so changing LessText or MoreText while expanded
        /// does not flip the link.
        /// </summary>
        private void UpdateBtnText()
        {
            _btnMore.Text = _toggled ? LessText : MoreText;
        }

        /// <summary>
        /// Switches between the cut view (MaxLines with tail truncation) and the full view (-1 with
        /// word wrap). The link keeps its visibility in both views.
        /// </summary>
        private void SwitchState()
        {
            if (_toggled)
            {
                _toggled = false;
                _lblTxt.LineBreakMode = LineBreakMode.TailTruncation;
                _lblTxt.MaxLines = MaxLines;
                _btnMore.Text = MoreText;
            }
            else
            {
                _toggled = true;
                _lblTxt.LineBreakMode = LineBreakMode.WordWrap;
                _lblTxt.MaxLines = -1;
                _btnMore.Text = LessText;
            }
        }
    }
}
