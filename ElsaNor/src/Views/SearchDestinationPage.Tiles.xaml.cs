/*
 * Builds destination tiles in code as a vertically centred stack of an SVG icon, a title label and
 * a second title label, each bound by property name to a TileViewModel. Styles are looked up by
 * key, first in the page's resources and then in the application's, and a missing key throws.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using ElsaNor.Controls;
using ElsaNor.ViewModels;
using ElsaNor.ViewModels.Search;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    /// <summary>
    /// Search destination page.
    /// </summary>
    public partial class SearchDestinationPage : BaseContentPage
    {
        private FramedEntry searchFrameEntry;
        private ListView resultList;

        /// <summary>
        /// Template for a destination tile: an optional icon, a title and an optional second title line.
        /// </summary>
        DataTemplate TileTemplate => new DataTemplate(CreateTileView);

        /// <summary>
        /// The DataTemplate calls this for each view it creates; the bindings resolve against that
        /// view's binding context.
        /// </summary>
        View CreateTileView()
        {
            var layout = new StackLayout { VerticalOptions = LayoutOptions.Center };

            var icon = new SvgCachedImage();
            // Bound to hasIcon, so tiles without an icon hide the image.
            icon.SetBinding(VisualElement.IsVisibleProperty, nameof(TileViewModel.hasIcon));
            icon.Style = FindStyle("tabEntryImage");
            icon.SetBinding(CachedImage.SourceProperty, nameof(TileViewModel.IconName));
            layout.Children.Add(icon);

            var title = new Label();
            title.Style = FindStyle("tabEntryLabel");
            title.SetBinding(Label.TextProperty, nameof(TileViewModel.Title));
            layout.Children.Add(title);

            var titleLineTwo = new Label();
            // Stays hidden unless hasMultiLine is true.
            titleLineTwo.SetBinding(VisualElement.IsVisibleProperty, nameof(TileViewModel.hasMultiLine));
            titleLineTwo.Style = FindStyle("tabEntryLabel");
            titleLineTwo.SetBinding(Label.TextProperty, nameof(TileViewModel.TitleLineTwo));
            layout.Children.Add(titleLineTwo);

            return layout;
        }

        /// <summary>
        /// A value that is not a Style fails the cast with InvalidCastException.
        /// </summary>
        Style FindStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Style)value;

            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out value))
                return (Style)value;

            // Reached when neither dictionary has the key, including when there is no current
            // application.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
