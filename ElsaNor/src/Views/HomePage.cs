/*
 * Builds the home page, whose binding context is a new HomePageViewModel, and defines a data
 * template that turns each stay item into a vertical stack of labels and buttons. The template's
 * bindings use StayItemViewModel property names through nameof, so each created view resolves them
 * against the item in its own binding context.
 */
using FFImageLoading.Forms;
using ElsaNor.Helpers;
using ElsaNor.ViewModels;
using ElsaNor.ViewModels.Account;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views/HomePage.xaml")]
    public partial class HomePage : BaseContentPage
    {
        public HomePage()
        {
            // BackGround is not declared in this class body; the gradient is applied to it before
            // the view model is assigned.
            MagicGradients.DynamiteGradientColors(BackGround);
            BindingContext = new HomePageViewModel();
        }

        private static DataTemplate CreateStayItemTemplate()
        {
            // The lambda runs once for each view created from the template, so each item gets its
            // own controls and gesture.
            return new DataTemplate(() =>
            {
                var titlePushLabel = new Label();
                titlePushLabel.SetBinding(Label.TextProperty, nameof(StayItemViewModel.TitlePush));

                var startDateLabel = new Label();
                startDateLabel.SetBinding(Label.TextProperty, nameof(StayItemViewModel.StartDate));

                var endDateLabel = new Label();
                endDateLabel.SetBinding(Label.TextProperty, nameof(StayItemViewModel.EndDate));

                var titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, nameof(StayItemViewModel.Title));

                var localisationLabel = new Label();
                localisationLabel.SetBinding(Label.TextProperty, nameof(StayItemViewModel.Localisation));

                // Each button binds both command and parameter, so a press calls the item's
                // command with that item's URL as its argument.
                var travelBookButton = new Button();
                travelBookButton.SetBinding(Button.CommandProperty, nameof(StayItemViewModel.TravelBookCommand));
                travelBookButton.SetBinding(Button.CommandParameterProperty, nameof(StayItemViewModel.TravelBookUrl));

                var reservationButton = new Button();
                reservationButton.SetBinding(Button.CommandProperty, nameof(StayItemViewModel.ReservationCommand));
                reservationButton.SetBinding(Button.CommandParameterProperty, nameof(StayItemViewModel.ReservationUrl));

                // No parameter is bound here, so the details command receives the gesture's
                // default CommandParameter.
                var seeDetailsGesture = new TapGestureRecognizer();
                seeDetailsGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(StayItemViewModel.SeeDetailsCommand));

                // Child order is the on-screen order: the push title and dates first, then the
                // title and location, then the two buttons.
                var layout = new StackLayout
                {
                    Children =
                    {
                        titlePushLabel,
                        startDateLabel,
                        endDateLabel,
                        titleLabel,
                        localisationLabel,
                        travelBookButton,
                        reservationButton
                    }
                };
                // The gesture sits on the whole layout, so a tap on the item's stack runs the
                // details command.
                layout.GestureRecognizers.Add(seeDetailsGesture);
                return layout;
            });
        }
    }
}
