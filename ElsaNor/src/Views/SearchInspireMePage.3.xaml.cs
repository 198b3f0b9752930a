/*
 * Builds the page in code, binding a carousel, two tappable tab labels and two single-select lists
 * to the view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElsaNor.Extensions;
using ElsaNor.ViewModels;
using ElsaNor.ViewModels.Base;
using ElsaNor.ViewModels.Search;
using ElsaNor.Services;
using ElsaNor.Helpers;
using Xamarin.Essentials;

namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchInspireMePage : BaseContentPage
    {
        /// <summary>
        /// Each list sends its own selected item as the shared command's parameter.
        /// </summary>
        private void InitializeComponent()
        {
            var tiles = new CarouselView();
            tiles.SetBinding(ItemsView.ItemsSourceProperty, nameof(SearchInspireMeViewModel.TabItems));
            tiles.SetBinding(CarouselView.PositionProperty, nameof(SearchInspireMeViewModel.SeletectedTab), BindingMode.TwoWay);

            var inspirationsTab = new Label();
            var inspirationsTap = new TapGestureRecognizer();
            inspirationsTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SearchInspireMeViewModel.SearchTypeTappedCommand));
            inspirationsTap.CommandParameter = "Experiences";
            inspirationsTab.GestureRecognizers.Add(inspirationsTap);
            inspirationsTab.SetBinding(Label.TextProperty, nameof(SearchInspireMeViewModel.InspirationsTabText));

            var thematicsTab = new Label();
            var thematicsTap = new TapGestureRecognizer();
            thematicsTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SearchInspireMeViewModel.SearchTypeTappedCommand));
            thematicsTap.CommandParameter = nameof(SearchInspireMeViewModel.Thematics);
            thematicsTab.GestureRecognizers.Add(thematicsTap);
            thematicsTab.SetBinding(Label.TextProperty, nameof(SearchInspireMeViewModel.ThematicsTabText));

            var inspirations = new CollectionView { SelectionMode = SelectionMode.Single };
            inspirations.SetBinding(ItemsView.ItemsSourceProperty, nameof(SearchInspireMeViewModel.Inspirations));
            inspirations.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, nameof(SearchInspireMeViewModel.TappedItemCommand));
            inspirations.SetBinding(SelectableItemsView.SelectionChangedCommandParameterProperty, new Binding(nameof(SelectableItemsView.SelectedItem), source: inspirations));

            var thematics = new CollectionView { SelectionMode = SelectionMode.Single };
            thematics.SetBinding(ItemsView.ItemsSourceProperty, nameof(SearchInspireMeViewModel.Thematics));
            thematics.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, nameof(SearchInspireMeViewModel.TappedItemCommand));
            thematics.SetBinding(SelectableItemsView.SelectionChangedCommandParameterProperty, new Binding(nameof(SelectableItemsView.SelectedItem), source: thematics));

            Content = new StackLayout
            {
                Children =
                {
                    tiles,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { inspirationsTab, thematicsTab }
                    },
                    inspirations,
                    thematics
                }
            };
        }
    }
}
