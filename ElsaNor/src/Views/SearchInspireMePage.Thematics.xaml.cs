/*
 * Builds the item template for the thematics list: each item is a frame around a stack holding an
 * SVG icon above a title, bound to the item's IconSource and Title and styled from resources
 * looked up with FindResource.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace ElsaNor.Views
{
    public partial class SearchInspireMePage : BaseContentPage
    {
        private DataTemplate CreateThematicsItemTemplate()
        {
            // The factory runs for each created item, so items never share views.
            return new DataTemplate(() =>
            {
                var frame = new Frame();

                var stack = new StackLayout
                {
                    Spacing = 10d,
                    VerticalOptions = LayoutOptions.Center
                };

                var icon = new SvgCachedImage();
                // IconSource passes through the ResourceSvgConverter resource before reaching the
                // image source.
                icon.SetBinding(CachedImage.SourceProperty,
                    new Binding("IconSource", converter: (IValueConverter)FindResource("ResourceSvgConverter")));
                icon.Style = (Style)FindResource("thematicsItemSvg");
                stack.Children.Add(icon);

                var title = new Label
                {
                    Style = (Style)FindResource("thematicsItemTitle")
                };
                title.SetBinding(Label.TextProperty, new Binding("Title"));
                // Children order sets the display order, so the icon sits above the title.
                stack.Children.Add(title);

                frame.Content = stack;
                return frame;
            });
        }
    }
}
