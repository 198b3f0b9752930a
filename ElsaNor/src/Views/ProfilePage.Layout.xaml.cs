/*
 * Builds the profile page's whole visual tree in code. A single vertical stack holds, in order, a
 * logout button, photo, name, tile grid, an optional bespoke block, a help header, concierge
 * country selection and tappable booking, gift and email contacts, and it is wrapped in a scroll
 * view. Every control gets its text, visibility and commands through string-path bindings to the
 * page's binding context, so no control here holds data or handles events itself.
 * InitializeComponent has to call BuildLayout before it touches gridPicker, because the grid
 * picker only exists once BuildLayout has created it.
 */
using ElsaNor.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    [XamlFilePath("Views/Account/ProfilePage.xaml")]
    public partial class ProfilePage
    {
        /// <summary>
        /// Null until BuildLayout assigns it; InitializeComponent sets its ItemTemplate only after
        /// that call, and the same holds for the other four fields below.
        /// </summary>
        private GridPicker gridPicker;
        private StackLayout ConciergeContent;
        private ExtendedPicker CountriesPicker;
        private StackLayout background;
        private ScrollView Scroll;

        /// <summary>
        /// The page has no XAML: the layout is built in code and the tiles use CreateTileView.
        /// </summary>
        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)FindResource("MainTemplate");
            BuildLayout();
            gridPicker.ItemTemplate = new DataTemplate(CreateTileView);
        }

        /// <summary>
        /// Creates each control, binds it and adds it to background, so the order of the
        /// Children.Add calls at the end is the top-to-bottom order on screen. Paths resolve
        /// against the binding context when it is set, and a misspelled name leaves the control at
        /// its default value instead of throwing.
        /// </summary>
        private void BuildLayout()
        {
            var logoutButton = new Button();
            logoutButton.SetBinding(Button.CommandProperty, "LogoutCommand");
            logoutButton.SetBinding(Button.TextProperty, "LogoutText");

            var photo = new Image();
            var photoTap = new TapGestureRecognizer();
            // An Image has no command of its own, so the tap gesture carries UpdatePhotoCommand.
            photoTap.SetBinding(TapGestureRecognizer.CommandProperty, "UpdatePhotoCommand");
            photo.GestureRecognizers.Add(photoTap);
            photo.SetBinding(Image.SourceProperty, "PhotoUrl");

            var fullnameLabel = new Label();
            fullnameLabel.SetBinding(Label.TextProperty, "Fullname");

            gridPicker = new GridPicker();
            // Each item in Tiles becomes one tile built by CreateTileView, once
            // InitializeComponent has set the template.
            gridPicker.SetBinding(GridPicker.ItemsSourceProperty, "Tiles");

            var bespokeBlock = new StackLayout();
            // Hiding this stack hides its three labels and the button together.
            bespokeBlock.SetBinding(VisualElement.IsVisibleProperty, "IsBespokeShown");
            var bespokeExpectedLabel = new Label();
            bespokeExpectedLabel.SetBinding(Label.TextProperty, "BespokeAlwaysBeExpected");
            var bespokeTellUsLabel = new Label();
            bespokeTellUsLabel.SetBinding(Label.TextProperty, "BespokeTellUs");
            var bespokeUnforgettableLabel = new Label();
            bespokeUnforgettableLabel.SetBinding(Label.TextProperty, "BespokeUnforgettable");
            var bespokeButton = new Button();
            bespokeButton.SetBinding(Button.CommandProperty, "BespokeOpenCommand");
            bespokeButton.SetBinding(Button.TextProperty, "BespokeCta");
            bespokeBlock.Children.Add(bespokeExpectedLabel);
            bespokeBlock.Children.Add(bespokeTellUsLabel);
            bespokeBlock.Children.Add(bespokeUnforgettableLabel);
            bespokeBlock.Children.Add(bespokeButton);

            var helpHeader = new StackLayout();
            var helpTap = new TapGestureRecognizer();
            // The header only raises ShowHelpBlockCommand; ConciergeContent is a sibling in
            // background, not a child of this header.
            helpTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowHelpBlockCommand");
            helpHeader.GestureRecognizers.Add(helpTap);
            var collapseTitleLabel = new Label();
            collapseTitleLabel.SetBinding(Label.TextProperty, "CollapseTitle");
            helpHeader.Children.Add(collapseTitleLabel);

            ConciergeContent = new StackLayout();
            var conciergeLabel = new Label();
            conciergeLabel.SetBinding(Label.TextProperty, "CollapseLabel1");
            CountriesPicker = new ExtendedPicker();
            // The picker title and the label above it both show CollapseLabel1.
            CountriesPicker.SetBinding(Picker.TitleProperty, "CollapseLabel1");
            CountriesPicker.SetBinding(Picker.ItemsSourceProperty, "CountriesFilter");
            // Each country item is displayed by its own Label property rather than by its ToString
            // text.
            CountriesPicker.ItemDisplayBinding = new Binding("Label");
            // Picker.SelectedItem binds two-way by default, so a choice made here is written back
            // to SelectedCountry.
            CountriesPicker.SetBinding(Picker.SelectedItemProperty, "SelectedCountry");
            var changeConciergeButton = new Button();
            changeConciergeButton.SetBinding(Button.CommandProperty, "ChangeConciergeCommand");
            changeConciergeButton.SetBinding(Button.TextProperty, "CollapseLabel3");
            ConciergeContent.Children.Add(conciergeLabel);
            ConciergeContent.Children.Add(CountriesPicker);
            ConciergeContent.Children.Add(changeConciergeButton);

            var bookingTitleLabel = new Label();
            bookingTitleLabel.SetBinding(Label.TextProperty, "CollapseLabel2");
            var bookingNumberLabel = new Label();
            bookingNumberLabel.SetBinding(Label.TextProperty, "BookingNumber");
            var bookingTap = new TapGestureRecognizer();
            bookingTap.SetBinding(TapGestureRecognizer.CommandProperty, "DialCommand");
            // Both numbers use the same DialCommand; the parameter binding hands it the number
            // that was tapped, BookingNumber here and GiftNumber in the gift section below.
            bookingTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "BookingNumber");
            bookingNumberLabel.GestureRecognizers.Add(bookingTap);
            var bookingRateLabel = new Label();
            bookingRateLabel.SetBinding(Label.TextProperty, "BookingRate");
            var bookingRateDetailLabel = new Label();
            bookingRateDetailLabel.SetBinding(Label.TextProperty, "BookingRate");

            var giftTitleLabel = new Label();
            giftTitleLabel.SetBinding(Label.TextProperty, "CollapseLabel4");
            var giftNumberLabel = new Label();
            giftNumberLabel.SetBinding(Label.TextProperty, "GiftNumber");
            var giftTap = new TapGestureRecognizer();
            giftTap.SetBinding(TapGestureRecognizer.CommandProperty, "DialCommand");
            giftTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "GiftNumber");
            giftNumberLabel.GestureRecognizers.Add(giftTap);
            var giftRateLabel = new Label();
            giftRateLabel.SetBinding(Label.TextProperty, "GiftRate");
            var giftRateDetailLabel = new Label();
            giftRateDetailLabel.SetBinding(Label.TextProperty, "GiftRate");

            var emailTitleLabel = new Label();
            emailTitleLabel.SetBinding(Label.TextProperty, "CollapseLabel6");
            var emailLabel = new Label();
            emailLabel.SetBinding(Label.TextProperty, "ConciergeEmail");
            var emailTap = new TapGestureRecognizer();
            emailTap.SetBinding(TapGestureRecognizer.CommandProperty, "MailToCommand");
            // The tapped address is passed to MailToCommand as its parameter, in the same way the
            // phone numbers reach DialCommand.
            emailTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ConciergeEmail");
            emailLabel.GestureRecognizers.Add(emailTap);

            background = new StackLayout();
            background.Children.Add(logoutButton);
            background.Children.Add(photo);
            background.Children.Add(fullnameLabel);
            background.Children.Add(gridPicker);
            background.Children.Add(bespokeBlock);
            background.Children.Add(helpHeader);
            background.Children.Add(ConciergeContent);
            background.Children.Add(bookingTitleLabel);
            background.Children.Add(bookingNumberLabel);
            background.Children.Add(bookingRateLabel);
            background.Children.Add(bookingRateDetailLabel);
            background.Children.Add(giftTitleLabel);
            background.Children.Add(giftNumberLabel);
            background.Children.Add(giftRateLabel);
            background.Children.Add(giftRateDetailLabel);
            background.Children.Add(emailTitleLabel);
            background.Children.Add(emailLabel);

            // The column is taller than most screens, so it scrolls as one unit; the scroll view,
            // not the stack, becomes the page content.
            Scroll = new ScrollView { Content = background };
            Content = Scroll;
        }
    }
}
