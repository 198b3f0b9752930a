/*
 * Code-behind for the establishment page. It binds a new EstablishmentChangedViewModel, watches
 * the hotel picture carousel and reports the id of the visible picture through PageChanged, and
 * builds an offer card template in code. The template reads colours and font sizes through
 * FindStaticResource, which checks the page's resources and then the application's, and gets its
 * fixed labels from Translate.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElsaNor.Services.Business;
using System.Linq;
using System;
using ElsaNor.Resources;
using ElsaNor.ViewModels;
using Xamarin.Forms.Maps;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System.ComponentModel;
using ElsaNor.Models;
using ElsaNor.Globalization;
using FFImageLoading.Forms;

namespace ElsaNor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EstablishmentPage : BaseContentPage
	{
        /// <summary>
        /// Id of the picture last reported by SelectionChangedEvented; it stays empty until the
        /// carousel first raises a position event.
        /// </summary>
        string temp_code = "";

        public EstablishmentPage()
        {
            InitializeComponent();
            // The binding context is set after InitializeComponent. SelectionChangedEvented casts
            // CarouselHotel's binding context to EstablishmentChangedViewModel, so that context
            // must be of this type.
            this.BindingContext = new EstablishmentChangedViewModel();
        }

        private void Carousel_Resources_Images_PositionSelected(object sender, SelectedPositionChangedEventArgs e)
        {
            SelectionChangedEvented();
        }

        private void Carousel_Resources_Images_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            SelectionChangedEvented();
        }

        /// <summary>
        /// Both carousel events come here, so a single position change may report the same picture
        /// twice.
        /// </summary>
        private void SelectionChangedEvented()
        {
            // Reports only positions inside the picture list. With 3 pictures, positions 0 to 2
            // are reported and position 3 is skipped.
            if (CarouselHotel.Position < ((EstablishmentChangedViewModel)(CarouselHotel.BindingContext)).Pictures.ToList().Count)
            {
                // The assignment inside the argument list stores the picture id in temp_code and
                // also passes it on. PageChanged runs on a new view model instance, not on the
                // page's binding context.
                new EstablishmentChangedViewModel().PageChanged(
                    temp_code = ((EstablishmentChangedViewModel)(CarouselHotel.BindingContext)).Pictures.ToList()[CarouselHotel.Position].Id,
                    false,
                    true
                );
            }
        }

        public void RatingsCollectionView_ItemTapped(System.Object sender, System.EventArgs e)
        {
            // The cast throws InvalidCastException unless the sender is a RatingViewModel.
            String value = ((RatingViewModel) sender).Id;
        }

        /// <summary>
        /// Template of an offer card: exclusive offer badge, name, description, starting price and availability button.
        /// </summary>
        private DataTemplate CreateOfferItemTemplate()
        {
            // The factory runs once for each displayed item, so every card gets its own controls.
            // Its bindings resolve against that item's OfferItemViewModel.
            return new DataTemplate(() =>
            {
                var offerLayout = new StackLayout
                {
                    WidthRequest = 250d,
                    MinimumWidthRequest = 250d,
                    Padding = new Thickness(20d, 10d),
                    Spacing = 20d,
                    BackgroundColor = (Color)FindStaticResource("ColorLightGrey")
                };

                var particularOfferLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                // The exclusive-offer badge row is visible only while IsParticularOffer is true.
                particularOfferLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(OfferItemViewModel.IsParticularOffer));

                var particularOfferIcon = new CachedImage
                {
                    WidthRequest = 32d,
                    HeightRequest = 32d,
                    VerticalOptions = LayoutOptions.Center,
                    Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.assets.icon-particual-offer.png")
                };
                particularOfferLayout.Children.Add(particularOfferIcon);

                var particularOfferLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    CharacterSpacing = 1.2,
                    Text = Translate("OfferYourExclusiveOffer", true)
                };
                particularOfferLayout.Children.Add(particularOfferLabel);
                offerLayout.Children.Add(particularOfferLayout);

                var nameLabel = new Label
                {
                    Margin = new Thickness(0d, 10d, 0d, 0d),
                    FontFamily = "Nobel"
                };
                nameLabel.SetBinding(Label.TextProperty, nameof(OfferItemViewModel.Name));
                offerLayout.Children.Add(nameLabel);

                var descriptionLabel = new Label
                {
                    LineHeight = 1.2
                };
                descriptionLabel.SetBinding(Label.TextProperty, nameof(OfferItemViewModel.Description));
                offerLayout.Children.Add(descriptionLabel);

                var priceLayout = new StackLayout
                {
                    Spacing = 3d
                };

                // If the FontSizeSmall key is found in neither resource dictionary,
                // FindStaticResource returns null and the unboxing cast throws.
                var priceFromLabel = new Label
                {
                    FontSize = (double)FindStaticResource("FontSizeSmall"),
                    Text = Translate("OfferPriceFrom", false)
                };
                priceLayout.Children.Add(priceFromLabel);

                var priceLabel = new Label
                {
                    FontFamily = "Nobel"
                };
                priceLabel.SetBinding(Label.TextProperty, nameof(OfferItemViewModel.PriceFromFormatted));
                priceLayout.Children.Add(priceLabel);
                offerLayout.Children.Add(priceLayout);

                var availabilityButton = new Button
                {
                    Padding = new Thickness(10d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Text = Translate("OfferAvailabilityCTA", true)
                };
                // Tapping the button runs the command of the card's own item.
                availabilityButton.SetBinding(Button.CommandProperty, nameof(OfferItemViewModel.CheckAvailabilityCommand));
                offerLayout.Children.Add(availabilityButton);

                return offerLayout;
            });
        }

        /// <summary>
        /// Looks up the page dictionary first, so a page key overrides an application key with the
        /// same name. It returns null when neither dictionary has the key, or when
        /// Application.Current is null.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private static string Translate(string key, bool toUpper)
        {
            var extension = new TranslateExtension
            {
                Text = key,
                ToUpper = toUpper
            };
            // ProvideValue is called with a null service provider, and its result is cast to
            // string.
            return (string)((IMarkupExtension)extension).ProvideValue(null);
        }
    }
}
