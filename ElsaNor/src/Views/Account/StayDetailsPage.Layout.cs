/*
 * Builds the stay details page in code as one vertical scroll: a cover image and photo count that
 * both open the gallery, then a padded column of stay facts, room and add-on lists, price lines,
 * links to the stay's actions and a tappable map. Every binding names a StayDetailsViewModel
 * property, and the menu, wallet and cancel links and the add-ons title show or hide from their
 * own bound values.
 */
using ElsaNor.Controls;
using ElsaNor.ViewModels.Account;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace ElsaNor.Views.Account
{
    /// <summary>
    /// The page's content (StayDetailsViewModel): cover, stay summary, rooms and add-ons (the pieces'
    /// own builders), total, location with its map, and the stay's actions.
    /// </summary>
    public partial class StayDetailsPage
    {
        private CustomMap MyMap;

        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)FindResource("MainTemplate");
            Title = Translate("StayDetailsPageTitle");

            var cover = new CachedImage { HeightRequest = 250, Aspect = Aspect.AspectFill };
            cover.SetBinding(CachedImage.SourceProperty, nameof(StayDetailsViewModel.CurrentImage));
            AddTapCommand(cover, nameof(StayDetailsViewModel.OpenGalleryCommand));
            var photoCount = CreateLabel(nameof(StayDetailsViewModel.PhotoCount));
            AddTapCommand(photoCount, nameof(StayDetailsViewModel.OpenGalleryCommand));

            var page = new StackLayout { Padding = new Thickness(20), Spacing = 15 };
            page.Children.Add(CreateLabel(nameof(StayDetailsViewModel.Subtitle), "FontSizeH3"));
            page.Children.Add(CreateLabel(nameof(StayDetailsViewModel.City)));
            page.Children.Add(CreateTextLine(nameof(StayDetailsViewModel.StayFromText), nameof(StayDetailsViewModel.StartDate)));
            page.Children.Add(CreateTextLine(nameof(StayDetailsViewModel.StayToText), nameof(StayDetailsViewModel.EndDate)));
            page.Children.Add(CreateLabel(nameof(StayDetailsViewModel.StayNightsAndRoomsText)));
            page.Children.Add(CreatePriceLine("StayReservationNumber", nameof(StayDetailsViewModel.BookingNumber)));

            page.Children.Add(CreateTitle("StayRoomsSectionTitle"));
            var rooms = new StackLayout { Spacing = 30 };
            BindableLayout.SetItemTemplate(rooms, new DataTemplate(CreateStayRoomView));
            rooms.SetBinding(BindableLayout.ItemsSourceProperty, nameof(StayDetailsViewModel.Rooms));
            page.Children.Add(rooms);

            var addonsTitle = CreateTitle("StayAddonsSectionTitle");
            addonsTitle.SetBinding(IsVisibleProperty, nameof(StayDetailsViewModel.Addons), converter: (IValueConverter)FindResource("EnumerableSourceVisibleConverter"));
            page.Children.Add(addonsTitle);
            var addons = new StackLayout { Spacing = 10 };
            BindableLayout.SetItemTemplate(addons, new DataTemplate(new AddonServiceTemplate().LoadDataTemplate));
            addons.SetBinding(BindableLayout.ItemsSourceProperty, nameof(StayDetailsViewModel.Addons));
            page.Children.Add(addons);

            page.Children.Add(CreatePriceLine("PropertyTaxesAndCharges", nameof(StayDetailsViewModel.FormattedTotalTaxes)));
            page.Children.Add(CreatePriceLine("StayTotalPrice", nameof(StayDetailsViewModel.FormattedTotalPrice)));

            var menu = CreateLink("PropertySeeMenuText", nameof(StayDetailsViewModel.SeeMenuCommand));
            menu.SetBinding(IsVisibleProperty, nameof(StayDetailsViewModel.MenuUrl), converter: (IValueConverter)FindResource("StringNotNullOrEmptyBoolConverter"));
            page.Children.Add(menu);
            page.Children.Add(CreateLink("StayTravelBookCta", nameof(StayDetailsViewModel.TravelBookCommand)));
            var wallet = CreateLink("AddToAppleWalletCta", nameof(StayDetailsViewModel.AddToAppleWalletCommand));
            wallet.SetBinding(IsVisibleProperty, nameof(StayDetailsViewModel.IsAddWalletVisible));
            page.Children.Add(wallet);

            page.Children.Add(CreateTitle("StayLocationContactSectionTitle"));
            page.Children.Add(CreateLabel(nameof(StayDetailsViewModel.Address3)));
            MyMap = new CustomMap { HeightRequest = 200 };
            AddTapCommand(MyMap, nameof(StayDetailsViewModel.OpenMapCommand));
            page.Children.Add(MyMap);
            page.Children.Add(CreateLink("PropertySeeOnMapText", nameof(StayDetailsViewModel.OpenMapCommand)));
            page.Children.Add(CreateLink("PropertyCallCta", nameof(StayDetailsViewModel.CallEstablishmentCommand)));
            page.Children.Add(CreateLink("PropertyContactUsText", nameof(StayDetailsViewModel.ContactCommand)));
            page.Children.Add(CreateLink("PropertyDirectionsInfosText", nameof(StayDetailsViewModel.DirectionInfoCommand)));

            page.Children.Add(CreateTitle("StayEditSectionTitle"));
            page.Children.Add(CreateLink("EditCta", nameof(StayDetailsViewModel.EditStayCommand)));
            var cancel = CreateLink("CancelCta", nameof(StayDetailsViewModel.CancelStayCommand));
            cancel.SetBinding(IsVisibleProperty, nameof(StayDetailsViewModel.IsCancellable));
            page.Children.Add(cancel);

            Content = new ScrollView { Content = new StackLayout { Children = { cover, photoCount, page } } };
        }

        private Label CreateLabel(string path, string fontSizeKey = null)
        {
            var label = new Label();
            if (fontSizeKey != null)
                label.FontSize = (double)FindResource(fontSizeKey);
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        /// <summary>
        /// The caption span comes before the date span; the "D" format renders the date in the
        /// current culture's long date pattern.
        /// </summary>
        private static Label CreateTextLine(string captionPath, string datePath)
        {
            var date = new Span();
            date.SetBinding(Span.TextProperty, datePath, stringFormat: "{0:D}");
            var caption = new Span();
            caption.SetBinding(Span.TextProperty, captionPath);
            return new Label { FormattedText = new FormattedString { Spans = { caption, date } } };
        }

        private Label CreateTitle(string key)
        {
            return new Label { Text = Translate(key), FontSize = (double)FindResource("FontSizeH4"), Margin = new Thickness(0, 20, 0, 0) };
        }

        private static Label CreateLink(string key, string commandPath)
        {
            var label = new Label { Text = Translate(key), TextDecorations = TextDecorations.Underline };
            AddTapCommand(label, commandPath);
            return label;
        }
    }
}
