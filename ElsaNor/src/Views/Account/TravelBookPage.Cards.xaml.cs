/*
 * Builds one travel-book card in code as a vertical stack: a type title, a framed picture, a name,
 * a description cut to three lines and a tappable details label, each bound to the item in its
 * BindingContext. Styles, colours and the picture converter come from FindResource, which checks
 * the resources of the elements in parentValues in order and then falls back to the application's
 * resources. The details tap is wired to a command on the named page found by FindReference.
 * parentValues must be set before LoadDataTemplate runs.
 */
using ElsaNor.Controls;
using Xamarin.Forms;

namespace ElsaNor.Views.Account
{
    [Xamarin.Forms.Xaml.XamlFilePath("Views/Account/TravelBookPage.xaml")]
    public partial class TravelBookPage : BaseContentPage
    {
        private sealed partial class CardTemplate
        {
            /// <summary>
            /// Elements searched, in order, for resources and named references.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var isPhone = Device.Idiom == TargetIdiom.Phone;

                var container = new StackLayout
                {
                    Margin = new Thickness(0, 0, 0, 10),
                    Padding = new Thickness(0, 0, 0, 10),
                    Spacing = 5
                };
                // The basis is relative to the flex container: 75% of the width on phones, 48%
                // elsewhere, so two cards (96%) fit across one width.
                FlexLayout.SetBasis(container, new FlexBasis(isPhone ? 0.75f : 0.48f, true));

                var typeLabel = new Label
                {
                    Style = (Style)FindResource("TitleSection"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HeightRequest = isPhone ? -1 : 70
                };
                typeLabel.SetBinding(Label.TextProperty, "TypeName");
                container.Children.Add(typeLabel);

                var picture = new FramedImageView
                {
                    FrameColor = (Color)FindResource("ColorPrimary")
                };
                picture.SetBinding(
                    FramedImageView.PictureSourceProperty,
                    new Binding("Picture", converter: (IValueConverter)FindResource("Bynder1:1UrlConverter")));
                container.Children.Add(picture);

                var nameLabel = new Label
                {
                    Margin = new Thickness(0, 15, 0, 0),
                    Style = (Style)FindResource("MediumLabel"),
                    FontFamily = "Nobel",
                    CharacterSpacing = 2
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                container.Children.Add(nameLabel);

                var descriptionLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3
                };
                descriptionLabel.SetBinding(Label.TextProperty, "Description");
                container.Children.Add(descriptionLabel);

                var detailsLabel = new Label
                {
                    Style = (Style)FindResource("UnderlineLabel")
                };
                detailsLabel.SetBinding(Label.TextProperty, "DetailsCtaText");

                var detailsTap = new TapGestureRecognizer();
                // The card's BindingContext is the item, so the command is reached through the
                // page's BindingContext instead.
                detailsTap.SetBinding(
                    TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.GoToTravelBookDetailsCommand", source: FindReference("travelBookPage")));
                // "." passes the whole bound item as the parameter.
                detailsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                detailsLabel.GestureRecognizers.Add(detailsTap);
                container.Children.Add(detailsLabel);

                return container;
            }

            private object FindResource(string key)
            {
                foreach (var value in parentValues)
                {
                    // The first element whose dictionary holds the key wins.
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                        return resource;
                }

                // Reached only when no element in parentValues has the key.
                return Application.Current.Resources[key];
            }

            private object FindReference(string name)
            {
                foreach (var value in parentValues)
                {
                    if (value is Element element)
                    {
                        // The first element that resolves the name wins.
                        var found = element.FindByName<object>(name);
                        if (found != null)
                            return found;
                    }
                }

                // With no match, the command binding gets a null source.
                return null;
            }
        }
    }
}
