/*
 * Builds the visual tree of one offer card for the offers carousel in code: a ContentView wrapping
 * a fixed-width grey StackLayout that holds an optional exclusive-offer header row, the name, the
 * description, a price block and an availability button. Per-offer values come from bindings on
 * the item's BindingContext, while the fixed captions are translated once, when the card is built.
 * Resources are looked up on the owning page first and then on the application. The root field
 * must be set before LoadDataTemplate runs, because both the SizeChanged subscription and the
 * resource lookups go through it.
 */
using FFImageLoading.Forms;
using ElsaNor.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    public partial class OffersPage : BaseContentPage
    {
        private sealed partial class OfferItemDataTemplate
        {
            /// <summary>
            /// Owning page; if it is still null, LoadDataTemplate throws at the SizeChanged
            /// subscription.
            /// </summary>
            internal OffersPage root;

            /// <summary>
            /// Each call returns a fresh, unattached tree, and its bindings resolve against
            /// whatever BindingContext the carousel later gives the container.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var container = new ContentView();

                // Setting MinimumWidthRequest to the same 250 as WidthRequest stops the layout
                // from shrinking the card below that width.
                var offerLayout = new StackLayout
                {
                    WidthRequest = 250d,
                    MinimumWidthRequest = 250d,
                    Padding = new Thickness(20d, 10d),
                    BackgroundColor = (Color)FindResource("ColorLightGrey")
                };
                // Every card built here reports its size changes to the page's handler.
                offerLayout.SizeChanged += root.OffersCarousel_SizeChanged;

                var particularOfferLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0d, 0d, 0d, 20d)
                };
                // The header row is shown only while the bound item's IsParticularOffer is true.
                particularOfferLayout.SetBinding(VisualElement.IsVisibleProperty, "IsParticularOffer");

                var particularOfferIcon = new CachedImage
                {
                    WidthRequest = 32d,
                    HeightRequest = 32d,
                    VerticalOptions = LayoutOptions.Center
                };
                // The resource URI string goes through FFImageLoading's converter, so the icon is
                // read from the assembly's embedded resources.
                particularOfferIcon.SetValue(CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.assets.icon-particual-offer.png"));
                particularOfferLayout.Children.Add(particularOfferIcon);

                var particularOfferLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    CharacterSpacing = 1.2
                };
                // Static text, not a binding, so the upper-cased caption is fixed when the card is
                // built.
                particularOfferLabel.Text = Translate("OfferYourExclusiveOffer", true);
                particularOfferLayout.Children.Add(particularOfferLabel);
                offerLayout.Children.Add(particularOfferLayout);

                var nameLabel = new Label
                {
                    Margin = new Thickness(0d, 10d, 0d, 20d),
                    FontFamily = "Nobel"
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                offerLayout.Children.Add(nameLabel);

                var descriptionLabel = new Label
                {
                    Margin = new Thickness(0d, 0d, 0d, 20d)
                };
                descriptionLabel.SetBinding(Label.TextProperty, "Description");
                descriptionLabel.LineHeight = 1.2;
                offerLayout.Children.Add(descriptionLabel);

                var priceLayout = new StackLayout
                {
                    Margin = new Thickness(0d, 0d, 0d, 20d)
                };

                var priceFromLabel = new Label
                {
                    Margin = new Thickness(0d, 0d, 0d, 3d),
                    FontSize = (double)FindResource("FontSizeSmall")
                };
                priceFromLabel.Text = Translate("OfferPriceFrom", false);
                priceLayout.Children.Add(priceFromLabel);

                var priceLabel = new Label
                {
                    Margin = new Thickness(0d, 0d, 0d, 3d),
                    FontFamily = "Nobel"
                };
                priceLabel.SetBinding(Label.TextProperty, "PriceFromFormatted");
                priceLayout.Children.Add(priceLabel);
                offerLayout.Children.Add(priceLayout);

                var availabilityButton = new Button
                {
                    Padding = new Thickness(10d)
                };
                availabilityButton.SetBinding(Button.CommandProperty, "CheckAvailabilityCommand");
                availabilityButton.HorizontalOptions = LayoutOptions.FillAndExpand;
                availabilityButton.CharacterSpacing = 1.2;
                availabilityButton.Text = Translate("OfferAvailabilityCTA", true);
                offerLayout.Children.Add(availabilityButton);

                container.Content = offerLayout;
                return container;
            }

            /// <summary>
            /// The page's own dictionary takes precedence; a key missing there falls through to the
            /// application's indexer without any existence check.
            /// </summary>
            private object FindResource(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// Uses TranslateExtension outside XAML with a null service provider; for example,
            /// "OfferPriceFrom" with toUpper false keeps its translated casing, while the true
            /// calls return upper-case text.
            /// </summary>
            private static string Translate(string text, bool toUpper)
            {
                var extension = new TranslateExtension { Text = text, ToUpper = toUpper };
                return (string)extension.ProvideValue(null);
            }
        }
    }
}
