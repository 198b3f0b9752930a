/*
 * Builds the visual for one profile tile: a tappable vertical stack with an icon, a title and a
 * description. Its tap command and texts bind by name to TileViewModel members, so they resolve
 * against whatever binding context the tile receives. Styles and colours are looked up by key,
 * first in the page's resources and then in the application's.
 */
using FFImageLoading.Svg.Forms;

using ElsaNor.Helpers;
using ElsaNor.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    /// <summary>
    /// A page for displaying the user/member profile menu items as tiles.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : BaseContentPage
    {
        private StackLayout CreateTileView()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            // A tap on any part of the stack runs the bound TapCommand, because the recognizer
            // sits on the whole layout.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(TileViewModel.TapCommand));

            var titleLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                CharacterSpacing = 2.5,
                HeightRequest = 40,
                Style = (Style)FindResource("LabelColorResource")
            };
            titleLabel.SetBinding(Label.TextProperty, nameof(TileViewModel.Title));

            var descriptionLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = (Color)FindResource("ColorGrey")
            };
            descriptionLabel.SetBinding(Label.TextProperty, nameof(TileViewModel.Description));

            return new StackLayout
            {
                Margin = new Thickness(0, 30, 0, 0),
                Spacing = 15,
                Padding = new Thickness(5, 0),
                GestureRecognizers =
                {
                    tapGestureRecognizer
                },
                Children = {
                    new SvgCachedImage
                    {
                        // Everything about the icon comes from this style, since the image has no
                        // binding of its own.
                        Style = (Style)FindResource("TileIconResource")
                    },
                    titleLabel,
                    descriptionLabel
                }
            };
        }

        /// <summary>
        /// Page-level entries win over application-level ones with the same key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // Used when the page has no resources or lacks the key.
            return Application.Current.Resources[key];
        }
    }
}
