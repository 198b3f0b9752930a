/*
 * Wraps a text entry in a frame that adds optional left and right icons, a focus border colour and
 * an error state, and re-raises the entry's focus, text and completion events with the frame as
 * sender. The inner entry's events drive everything: focus clears the error flag and swaps the
 * border to FocusedBorderColor, unfocus puts the saved colour back, and focus, unfocus and text
 * changes refresh both icons for non-password fields. Icon choice depends on whether the entry
 * holds text, with a fill image used once text exists. A tap on the right icon toggles password
 * masking, clears the text or focuses the entry, in that order of preference.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using FFImageLoading;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FramedEntry : Frame
    {
        #region Bindable
        public Color FocusedBorderColor
        {
            get
            {
                return (Color)GetValue(FocusedBorderColorProperty);
            }
            set
            {
                SetValue(FocusedBorderColorProperty, value);
            }
        }
        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }
        public String FontFamily
        {
            get { return (String)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }
        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }
        public Double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }
        /// <summary>
        /// Marks the field as a password field; it stays fixed, while the inner entry's own
        /// IsPassword flag holds the current masked or shown state that the right-icon tap flips.
        /// </summary>
        public bool IsPassword
        {
            get { return (bool)GetValue(IsPasswordProperty); }
            set { SetValue(IsPasswordProperty, value); }
        }
        public Keyboard Keyboard
        {
            get { return (Keyboard)GetValue(KeyboardProperty); }
            set { SetValue(KeyboardProperty, value); }
        }
        /// <summary>
        /// Setting it true puts the frame in the Error visual state; focusing the entry sets it
        /// back to false.
        /// </summary>
        public bool IsOnError
        {
            get { return (bool)GetValue(IsOnErrorProperty); }
            set { SetValue(IsOnErrorProperty, value); }
        }

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public ICommand ReturnCommand
        {
            get { return (ICommand)GetValue(ReturnCommandProperty); }
            set { SetValue(ReturnCommandProperty, value); }
        }

        public object ReturnCommandParameter
        {
            get { return GetValue(ReturnCommandParameterProperty); }
            set { SetValue(ReturnCommandParameterProperty, value); }
        }

        public string LeftImage
        {
            get { return (string)GetValue(LeftImageProperty); }
            set { SetValue(LeftImageProperty, value); }
        }

        public string LeftFillImage
        {
            get { return (string)GetValue(LeftFillImageProperty); }
            set { SetValue(LeftFillImageProperty, value); }
        }
        public string RightImage
        {
            get { return (string)GetValue(RightImageProperty); }
            set { SetValue(RightImageProperty, value); }
        }
        public string RightFillImage
        {
            get { return (string)GetValue(RightFillImageProperty); }
            set { SetValue(RightFillImageProperty, value); }
        }

        public Dictionary<string, string> LeftImageReplacement
        {
            get { return (Dictionary<string, string>)GetValue(LeftImageReplacementProperty); }
            set { SetValue(LeftImageReplacementProperty, value); }
        }
        public Dictionary<string, string> RightImageReplacement
        {
            get { return (Dictionary<string, string>)GetValue(RightImageReplacementProperty); }
            set { SetValue(RightImageReplacementProperty, value); }
        }

        public string RightPasswordImage
        {
            get { return (string)GetValue(RightPasswordImageProperty); }
            set { SetValue(RightPasswordImageProperty, value); }
        }


        public Dictionary<string, string> RightPasswordImageReplacement
        {
            get { return (Dictionary<string, string>)GetValue(RightPasswordImageReplacementProperty); }
            set { SetValue(RightPasswordImageReplacementProperty, value); }
        }

        public Dictionary<string, string> RightPasswordShowImageReplacement
        {
            get { return (Dictionary<string, string>)GetValue(RightPasswordShowImageReplacementProperty); }
            set { SetValue(RightPasswordShowImageReplacementProperty, value); }
        }
        #endregion

        #region Private
        /// <summary>
        /// Border colour from before focus, restored on unfocus. _originalColorSaved stays false until a
        /// focus actually changes the border, and the unfocus handler restores only once it is true.
        /// </summary>
        Color _originalColor;
        /// <summary>
        /// Once set it is never cleared, so every later unfocus restores the colour saved by the
        /// most recent focus that changed the border.
        /// </summary>
        bool _originalColorSaved;
        #endregion


        #region Events
        /// <summary>
        /// Raised from the inner entry's matching events with this frame as sender instead of the
        /// entry.
        /// </summary>
        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler Completed;
        #endregion
        #region Constructors
        public FramedEntry()
        {
            // InitializeComponent must run first, because every Update method returns early while
            // the inner entry is still null.
            InitializeComponent();

            // Update Style
            UpdateFonts();
            // Copies the current font and colour values into the entry once it exists; later
            // changes reach it through the property callbacks.
            UpdateTextColor();

            entry.Focused += (sender, e) =>
            {
                // Clearing the flag makes the IsOnError callback return the frame to the Normal
                // visual state, and the two-way binding passes false back to the bound source.
                if (IsOnError)
                {
                    IsOnError = false;
                }
                // The colour is saved only when the border will actually change; if it already
                // equals FocusedBorderColor, nothing is stored and the flag keeps its earlier
                // value.
                if (BorderColor != FocusedBorderColor)
                {
                    _originalColor = BorderColor;
                    _originalColorSaved = true;
                    BorderColor = FocusedBorderColor;
                }

                // Password fields skip this refresh here, on unfocus and on text change, so their
                // right icon changes only through the tap handler or a binding context change.
                if (!IsPassword)
                {
                    UpdateLeftIcons();
                    UpdateRightIcons();
                }

                Focused?.Invoke(this, e);
            };
            entry.Unfocused += (sender, e) =>
            {
                // If nothing was saved on focus, the border is left as it is.
                if (_originalColorSaved)
                {
                    BorderColor = _originalColor;
                }

                if (!IsPassword)
                {
                    UpdateLeftIcons();
                    UpdateRightIcons();
                }

                Unfocused?.Invoke(this, e);
            };
            entry.TextChanged += (_, e) =>
            {
                if (!IsPassword)
                {
                    UpdateLeftIcons();
                    UpdateRightIcons();
                }

                TextChanged?.Invoke(this, e);
            };
            entry.Completed += (_, e) =>
            {
                Completed?.Invoke(this, e);
            };
        }

        /// <summary>
        /// Image properties have no change callbacks, so a new binding context is one of the points
        /// where bound icon values get applied; a null context leaves the icons as they are.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext != null)
            {
                UpdateLeftIcons();
                UpdateRightIcons();
            }
        }

        void UpdateLeftIcons()
        {
            if (entry == null) return;

            // Picks the fill image once the entry has text, falling back to LeftImage when no fill
            // image is set: empty text gives LeftImage, text "abc" with LeftFillImage null gives
            // LeftImage too, and if that is null or empty the icon is hidden.
            string imageSource = (string.IsNullOrEmpty(entry.Text) ? LeftImage : LeftFillImage) ?? LeftImage;
            var leftImageReplacementDictionary = LeftImageReplacement;

            if (string.IsNullOrEmpty(imageSource))
            {
                if (leftIcon.IsVisible)
                {
                    leftIcon.IsVisible = false;
                }
            }
            else
            {
                // The map is assigned even when null, replacing whatever map the icon held before.
                leftIcon.ReplaceStringMap = leftImageReplacementDictionary;
                leftIcon.Source = imageSource;
                if (!leftIcon.IsVisible)
                {
                    leftIcon.IsVisible = true;
                }
            }
        }
        void UpdateRightIcons()
        {
            if (entry == null) return;

            // Same choice as the left icon, then overridden below for password fields that have a
            // toggle image.
            string imageSource = (string.IsNullOrEmpty(entry.Text) ? RightImage : RightFillImage) ?? RightImage;
            var rightImageReplacementDictionary = RightImageReplacement;

            // Password mode keeps one image and swaps only the replacement map: a masked entry
            // uses RightPasswordImageReplacement, a shown one RightPasswordShowImageReplacement.
            if (IsPassword && !string.IsNullOrEmpty(RightPasswordImage))
            {
                imageSource = RightPasswordImage;
                rightImageReplacementDictionary = entry.IsPassword ? RightPasswordImageReplacement : RightPasswordShowImageReplacement;
            }

            if (string.IsNullOrEmpty(imageSource))
            {
                if (rightIcon.IsVisible)
                {
                    rightIcon.IsVisible = false;
                }
            }
            else
            {
                rightIcon.ReplaceStringMap = rightImageReplacementDictionary;
                rightIcon.Source = imageSource;
                if (!rightIcon.IsVisible)
                {
                    rightIcon.IsVisible = true;
                }
            }
        }

        void UpdateFonts()
        {
            if (entry == null) return;

            entry.FontSize = FontSize;
            entry.FontFamily = FontFamily;
            entry.FontAttributes = FontAttributes;
        }

        void UpdateTextColor()
        {
            if (entry == null) return;

            entry.TextColor = TextColor;
            entry.PlaceholderColor = TextColor;
        }

        /// <summary>
        /// Three cases in priority: a password field with a toggle image flips masking and redraws
        /// the right icon; otherwise a field with text is cleared, which raises TextChanged and so
        /// refreshes the icons; an empty field just receives focus.
        /// </summary>
        void OnTapGestureRightRecognizerTapped(object sender, EventArgs args)
        {
            if (!string.IsNullOrEmpty(RightPasswordImage) && IsPassword)
            {
                // Example: entry.IsPassword true hides the text; the tap sets it false, and
                // UpdateRightIcons then picks the show replacement map.
                entry.IsPassword = !entry.IsPassword;
                UpdateRightIcons();
            }
            else if (!string.IsNullOrEmpty(entry.Text))
            {
                entry.Text = string.Empty;
            }
            else
            {
                entry.Focus();
            }



        }

        /// <summary>
        /// The left icon only moves focus to the entry.
        /// </summary>
        void OnTapGestureLeftRecognizerTapped(object sender, EventArgs args)
        {
            entry.Focus();
        }

        /// <summary>
        /// Moves keyboard focus to the inner entry for callers outside the control.
        /// </summary>
        public void FocusEntry()
        {
            entry.Focus();
        }
        #endregion
    }
}
