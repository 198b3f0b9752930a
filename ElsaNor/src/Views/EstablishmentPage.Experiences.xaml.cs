/*
 * Builds in code the view for one experience item: a tappable stack holding an image panel, a
 * word-wrapped title and a translated "learn more" label. Item data (ImagePath, Title) comes
 * through bindings on the item's own binding context. The tap command, image converter, font size
 * and label style are looked up through parentValues. So parentValues must be set before
 * LoadDataTemplate runs.
 */
using System.Linq;
using FFImageLoading.Forms;
using ElsaNor.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    public partial class EstablishmentPage : BaseContentPage
    {
        private sealed partial class ExperienceItemTemplate
        {
            /// <summary>
            /// Elements searched in array order by both lookup helpers; non-Element and
            /// non-VisualElement entries are skipped.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var result = new StackLayout();
                var gestureRecognizer = new TapGestureRecognizer();
                // The command comes from the named page view model's BindingContext, not from the
                // item, so the tap reaches the page-level command.
                gestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ExperienceTappedCommand", source: FindReference("EstablishmentPageViewModel")));
                // Path "." passes the tapped item itself as the command parameter.
                gestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                result.GestureRecognizers.Add(gestureRecognizer);

                var content = new StackLayout();
                content.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(10, 10));

                var imageContainer = new StackLayout();
                imageContainer.SetValue(VisualElement.BackgroundColorProperty, Color.Azure);
                // Phone and tablet get different fixed sizes, with minimums equal to the requests.
                var cachedImage = new CachedImage()
                {
                    WidthRequest = new OnIdiom<double> { Phone = 230, Tablet = 320 },
                    MinimumWidthRequest = new OnIdiom<double> { Phone = 230, Tablet = 320 },
                    HeightRequest = new OnIdiom<double> { Phone = 143, Tablet = 200 },
                    MinimumHeightRequest = new OnIdiom<double> { Phone = 143, Tablet = 200 },
                };
                // The converter result becomes the image source; the cast fails if the resource
                // under that key is not an IValueConverter.
                cachedImage.SetBinding(CachedImage.SourceProperty, new Binding("ImagePath", converter: (IValueConverter)FindResource("BynderRestaurantUrlConverter")));
                imageContainer.Children.Add(cachedImage);
                content.Children.Add(imageContainer);

                var titleLabel = new Label();
                titleLabel.SetValue(View.MarginProperty, new Thickness(0, 16, 0, 6));
                titleLabel.FontSize = (double)FindResource("FontSizeBig");
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                titleLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
                titleLabel.SetValue(VisualElement.WidthRequestProperty, 279d);
                titleLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
                content.Children.Add(titleLabel);

                var learnMore = new Label { Style = (Style)FindResource("UnderlineLabel") };
                // The translation is resolved once, when the view is built.
                learnMore.Text = (string)new TranslateExtension { Text = "BaseLearnMoreText" }.ProvideValue(null);
                learnMore.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
                learnMore.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
                content.Children.Add(learnMore);

                result.Children.Add(content);
                return result;
            }

            /// <summary>
            /// Returns the first non-null name-scope match across parentValues, or null if none
            /// matches.
            /// </summary>
            object FindReference(string name)
            {
                return parentValues.OfType<Element>()
                    .Select(element => element.FindByName<object>(name))
                    .FirstOrDefault(found => found != null);
            }

            /// <summary>
            /// The nearest enclosing resource dictionary with the key wins over later ones.
            /// </summary>
            object FindResource(string key)
            {
                foreach (var element in parentValues.OfType<VisualElement>())
                {
                    if (element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
                // Falls back to application-level resources only when no element in parentValues
                // has the key.
                return Application.Current.Resources[key];
            }
        }
    }
}
