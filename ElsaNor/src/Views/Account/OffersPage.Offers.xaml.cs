/*
 * Builds, in code, the item template for the offers list. Each item is a grey card with an
 * optional exclusive-offer banner, the offer's name, description and starting price, and an
 * availability button. CreateOfferItemTemplate wraps CreateOfferItemView in a DataTemplate, so
 * each displayed item gets its own view tree whose bindings resolve against that item's binding
 * context, expected to be an OfferItemViewModel. Styling values come through FindResource and
 * fixed texts through Translate.
 */
using FFImageLoading.Forms;
using ElsaNor.Controls;
using ElsaNor.Globalization;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OffersPage : BaseContentPage
    {
        private const string OfferIconSource = "resource://ElsaNor.Resources.assets.icon-particual-offer.png";

        private DataTemplate CreateOfferItemTemplate ()
        {
            // Passing the method rather than a built view lets the template call it once per item,
            // so no controls are shared between items.
            return new DataTemplate(CreateOfferItemView);
        }

        private object CreateOfferItemView ()
        {
            var container = new StackLayout
            {
                Padding = new Thickness(20, 10),
                BackgroundColor = (Color)FindResource("ColorLightGrey")
            };

            var particularOfferLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 0, 20)
            };
            // The banner is shown only when IsParticularOffer is true; when hidden, its bottom
            // padding takes no space either.
            particularOfferLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(OfferItemViewModel.IsParticularOffer));

            var particularOfferIcon = new CachedImage
            {
                WidthRequest = 32,
                HeightRequest = 32,
                VerticalOptions = LayoutOptions.Center,
                Source = (Xamarin.Forms.ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(OfferIconSource)
            };
            particularOfferLayout.Children.Add(particularOfferIcon);

            var particularOfferLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                CharacterSpacing = 1.2,
                Text = Translate("OfferYourExclusiveOffer", true)
            };
            particularOfferLayout.Children.Add(particularOfferLabel);
            container.Children.Add(particularOfferLayout);

            var nameLabel = new Label
            {
                Margin = new Thickness(0, 10, 0, 20),
                FontFamily = "Nobel"
            };
            nameLabel.SetBinding(Label.TextProperty, nameof(OfferItemViewModel.Name));
            container.Children.Add(nameLabel);

            var descriptionLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 20)
            };
            descriptionLabel.SetBinding(Label.TextProperty, nameof(OfferItemViewModel.Description));
            // LineHeight is a multiplier of the font's default line height, so 1.2 adds a fifth.
            descriptionLabel.LineHeight = 1.2;
            container.Children.Add(descriptionLabel);

            var priceLayout = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 20)
            };

            var priceFromLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 3),
                FontSize = (double)FindResource("FontSizeSmall"),
                Text = Translate("OfferPriceFrom")
            };
            priceLayout.Children.Add(priceFromLabel);

            var priceLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 3),
                FontFamily = "Nobel"
            };
            priceLabel.SetBinding(Label.TextProperty, nameof(OfferItemViewModel.PriceFromFormatted));
            priceLayout.Children.Add(priceLabel);
            container.Children.Add(priceLayout);

            var availabilityButton = new Button
            {
                Padding = new Thickness(10)
            };
            // The command binds per item, so pressing the button runs that offer's own
            // CheckAvailabilityCommand.
            availabilityButton.SetBinding(Button.CommandProperty, nameof(OfferItemViewModel.CheckAvailabilityCommand));
            availabilityButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            availabilityButton.CharacterSpacing = 1.2;
            availabilityButton.Text = Translate("OfferAvailabilityCTA", true);
            container.Children.Add(availabilityButton);

            return new ContentView
            {
                Content = container
            };
        }

        private object FindResource (string key)
        {
            // Page-level entries win over application-level entries with the same key; the
            // application dictionary is consulted only when the page has none.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }

        private static string Translate (string key, bool toUpper = false)
        {
            // Reuses the XAML TranslateExtension so texts built in code follow the same lookup and
            // upper-casing as markup. ProvideValue gets a null service provider, so this works
            // only while the extension ignores it. The result is a fixed string set once per built
            // view, not a binding.
            var extension = new TranslateExtension
            {
                Text = key,
                ToUpper = toUpper
            };
            return (string)extension.ProvideValue(null);
        }
    }
}
