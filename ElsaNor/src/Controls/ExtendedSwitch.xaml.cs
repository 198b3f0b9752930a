/*
 * Implements a two-option toggle built from a left and a right button, where the selected side is
 * shown filled and the other outlined. Each bindable property pushes its value onto the buttons
 * through a change callback, with the two selection flags and the two selection colors all going
 * to UpdateState. The constructor wires the clicks and applies text and colors once, but leaves
 * selection styling until a selection or selection color changes. UpdateState overwrites colors
 * set by UpdateTextColor and UpdateBorderColor, so whichever runs last decides how the buttons
 * look.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Controls
{
    public partial class ExtendedSwitch : ContentView
    {
        #region BindableProperty
        public static readonly BindableProperty LeftTextProperty =
            BindableProperty.Create(nameof(LeftText), typeof(string), typeof(ExtendedSwitch), string.Empty, BindingMode.OneWay, propertyChanged: (b, o, n) => ((ExtendedSwitch)b).UpdateLeftText());

        public static readonly BindableProperty RightTextProperty =
            BindableProperty.Create(nameof(RightText), typeof(string), typeof(ExtendedSwitch), string.Empty, BindingMode.OneWay, propertyChanged: (b, o, n) => ((ExtendedSwitch)b).UpdateRightText());

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ExtendedSwitch), Color.Black, BindingMode.OneWay, propertyChanged: (b, o, n) => ((ExtendedSwitch)b).UpdateTextColor());

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ExtendedSwitch), default(Color), BindingMode.OneWay, propertyChanged: (b, o, n) => ((ExtendedSwitch)b).UpdateBorderColor());

        /// <summary>
        /// Two-way, so a click writes the selection back to a bound view model. Nothing here ties
        /// the two flags together, so setting both true through bindings styles both buttons as
        /// selected.
        /// </summary>
        public static readonly BindableProperty IsLeftOptionSelectedProperty =
            BindableProperty.Create(nameof(IsLeftOptionSelected), typeof(bool), typeof(ExtendedSwitch), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((ExtendedSwitch)b).UpdateState());

        public static readonly BindableProperty IsRightOptionSelectedProperty =
            BindableProperty.Create(nameof(IsRightOptionSelected), typeof(bool), typeof(ExtendedSwitch), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((ExtendedSwitch)b).UpdateState());

        public static readonly BindableProperty SelectedColorProperty =
            BindableProperty.Create(nameof(SelectedColor), typeof(Color), typeof(ExtendedSwitch), default(Color), BindingMode.OneWay, propertyChanged: (b, o, n) => ((ExtendedSwitch)b).UpdateState());

        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectedBackgroundColor), typeof(Color), typeof(ExtendedSwitch), default(Color), BindingMode.OneWay, propertyChanged: (b, o, n) => ((ExtendedSwitch)b).UpdateState());
        #endregion

        public string LeftText
        {
            get { return (string)GetValue(LeftTextProperty); }
            set { SetValue(LeftTextProperty, value); }
        }

        public string RightText
        {
            get { return (string)GetValue(RightTextProperty); }
            set { SetValue(RightTextProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public bool IsLeftOptionSelected
        {
            get { return (bool)GetValue(IsLeftOptionSelectedProperty); }
            set { SetValue(IsLeftOptionSelectedProperty, value); }
        }

        public bool IsRightOptionSelected
        {
            get { return (bool)GetValue(IsRightOptionSelectedProperty); }
            set { SetValue(IsRightOptionSelectedProperty, value); }
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public Color SelectedBackgroundColor
        {
            get { return (Color)GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }

        /// <summary>
        /// The buttons must exist before the click handlers are attached and the initial values are
        /// copied in, so InitializeComponent has to come first. UpdateState is not called here, so
        /// both buttons keep their XAML look until a selection or selection color changes.
        /// </summary>
        public ExtendedSwitch()
        {
            InitializeComponent();

            leftButton.Clicked += leftbtn_Clicked;
            rightButton.Clicked += rightbtn_Clicked;

            UpdateLeftText();
            UpdateRightText();
            UpdateTextColor();
            UpdateBorderColor();
        }

        /// <summary>
        /// Each assignment runs UpdateState only if the value actually changes. Between the two
        /// lines both flags can be true, and the second assignment settles the styling.
        /// </summary>
        void leftbtn_Clicked(object sender, EventArgs e)
        {
            IsLeftOptionSelected = true;
            IsRightOptionSelected = false;
        }

        void rightbtn_Clicked(object sender, EventArgs e)
        {
            IsRightOptionSelected = true;
            IsLeftOptionSelected = false;
        }

        /// <summary>
        /// The null guard makes this a no-op if the callback runs while the button field is still
        /// unassigned.
        /// </summary>
        void UpdateLeftText()
        {
            if (leftButton == null) { return; }
            leftButton.Text = LeftText;
        }

        void UpdateRightText()
        {
            if (rightButton == null) { return; }
            rightButton.Text = RightText;
        }

        /// <summary>
        /// UpdateState later sets both buttons' text colors from SelectedColor or BorderColor, so
        /// TextColor only shows until selection styling first runs.
        /// </summary>
        void UpdateTextColor()
        {
            if (rightButton != null)
            {
                rightButton.TextColor = TextColor;
            }
            if (leftButton != null)
            {
                leftButton.TextColor = TextColor;
            }


        }

        /// <summary>
        /// Sets both borders regardless of selection, so a selected button loses its filled border
        /// until UpdateState runs again.
        /// </summary>
        void UpdateBorderColor()
        {
            if (rightButton != null)
            {
                rightButton.BorderColor = BorderColor;
            }
            if(leftButton != null)
            {
                leftButton.BorderColor = BorderColor;
            }

        }

        /// <summary>
        /// Needs both buttons, because it styles them together. For example, with the left side
        /// selected, the left button gets a SelectedBackgroundColor fill and border and
        /// SelectedColor text. The right button gets a transparent fill and uses BorderColor for
        /// both its border and its text.
        /// </summary>
        void UpdateState()
        {
            if (leftButton == null || rightButton == null) { return; }
            leftButton.BackgroundColor = IsLeftOptionSelected ? SelectedBackgroundColor : Color.Transparent;
            leftButton.BorderColor = IsLeftOptionSelected ? SelectedBackgroundColor : BorderColor;
            leftButton.TextColor = IsLeftOptionSelected ? SelectedColor : BorderColor;

            rightButton.BackgroundColor = IsRightOptionSelected ? SelectedBackgroundColor : Color.Transparent;
            rightButton.BorderColor = IsRightOptionSelected ? SelectedBackgroundColor : BorderColor;
            rightButton.TextColor = IsRightOptionSelected ? SelectedColor : BorderColor;
        }
    }
}
