using ElsaNor.Controls;
using ElsaNor.Globalization;
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Views.Account.UserInfo
{
    /// <summary>
    /// The page's content (AboutMyFamilyEditViewModel): a partner tab and a child tab, each a form
    /// with its consent box and its create button.
    /// </summary>
    public partial class AboutMyFamilyEditPage
    {
        private Picker CivilityPicker;

        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)FindStaticResource("MainTemplate");

            var tabs = new TabControl { ItemTemplate = CreateTileTemplate(), BorderColor = (Color)FindStaticResource("ColorLightGrey") };
            tabs.SetValue(TabControl.ItemRowDefinitionProperty, new GridLength(50));
            tabs.SetBinding(TabControl.ItemsSourceProperty, nameof(AboutMyFamilyEditViewModel.TabItems));
            tabs.SetBinding(TabControl.SelectedIndexProperty, nameof(AboutMyFamilyEditViewModel.SeletectedTab), BindingMode.TwoWay);

            CivilityPicker = new Picker { Title = Translate("AboutMyFamilyEditPageSavePageCivility"), ItemDisplayBinding = new Binding(nameof(Models.Civility.Label)) };
            CivilityPicker.SetBinding(Picker.ItemsSourceProperty, nameof(AboutMyFamilyEditViewModel.CivilityList));
            CivilityPicker.SetBinding(Picker.SelectedItemProperty, nameof(AboutMyFamilyEditViewModel.SelectedCivility), BindingMode.TwoWay);
            var civility = new Label { Text = Translate("AboutMyFamilyEditPageSavePageCivility") };
            var civilityTap = new TapGestureRecognizer();
            civilityTap.Tapped += HandleTapCivility;
            civility.GestureRecognizers.Add(civilityTap);

            var partner = new StackLayout { Padding = new Thickness(30, 20), Spacing = 10 };
            partner.Children.Add(new Label { Text = Translate("AboutMyFamilyEditPageSavePageTip") });
            partner.Children.Add(civility);
            partner.Children.Add(CivilityPicker);
            partner.Children.Add(CreateEntry("AboutMyFamilyEditPageSavePageFirstName", nameof(AboutMyFamilyEditViewModel.FirstName)));
            partner.Children.Add(CreateEntry("AboutMyFamilyEditPageSavePageLastName", nameof(AboutMyFamilyEditViewModel.LastName)));
            partner.Children.Add(CreateDatePicker("AboutMyFamilyEditPageSavePageBirthDate", nameof(AboutMyFamilyEditViewModel.BirthDate)));
            partner.Children.Add(CreateConsent(nameof(AboutMyFamilyEditViewModel.IsGDPRChecked), nameof(AboutMyFamilyEditViewModel.CheckGDPRCommand), nameof(AboutMyFamilyEditViewModel.DisplayGDPRErrorMessage)));
            partner.Children.Add(CreateSaveButton(nameof(AboutMyFamilyEditViewModel.CreatePartnerCommand)));
            partner.Triggers.Add(CreateTabTrigger(1, false));

            var child = new StackLayout { Padding = new Thickness(30, 20), Spacing = 10, IsVisible = false };
            child.Children.Add(new Label { Text = Translate("AboutMyFamilyEditPageSavePageTip") });
            var male = new CheckBox();
            male.SetBinding(CheckBox.IsCheckedProperty, nameof(AboutMyFamilyEditViewModel.OptionMaleChecked), BindingMode.TwoWay);
            var female = new CheckBox();
            female.SetBinding(CheckBox.IsCheckedProperty, nameof(AboutMyFamilyEditViewModel.OptionFemaleChecked), BindingMode.TwoWay);
            child.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { male, female } });
            child.Children.Add(CreateEntry("AboutMyFamilyEditPageSavePageFirstName", nameof(AboutMyFamilyEditViewModel.ChildFirstName)));
            child.Children.Add(CreateDatePicker("AboutMyFamilyEditPageSavePageBirthDate", nameof(AboutMyFamilyEditViewModel.ChildBirthDate)));
            child.Children.Add(CreateConsent(nameof(AboutMyFamilyEditViewModel.IsGDPRChildChecked), nameof(AboutMyFamilyEditViewModel.CheckGDPRChildCommand), nameof(AboutMyFamilyEditViewModel.DisplayGDPRChildErrorMessage)));
            child.Children.Add(CreateSaveButton(nameof(AboutMyFamilyEditViewModel.CreateChildCommand)));
            child.Triggers.Add(CreateTabTrigger(1, true));

            var messages = new StackLayout { Padding = new Thickness(30, 0) };
            messages.Children.Add(CreateMessage(nameof(AboutMyFamilyEditViewModel.GenericErrorText), nameof(AboutMyFamilyEditViewModel.DisplayErrorMessage), "ColorError"));
            messages.Children.Add(CreateMessage(nameof(AboutMyFamilyEditViewModel.GenericSuccessText), nameof(AboutMyFamilyEditViewModel.DisplaySuccessMessage), "ColorPrimary"));

            Content = new StackLayout { Children = { tabs, new ScrollView { Content = new StackLayout { Children = { partner, child, messages } } } } };
        }

        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private static DataTrigger CreateTabTrigger(int tab, bool isVisible)
        {
            var trigger = new DataTrigger(typeof(StackLayout)) { Binding = new Binding(nameof(AboutMyFamilyEditViewModel.SeletectedTab)), Value = tab };
            trigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = isVisible });
            return trigger;
        }

        private static Entry CreateEntry(string placeholderKey, string path)
        {
            var entry = new Entry { Placeholder = Translate(placeholderKey) };
            entry.SetBinding(Entry.TextProperty, path, BindingMode.TwoWay);
            return entry;
        }

        private static View CreateDatePicker(string titleKey, string path)
        {
            var datePicker = new DatePicker();
            datePicker.SetBinding(DatePicker.DateProperty, path, BindingMode.TwoWay);
            return new StackLayout { Children = { new Label { Text = Translate(titleKey) }, datePicker } };
        }

        private View CreateConsent(string checkedPath, string commandPath, string errorPath)
        {
            var box = new CheckBox { InputTransparent = true };
            box.SetBinding(CheckBox.IsCheckedProperty, checkedPath, BindingMode.OneWay);
            var text = new Label();
            text.SetBinding(Label.TextProperty, nameof(AboutMyFamilyEditViewModel.GDPRMessage));
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { box, text } };
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            row.GestureRecognizers.Add(tap);
            return new StackLayout { Children = { row, CreateMessage(nameof(AboutMyFamilyEditViewModel.GDPRErrorMessage), errorPath, "ColorError") } };
        }

        private static Button CreateSaveButton(string commandPath)
        {
            var button = new Button { Text = Translate("AboutMyFamilyEditPageSavePageSaveButton") };
            button.SetBinding(Button.CommandProperty, commandPath);
            return button;
        }

        private Label CreateMessage(string textPath, string visiblePath, string colorKey)
        {
            var label = new Label { TextColor = (Color)FindStaticResource(colorKey) };
            label.SetBinding(Label.TextProperty, textPath);
            label.SetBinding(IsVisibleProperty, visiblePath);
            return label;
        }
    }
}
