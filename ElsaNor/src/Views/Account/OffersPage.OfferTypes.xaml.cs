/*
 * Builds, in code, the card view for one offer type on the offers page. The card holds an icon
 * with the type name, two description lines, a frame with the offer-count text and a black
 * call-to-action frame. Text parts bind by property name to an offer-type view model. The
 * call-to-action tap binds its command to the page's own view model and passes the card's item as
 * the parameter. Colors and font size are read from application resources, so those keys must
 * exist and hold a Color or double, or building the card throws.
 */
using System;
using ElsaNor.Globalization;
using ElsaNor.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ElsaNor.Views.Account
{

    public partial class OffersPage : BaseContentPage
    {
        /// <summary>
        /// Each call returns a new view tree with no binding context of its own. Its bindings
        /// resolve against whatever binding context the tree later receives, typically one
        /// offer-type item.
        /// </summary>
        object LoadDataTemplate()
        {
			var nameLabel = new Label
			{
				VerticalTextAlignment = TextAlignment.Center,
				FontFamily = "Nobel",
				Effects = {
					new Effects.UpperCaseEffect()
				}
			};
			nameLabel.SetBinding(Label.TextProperty, nameof(OfferTypeViewModel.Name));

			var descriptionLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = (Color)Application.Current.Resources["ColorPrimary"]
			};
			descriptionLabel.SetBinding(Label.TextProperty, nameof(OfferTypeViewModel.Description));

			var subDescriptionLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
			};
			subDescriptionLabel.SetBinding(Label.TextProperty, nameof(OfferTypeViewModel.SubDescription));

			var offerCountSpan = new Span();
			offerCountSpan.SetBinding(Span.TextProperty, nameof(OfferTypeViewModel.NbOfferText));

			var discoverTap = new TapGestureRecognizer();
			// The "." path binds the parameter to the recognizer's whole binding context, so the
			// command receives the offer-type item itself rather than one of its properties.
			discoverTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
			// The source is the page, not the item, so the path reaches the command on the page's
			// view model; without it the path would be looked up on the item.
			discoverTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SeeOfferTypeEstablishmentsCommand", source: this));

			// Width is 250 on phones and 300 on every other idiom.
			var grid = new StackLayout
			{
				WidthRequest = Device.Idiom == TargetIdiom.Phone ? 250 : 300,
				Padding = new Thickness(20, 10),
				Spacing = 5,
				BackgroundColor = (Color)Application.Current.Resources["ColorLightGrey"],
				Children = {
					new StackLayout
					{
						Margin = new Thickness(0,0,0,10),
						Spacing = 10,
						Orientation = StackOrientation.Horizontal,
						HorizontalOptions = LayoutOptions.Center,
						Children = {
							new FFImageLoading.Forms.CachedImage
							{
								WidthRequest = 32,
								HeightRequest = 32,
								Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.assets.icon-particual-offer.png"),
								VerticalOptions = LayoutOptions.Center,
							},
							nameLabel,

						}
					},
					descriptionLabel, 
					subDescriptionLabel, 
					new StackLayout
					{
						Margin = new Thickness(0,20,0,0),
						Orientation = StackOrientation.Horizontal,
						HorizontalOptions = LayoutOptions.Center,
						Children = {
							new Frame
							{
								Padding = new Thickness(20, 10),
								BorderColor = (Color)Application.Current.Resources["ColorBlack"],
								Content = new Label{ 
									FontSize = (double)Application.Current.Resources["FontSizeSmall"],
									FormattedText = new FormattedString
									{
										Spans = {
											offerCountSpan
										}
									} },

							},
							new Frame
							{
								Padding = new Thickness(20, 10),
								BorderColor = (Color)Application.Current.Resources["ColorBlack"],
								BackgroundColor = (Color)Application.Current.Resources["ColorBlack"],
								Content = new Label{
									BackgroundColor = (Color)Application.Current.Resources["ColorBlack"],
									TextColor = (Color)Application.Current.Resources["ColorWhite"],
									FontFamily="Nobel",
									Text = (string)new TranslateExtension { ToUpper = true, Text = "OfferCTADiscover" }.ProvideValue(null),
									GestureRecognizers = { discoverTap }}}
						}
					}
				}
			}; return grid;
        }
    }
}
