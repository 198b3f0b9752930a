/*
 * Builds, in code, the item templates for two carousels on the establishment page: one shows rest
 * room pictures and the other shows staff cards with a round photo, name and job. Each template
 * makes new views for every item and hooks their SizeChanged events to page handlers. Converters
 * and styles are looked up by key, with page resources taking precedence over application
 * resources.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstablishmentPage : BaseContentPage
    {
        private DataTemplate CreateRestRoomsImageTemplate()
        {
            return new DataTemplate(() =>
            {
                // The size depends on the device type: 250 by 175 on phones and 350 by 282 on
                // tablets.
                var layout = new StackLayout
                {
                    WidthRequest = new OnIdiom<double> { Phone = 250, Tablet = 350 },
                    HeightRequest = new OnIdiom<double> { Phone = 175, Tablet = 282 }
                };
                // Each item's layout subscribes to the same page handler, so the handler runs for
                // every item that is shown.
                layout.SizeChanged += RestRoomsCachedImage_SizeChanged;

                var image = new CachedImage { Aspect = Aspect.AspectFill };
                // The path "." binds the whole item, so the item is expected to be a value that
                // the converter turns into an image source.
                image.SetBinding(CachedImage.SourceProperty,
                    new Binding(".", converter: (IValueConverter)GetTemplateResource("BynderUrlConverter")));
                layout.Children.Add(image);

                return layout;
            });
        }

        private DataTemplate CreateStaffTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Padding = new Thickness(0, 0)
                };
                layout.SizeChanged += carouselStaff_StackLayout_SizeChanged;

                var image = new CachedImage
                {
                    WidthRequest = 146,
                    HeightRequest = 146,
                    HorizontalOptions = LayoutOptions.Center
                };
                // The converter parameter "146" matches the 146-unit width and height requested
                // for the image.
                image.SetBinding(CachedImage.SourceProperty,
                    new Binding("Image",
                        converter: (IValueConverter)GetTemplateResource("Bynder1:1UrlConverter"),
                        converterParameter: "146"));
                // The loaded photo is cropped to a circle with a grey border of size 20.
                image.Transformations.Add(new CircleTransformation
                {
                    BorderHexColor = "#A0A3A6",
                    BorderSize = 20
                });
                layout.Children.Add(image);

                var nameLabel = new Label
                {
                    Style = (Style)GetTemplateResource("TeamName")
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                layout.Children.Add(nameLabel);

                var jobLabel = new Label
                {
                    Style = (Style)GetTemplateResource("TeamJob")
                };
                jobLabel.SetBinding(Label.TextProperty, "Job");
                layout.Children.Add(jobLabel);

                return layout;
            });
        }

        private object GetTemplateResource(string key)
        {
            // The page's own entry is used when its dictionary exists and holds the key; otherwise
            // the application's entry for that key is returned.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
