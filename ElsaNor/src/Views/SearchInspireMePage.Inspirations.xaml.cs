/*
 * Builds, in code, the row template for the page's inspiration list and looks up the styles and
 * converter it needs. Each row is a black absolute layout holding a dimmed image that fills it and
 * a centred stack of title and subtitle labels, all bound to a SearchInspireMeItemViewModel.
 * Resources are fetched by key from the page first, then from the application.
 */
namespace ElsaNor.Views
{
    using System.Linq;
    using System.Runtime.CompilerServices;
    using FFImageLoading.Forms;
    using ElsaNor.Extensions;
    using ElsaNor.ViewModels;
    using ElsaNor.ViewModels.Search;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchInspireMePage : BaseContentPage
    {
        /// <summary>
        /// The factory runs once per displayed item, so every row gets its own views and bindings.
        /// </summary>
        private DataTemplate CreateInspireMeItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new AbsoluteLayout
                {
                    BackgroundColor = Color.Black
                };

                // On idioms other than phone or tablet no height is requested, so the row takes
                // the height the list gives it.
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    layout.HeightRequest = 150;
                }
                else if (Device.Idiom == TargetIdiom.Tablet)
                {
                    layout.HeightRequest = 235;
                }

                // At opacity 0.7 the black background shows through and darkens the image. A
                // missing style key yields null, which the cast passes through without throwing.
                var image = new CachedImage
                {
                    Opacity = 0.7,
                    Style = (Style)FindResource("BynderImage")
                };
                // Bounds 0,0,1,1 with all-proportional flags make the image fill the whole row.
                AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0d, 0d, 1d, 1d));
                AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.All);
                image.SetBinding(
                    CachedImage.SourceProperty,
                    new Binding(nameof(SearchInspireMeItemViewModel.IconSource), converter: (IValueConverter)FindResource("BynderUrlConverter")));
                layout.Children.Add(image);

                var texts = new StackLayout();
                // X and Y 0.5 centre the stack, width is 85% of the row, and height -1, not
                // proportional, lets the stack size to its labels.
                AbsoluteLayout.SetLayoutBounds(texts, new Rectangle(0.5, 0.5, 0.85, -1d));
                AbsoluteLayout.SetLayoutFlags(
                    texts,
                    AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);

                var title = new Label
                {
                    Style = (Style)FindResource("InspirationItemTitle")
                };
                title.SetBinding(Label.TextProperty, nameof(SearchInspireMeItemViewModel.Title));
                texts.Children.Add(title);

                var subtitle = new Label
                {
                    Style = (Style)FindResource("InspirationItemSubtitle")
                };
                subtitle.SetBinding(Label.TextProperty, nameof(SearchInspireMeItemViewModel.Subtitle));
                texts.Children.Add(subtitle);

                layout.Children.Add(texts);
                return layout;
            });
        }

        /// <summary>
        /// Returns null when neither the page's nor the application's dictionary has the key.
        /// </summary>
        private object FindResource(string key)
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
