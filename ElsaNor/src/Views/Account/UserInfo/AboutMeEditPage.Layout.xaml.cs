/*
 * Builds the profile edit form in code: it registers styles and converters as page resources, then
 * creates controls bound by name to view-model properties.
 */
using FFImageLoading.Svg.Forms;
using ElsaNor.Controls;
using ElsaNor.Converters;
using ElsaNor.Models;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account.UserInfo
{
    public partial class AboutMeEditPage : BaseContentPage
    {
        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)FindResource("MainTemplate");

            var layoutStyle = new Style(typeof(StackLayout))
            {
                Setters =
                {
                    new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Vertical },
                    new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(30, 0) }
                }
            };
            Resources.Add("layout", layoutStyle);

            var labelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 40, 0, 10) }
                }
            };
            Resources.Add("label", labelStyle);

            var buttonStyle = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = Button.TextColorProperty, Value = Color.White },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 10, 0, 55) },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center }
                }
            };
            Resources.Add("button", buttonStyle);

            var framedEntryStyle = new Style(typeof(FramedEntry))
            {
                Setters =
                {
                    new Setter { Property = FramedEntry.FontAttributesProperty, Value = FontAttributes.None },
                    new Setter { Property = FramedEntry.RightFillImageProperty, Value = "" },
                    new Setter { Property = FramedEntry.RightImageProperty, Value = "" }
                }
            };
            Resources.Add(framedEntryStyle);

            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(new VisualState
            {
                Name = "Normal",
                Setters =
                {
                    new Setter { Property = DatePicker.TextColorProperty, Value = FindResource("ColorSecondary") }
                }
            });
            commonStates.States.Add(new VisualState
            {
                Name = "Error",
                Setters =
                {
                    new Setter { Property = DatePicker.TextColorProperty, Value = FindResource("ColorError") }
                }
            });
            commonStates.States.Add(new VisualState
            {
                Name = "Disabled",
                Setters =
                {
                    new Setter { Property = VisualElement.OpacityProperty, Value = 0.75 },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindResource("ColorLightGrey") },
                    new Setter { Property = DatePicker.TextColorProperty, Value = FindResource("ColorGrey") }
                }
            });
            var visualStateGroups = new VisualStateGroupList();
            visualStateGroups.Add(commonStates);

            var datePickerStyle = new Style(typeof(ExtendedDatePicker))
            {
                Setters =
                {
                    new Setter { Property = ExtendedDatePicker.PaddingProperty, Value = new Thickness(12, 10) },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 50d },
                    new Setter { Property = ExtendedDatePicker.BorderWidthProperty, Value = 1f },
                    new Setter { Property = ExtendedDatePicker.CornerRadiusProperty, Value = 0f },
                    new Setter { Property = ExtendedDatePicker.HasShadowProperty, Value = true },
                    new Setter { Property = DatePicker.FontSizeProperty, Value = FindResource("FontSizeSmall") },
                    new Setter { Property = DatePicker.FontFamilyProperty, Value = "Times" },
                    new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = visualStateGroups }
                }
            };
            Resources.Add("DatePicker", datePickerStyle);

            var tipStyle = new Style(typeof(Label))
            {
                BaseResourceKey = "text",
                Setters =
                {
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End },
                    new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 20, 0, 0) }
                }
            };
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

            Resources.Add("EnumerableSourceVisibleConverter", new EnumerableSourceVisibleConverter());

            var reverseBoolConverter = new ReverseBoolConverter();
            Resources.Add("ReverseBoolConverter", reverseBoolConverter);

            var stack = new StackLayout { Style = layoutStyle };

            stack.Children.Add(new Label { Style = labelStyle, Text = Translate("AboutMeEditPageCivilityText") });

            var civilityFrame = new Frame { Padding = new Thickness(15) };
            civilityFrame.SetBinding(Frame.BorderColorProperty, new Binding("IsCivilityOnError", converter: borderErrorConverter));
            var civilityTap = new TapGestureRecognizer();
            civilityTap.Tapped += HandleTapCivility;
            civilityFrame.GestureRecognizers.Add(civilityTap);

            var civilityGrid = new Grid();
            civilityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            civilityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18) });

            CivilityPicker = new ExtendedPicker
            {
                StyleId = "CivilityPicker",
                FontSize = (double)FindResource("FontSizeNormal"),
                ItemDisplayBinding = new Binding("Label")
            };
            CivilityPicker.SetBinding(Picker.ItemsSourceProperty, "Civilities");
            CivilityPicker.SetBinding(Picker.SelectedItemProperty, "SelectedCivility");
            CivilityPicker.SetValue(ExtendedPicker.TextAlignmentProperty, TextAlignment.Start);
            CivilityPicker.SetBinding(Picker.TextColorProperty, new Binding("IsCivilitySelected", converter: selectedConverter));
            CivilityPicker.SetBinding(Picker.TitleColorProperty, new Binding("IsCivilitySelected", converter: selectedConverter));
            civilityGrid.Children.Add(CivilityPicker);

            var arrowImage = new SvgCachedImage
            {
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.svg.arrow_down.svg"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(arrowImage, 1);
            civilityGrid.Children.Add(arrowImage);

            civilityFrame.Content = civilityGrid;
            stack.Children.Add(civilityFrame);

            stack.Children.Add(new Label { Style = labelStyle, Text = Translate("AboutMeEditPageFirstNameText") });
            var firstNameEntry = new FramedEntry();
            firstNameEntry.SetValue(FramedEntry.KeyboardProperty, Keyboard.Text);
            firstNameEntry.SetBinding(FramedEntry.TextProperty, "FirstName");
            firstNameEntry.SetBinding(FramedEntry.IsOnErrorProperty, "IsFirstNameOnError");
            stack.Children.Add(firstNameEntry);

            stack.Children.Add(new Label { Style = labelStyle, Text = Translate("AboutMeEditPageLastNameText") });
            var lastNameEntry = new FramedEntry();
            lastNameEntry.SetValue(FramedEntry.KeyboardProperty, Keyboard.Text);
            lastNameEntry.SetBinding(FramedEntry.TextProperty, "LastName");
            lastNameEntry.SetBinding(FramedEntry.IsOnErrorProperty, "IsLastNameOnError");
            stack.Children.Add(lastNameEntry);

            stack.Children.Add(new Label { Style = labelStyle, Text = Translate("AboutMeEditPageEmailText") });
            var emailEntry = new FramedEntry();
            emailEntry.SetValue(FramedEntry.KeyboardProperty, Keyboard.Email);
            emailEntry.SetBinding(FramedEntry.TextProperty, "Email");
            emailEntry.SetBinding(FramedEntry.IsOnErrorProperty, "IsEmailOnError");
            stack.Children.Add(emailEntry);

            var phoneLabel = new Label { Style = labelStyle, Text = Translate("AboutMeEditPagePhoneText") };
            phoneLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUserStandard", converter: reverseBoolConverter));
            stack.Children.Add(phoneLabel);
            var phoneEntry = new FramedEntry();
            phoneEntry.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUserStandard", converter: reverseBoolConverter));
            phoneEntry.SetValue(FramedEntry.KeyboardProperty, Keyboard.Text);
            phoneEntry.SetBinding(FramedEntry.TextProperty, "Phone");
            phoneEntry.SetBinding(FramedEntry.IsOnErrorProperty, "IsPhoneOnError");
            stack.Children.Add(phoneEntry);

            stack.Children.Add(new Label { Style = labelStyle, Text = Translate("AboutMeEditPageBirthdayText") });
            var birthDatePicker = new ExtendedDatePicker();
            birthDatePicker.SetBinding(DatePicker.DateProperty, "BirthDate");
            birthDatePicker.Style = datePickerStyle;
            birthDatePicker.SetBinding(ExtendedDatePicker.BorderColorProperty, new Binding("IsDateOnError", converter: borderErrorConverter));
            stack.Children.Add(birthDatePicker);

            var firmLabel = new Label { Style = labelStyle, Text = Translate("AboutMeEditPageFirmText") };
            firmLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUserStandard", converter: reverseBoolConverter));
            stack.Children.Add(firmLabel);
            var firmEntry = new FramedEntry();
            firmEntry.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUserStandard", converter: reverseBoolConverter));
            firmEntry.SetBinding(FramedEntry.TextProperty, "Firm");
            firmEntry.SetBinding(FramedEntry.IsOnErrorProperty, "IsFirmOnError");
            stack.Children.Add(firmEntry);

            var messageLabel = new Label
            {
                Margin = new Thickness(0, 20, 0, 0),
                FontAttributes = FontAttributes.Italic,
                FontSize = (double)FindResource("FontSizeSmall"),
                CharacterSpacing = 0.5,
                Style = (Style)FindResource("CentererLabel"),
                TextColor = (Color)FindResource("ColorError")
            };
            messageLabel.SetBinding(Label.TextProperty, "Message");
            stack.Children.Add(messageLabel);

            stack.Children.Add(new Label { Style = tipStyle, Text = Translate("AboutMeEditPageSavePageTip") });

            var saveButton = new Button();
            saveButton.SetBinding(Button.CommandProperty, "UpdateAccountCommand");
            saveButton.Style = buttonStyle;
            saveButton.Text = Translate("SaveButton");
            stack.Children.Add(saveButton);

            Content = new ScrollView { Content = stack };
        }

        private object FindResource(string key)
        {
            // Page resources take precedence; the application-wide dictionary is the fallback.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)new Globalization.TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
