/*
 * Builds the template for tile items: each item becomes a Label bound to its Title and styled by
 * "tabEntryLabel", looked up in page resources, then application resources.
 */
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Views.Account.UserInfo
{
    public partial class AboutMyFamilyEditPage : BaseContentPage
    {
        private DataTemplate CreateTileTemplate()
        {
            // The factory runs once per templated item, so each tile gets its own Label.
            return new DataTemplate(() =>
            {
                var titleLabel = new Label
                {
                    Style = (Style)FindStaticResource("tabEntryLabel")
                };
                titleLabel.SetBinding(Label.TextProperty, nameof(TileViewModel.Title));
                return titleLabel;
            });
        }

        /// <summary>
        /// Page resources win over application ones; a key missing from both gives null, leaving
        /// the Label unstyled.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
