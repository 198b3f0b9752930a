/*
 * Builds the travel book page in code: a scroll view holding a header (previous and next links,
 * hotel image and texts) above a column of destination cards, four horizontal carousels and
 * suggested hotels. The filter bar is a separate StackLayout laid over the scroll view in the same
 * grid cell, and each carousel's Scrolled event goes to its own handler on the page. The scroll
 * view, its grid, both sticky layouts, the filter scroll and the carousels are kept in fields.
 */
using System;
using ElsaNor.Globalization;
using ElsaNor.ViewModels;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElsaNor.Views.Account
{
    /// <summary>
    /// The page's content (TravelBookViewModel): the stay header, a filter bar that sticks to the
    /// top while scrolling, and the four card lists; the cards are the pieces' own templates.
    /// </summary>
    public partial class TravelBookPage
    {
        private ScrollView Scroll;
        private Grid ScrollContainer;
        private StackLayout stickyContainer;
        private StackLayout stickyElement;
        private ScrollView FiltersScroll;
        private CollectionView BePrepared;
        private CollectionView experiences;
        private CollectionView Activities;
        private CollectionView Addresses;

        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)FindResource("MainTemplate");
            // CardTemplate finds the page under this name for its command binding.
            NameScope.SetNameScope(this, new NameScope());
            NameScope.GetNameScope(this).RegisterName("travelBookPage", this);

            var navigation = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center, Spacing = 20 };
            navigation.Children.Add(CreateLink("<", nameof(TravelBookViewModel.PreviousTravelBookCommand)));
            navigation.Children.Add(CreateBoundLabel(nameof(TravelBookViewModel.NavigationText)));
            navigation.Children.Add(CreateLink(">", nameof(TravelBookViewModel.NextTravelBookCommand)));

            var hotelImage = new CachedImage { HeightRequest = 220, Aspect = Aspect.AspectFill };
            hotelImage.SetBinding(CachedImage.SourceProperty, nameof(TravelBookViewModel.HotelImage));
            var seeDetails = CreateLink(null, nameof(TravelBookViewModel.SeeDetailsCommand));
            seeDetails.SetBinding(Label.TextProperty, nameof(TravelBookViewModel.SeeDetailsText));

            var filters = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 20 };
            BindableLayout.SetItemTemplate(filters, new DataTemplate(CreateFilterView));
            filters.SetBinding(BindableLayout.ItemsSourceProperty, nameof(TravelBookViewModel.Filters));
            FiltersScroll = new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = filters };
            stickyElement = new StackLayout { BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Start, Children = { FiltersScroll } };

            // One card template (CardTemplate) serves the destinations and the first two carousels.
            var cardTemplate = new DataTemplate(new CardTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
            var destinations = new FlexLayout { Wrap = FlexWrap.Wrap, JustifyContent = FlexJustify.SpaceBetween };
            BindableLayout.SetItemTemplate(destinations, cardTemplate);
            destinations.SetBinding(BindableLayout.ItemsSourceProperty, nameof(TravelBookViewModel.SelectedDestinationAndAmbassador));

            BePrepared = CreateCarousel(nameof(TravelBookViewModel.SelectedGetReadyItems), cardTemplate);
            BePrepared.Scrolled += BePrepared_Scrolled;
            experiences = CreateCarousel(nameof(TravelBookViewModel.SelectedExperiences), cardTemplate);
            experiences.Scrolled += experiences_Scrolled;
            Activities = CreateCarousel(nameof(TravelBookViewModel.SelectedActivities), CreateTravelBookItemTemplate());
            Activities.Scrolled += Activities_Scrolled;
            Addresses = CreateCarousel(nameof(TravelBookViewModel.Addresses), CreateAddressTemplate());
            Addresses.Scrolled += Addresses_Scrolled;

            var suggestions = new StackLayout { Spacing = 20 };
            BindableLayout.SetItemTemplate(suggestions, CreateHotelTemplate());
            suggestions.SetBinding(BindableLayout.ItemsSourceProperty, nameof(TravelBookViewModel.SuggestedEstablishments));

            stickyContainer = new StackLayout { Padding = new Thickness(0, 10, 0, 20), Spacing = 20 };
            stickyContainer.Children.Add(destinations);
            stickyContainer.Children.Add(CreateTitle(new TranslateExtension { Text = "TravelBookPrepareTitle", ToUpper = true }.ProvideValue(null) as string, null));
            stickyContainer.Children.Add(BePrepared);
            stickyContainer.Children.Add(CreateTitle(null, nameof(TravelBookViewModel.ExperiencesTitleText)));
            stickyContainer.Children.Add(experiences);
            stickyContainer.Children.Add(CreateTitle(null, nameof(TravelBookViewModel.ActivitiesTitleText)));
            stickyContainer.Children.Add(Activities);
            stickyContainer.Children.Add(CreateTitle(null, nameof(TravelBookViewModel.AddressesTitleText)));
            stickyContainer.Children.Add(Addresses);
            stickyContainer.Children.Add(CreateTitle(new TranslateExtension { Text = "TravelBookEstablishmentsSuggestions" }.ProvideValue(null) as string, null));
            stickyContainer.Children.Add(suggestions);

            var header = new StackLayout { Spacing = 10, Children = { navigation, hotelImage } };
            header.Children.Add(CreateTitle(null, nameof(TravelBookViewModel.HotelName)));
            header.Children.Add(CreateBoundLabel(nameof(TravelBookViewModel.HotelLocalisation)));
            header.Children.Add(CreateBoundLabel(nameof(TravelBookViewModel.HotelImageText)));
            header.Children.Add(CreateBoundLabel(nameof(TravelBookViewModel.HotelImageSubText)));
            header.Children.Add(seeDetails);

            ScrollContainer = new Grid { RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Auto } } };
            ScrollContainer.Children.Add(header, 0, 0);
            ScrollContainer.Children.Add(stickyContainer, 0, 1);
            Scroll = new ScrollView { Content = ScrollContainer };
            // The filter bar lies over the scroll view; the page code moves it down to the lists
            // and keeps it at the top once they are scrolled past.
            Content = new Grid { Children = { Scroll, stickyElement } };
        }

        /// <summary>
        /// Each carousel is a horizontal CollectionView of fixed height 300 with single selection,
        /// so one card at a time can be selected.
        /// </summary>
        private CollectionView CreateCarousel(string itemsPath, DataTemplate itemTemplate)
        {
            var carousel = new CollectionView
            {
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal) { ItemSpacing = 10 },
                SelectionMode = SelectionMode.Single,
                ItemTemplate = itemTemplate,
                HeightRequest = 300
            };
            carousel.SetBinding(ItemsView.ItemsSourceProperty, itemsPath);
            return carousel;
        }

        /// <summary>
        /// A filter tab (FilterTabTemplate); a tap makes it the current filter.
        /// </summary>
        private object CreateFilterView()
        {
            // Inside the tap handler BindingContext is the page's, not the tab's: the page's view
            // model receives the tab's own binding context, cast to FilterItemViewModel, and the
            // cast throws for any other type.
            var view = (View)new FilterTabTemplate { parentValues = new object[] { this } }.LoadDataTemplate();
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                if (BindingContext is TravelBookViewModel viewModel)
                    viewModel.CurrentFilter = (FilterItemViewModel)view.BindingContext;
            };
            view.GestureRecognizers.Add(tap);
            return view;
        }

        /// <summary>
        /// The given text shows only when textPath is null; a path binds over it.
        /// </summary>
        private Label CreateTitle(string text, string textPath)
        {
            var label = new Label { Text = text, Style = (Style)FindResource("TitleSection"), Margin = new Thickness(20, 0) };
            if (textPath != null)
                label.SetBinding(Label.TextProperty, textPath);
            return label;
        }

        private static Label CreateBoundLabel(string textPath)
        {
            var label = new Label { Margin = new Thickness(20, 0) };
            label.SetBinding(Label.TextProperty, textPath);
            return label;
        }

        private static Label CreateLink(string text, string commandPath)
        {
            var label = new Label { Text = text, TextDecorations = TextDecorations.Underline, Margin = new Thickness(20, 0) };
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            label.GestureRecognizers.Add(tap);
            return label;
        }
    }
}
