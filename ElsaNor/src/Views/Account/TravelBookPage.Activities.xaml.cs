/*
 * Builds the item template for the travel book activity list and resolves the styles and converter
 * it uses. Each created item is a vertical stack with a picture, an uppercased name, a truncated
 * description and a tappable details link. The text bindings resolve against each item's
 * TravelBookDetailsViewModel. The details tap runs a command on the page's own binding context and
 * passes the item along. Resources are looked up first on the page and then on the application.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using ElsaNor.Effects;
using ElsaNor.ViewModels;

namespace ElsaNor.Views.Account
{
    public partial class TravelBookPage : BaseContentPage
    {
        private DataTemplate CreateTravelBookItemTemplate()
        {
            // The factory runs once for each item view that is created, so every item gets its own
            // views, bindings and SizeChanged subscription.
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout
                {
                    Spacing = 20d,
                    WidthRequest = 250d
                };
                // Each generated layout reports its size changes to the page's
                // Activities_SizeChanged handler.
                itemLayout.SizeChanged += Activities_SizeChanged;

                var picture = new CachedImage
                {
                    Style = (Style)LookupTemplateResource("Slider1610Image")
                };
                picture.SetBinding(CachedImage.SourceProperty,
                    new Binding(nameof(TravelBookDetailsViewModel.Picture),
                        converter: (IValueConverter)LookupTemplateResource("Bynder1:1UrlConverter")));
                itemLayout.Children.Add(picture);

                var textLayout = new StackLayout
                {
                    Margin = new Thickness(20d, 0d),
                    Spacing = 6d
                };

                var nameLabel = new Label
                {
                    FontFamily = "Nobel",
                    CharacterSpacing = 2d
                };
                nameLabel.SetBinding(Label.TextProperty, nameof(TravelBookDetailsViewModel.Name));
                // The effect changes how the name is shown on screen, and the bound Name value is
                // left as it is.
                nameLabel.Effects.Add(new UpperCaseEffect());
                textLayout.Children.Add(nameLabel);

                var descriptionLabel = new Label
                {
                    MaxLines = 3,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                descriptionLabel.SetBinding(Label.TextProperty, nameof(TravelBookDetailsViewModel.Description));
                textLayout.Children.Add(descriptionLabel);

                itemLayout.Children.Add(textLayout);

                var detailsLabel = new Label
                {
                    Style = (Style)LookupTemplateResource("UnderlineLabel"),
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(20d, 0d, 0d, 0d)
                };
                detailsLabel.SetBinding(Label.TextProperty, nameof(TravelBookDetailsViewModel.DetailsCtaText));

                var detailsTap = new TapGestureRecognizer();
                detailsTap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.GoToTravelBookDetailsCommand", source: this));
                // The "." path passes the whole item view model as the command parameter.
                detailsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                detailsLabel.GestureRecognizers.Add(detailsTap);

                itemLayout.Children.Add(detailsLabel);

                return itemLayout;
            });
        }

        private object LookupTemplateResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // If no application is running, this returns null. A key that neither dictionary holds
            // makes the ResourceDictionary indexer throw.
            return Application.Current?.Resources[key];
        }
    }
}
