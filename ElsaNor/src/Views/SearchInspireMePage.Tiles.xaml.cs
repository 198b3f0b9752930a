 /*
  * Builds the tile template for the search page: each tile is a vertically centred stack of an SVG
  * icon, a title and an optional second line, all bound by property name to the item. Styles come
  * by key from page resources, then application resources.
  */
 using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Svg.Forms;

namespace ElsaNor.Views
{
    public partial class SearchInspireMePage : BaseContentPage
    {
        private DataTemplate CreateTileTemplate()
        {
            // The factory runs once per realized tile, so every item gets its own controls;
            // binding paths are plain strings, checked only at runtime.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center
                };

                var icon = new SvgCachedImage
                {
                    Style = FindResourceStyle("tabEntryImage")
                };
                icon.SetBinding(VisualElement.IsVisibleProperty, "hasIcon");
                icon.SetBinding(CachedImage.SourceProperty, "IconName");
                layout.Children.Add(icon);

                var titleLabel = new Label
                {
                    Style = FindResourceStyle("tabEntryLabel")
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                layout.Children.Add(titleLabel);

                var secondLineLabel = new Label
                {
                    Style = FindResourceStyle("tabEntryLabel")
                };
                // The second line shows only when the item's "hasMultiLine" is true.
                secondLineLabel.SetBinding(VisualElement.IsVisibleProperty, "hasMultiLine");
                secondLineLabel.SetBinding(Label.TextProperty, "TitleLineTwo");
                layout.Children.Add(secondLineLabel);

                return layout;
            });
        }

        private Style FindResourceStyle(string key)
        {
            object value;
            // Page resources win; a value found here that is not a Style returns null without
            // consulting application resources.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            // A null style leaves the control with default styling.
            return null;
        }
    }
}
