/*
 * Builds, in code, a list cell that stacks a styled contributors heading, a horizontal contributor
 * carousel and an SVG separator. The heading and carousel draw their text and items from different
 * binding contexts. GetStyle resolves each style key from page resources first and then from
 * application resources.
 */
using System.Diagnostics.CodeAnalysis;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ElsaNor.ViewModels;

namespace ElsaNor.Views
{
    [ExcludeFromCodeCoverage]
    public partial class MagazineListPage : BaseContentPage
    {
        private object LoadContributorsCell()
        {
            var cell = new ViewCell();
            var container = new StackLayout();

            var contributorsTitle = new Label
            {
                Style = GetStyle("MagazineContributorTitle")
            };
            // The source is `list`, so the heading text comes from that element's BindingContext
            // rather than from the row item.
            contributorsTitle.SetBinding(Label.TextProperty, new Binding("BindingContext.ContributorsText", source: list));
            container.Children.Add(contributorsTitle);

            var carouselContributors = new CollectionView
            {
                StyleId = "carouselContributors",
                Style = GetStyle("MagazineContributorList"),
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
                ItemTemplate = CreateContributorTemplate()
            };
            // This path has no source, so it resolves against the cell's own BindingContext, which
            // is the row item.
            carouselContributors.SetBinding(ItemsView.ItemsSourceProperty, nameof(MagazineItemViewModel.Contributors));
            container.Children.Add(carouselContributors);

            var separator = new SvgCachedImage
            {
                Margin = new Thickness(0, 16, 0, 16),
                Style = GetStyle("Separator")
            };
            container.Children.Add(separator);

            var nameScope = new NameScope();
            // Attaching a scope to each cell lets lookups of "carouselContributors" resolve within
            // that cell.
            NameScope.SetNameScope(cell, nameScope);
            ((INameScope)nameScope).RegisterName("carouselContributors", carouselContributors);

            cell.View = container;
            return cell;
        }

        private Style GetStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Style)value;
            }

            // Reached only when the page has no resource under this key.
            return (Style)Application.Current.Resources[key];
        }
    }
}
