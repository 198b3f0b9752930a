/*
 * Builds the offers page in code: a tab bar over a CollectionView whose header holds two
 * call-to-action blocks, the destination and offer-type filter links, the offer-type lists and a
 * result summary, and whose items are establishment views. Every binding names an OffersViewModel
 * property, so the page's BindingContext must be that view model. The type lists and the result
 * block both follow ShowResultList, one of them through ReverseBoolConverter, so only one of the
 * two is visible at a time.
 */
using ElsaNor.Controls;
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Views.Account
{
    /// <summary>
    /// The page's content (OffersViewModel): tabs, filters and the offers list, whose header holds
    /// the offer types; the cards are the pieces' own templates.
    /// </summary>
    public partial class OffersPage
    {
        private CollectionView Scroll;

        /// <summary>
        /// The filters and the summary sit in the list's header, so they scroll away with the
        /// cards; with RemainingItemsThreshold at 2, LoadNextPageCommand runs once only two unseen
        /// items remain.
        /// </summary>
        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)FindResource("MainTemplate");

            var tabs = new TabControl { BorderColor = (Color)FindResource("ColorLightGrey"), SelectedBorderColor = (Color)FindResource("ColorPrimary") };
            tabs.SetValue(TabControl.ItemRowDefinitionProperty, new GridLength(50));
            tabs.ItemTemplate = new DataTemplate(() =>
            {
                var title = new Label { Style = (Style)FindResource("tabEntryLabel") };
                title.SetBinding(Label.TextProperty, nameof(TileViewModel.Title));
                return title;
            });
            tabs.SetBinding(TabControl.ItemsSourceProperty, nameof(OffersViewModel.TabItems));
            tabs.SetBinding(TabControl.SelectedIndexProperty, nameof(OffersViewModel.SeletectedTab), BindingMode.TwoWay);
            tabs.SetBinding(TabControl.SelectedChangedCommandProperty, nameof(OffersViewModel.TabTappedCommand));

            var header = new StackLayout { Padding = new Thickness(20, 10), Spacing = 15 };
            header.Children.Add(CreateCta(Translate("OfferConnectionNeeded"), Translate("OfferConnectionCTA", true), nameof(OffersViewModel.ShowConnectionNeededCTA), nameof(OffersViewModel.ConnectionNeededCommand)));
            header.Children.Add(CreateCta(Translate("OfferPRNedded"), Translate("OfferPRCTA", true), nameof(OffersViewModel.ShowPRNeededCTA), nameof(OffersViewModel.PRNeededCommand)));

            var filters = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 20 };
            filters.Children.Add(CreateLink(nameof(OffersViewModel.DestinationSelectedText), nameof(OffersViewModel.GoToDestinationFilterPageCommand)));
            filters.Children.Add(CreateLink(nameof(OffersViewModel.OfferTypeFilterText), nameof(OffersViewModel.GoToOfferTypeFilterPageCommand)));
            header.Children.Add(filters);

            // Offer tab with no type chosen: the types to pick from.
            var types = new StackLayout { Spacing = 20 };
            types.SetBinding(IsVisibleProperty, nameof(OffersViewModel.ShowResultList), converter: (IValueConverter)FindResource("ReverseBoolConverter"));
            var particularTypes = new StackLayout { Spacing = 20 };
            BindableLayout.SetItemTemplate(particularTypes, new DataTemplate(LoadDataTemplate));
            particularTypes.SetBinding(BindableLayout.ItemsSourceProperty, nameof(OffersViewModel.ParticularOffersTypes));
            particularTypes.SetBinding(IsVisibleProperty, nameof(OffersViewModel.ShowPROffers));
            var offerTypes = new StackLayout { Spacing = 20 };
            BindableLayout.SetItemTemplate(offerTypes, new DataTemplate(LoadDataTemplate));
            offerTypes.SetBinding(BindableLayout.ItemsSourceProperty, nameof(OffersViewModel.OffersTypes));
            types.Children.Add(particularTypes);
            types.Children.Add(offerTypes);
            header.Children.Add(types);

            var results = new StackLayout();
            results.SetBinding(IsVisibleProperty, nameof(OffersViewModel.ShowResultList));
            var chosenType = CreateLink(nameof(OffersViewModel.OfferTypeFilterOfferText), nameof(OffersViewModel.GoBackToOffersTypesListCommand));
            chosenType.SetBinding(IsVisibleProperty, nameof(OffersViewModel.OfferTypeFilterOfferText), converter: (IValueConverter)FindResource("StringNotNullOrEmptyBoolConverter"));
            results.Children.Add(chosenType);
            var title = new Label { FontSize = (double)FindResource("FontSizeBig") };
            title.SetBinding(Label.TextProperty, nameof(OffersViewModel.EstablishmentListTitle));
            results.Children.Add(title);
            var nbEtab = new Label();
            nbEtab.SetBinding(Label.TextProperty, nameof(OffersViewModel.NbEtabText));
            results.Children.Add(nbEtab);
            results.Children.Add(CreateLink(null, nameof(OffersViewModel.OpenMapCommand), Translate("OfferMapCta", true)));
            var noResult = new Label { Text = Translate("OfferNoResult") };
            noResult.SetBinding(IsVisibleProperty, nameof(OffersViewModel.NoResults));
            results.Children.Add(noResult);
            header.Children.Add(results);

            Scroll = new CollectionView { Header = header, RemainingItemsThreshold = 2, ItemTemplate = new DataTemplate(CreateEstablishmentOffersView) };
            Scroll.SetBinding(ItemsView.ItemsSourceProperty, nameof(OffersViewModel.EstablishmentOffers));
            Scroll.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, nameof(OffersViewModel.LoadNextPageCommand));

            var content = new Grid { RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Star } } };
            content.Children.Add(tabs, 0, 0);
            content.Children.Add(Scroll, 0, 1);
            Content = content;
        }

        /// <summary>
        /// One establishment (EstablishmentOffersViewModel): its hotel card, then its offers.
        /// </summary>
        private object CreateEstablishmentOffersView()
        {
            var establishment = new StackLayout();
            // Establishment is given as an items source, so it has to be a collection; each of its
            // items gets the hotel card.
            BindableLayout.SetItemTemplate(establishment, CreateEstablishmentTemplate());
            establishment.SetBinding(BindableLayout.ItemsSourceProperty, nameof(EstablishmentOffersViewModel.Establishment));

            var offers = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10 };
            BindableLayout.SetItemTemplate(offers, CreateOfferItemTemplate());
            offers.SetBinding(BindableLayout.ItemsSourceProperty, nameof(EstablishmentOffersViewModel.Offers));

            return new StackLayout { Margin = new Thickness(0, 0, 0, 30), Children = { establishment, new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = offers } } };
        }

        /// <summary>
        /// The fixed text shows only when textPath is null, since a bound path replaces it; the tap
        /// command resolves against the label's binding context.
        /// </summary>
        private static Label CreateLink(string textPath, string commandPath, string text = null)
        {
            var label = new Label { Text = text, TextDecorations = TextDecorations.Underline };
            if (textPath != null)
                label.SetBinding(Label.TextProperty, textPath);
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            label.GestureRecognizers.Add(tap);
            return label;
        }

        private static View CreateCta(string text, string cta, string visiblePath, string commandPath)
        {
            var layout = new StackLayout { Children = { new Label { Text = text }, CreateLink(null, commandPath, cta) } };
            layout.SetBinding(IsVisibleProperty, visiblePath);
            return layout;
        }
    }
}
