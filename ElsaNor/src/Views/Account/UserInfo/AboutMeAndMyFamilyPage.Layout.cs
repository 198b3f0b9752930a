/*
 * Builds the profile page in code: a tab bar above a scroll view holding an about-me column and a
 * family column that starts hidden, each given a CreateTabTrigger on tab index 1 with opposite
 * flags. AddressFilled chooses between the address block and the register prompt, and the family
 * grid has one column on phones and two on other devices.
 */
using ElsaNor.Controls;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using static ElsaNor.Views.LayoutParts;

namespace ElsaNor.Views.Account.UserInfo
{
    /// <summary>
    /// The page's content (AboutMeAndMyFamilyViewModel): an "about me" tab with the details and
    /// the address, and a family tab listing the members with the pieces' family template.
    /// </summary>
    public partial class AboutMeAndMyFamilyPage
    {
        private void InitializeComponent()
        {
            ControlTemplate = FindResource<ControlTemplate>("MainTemplate");

            var tabs = new TabControl { ItemTemplate = CreateTabItemTemplate(), BorderColor = FindResource<Color>("ColorLightGrey") };
            tabs.SetValue(TabControl.ItemRowDefinitionProperty, new GridLength(50));
            tabs.SetBinding(TabControl.ItemsSourceProperty, nameof(AboutMeAndMyFamilyViewModel.TabItems));
            tabs.SetBinding(TabControl.SelectedIndexProperty, nameof(AboutMeAndMyFamilyViewModel.SeletectedTab), BindingMode.TwoWay);

            var aboutMe = new StackLayout { Padding = new Thickness(30, 20), Spacing = 10 };
            aboutMe.Children.Add(new Label { Text = (string)Localize("AboutMePageHeaderDescription") });
            aboutMe.Children.Add(CreateTitle("AboutMePageMyDetailsBlocHeader"));
            aboutMe.Children.Add(CreateValue(nameof(AboutMeAndMyFamilyViewModel.Fullname)));
            aboutMe.Children.Add(CreateValue(nameof(AboutMeAndMyFamilyViewModel.Email)));
            aboutMe.Children.Add(CreateValue(nameof(AboutMeAndMyFamilyViewModel.BirthDate)));
            aboutMe.Children.Add(CreateValue(nameof(AboutMeAndMyFamilyViewModel.Phone)));
            aboutMe.Children.Add(CreateValue(nameof(AboutMeAndMyFamilyViewModel.ClientNumber)));
            aboutMe.Children.Add(CreateLink("AboutMePageMyDetailsBlocButtonText", nameof(AboutMeAndMyFamilyViewModel.EditMyDetailsCommand)));

            aboutMe.Children.Add(CreateTitle("AboutMePageMyAddressBlocHeader"));
            var address = new StackLayout { Spacing = 10 };
            address.SetBinding(IsVisibleProperty, nameof(AboutMeAndMyFamilyViewModel.AddressFilled));
            address.Children.Add(CreateValue(nameof(AboutMeAndMyFamilyViewModel.AddressType)));
            address.Children.Add(CreateValue(nameof(AboutMeAndMyFamilyViewModel.Address)));
            address.Children.Add(CreateValue(nameof(AboutMeAndMyFamilyViewModel.Address2)));
            address.Children.Add(CreateValue(nameof(AboutMeAndMyFamilyViewModel.City)));
            address.Children.Add(CreateValue(nameof(AboutMeAndMyFamilyViewModel.Country)));
            address.Children.Add(CreateLink("AboutMePageMyAddressBlocButtonText", nameof(AboutMeAndMyFamilyViewModel.EditAddressCommand)));
            var noAddress = new StackLayout { Spacing = 10 };
            noAddress.SetBinding(IsVisibleProperty, nameof(AboutMeAndMyFamilyViewModel.AddressFilled), converter: FindResource<IValueConverter>("ReverseBoolConverter"));
            noAddress.Children.Add(new Label { Text = (string)Localize("AboutMePageMyAddressBlocRegisterText") });
            noAddress.Children.Add(CreateLink("AboutMePageMyAddressBlocRegisterButtonText", nameof(AboutMeAndMyFamilyViewModel.EditAddressCommand)));
            aboutMe.Children.Add(address);
            aboutMe.Children.Add(noAddress);
            aboutMe.Triggers.Add(CreateTabTrigger(1, false));

            var family = new StackLayout { Padding = new Thickness(30, 20), Spacing = 10, IsVisible = false };
            family.Children.Add(CreateTitle("AboutMePageMyFamilyTitle"));
            family.Children.Add(new Label { Text = (string)Localize("AboutMePageMyFamilySubTitle") });
            familyItemContainer = new GridList { ColumnCount = Device.Idiom == TargetIdiom.Phone ? 1 : 2, RowSpacing = 20, ColumnSpacing = 20, ItemTemplate = CreateFamilyItemTemplate() };
            familyItemContainer.SetBinding(GridList.ItemsSourceProperty, nameof(AboutMeAndMyFamilyViewModel.FamilyItems));
            family.Children.Add(familyItemContainer);
            family.Triggers.Add(CreateTabTrigger(1, true));

            Content = new StackLayout { Children = { tabs, new ScrollView { Content = new StackLayout { Children = { aboutMe, family } } } } };
        }

        private Label CreateTitle(string key)
        {
            return new Label { Text = (string)Localize(key, true), FontSize = FindResource<double>("FontSizeBig"), Margin = new Thickness(0, 20, 0, 0) };
        }

        private static Label CreateValue(string path)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        private static Label CreateLink(string key, string commandPath)
        {
            var label = new Label { Text = (string)Localize(key), TextDecorations = TextDecorations.Underline };
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            label.GestureRecognizers.Add(tap);
            return label;
        }
    }
}
