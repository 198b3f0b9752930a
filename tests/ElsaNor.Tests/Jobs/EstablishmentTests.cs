/*
 * Scripts user actions through Phone.Use and checks the text of the screens it returns, mostly
 * starting from the Mas des Oliviers page. Use puts OpenMas in front of each test's own lines, so
 * in those tests screens[3] is that page and the first line of the test itself lands at index 4.
 * The asserts read screens[n] as the screen after the n-th scripted line. Tests that start
 * elsewhere, such as from Inspire me or the offers map, call Phone.Use directly and count from
 * their own first line.
 */
using Xunit;

namespace ElsaNor.Tests.Jobs
{
    /// <summary>An establishment page, its extras, reviews, experience, rooms, bookings, roads and offers.</summary>
    public class EstablishmentTests
    {
        /// <summary>
        /// Searches the destination box for a partial name and opens the matching establishment;
        /// the tests that go through Use share these three lines.
        /// </summary>
        private static readonly string[] OpenMas = { "tap Destinations", "type Destination Oliv", "tap Mas des Oliviers" };

        /// <summary>
        /// Joins OpenMas ahead of the test's lines into one script, so the returned screens cover
        /// the opening steps as well as the test's own.
        /// </summary>
        private static string[] Use(params string[] lines) => Phone.Use(Concat(OpenMas, lines));

        /// <summary>
        /// Builds a new array with first's items followed by second's and leaves both inputs
        /// unchanged; with an empty second the result is a copy of first.
        /// </summary>
        private static string[] Concat(string[] first, string[] second)
        {
            var all = new string[first.Length + second.Length];
            first.CopyTo(all, 0);
            second.CopyTo(all, first.Length);
            return all;
        }

        [Fact]
        public void HotelAndRestaurantPagesShowTheServersEstablishment()
        {
            // Screen 3 is the hotel page and screen 4 follows SEE DETAILS, which must be the
            // restaurant page with its own booking button and without the hotel's availability
            // button.
            var screens = Use("tap SEE DETAILS");

            Assert.Contains("== EstablishmentPage", screens[3]);
            Assert.Contains("BOOK FROM 264 USD", screens[3]);
            Assert.Contains("Third night offered", screens[3]);
            Assert.Contains("Heated pool", screens[3]);
            Assert.Contains("La Table des Oliviers", screens[4]);
            Assert.Contains("BOOK A TABLE", screens[4]);
            Assert.DoesNotContain("Check availability", screens[4]);
        }

        [Fact]
        public void ExtrasOpenTheirModalsAndThePhonesApps()
        {
            var screens = Use("tap 1/3", "back", "tap Full screen", "back", "tap See on map", "tap DIRECTIONS", "back",
                "tap Contact us", "back", "tap Directions", "back", "tap All services", "back",
                "tap Share", "tap Call", "tap @elsanor.com", "tap http://127.0.0.1:5180/site/us/france");

            Assert.Contains("== Gallery", screens[4]);
            Assert.Contains("== VideoFullScreen", screens[6]);
            Assert.Contains("== ModalMap", screens[8]);
            // Only the start of the geo link is matched, so the rest of the coordinates may vary.
            Assert.Contains("(opened: geo:43.911,5.2", screens[9]);
            Assert.Contains("Member since 2011", screens[11]);
            Assert.Contains("Avignon airport", screens[13]);
            Assert.Contains("Visa", screens[15]);
            Assert.Contains("Discover this hotel http://127.0.0.1:5180/site/us/france/mas-des-oliviers", screens[17]);
            Assert.Contains("(opened: tel:+33 100 000 199)", screens[18]);
            Assert.Contains("(opened: mailto:Oliviers@elsanor.com)", screens[19]);
            Assert.Contains("(opened: http://127.0.0.1:5180/site/us/france/mas-des-oliviers)", screens[20]);
        }

        [Fact]
        public void ReviewsShowQualitelisAndTripadvisorReviews()
        {
            var screens = Use("tap 2 reviews", "back", "back", "type Destination Serena", "tap Villa Serena", "tap 1 reviews");

            Assert.Contains("Quiet rooms and a lovely pool.", screens[4]);
            Assert.Contains("9.5/10", screens[4]);
            Assert.Contains("The tower suite is magic.", screens[9]);
        }

        [Fact]
        public void InspirationResultOpensItsExperience()
        {
            // The establishment is reached from an inspiration result instead of OpenMas, so the
            // indices count from Inspire me.
            var screens = Phone.Use("tap Inspire me", "tap Outdoors", "tap Mas des Oliviers", "tap SEE THE HOTEL");

            Assert.Contains("== Morning in the olive grove", screens[3]);
            Assert.Contains("Walk the grove with the gardener.", screens[3]);
            Assert.Contains("== EstablishmentPage", screens[4]);
        }

        [Fact]
        public void RoomsForChosenDatesOpenTheCheckout()
        {
            // The > tap moves the calendar on before days 10 and 12 are picked. The month and year
            // therefore depend on the run date and the patterns leave them as digits, while the
            // day numbers and the fixed query fields (two adults, one room) must match exactly.
            var screens = Use("tap See rooms", "tap Dates", "tap >", "tap 10", "tap 12", "tap Close", "tap CHECK AVAILABILITY");

            Assert.Contains("CLASSIC ROOM", screens[4]);
            Assert.Matches(@"\[Button\] 10-\d\d - 12-\d\d", screens[9]);
            Assert.Contains("== WebViewPage", screens[10]);
            Assert.Matches(@"checkout\?chain=elsanor&locale=en-US&arrive=10/\d\d/\d{4}&depart=12/\d\d/\d{4}&adult=2&rooms=1&Hotel=60001&room=CLS", screens[10]);
        }

        [Fact]
        public void TableMenuPlanATripAndPropertyRequestOpenTheirWebPages()
        {
            var screens = Use("tap SEE DETAILS", "tap BOOK A TABLE", "back", "tap See the menu", "back", "back", "back",
                "type Destination Auberge", "tap Auberge du Fleuve", "tap Plan a trip", "back", "back",
                "type Destination Podere", "tap Podere Luce", "tap Check availability");

            Assert.Contains("[Web] http://127.0.0.1:5180/site/us/restaurant/la-table-des-oliviers/book", screens[5]);
            Assert.Contains("[Web] http://127.0.0.1:5180/site/menus/la-table-des-oliviers", screens[7]);
            Assert.Contains("[Web] http://127.0.0.1:5180/site/us/canada/auberge-du-fleuve", screens[13]);
            Assert.Contains("[Web] http://127.0.0.1:5180/site/us/request-a-property-popin/6", screens[18]);
        }

        [Fact]
        public void HappinessRoadsOpenTheRoadAndAllRoads()
        {
            // The upper-case and mixed-case Discover taps are expected to open different pages:
            // one road, then the list of all roads.
            var screens = Use("tap DISCOVER", "back", "tap Discover");

            Assert.Contains("[Web] http://127.0.0.1:5180/site/us/roads/provence", screens[4]);
            Assert.Contains("[Web] http://127.0.0.1:5180/site/us/happiness-roads", screens[6]);
        }

        [Fact]
        public void EstablishmentOffersOpenFromTheOffersMap()
        {
            // Starts from the offers map and checks that the modal lists this establishment's
            // Third night offered but not Member upgrade.
            var screens = Phone.Use("tap Offers", "tap MAP", "tap SEE THE OFFERS");

            Assert.Contains("== OffersModal", screens[3]);
            Assert.Contains("Third night offered", screens[3]);
            Assert.DoesNotContain("Member upgrade", screens[3]);
        }
    }
}
