/*
 * Builds, in code, the view shown for one offer on the establishment page, with its fixed texts
 * resolved through a translation helper. Its banner visibility, labels and button command are
 * bound by property name. They take their values from whatever binding context the returned view
 * is given, and nothing here sets that context.
 */
using FFImageLoading.Forms;
using Plugin.Multilingual;
using ElsaNor.Globalization;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    public partial class EstablishmentPage : BaseContentPage
    {
        private View LoadOfferDataTemplate()
        {
            var offerLayout = new StackLayout
            {
                Padding = new Thickness(20, 10),
                Spacing = 20,
                BackgroundColor = (Color)FindTemplateResource("ColorLightGrey")
            };

            var particularOfferLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            // The exclusive-offer banner, with its icon and caption, is visible only while the
            // bound IsParticularOffer value is true.
            particularOfferLayout.SetBinding(VisualElement.IsVisibleProperty, "IsParticularOffer");
            particularOfferLayout.Children.Add(new CachedImage
            {
                WidthRequest = 32,
                HeightRequest = 32,
                VerticalOptions = LayoutOptions.Center,
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.assets.icon-particual-offer.png")
            });
            particularOfferLayout.Children.Add(new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                CharacterSpacing = 1.2,
                Text = Translate("OfferYourExclusiveOffer", true)
            });
            offerLayout.Children.Add(particularOfferLayout);

            var nameLabel = new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                FontFamily = "Nobel"
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            offerLayout.Children.Add(nameLabel);

            var descriptionLabel = new Label
            {
                LineHeight = 1.2
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Description");
            offerLayout.Children.Add(descriptionLabel);

            var priceLayout = new StackLayout
            {
                Spacing = 3
            };
            // This caption is translated once and not bound, and it keeps its original case
            // because toUpper is false. The price next to it comes already formatted from
            // PriceFromFormatted.
            priceLayout.Children.Add(new Label
            {
                FontSize = (double)FindTemplateResource("FontSizeSmall"),
                Text = Translate("OfferPriceFrom", false)
            });
            var priceLabel = new Label
            {
                FontFamily = "Nobel"
            };
            priceLabel.SetBinding(Label.TextProperty, "PriceFromFormatted");
            priceLayout.Children.Add(priceLabel);
            offerLayout.Children.Add(priceLayout);

            var availabilityButton = new Button
            {
                Padding = new Thickness(10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = Translate("OfferAvailabilityCTA", true)
            };
            // Tapping the button runs the CheckAvailabilityCommand of the view's binding context.
            availabilityButton.SetBinding(Button.CommandProperty, "CheckAvailabilityCommand");
            offerLayout.Children.Add(availabilityButton);

            return offerLayout;
        }

        /// <summary>
        /// Uses the same TranslateExtension that XAML markup uses, called directly with a null
        /// service provider. The returned string is fixed at the moment of the call, so text set
        /// from it won't change if the language changes later.
        /// </summary>
        private static string Translate(string key, bool toUpper)
        {
            var extension = new TranslateExtension
            {
                Text = key,
                ToUpper = toUpper
            };
            return (string)extension.ProvideValue(null);
        }
    }

}
