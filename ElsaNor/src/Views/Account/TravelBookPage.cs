/*
 * Builds, in code, the view for one travel book entry: a framed picture, name, title and subtitle
 * labels, and an underlined call-to-action label. The text and picture bindings use
 * TravelBookDetailsViewModel property names, so they resolve against each item's binding context.
 * The tap command binds through travelBookPage to the page's own BindingContext, and passes the
 * item itself (path ".") as its parameter.
 */
using Xamarin.Forms;
using Xamarin.Forms.Markup;
using Xamarin.Forms.Xaml;

using ElsaNor.Effects;
using ElsaNor.ViewModels;

namespace ElsaNor.Views.Account
{
    public partial class TravelBookPage : BaseContentPage
    {
        /// <summary>
        /// Each call returns a new view tree, so no controls are shared between items.
        /// </summary>
        object LoadDataTemplate()
        {
            var view = new StackLayout
            {
                Spacing = 20,
                WidthRequest = 250,
                Children =
                {
                    new Controls.FramedImageView()
                    {
                        // The cast throws if the resource is missing or is not a Color. The
                        // picture is 186 high on phones and 300 on other idioms.
                        FrameColor = (Color)Application.Current.Resources["ColorPrimary"],
                        PictureHeightRequest = Xamarin.Forms.Device.Idiom == TargetIdiom.Phone ? 186 : 300,
                    }.Bind(Controls.FramedImageView.PictureSourceProperty, nameof(TravelBookDetailsViewModel.Picture), converter: Application.Current.Resources["BynderRestaurantUrlConverter"] as Converters.BynderRestaurantUrlConverter),
                    new StackLayout {
                        Spacing = 6,
                        Children =
                        {
                            new Label { FontFamily = "Nobel", CharacterSpacing = 2.00, Effects = { new UpperCaseEffect() } }.Bind(Label.TextProperty, nameof(TravelBookDetailsViewModel.Name)),
                            new Label().Bind(Label.TextProperty, nameof(TravelBookDetailsViewModel.Title)),
                            new Label().Bind(Label.TextProperty, nameof(TravelBookDetailsViewModel.SubTitle)),
                        },
                        Margin = new Thickness(20, 0),
                    },
                    new Label
                    {
                        Style = (Style)Application.Current.Resources["UnderlineLabel"],
                        HorizontalOptions = LayoutOptions.Start,
                        Margin = new Thickness(20, 0, 0, 0),
                        GestureRecognizers =
                        {
                            new TapGestureRecognizer()
                                .Bind(TapGestureRecognizer.CommandProperty, "BindingContext.GoToTravelBookDetailsCommand", source: travelBookPage)
                                .Bind(TapGestureRecognizer.CommandParameterProperty, "."),
                        },
                    }.Bind(Label.TextProperty, nameof(TravelBookDetailsViewModel.DetailsCtaText)),
                },
            };

            // Every view built here gets its own subscription, so BePrepared_SizeChanged receives
            // each item's layout as its sender.
            view.SizeChanged += BePrepared_SizeChanged;

            return view;
        }
    }
}
