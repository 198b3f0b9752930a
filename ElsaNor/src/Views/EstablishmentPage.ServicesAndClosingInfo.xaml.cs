/*
 * Builds in code two item templates for the establishment page. One shows a checkmark icon beside
 * a bound service label. The other stacks a bound title above bound text. Both get their sizes,
 * styles and SVG colour replacements from a lookup that checks the page's resources first, then
 * the application's, and throws if neither has the key.
 */
using System.Collections.Generic;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace ElsaNor.Views
{
    public partial class EstablishmentPage : BaseContentPage
    {
        DataTemplate CreateServiceItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var checkmarkImage = new SvgCachedImage();
                var label = new Label();
                var serviceContentStackLayout = new StackLayout
                {
                    Margin = new Thickness(0, 0, 0, 5),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 8
                };

                checkmarkImage.HeightRequest = 20;
                // The cast throws if the resource under this key is not a string-to-string
                // dictionary.
                checkmarkImage.ReplaceStringMap = (Dictionary<string, string>)FindTemplateResource("SvgFillToColorPrimary");
                // The converter turns the embedded resource path into an image source, as XAML
                // would.
                checkmarkImage.SetValue(CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.svg.check.svg"));
                checkmarkImage.VerticalOptions = LayoutOptions.Center;
                checkmarkImage.WidthRequest = 20;
                serviceContentStackLayout.Children.Add(checkmarkImage);

                // Unboxing to double fails if the stored resource is not a double, for example an
                // integer.
                label.FontSize = (double)FindTemplateResource("FontSizeBig");
                label.HorizontalOptions = LayoutOptions.Start;
                // Binds to a property named Label on each item's binding context. If the item has
                // no such property, the label stays empty.
                label.SetBinding(Label.TextProperty, "Label");
                serviceContentStackLayout.Children.Add(label);

                return serviceContentStackLayout;
            });
        }

        DataTemplate CreateClosingInfoTemplate()
        {
            return new DataTemplate(() =>
            {
                var titleLabel = new Label();
                var textLabel = new Label();
                var serviceContentStackLayout = new StackLayout
                {
                    Spacing = 3,
                    Margin = new Thickness(0, 0, 0, 6)
                };

                titleLabel.SetBinding(Label.TextProperty, "Title");
                // The style is applied after the binding is set, so a style that sets Text would
                // not override the bound value.
                titleLabel.Style = (Style)FindTemplateResource("ClosingInfoTitle");
                serviceContentStackLayout.Children.Add(titleLabel);

                textLabel.SetBinding(Label.TextProperty, "Text");
                textLabel.Style = (Style)FindTemplateResource("ClosingInfoText");
                serviceContentStackLayout.Children.Add(textLabel);

                return serviceContentStackLayout;
            });
        }

        object FindTemplateResource(string key)
        {
            // A page-level key shadows an application-level key with the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // If Application.Current is null, the null-conditional check skips this lookup and the
            // method throws.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
