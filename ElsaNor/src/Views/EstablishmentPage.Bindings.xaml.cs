/*
 * Supplies the Binding objects the page attaches to its controls, each naming a property path on
 * whatever object is the page's BindingContext. Every member is a static expression-bodied
 * property, so each read builds a new Binding rather than returning a cached one. Paths are plain
 * strings resolved at runtime, so renaming a view-model property without editing the matching
 * string here breaks that link with no compile error.
 */
using ElsaNor.ViewModels;
using ElsaNor.Services;
using Xamarin.Forms;


namespace ElsaNor.Views
{
    public partial class EstablishmentPage : BaseContentPage
    {
        /// <summary>
        /// With no mode given, BindingMode.Default applies, so the target property's own default
        /// mode sets the direction.
        /// </summary>
        private static BindingBase MainServicesBinding => new Binding("MainServices");

        private static BindingBase ServicesEquipmentsCommandBinding => new Binding("ServicesEquipmentsCommand");

        private static BindingBase IsRestoLightPageBinding => new Binding("IsRestoLightPage");

        private static BindingBase OpenMapCommandBinding => new Binding("OpenMapCommand");

        private static BindingBase NameBinding => new Binding("Name");

        /// <summary>
        /// OneWay is set explicitly so the text only flows from the source to the control, even on
        /// a target property that would default to two-way.
        /// </summary>
        private static BindingBase EntranceYearTextBinding => new Binding("EntranceYearText", BindingMode.OneWay);

        private static BindingBase Address1Binding => new Binding("Address1");

        private static BindingBase Address2Binding => new Binding("Address2");

        private static BindingBase ClosingInfoBinding => new Binding("ClosingInfo");

        private static BindingBase ContactCommandBinding => new Binding("ContactCommand");

        private static BindingBase DirectionInfoCommandBinding => new Binding("DirectionInfoCommand");

        private static BindingBase SeeHotelTappedCommandBinding => new Binding("SeeHotelTappedCommand");

        private static BindingBase ViewAllRDBCommandBinding => new Binding("ViewAllRDBCommand");

        private static BindingBase HappinessRoadsBinding => new Binding("HappinessRoads");

        private static BindingBase ReviewDetailCommandBinding => new Binding("ReviewDetailCommand");

        private static BindingBase NoteElsaNorBinding => new Binding("NoteElsaNor");

        private static BindingBase ElsaNorReviewsTextBinding => new Binding("ElsaNorReviewsText", BindingMode.OneWay);

        private static BindingBase NoteTripAdvisorBinding => new Binding("NoteTripAdvisor");

        private static BindingBase TripAdvisorReviewsTextBinding => new Binding("TripAdvisorReviewsText", BindingMode.OneWay);

        /// <summary>
        /// With OneWay, the command is read from the context and pushed to the control, and the
        /// control never writes a value back.
        /// </summary>
        private static BindingBase GoBackNavigationCommandBinding => new Binding("GoBackNavigationCommand", BindingMode.OneWay);

        private static BindingBase SwitchFavoriteCommandBinding => new Binding("SwitchFavoriteCommand", BindingMode.OneWay);

        private static BindingBase IsFavoriteBinding => new Binding("IsFavorite");

        private static BindingBase BookCommandBinding => new Binding("BookCommand");

        private static BindingBase ShowBookingButtonBinding => new Binding("ShowBookingButton");

        private static BindingBase BookFromCtaBinding => new Binding("BookFromCta", BindingMode.OneWay);

        private static BindingBase PlanTripCommandBinding => new Binding("PlanTripCommand");

        private static BindingBase ShowPlanTripButtonBinding => new Binding("ShowPlanTripButton");

        private static BindingBase CentralBookCommandBinding => new Binding("CentralBookCommand");

        private static BindingBase ShowCentralBookingButtonBinding => new Binding("ShowCentralBookingButton");

        private static BindingBase CallEstablishmentCommandBinding => new Binding("CallEstablishmentCommand", BindingMode.OneWay);
    }
}
