/*
 * Declares the bindable properties behind the control's accessors, with their defaults and binding
 * modes. Most text-entry settings carry a change callback that copies the new value into the inner
 * entry; the font, password and keyboard callbacks skip the copy while the entry is null. The
 * image and replacement-map properties and FocusedBorderColor have no callback: their values are
 * only read when focus, unfocus, a text change, a binding context change or a right-icon tap
 * triggers a refresh. IsOnError and Text default to two-way binding, and IsOnError maps true and
 * false to the Error and Normal visual states.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Controls
{
    public partial class FramedEntry : Frame
    {
        #region Bindable
        /// <summary>
        /// No callback: the colour is read when the entry gains focus, so a change made while
        /// focused appears on the next focus.
        /// </summary>
        public static readonly BindableProperty FocusedBorderColorProperty = BindableProperty.Create(nameof(FocusedBorderColor), typeof(Color), typeof(FramedEntry), default(Color), BindingMode.OneWay);
        /// <summary>
        /// Calls UpdateTextColor, which sets both the text colour and the placeholder colour from
        /// this one value.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(FramedEntry), default(Color), BindingMode.OneWay, propertyChanged: (b, o, n) => (b as FramedEntry).UpdateTextColor());
        /// <summary>
        /// The null check skips the copy if the entry does not exist yet; UpdateFonts in the
        /// constructor copies the current value afterwards.
        /// </summary>
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(String), typeof(FramedEntry), null, BindingMode.OneWay, propertyChanged: (b, o, n) =>
            {
                var target = (b as FramedEntry).entry;
                if (target != null) target.FontFamily = (string)n;
            });
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(FramedEntry), default(FontAttributes), BindingMode.OneWay, propertyChanged: (b, o, n) =>
            {
                var target = (b as FramedEntry).entry;
                if (target != null) target.FontAttributes = (FontAttributes)n;
            });
        /// <summary>
        /// The default of -1 is what UpdateFonts passes to the entry when FontSize is never set.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(Double), typeof(FramedEntry), -1d, BindingMode.OneWay, propertyChanged: (b, o, n) =>
            {
                var target = (b as FramedEntry).entry;
                if (target != null) target.FontSize = (double)n;
            });
        /// <summary>
        /// Forwarding resets the entry's masking to the new value, overriding any state the
        /// right-icon tap had toggled.
        /// </summary>
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(FramedEntry), false, BindingMode.OneWay, propertyChanged: (b, o, n) =>
            {
                var target = (b as FramedEntry).entry;
                if (target != null) target.IsPassword = (bool)n;
            });
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(FramedEntry), Keyboard.Default, BindingMode.OneWay, propertyChanged: (b, o, n) =>
            {
                var target = (b as FramedEntry).entry;
                if (target != null) target.Keyboard = (Keyboard)n;
            });
        /// <summary>
        /// Two-way so that the focus handler's reset to false flows back to the bound source.
        /// </summary>
        public static readonly BindableProperty IsOnErrorProperty = BindableProperty.Create(nameof(IsOnError), typeof(bool), typeof(FramedEntry), false, BindingMode.TwoWay, 
            propertyChanged: (b, o, n) => {
                if ((bool)n)
                {
                    // GoToState only takes effect if a visual state with this name is defined for
                    // the frame.
                    VisualStateManager.GoToState((b as FramedEntry), "Error");
                }
                else
                {
                    VisualStateManager.GoToState((b as FramedEntry), "Normal");
                }
            });
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(FramedEntry), 1d, BindingMode.OneWay);
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(FramedEntry), null, BindingMode.TwoWay);
        /// <summary>
        /// Sets the inner entry's placeholder directly on each change.
        /// </summary>
        public static readonly BindableProperty PlaceholderProperty =
                BindableProperty.Create(propertyName: nameof(Placeholder), returnType: typeof(string), declaringType: typeof(FramedEntry), defaultValue: null, defaultBindingMode: BindingMode.OneWay, propertyChanged: (bindable, oldvalue, newvalue) =>
                {
                    (bindable as FramedEntry).entry.Placeholder = newvalue as string;
                });
        /// <summary>
        /// The command and its parameter are copied to the entry, which runs the command when the
        /// return key is pressed.
        /// </summary>
        public static readonly BindableProperty ReturnCommandProperty = BindableProperty.Create(propertyName: nameof(ReturnCommand), returnType: typeof(ICommand), declaringType: typeof(FramedEntry), defaultValue: null, defaultBindingMode: BindingMode.OneWay, propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                (bindable as FramedEntry).entry.ReturnCommand = (newvalue as ICommand);
            });
        public static readonly BindableProperty ReturnCommandParameterProperty = BindableProperty.Create(propertyName: nameof(ReturnCommandParameter), returnType: typeof(object), declaringType: typeof(FramedEntry), defaultValue: null, defaultBindingMode: BindingMode.OneWay, propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                (bindable as FramedEntry).entry.ReturnCommandParameter = newvalue;
            });
        /// <summary>
        /// Image names have no callback; a change shows at the next icon refresh.
        /// </summary>
        public static readonly BindableProperty LeftImageProperty =
            BindableProperty.Create(propertyName: nameof(LeftImage), returnType: typeof(string), declaringType: typeof(FramedEntry), defaultValue: null, defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// Used instead of LeftImage once the entry contains text.
        /// </summary>
        public static readonly BindableProperty LeftFillImageProperty =
            BindableProperty.Create(propertyName: nameof(LeftFillImage), returnType: typeof(string), declaringType: typeof(FramedEntry), defaultValue: null, defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty RightImageProperty =
            BindableProperty.Create(propertyName: nameof(RightImage), returnType: typeof(string), declaringType: typeof(FramedEntry), defaultValue: null, defaultBindingMode: BindingMode.OneWay);
        public static readonly BindableProperty RightFillImageProperty =
            BindableProperty.Create(propertyName: nameof(RightFillImage), returnType: typeof(string), declaringType: typeof(FramedEntry), defaultValue: null, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Maps handed to the icon's ReplaceStringMap along with the chosen image.
        /// </summary>
        public static readonly BindableProperty LeftImageReplacementProperty =
            BindableProperty.Create(propertyName: nameof(LeftImageReplacement), returnType: typeof(Dictionary<string, string>), declaringType: typeof(FramedEntry), defaultValue: null, defaultBindingMode: BindingMode.OneWay);
        public static readonly BindableProperty RightImageReplacementProperty =
            BindableProperty.Create(propertyName: nameof(RightImageReplacement), returnType: typeof(Dictionary<string, string>), declaringType: typeof(FramedEntry), defaultValue: null, defaultBindingMode: BindingMode.OneWay);


        /// <summary>
        /// When non-empty and IsPassword is true, the right icon becomes a masking toggle and
        /// ignores RightImage and RightFillImage.
        /// </summary>
        public static readonly BindableProperty RightPasswordImageProperty =
            BindableProperty.Create(propertyName: nameof(RightPasswordImage), returnType: typeof(string), declaringType: typeof(FramedEntry), defaultValue: null, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Map used while the password entry is masked.
        /// </summary>
        public static readonly BindableProperty RightPasswordImageReplacementProperty =
            BindableProperty.Create(propertyName: nameof(RightPasswordImageReplacement), returnType: typeof(Dictionary<string, string>), declaringType: typeof(FramedEntry), defaultValue: null, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Map used while the password is shown.
        /// </summary>
        public static readonly BindableProperty RightPasswordShowImageReplacementProperty =
            BindableProperty.Create(propertyName: nameof(RightPasswordShowImageReplacement), returnType: typeof(Dictionary<string, string>), declaringType: typeof(FramedEntry), defaultValue: null, defaultBindingMode: BindingMode.OneWay);

        #endregion
    }
}
