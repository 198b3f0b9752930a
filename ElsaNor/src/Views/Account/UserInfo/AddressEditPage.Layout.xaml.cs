/*
 * Builds the address edit page in code by registering styles and color converters, then stacking
 * labels, a personal/professional switch, bound text entries, country and state pickers, an error
 * message and a save button inside a vertical scroll view. Every input binds by property name to
 * the binding context. The state label and frame show or hide through the converter applied to
 * States.
 */
using FFImageLoading.Svg.Forms;
using ElsaNor.Controls;
using ElsaNor.Converters;
using ElsaNor.Globalization;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account.UserInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressEditPage : BaseContentPage
    {
        private ExtendedPicker CountryPicker;

        private ExtendedPicker StatePicker;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)FindResource("MainTemplate");

            var layoutStyle = new Style(typeof(StackLayout));
            layoutStyle.Setters.Add(new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Vertical });
            layoutStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(30, 0) });
            Resources.Add("layout", layoutStyle);

            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 40, 0, 10) });
            Resources.Add("label", labelStyle);

            var editorStyle = new Style(typeof(FramedEntry));
            editorStyle.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = Color.DarkGoldenrod });
            editorStyle.Setters.Add(new Setter { Property = FramedEntry.BorderWidthProperty, Value = 1d });
            Resources.Add("editor", editorStyle);

            var buttonStyle = new Style(typeof(Button));
            buttonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
            buttonStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(50, 10, 50, 55) });
            Resources.Add("button", buttonStyle);

            var linkStyle = new Style(typeof(Label));
            linkStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 5) });
            linkStyle.Setters.Add(new Setter { Property = Label.CharacterSpacingProperty, Value = 1d });
            linkStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
            linkStyle.Setters.Add(new Setter { Property = Label.TextDecorationsProperty, Value = TextDecorations.Underline });
            Resources.Add("link", linkStyle);

            var entryStyle = new Style(typeof(FramedEntry));
            entryStyle.Setters.Add(new Setter { Property = FramedEntry.FontAttributesProperty, Value = FontAttributes.None });
            entryStyle.Setters.Add(new Setter { Property = FramedEntry.RightFillImageProperty, Value = "" });
            entryStyle.Setters.Add(new Setter { Property = FramedEntry.RightImageProperty, Value = "" });
            Resources.Add(entryStyle);

            var tipStyle = new Style(typeof(Label)) { BaseResourceKey = "text" };
            tipStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End });
            tipStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
            tipStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 20, 0, 0) });
            Resources.Add("tip", tipStyle);

            var selectedConverter = new BoolToObjectConverter<Color>
            {
                FalseObject = (Color)FindResource("ColorGrey"),
                TrueObject = (Color)FindResource("ColorSecondary")
            };
            Resources.Add("SelectedConverter", selectedConverter);

            var borderErrorConverter = new BoolToObjectConverter<Color>
            {
                FalseObject = (Color)FindResource("ColorLightGrey"),
                TrueObject = Color.Red
            };
            Resources.Add("BorderErrorConverter", borderErrorConverter);

            var enumerableSourceVisibleConverter = new EnumerableSourceVisibleConverter();
            Resources.Add("EnumerableSourceVisibleConverter", enumerableSourceVisibleConverter);

            var layout = new StackLayout { Style = layoutStyle };

            layout.Children.Add(new Label { Style = labelStyle, Text = Translate("EditAddressThisAddress") });

            var addressTypeSwitch = new ExtendedSwitch();
            addressTypeSwitch.SetBinding(ExtendedSwitch.IsLeftOptionSelectedProperty, "OptionPersonalChecked");
            addressTypeSwitch.SetBinding(ExtendedSwitch.IsRightOptionSelectedProperty, "OptionProfessionalChecked");
            addressTypeSwitch.LeftText = TranslateAsIs("EditAddressPersonal");
            addressTypeSwitch.RightText = TranslateAsIs("EditAddressProfessional");
            layout.Children.Add(addressTypeSwitch);

            layout.Children.Add(new Label { Style = labelStyle, Text = Translate("EditAddressAddress") });
            layout.Children.Add(CreateEntry("Address1", "IsAddress1OnError"));
            layout.Children.Add(CreateEntry("Address2", "IsAddress2OnError"));

            layout.Children.Add(new Label { Style = labelStyle, Text = Translate("EditAddressZipCode") });
            layout.Children.Add(CreateEntry("ZipCode", "IsZipCodeOnError"));

            layout.Children.Add(new Label { Style = labelStyle, Text = Translate("EditAddressCity") });
            layout.Children.Add(CreateEntry("City", "IsCityOnError"));

            layout.Children.Add(new Label { Style = labelStyle, Text = Translate("AboutMeEditPageCountryText") });

            var countryFrame = new Frame { Padding = new Thickness(15, 0) };
            countryFrame.SetBinding(Frame.BorderColorProperty, new Binding("IsCountryOnError", converter: borderErrorConverter));
            var countryTap = new TapGestureRecognizer();
            countryTap.Tapped += HandleTapCountry;
            countryFrame.GestureRecognizers.Add(countryTap);

            var countryGrid = new Grid();
            countryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            countryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18) });

            CountryPicker = new ExtendedPicker
            {
                FontSize = (double)FindResource("FontSizeNormal"),
                ItemDisplayBinding = new Binding("Label")
            };
            CountryPicker.SetBinding(Picker.ItemsSourceProperty, "Countries");
            CountryPicker.SetBinding(Picker.SelectedItemProperty, "SelectedCountry");
            CountryPicker.SetValue(ExtendedPicker.TextAlignmentProperty, TextAlignment.Start);
            CountryPicker.SetBinding(Picker.TextColorProperty, new Binding("IsCountrySelected", converter: selectedConverter));
            CountryPicker.SetBinding(Picker.TitleColorProperty, new Binding("IsCountrySelected", converter: selectedConverter));
            countryGrid.Children.Add(CountryPicker);

            var countryArrow = CreateArrow();
            countryArrow.Margin = new Thickness(0);
            countryGrid.Children.Add(countryArrow);

            countryFrame.Content = countryGrid;
            layout.Children.Add(countryFrame);

            var stateLabel = new Label { Style = labelStyle, Text = Translate("AboutMeEditPageStateText") };
            stateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("States", converter: enumerableSourceVisibleConverter));
            layout.Children.Add(stateLabel);

            var stateFrame = new Frame { Padding = new Thickness(15, 0) };
            stateFrame.SetBinding(Frame.BorderColorProperty, new Binding("IsStateOnError", converter: borderErrorConverter));
            stateFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("States", converter: enumerableSourceVisibleConverter));
            var stateTap = new TapGestureRecognizer();
            stateTap.Tapped += HandleTapState;
            stateFrame.GestureRecognizers.Add(stateTap);

            var stateGrid = new Grid();
            stateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            stateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18) });

            StatePicker = new ExtendedPicker
            {
                FontSize = (double)FindResource("FontSizeNormal"),
                ItemDisplayBinding = new Binding("Label")
            };
            StatePicker.SetBinding(Picker.ItemsSourceProperty, "States");
            StatePicker.SetBinding(Picker.SelectedItemProperty, "SelectedState");
            StatePicker.SetValue(ExtendedPicker.TextAlignmentProperty, TextAlignment.Start);
            StatePicker.SetBinding(Picker.TextColorProperty, new Binding("IsStateSelected", converter: selectedConverter));
            StatePicker.SetBinding(Picker.TitleColorProperty, new Binding("IsStateSelected", converter: selectedConverter));
            stateGrid.Children.Add(StatePicker);

            stateGrid.Children.Add(CreateArrow());

            stateFrame.Content = stateGrid;
            layout.Children.Add(stateFrame);

            var messageLabel = new Label
            {
                Margin = new Thickness(0, 20, 0, 0),
                FontAttributes = FontAttributes.Italic,
                FontSize = (double)FindResource("FontSizeSmall"),
                CharacterSpacing = 0.5,
                Style = (Style)FindResource("CentererLabel"),
                TextColor = Color.Red
            };
            messageLabel.SetBinding(Label.TextProperty, "Message");
            layout.Children.Add(messageLabel);

            layout.Children.Add(new Label { Style = tipStyle, Text = Translate("AboutMeEditAddressPageSavePageTip") });

            var saveButton = new Button { Style = buttonStyle, Text = Translate("SaveButton") };
            saveButton.SetBinding(Button.CommandProperty, "UpdateAddressCommand");
            layout.Children.Add(saveButton);

            Content = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Content = layout
            };
        }

        private static FramedEntry CreateEntry(string textPath, string errorPath)
        {
            var entry = new FramedEntry();
            entry.SetValue(FramedEntry.KeyboardProperty, Keyboard.Text);
            // Each entry binds its text and its error flag to two separate paths, so one call
            // wires a field and its error border together.
            entry.SetBinding(FramedEntry.TextProperty, textPath);
            entry.SetBinding(FramedEntry.IsOnErrorProperty, errorPath);
            return entry;
        }

        private static SvgCachedImage CreateArrow()
        {
            var arrow = new SvgCachedImage
            {
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.svg.arrow_down.svg"),
                VerticalOptions = LayoutOptions.Center
            };
            // Column 1 is the fixed 18-unit column, so the arrow sits beside the star-width picker
            // in column 0.
            Grid.SetColumn(arrow, 1);
            return arrow;
        }

        private object FindResource(string key)
        {
            // Keys in the page's own resources take precedence over application resources with the
            // same key.
            if (Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private static string TranslateAsIs(string key)
        {
            return (string)new TranslateExtension { Text = key, ToUpper = false }.ProvideValue(null);
        }
    }
}
