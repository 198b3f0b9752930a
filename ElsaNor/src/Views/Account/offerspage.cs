/*
 * Builds, in code rather than XAML, the view shown for one offer type on the offers page. The
 * labels bind by property name to the item's binding context, so the view fits as a data template
 * whose context is an OfferTypeViewModel. The "discover" label's tap runs a command on the page's
 * own view model and passes the tapped item to it. Colours and font sizes come from the
 * application resource dictionary, so those keys must exist and hold values of the cast types, or
 * building the view throws.
 */
using FFImageLoading;
using Plugin.Multilingual;
using ElsaNor.Effects;
using ElsaNor.Globalization;
using ElsaNor.ViewModels;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlFilePath("Views/Account/OffersPage.xaml")]
    public partial class OffersPage : BaseContentPage
	{
        View CreateOfferTypeView()
        {
            // The dictionary indexer throws KeyNotFoundException for a missing key, so every key
            // used below must be defined in the app resources.
            var resources = Application.Current.Resources;

            var nameLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 10),
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "Nobel"
            };
            nameLabel.SetBinding(Label.TextProperty, nameof(OfferTypeViewModel.Name));
            nameLabel.Effects.Add(new UpperCaseEffect());

            var descriptionLabel = new Label
            {
                Margin = new Thickness(40, 0),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = (Color)resources["ColorPrimary"]
            };
            descriptionLabel.SetBinding(Label.TextProperty, nameof(OfferTypeViewModel.Description));

            var subDescriptionLabel = new Label
            {
                Margin = new Thickness(40, 0),
                HorizontalTextAlignment = TextAlignment.Center
            };
            subDescriptionLabel.SetBinding(Label.TextProperty, nameof(OfferTypeViewModel.SubDescription));

            // The count sits in a Span in a FormattedString; the span binds against the same item
            // context as the label that holds it.
            var offerCountSpan = new Span();
            offerCountSpan.SetBinding(Span.TextProperty, nameof(OfferTypeViewModel.NbOfferText));
            var offerCountText = new FormattedString();
            offerCountText.Spans.Add(offerCountSpan);

            var offerCountLabel = new Label
            {
                FontSize = (double)resources["FontSizeSmall"],
                FormattedText = offerCountText
            };

            var offerCountFrame = new Frame
            {
                Padding = new Thickness(20, 10),
                BorderColor = (Color)resources["ColorBlack"],
                Content = offerCountLabel
            };

            var discoverLabel = new Label
            {
                BackgroundColor = (Color)resources["ColorBlack"],
                TextColor = (Color)resources["ColorWhite"],
                FontFamily = "Nobel",
                Text = (string)new TranslateExtension { Text = "OfferCTADiscover" }.ProvideValue(null)
            };

            var discoverTap = new TapGestureRecognizer();
            // The path "." passes the whole item context, that is, the tapped offer type, as the
            // command parameter.
            discoverTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            // With source set to the page, the command comes from the page's BindingContext rather
            // than from the item.
            discoverTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SeeOfferTypeEstablishmentsCommand", source: this));
            discoverLabel.GestureRecognizers.Add(discoverTap);

            var discoverFrame = new Frame
            {
                Padding = new Thickness(20, 10),
                BorderColor = (Color)resources["ColorBlack"],
                BackgroundColor = (Color)resources["ColorBlack"],
                Content = discoverLabel
            };

            var actionsLayout = new StackLayout
            {
                Margin = new Thickness(0, 30),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
            actionsLayout.Children.Add(offerCountFrame);
            actionsLayout.Children.Add(discoverFrame);

            var separator = new BoxView
            {
                HeightRequest = 2,
                Color = (Color)resources["ColorLightGrey"]
            };

            // The order of the children below sets the vertical order, with the separator last.
            var root = new StackLayout();
            root.Children.Add(nameLabel);
            root.Children.Add(descriptionLabel);
            root.Children.Add(subDescriptionLabel);
            root.Children.Add(actionsLayout);
            root.Children.Add(separator);
            return root;
        }
    }
}
