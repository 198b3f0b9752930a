/*
 * Builds a left-image layout: an image beside a vertically centred title and description, bound to
 * the binding context's IconName, Title and Description, with styles and a converter looked up as
 * resources.
 */
using Xamarin.Forms;
using FFImageLoading.Forms;

namespace ElsaNor.Views
{
    public partial class BeSpokePage : BaseContentPage
    {
        private object BuildView()
        {
            var visual = new CachedImage
            {
                Style = (Style)FindResource("BeSpokeVisual"),
            };
            // The image source is IconName passed through the converter resource, so the bound
            // value need not already be an image source.
            visual.SetBinding(CachedImage.SourceProperty, new Binding("IconName", converter: (IValueConverter)FindResource("BynderUrlConverter")));

            var title = new Label
            {
                Style = (Style)FindResource("BeSpokeTitle"),
            };
            title.SetBinding(Label.TextProperty, new Binding("Title"));

            var description = new Label
            {
                Style = (Style)FindResource("BeSpokeDescription"),
            };
            description.SetBinding(Label.TextProperty, new Binding("Description"));

            // Two star columns split the width equally after the 20-unit gap. The image falls in
            // column 0 by default, and the brace initializer ending in 1, 0 places the text stack
            // at column 1, row 0.
            return new Grid
            {
                ColumnSpacing = 20,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                },
                Children =
                {
                    visual,
                    {
                        new StackLayout
                        {
                            // The title sits above the description, 16 units apart.
                            Children =
                            {
                                title,
                                description
                            },
                            VerticalOptions = LayoutOptions.Center,
                            Spacing = 16,
                        },
                        1, 0
                    }
                }
            };
        }
    }
}
