/*
 * Builds the view tree for one happiness-road item: a tappable card with a photo, a route image
 * drawn over it, a title and a call-to-action label. LoadDataTemplate creates and returns the root
 * StackLayout. Its bindings name HappinessRoadViewModel properties and resolve against whatever
 * binding context the item is given later. Sizes depend on whether the device is a phone. Font
 * size and style come from FindResource, which searches parentValues before application resources,
 * so parentValues should be set before LoadDataTemplate runs if page-level resources must take
 * precedence.
 */
using Xamarin.Forms;

namespace ElsaNor.Views {
    
    
    public partial class EstablishmentPage : BaseContentPage {

        private sealed partial class HappinessRoadTemplate
        {
            /// <summary>
            /// Elements searched in array order for resources; when null, only application
            /// resources are consulted.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                // The phone idiom picks compact sizes: 260 wide with a 180-tall image, against 400
                // and 300 on every other idiom.
                bool isPhone = (Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Phone);

                Xamarin.Forms.StackLayout root = (new Xamarin.Forms.StackLayout());
                root.Spacing = 12D;
                root.WidthRequest = isPhone ? 260D : 400D;

                Xamarin.Forms.TapGestureRecognizer tapGesture = (new Xamarin.Forms.TapGestureRecognizer());
                // The command comes from the binding context, so tapping anywhere on the root runs
                // that item's OpenWebviewCommand.
                tapGesture.SetBinding(Xamarin.Forms.TapGestureRecognizer.CommandProperty, nameof(ElsaNor.ViewModels.HappinessRoadViewModel.OpenWebviewCommand));
                root.GestureRecognizers.Add(tapGesture);

                Xamarin.Forms.AbsoluteLayout imageLayout = (new Xamarin.Forms.AbsoluteLayout());

                FFImageLoading.Forms.CachedImage image = (new FFImageLoading.Forms.CachedImage());
                // Bounds (0,0,1,1) with the All flag are proportional, so the photo fills the
                // whole AbsoluteLayout.
                image.SetValue(Xamarin.Forms.AbsoluteLayout.LayoutBoundsProperty, (new Xamarin.Forms.Rectangle(0
                , 0
                , 1
                , 1)));
                image.SetValue(Xamarin.Forms.AbsoluteLayout.LayoutFlagsProperty, Xamarin.Forms.AbsoluteLayoutFlags.All);
                image.WidthRequest = isPhone ? 260D : 400D;
                image.HeightRequest = isPhone ? 180D : 300D;
                image.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, nameof(ElsaNor.ViewModels.HappinessRoadViewModel.Image));
                imageLayout.Children.Add(image);

                FFImageLoading.Forms.CachedImage routeOverlay = (new FFImageLoading.Forms.CachedImage());
                routeOverlay.SetValue(Xamarin.Forms.AbsoluteLayout.LayoutBoundsProperty, (new Xamarin.Forms.Rectangle(0
                , 0
                , 1
                , 1)));
                routeOverlay.SetValue(Xamarin.Forms.AbsoluteLayout.LayoutFlagsProperty, Xamarin.Forms.AbsoluteLayoutFlags.All);
                // Same full bounds as the photo, but added after it so it is drawn on top; its
                // source is a fixed embedded resource, not bound, so every item shows the same
                // overlay.
                routeOverlay.SetValue(FFImageLoading.Forms.CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.assets.route.png"));
                imageLayout.Children.Add(routeOverlay);
                root.Children.Add(imageLayout);

                Xamarin.Forms.StackLayout textLayout = (new Xamarin.Forms.StackLayout());
                textLayout.SetValue(Xamarin.Forms.Layout.PaddingProperty, (new Xamarin.Forms.Thickness(20
                , 0)));

                Xamarin.Forms.Label titleLabel = (new Xamarin.Forms.Label());
                titleLabel.SetValue(Xamarin.Forms.View.MarginProperty, (new Xamarin.Forms.Thickness(0
                , 6
                , 0
                , 6)));
                // Unboxing a null result throws, so "FontSizeBig" must resolve to a double in some
                // searched dictionary.
                titleLabel.FontSize = ((double)(FindResource("FontSizeBig")));
                titleLabel.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, Xamarin.Forms.LayoutOptions.Start);
                titleLabel.SetBinding(Xamarin.Forms.Label.TextProperty, nameof(ElsaNor.ViewModels.HappinessRoadViewModel.Title));
                textLayout.Children.Add(titleLabel);

                Xamarin.Forms.Label discoverLabel = (new Xamarin.Forms.Label());
                discoverLabel.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, Xamarin.Forms.LayoutOptions.Start);
                // A missing "UnderlineLabel" only yields a null Style, unlike the font size above.
                discoverLabel.Style = ((Xamarin.Forms.Style)(FindResource("UnderlineLabel")));
                ElsaNor.Globalization.TranslateExtension discoverText = (new ElsaNor.Globalization.TranslateExtension());
                discoverText.ToUpper = true;
                discoverText.Text = "RDBEtablissementPageCTADiscover";
                // The translated text is resolved once here and stored as a plain string, not a
                // binding.
                discoverLabel.Text = ((string)(discoverText.ProvideValue(null)));
                textLayout.Children.Add(discoverLabel);
                root.Children.Add(textLayout);
                return root;
            }

            /// <summary>
            /// Returns the first match: parents in array order, then Application.Current; null when
            /// nothing matches or no application exists.
            /// </summary>
            private object FindResource(string key)
            {
                if (this.parentValues != null) {
                    foreach (object parent in this.parentValues) {
                        if (parent is Xamarin.Forms.VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value)) {
                            return value;
                        }
                    }
                }
                Xamarin.Forms.Application application = Xamarin.Forms.Application.Current;
                if (application != null && application.Resources != null && application.Resources.TryGetValue(key, out object applicationValue)) {
                    return applicationValue;
                }
                return null;
            }
        }
    }
}
