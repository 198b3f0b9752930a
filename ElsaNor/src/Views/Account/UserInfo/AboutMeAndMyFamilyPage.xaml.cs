/*
 * Loads the page from its XAML markup, keeps the named family grid, and builds a template that
 * shows each tile's title as a styled label.
 */
using ElsaNor.Controls;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account.UserInfo
{
    [XamlFilePath("Views/Account/UserInfo/AboutMeAndMyFamilyPage.xaml")]
    public partial class AboutMeAndMyFamilyPage : BaseContentPage
    {
        private GridList familyItemContainer;

        private void __InitComponentRuntime() {
            this.LoadFromXaml(typeof(AboutMeAndMyFamilyPage));
            // Lookup must follow loading, since the named element exists only afterwards.
            this.familyItemContainer = this.FindByName<GridList>("familyItemContainer");
        }

        private DataTemplate CreateTabItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label();

                object style;
                // Page resources win and application resources are the fallback; if neither holds
                // the key, the label keeps default styling.
                if (!Resources.TryGetValue("tabEntryLabel", out style))
                {
                    Application.Current?.Resources.TryGetValue("tabEntryLabel", out style);
                }
                label.Style = style as Style;

                // The path is resolved against each item's binding context.
                label.SetBinding(Label.TextProperty, nameof(TileViewModel.Title));
                return label;
            });
        }
    }
}
