/*
 * Shows a block of text that can be shortened and expanded by tapping a "more/less" link, with an
 * optional title above and an optional subtitle below the text. Each bindable property's change
 * callback pushes its value into one of four child labels, so the layout reacts to bindings
 * without any explicit refresh. The shortened form comes from cutting the text at a character
 * limit, limiting the line count, or both. The link is an underlined span whose tap flips the body
 * label between the shortened and the full form. The control counts as expanded exactly when the
 * body label holds the full Text and has no line limit.
 */
namespace ElsaNor.Controls
{
    using global::System;
    using global::Xamarin.Forms;

    public class LearnMore : StackLayout
    {
        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create("TitleText", typeof(string), typeof(LearnMore),
            propertyChanged: (bindable, oldValue, newValue) => ((LearnMore)bindable).UpdateTitle());

        public static readonly BindableProperty SubTitleTextProperty = BindableProperty.Create("SubTitleText", typeof(string), typeof(LearnMore),
            propertyChanged: (bindable, oldValue, newValue) => ((LearnMore)bindable).UpdateSubTitle());

        /// <summary>
        /// The default is taken from Label's own font size default, and changes are copied straight
        /// onto the body label only.
        /// </summary>
        public static readonly BindableProperty TextFontSizeProperty = BindableProperty.Create("TextFontSize", typeof(double), typeof(LearnMore), Label.FontSizeProperty.DefaultValue,
            propertyChanged:(bindable, oldValue, newValue) => ((LearnMore)bindable)._lblTxt.FontSize = (double)newValue);

        /// <summary>
        /// Text, TruncateLength and MaxLines all rerun UpdateText, so the body label and link
        /// always reflect their latest combination.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(LearnMore), string.Empty,
            propertyChanged: (bindable, oldValue, newValue) => ((LearnMore)bindable).UpdateText());

        public static readonly BindableProperty TruncateLengthProperty = BindableProperty.Create("TruncateLength", typeof(int), typeof(LearnMore), 250,
            propertyChanged: (bindable, oldValue, newValue) => ((LearnMore)bindable).UpdateText());

        /// <summary>
        /// A value of zero or less means no line limit; UpdateText maps it to -1 on the label.
        /// </summary>
        public static readonly BindableProperty MaxLinesProperty = BindableProperty.Create("MaxLines", typeof(int), typeof(LearnMore), -1,
            propertyChanged: (bindable, oldValue, newValue) => ((LearnMore)bindable).UpdateText());

        /// <summary>
        /// LessText and MoreText only relabel the link; they never change which form of the text is
        /// shown.
        /// </summary>
        public static readonly BindableProperty LessTextProperty = BindableProperty.Create("LessText", typeof(string), typeof(LearnMore), string.Empty,
            propertyChanged: (bindable, oldValue, newValue) => ((LearnMore)bindable).UpdateBtnText());

        public static readonly BindableProperty MoreTextProperty = BindableProperty.Create("MoreText", typeof(string), typeof(LearnMore), string.Empty,
            propertyChanged: (bindable, oldValue, newValue) => ((LearnMore)bindable).UpdateBtnText());

        /// <summary>
        /// The string is a resource key, not a style, so SetDynamicResource makes the title follow
        /// later changes to that resource.
        /// </summary>
        public static readonly BindableProperty TitleStyleProperty = BindableProperty.Create("TitleStyle", typeof(string), typeof(LearnMore), string.Empty,
            propertyChanged: (bindable, oldValue, newValue) => { ((LearnMore)bindable)._titleTxt.SetDynamicResource(StyleProperty, Convert.ToString(newValue)); });

        public static readonly BindableProperty TextStyleProperty = BindableProperty.Create("TextStyle", typeof(string), typeof(LearnMore), string.Empty,
            propertyChanged: (bindable, oldValue, newValue) => { ((LearnMore)bindable)._lblTxt.SetDynamicResource(StyleProperty, Convert.ToString(newValue)); });

        public static readonly BindableProperty ButtonStyleProperty = BindableProperty.Create("ButtonStyle", typeof(string), typeof(LearnMore), string.Empty,
            propertyChanged: (bindable, oldValue, newValue) => { ((LearnMore)bindable)._btnMore.SetDynamicResource(StyleProperty, Convert.ToString(newValue)); });

        /// <summary>
        /// Applies to the link label alone, placing it within the stack's width.
        /// </summary>
        public static readonly BindableProperty LearnModeAlignmentProperty = BindableProperty.Create("LearnModeAlignment", typeof(LayoutOptions), typeof(LearnMore), LayoutOptions.Start,
            propertyChanged: (bindable, oldValue, newValue) => { ((LearnMore)bindable)._btnMore.HorizontalOptions = (LayoutOptions)newValue; });

        /// <summary>
        /// Read once in the constructor, so changing these afterwards affects only instances
        /// created later.
        /// </summary>
        public static string MoreTextDefault { get; set; }

        public static string LessTextDefault { get; set; }

        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }

        public string SubTitleText
        {
            get => (string)GetValue(SubTitleTextProperty);
            set => SetValue(SubTitleTextProperty, value);
        }

        public double TextFontSize
        {
            get => (double)GetValue(TextFontSizeProperty);
            set => SetValue(TextFontSizeProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public int TruncateLength
        {
            get => (int)GetValue(TruncateLengthProperty);
            set => SetValue(TruncateLengthProperty, value);
        }

        public int MaxLines
        {
            get => (int)GetValue(MaxLinesProperty);
            set => SetValue(MaxLinesProperty, value);
        }

        public string LessText
        {
            get => (string)GetValue(LessTextProperty);
            set => SetValue(LessTextProperty, value);
        }

        public string MoreText
        {
            get => (string)GetValue(MoreTextProperty);
            set => SetValue(MoreTextProperty, value);
        }

        public string TitleStyle
        {
            get => (string)GetValue(TitleStyleProperty);
            set => SetValue(TitleStyleProperty, value);
        }

        public string TextStyle
        {
            get => (string)GetValue(TextStyleProperty);
            set => SetValue(TextStyleProperty, value);
        }

        public string ButtonStyle
        {
            get => (string)GetValue(ButtonStyleProperty);
            set => SetValue(ButtonStyleProperty, value);
        }

        public LayoutOptions LearnModeAlignment
        {
            get => (LayoutOptions)GetValue(LearnModeAlignmentProperty);
            set => SetValue(LearnModeAlignmentProperty, value);
        }

        private readonly Label _titleTxt;
        private readonly Label _subTitleTxt;
        private readonly Label _lblTxt;
        /// <summary>
        /// A Label rather than a Button; the tap is handled by the span inside it.
        /// </summary>
        private readonly Label _btnMore;
        private readonly UnderlineSpan _spanMore;

        public LearnMore()
        {
            _titleTxt = new Label { IsVisible = false };
            _subTitleTxt = new Label { IsVisible = false };
            _lblTxt = new Label();
            _btnMore = new Label { HorizontalOptions = LayoutOptions.Start, IsVisible = false };
            _spanMore = new UnderlineSpan();
            // Tapping the underlined span toggles between the short and full text through
            // SwitchState.
            _spanMore.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(SwitchState) });
            _btnMore.FormattedText = new FormattedString();
            _btnMore.FormattedText.Spans.Add(_spanMore);
            // These assignments come after the labels exist because their change callback,
            // UpdateBtnText, reads _lblTxt.Text.
            MoreText = MoreTextDefault;
            LessText = LessTextDefault;
            // Child order puts the subtitle after the body text and the link last.
            Children.Add(_titleTxt);
            Children.Add(_lblTxt);
            Children.Add(_subTitleTxt);
            Children.Add(_btnMore);
        }

        /// <summary>
        /// Cuts Text to TruncateLength characters, then back to the last space, and appends "...".
        /// Example with limit 10 and "hello big world": "hello big " ends in a space at index 9,
        /// giving "hello big...". With no space, all 10 characters are kept before the "...". A
        /// limit of -1 or text within the limit returns Text unchanged.
        /// </summary>
        private string GetShortText()
        {
            var acutalText = Text;
            if (!string.IsNullOrEmpty(acutalText) && TruncateLength != -1 && acutalText.Length > TruncateLength)
            {
                acutalText = acutalText.Substring(0, TruncateLength);
                var lastSpace = acutalText.LastIndexOf(' ');
                acutalText = (lastSpace >= 0 ? acutalText.Substring(0, lastSpace) : acutalText) + "...";
            }
            return acutalText;
        }

        /// <summary>
        /// The title label is hidden rather than emptied when TitleText is null or empty;
        /// UpdateSubTitle follows the same rule.
        /// </summary>
        private void UpdateTitle()
        {
            if (!string.IsNullOrEmpty(TitleText))
            {
                _titleTxt.Text = TitleText;
                _titleTxt.IsVisible = true;
            }
            else
            {
                _titleTxt.IsVisible = false;
            }
        }

        private void UpdateSubTitle()
        {
            if (!string.IsNullOrEmpty(SubTitleText))
            {
                _subTitleTxt.Text = SubTitleText;
                _subTitleTxt.IsVisible = true;
            }
            else
            {
                _subTitleTxt.IsVisible = false;
            }
        }

        /// <summary>
        /// Always resets to the collapsed form, so changing Text or a limit while expanded
        /// collapses the control again.
        /// </summary>
        private void UpdateText()
        {
            _lblTxt.Text = GetShortText();
            // A positive MaxLines gives tail-truncated lines; otherwise text wraps without limit.
            _lblTxt.LineBreakMode = MaxLines > 0 ? LineBreakMode.TailTruncation : LineBreakMode.WordWrap;
            _lblTxt.MaxLines = MaxLines > 0 ? MaxLines : -1;
            // With no text to show, the whole control, including title and subtitle, is hidden.
            if (string.IsNullOrEmpty(_lblTxt.Text))
            {
                IsVisible = false;
            }
            else
            {
                if (!IsVisible)
                {
                    IsVisible = true;
                }
                var visible = _btnMore.IsVisible;
                // Nothing is shortened by either the character limit or the line limit, so the
                // link has no purpose and is hidden.
                if (_lblTxt.Text == Text && _lblTxt.MaxLines == -1)
                {
                    if (visible)
                    {
                        _btnMore.IsVisible = false;
                    }
                }
                else
                {
                    // The control is in its collapsed state here, so the link offers to show more.
                    _spanMore.Text = MoreText;
                    if (!visible)
                    {
                        _btnMore.IsVisible = true;
                    }
                }
            }
        }

        private void UpdateBtnText()
        {
            // Decides only by whether the label's text differs from Text; the line limit is not
            // considered here.
            _spanMore.Text = _lblTxt.Text != Text ? MoreText : LessText;
        }

        /// <summary>
        /// Uses the same expanded test as UpdateText: when expanded, it restores the shortened text
        /// and line limit. Otherwise it shows the full Text with unlimited word-wrapped lines and
        /// relabels the link with LessText.
        /// </summary>
        private void SwitchState()
        {
            if (_lblTxt.Text == Text && _lblTxt.MaxLines == -1)
            {
                _lblTxt.Text = GetShortText();
                _spanMore.Text = MoreText;
                _lblTxt.LineBreakMode = MaxLines > 0 ? LineBreakMode.TailTruncation : LineBreakMode.WordWrap;
                _lblTxt.MaxLines = MaxLines > 0 ? MaxLines : -1;
            }
            else
            {
                _lblTxt.Text = Text;
                _spanMore.Text = LessText;
                _lblTxt.LineBreakMode = LineBreakMode.WordWrap;
                _lblTxt.MaxLines = -1;
            }
        }
    }
}
