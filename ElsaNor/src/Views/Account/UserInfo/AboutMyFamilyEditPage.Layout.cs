/*
 * Builds the family-edit page in code: a tab strip bound two-way to the selected tab, and partner
 * and child forms stacked in one scroll view with one shown at a time, followed by shared
 * messages. The helpers below turn translation keys and binding paths into controls bound to the
 * view model.
 */
using ElsaNor.Controls;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using static ElsaNor.Views.LayoutParts;

namespace ElsaNor.Views.Account.UserInfo
{
    /// <summary>
    /// The page's content (AboutMyFamilyEditViewModel): a partner tab and a child tab, each a form
    /// with its consent box and its create button.
    /// </summary>
    public partial class AboutMyFamilyEditPage
    {
        private Picker CivilityPicker;

        /// <summary>
        /// The partner form starts visible and the child form hidden. When SeletectedTab equals 1
        /// the triggers swap them, and on any other value their setters are undone, which restores
        /// these starting values.
        /// </summary>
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

        /// <summary>
        /// Both tabs share the GDPRMessage and GDPRErrorMessage texts; only the checked, command
        /// and error-visibility paths differ.
        /// </summary>
        private static View CreateConsent(string checkedPath, string commandPath, string errorPath)
        {
            var row = CreateConsentRow(checkedPath, nameof(AboutMyFamilyEditViewModel.GDPRMessage), commandPath);
            return new StackLayout { Children = { row, CreateMessage(nameof(AboutMyFamilyEditViewModel.GDPRErrorMessage), errorPath, "ColorError") } };
        }

        private static Button CreateSaveButton(string commandPath)
        {
            var button = new Button { Text = Translate("AboutMyFamilyEditPageSavePageSaveButton") };
            button.SetBinding(Button.CommandProperty, commandPath);
            return button;
        }
    }
}
