/*
 * Runs each script after Phone.SignIn through the local Use, which drops the sign-in screens. As a
 * result, screens[n] is the screen after the n-th test line. The passport add and delete tests
 * read one shared run from the lazy field, so the stay that run adds is gone again before either
 * test finishes. The favorites and notes tests undo their own edits inside their scripts.
 */
using System;
using System.Linq;
using Xunit;

namespace ElsaNor.Tests.Jobs
{
    /// <summary>
    /// The signed-in member's stays, orders, travel book, favorites and digital passport,
    /// with the seeded PR account. What a test changes, it puts back in the same run.
    /// </summary>
    public class StaysTests
    {
        /// <summary>Adds a stay of two nights, until yesterday, to the passport, then deletes it again.</summary>
        private static readonly Lazy<string[]> AddThenDelete = new Lazy<string[]>(() => Use(
            "tap My digital passport", "tap Add", "type Hotel Bastide", "tap Bastide du Lac",
            $"pick StayStartDate {DateTime.Today.AddDays(-3):yyyy-MM-dd}", $"pick StayEndDate {DateTime.Today.AddDays(-1):yyyy-MM-dd}", "tap ADD", "tap Delete"));

        /// <summary>
        /// Places the sign-in lines before the test's own and skips that many screens. Index 0 is
        /// then the screen after signing in, and index n is the one after the n-th test line.
        /// </summary>
        private static string[] Use(params string[] lines) => Phone.Use(Phone.SignIn.Concat(lines).ToArray()).Skip(Phone.SignIn.Length).ToArray();

        [Fact]
        public void MyStaysListUpcomingAndPast()
        {
            // The first list holds the upcoming Villa Serena booking. PAST STAYS lists only Mas
            // des Oliviers, so Villa Serena drops out.
            var screens = Use("tap My bookings and orders", "tap PAST STAYS");

            Assert.Contains("== MyBookingsPage", screens[1]);
            Assert.Contains("Villa Serena", screens[1]);
            Assert.Contains("Booking number ELS-9002", screens[1]);
            Assert.Contains("Mas des Oliviers", screens[2]);
            Assert.Contains("Booking number ELS-9001", screens[2]);
            Assert.DoesNotContain("Villa Serena", screens[2]);
        }

        [Fact]
        public void MyOrdersListAndOpenOne()
        {
            // The orders list shows the order number without an amount; the details page adds the
            // gift box title and an address.
            var screens = Use("tap My bookings and orders", "tap ORDERS", "tap SEE DETAILS");

            Assert.Contains("Order No. 100045", screens[2]);
            Assert.DoesNotContain("Amount:", screens[2]);
            Assert.Contains("== OrderDetailsPage", screens[3]);
            Assert.Contains("Two nights for two", screens[3]);
            Assert.Contains("1 rue des Essais, 75001 Paris", screens[3]);
        }

        [Fact]
        public void StayDetailsShowRoomsMapCallAndCancel()
        {
            var screens = Use("tap My bookings and orders", "tap SEE DETAILS", "tap SHOW PRICE DETAILS", "tap See on map", "back", "tap Call", "tap Cancel");

            Assert.Contains("== Stay details", screens[2]);
            Assert.Contains("VINEYARD ROOM", screens[2]);
            Assert.DoesNotContain("Add to Apple Wallet", screens[2]);
            Assert.Contains("Bed and breakfast", screens[3]);
            Assert.Contains("[Pin] Villa Serena", screens[4]);
            Assert.Contains("tel:+39 0500 000 005", screens[6]);
            Assert.Contains("[Web] https://be.synxis.com/signin", screens[7]);
        }

        [Fact]
        public void TravelBookShowsNextStayAndItsPages()
        {
            // Each back returns to the travel book before the next section opens. Tapping a place
            // name opens a maps link whose destination is the name, with spaces written as plus
            // signs.
            var screens = Use("tap My travel book", "tap DISCOVER THE DESTINATION", "back", "tap LISTEN", "back", "tap SEE THE ACTIVITY", "back", "tap THE HIDDEN CAFE");

            Assert.Contains("== TravelBookPage", screens[1]);
            Assert.Contains("Villa Serena", screens[1]);
            Assert.Contains("My next stay", screens[1]);
            Assert.Contains("== TravelBookDetailsPage", screens[2]);
            Assert.Contains("Around the house", screens[2]);
            Assert.Contains("== TravelBookPlaylistPage", screens[4]);
            Assert.Contains("Quiet guitar", screens[4]);
            Assert.Contains("== TravelBookActivityPage", screens[6]);
            Assert.Contains("Sunrise walk", screens[6]);
            Assert.Contains("(opened: http://maps.apple.com/?daddr=THE+HIDDEN+CAFE", screens[8]);
        }

        [Fact]
        public void TravelBookOpenedFromAStayShowsItAsTheNextStay()
        {
            // Opened from a stay, the travel book shows that stay as the next one and hides the
            // passport link. Its SEE DETAILS leads back to the stay details.
            var screens = Use("tap My bookings and orders", "tap SEE DETAILS", "tap Travel book", "tap SEE DETAILS");

            Assert.Contains("My next stay", screens[3]);
            Assert.DoesNotContain("MY DIGITAL PASSPORT", screens[3]);
            Assert.Contains("== Stay details", screens[4]);
        }

        [Fact]
        public void FavoritesRemoveFromListAndAddFromEstablishment()
        {
            // Removes Villa Serena with the image button, then adds it back from its establishment
            // page with Favorite. Screen 12 therefore lists both favorites again, as at the start.
            var screens = Use("tap MY FAVORITES", "tap image button", "back", "tap Search", "tap Destination, hotel",
                "type Destination Villa Serena", "tap Villa Serena", "tap Favorite", "back", "back", "tap Profile", "tap MY FAVORITES");

            Assert.Contains("Villa Serena", screens[1]);
            Assert.Contains("Le Petit Comptoir", screens[1]);
            Assert.DoesNotContain("Villa Serena", screens[2]);
            Assert.Contains("== EstablishmentPage", screens[7]);
            Assert.Contains("Villa Serena", screens[12]);
            Assert.Contains("Le Petit Comptoir", screens[12]);
        }

        [Fact]
        public void DigitalPassportShareMapAndFilters()
        {
            // SHARE opens a link to the Mas des Oliviers site page. After the Italy taps, only
            // Osteria del Ponte remains, and VOIR TOUT brings Mas des Oliviers back. Two < taps
            // move the calendar back before days 1 and 31 bound the range, which leaves only Mas
            // des Oliviers.
            var screens = Use("tap My digital passport", "tap SHARE", "tap Map", "back", "tap DESTINATION", "tap Europe", "tap Italy",
                "tap Italy", "tap VOIR TOUT", "tap DATES", "tap <", "tap <", "tap 1", "tap 31", "tap CLOSE");

            Assert.Contains("Mas des Oliviers", screens[1]);
            Assert.Contains("Osteria del Ponte", screens[1]);
            Assert.Contains("(opened: ", screens[2]);
            Assert.Contains("/site/us/france/mas-des-oliviers", screens[2]);
            Assert.Contains("== SearchResultMap", screens[3]);
            Assert.Contains("Osteria del Ponte", screens[7]);
            Assert.DoesNotContain("Mas des Oliviers", screens[7]);
            Assert.Contains("Mas des Oliviers", screens[9]);
            Assert.Contains("October", screens[12]);
            Assert.Contains("Mas des Oliviers", screens[15]);
            Assert.DoesNotContain("Osteria del Ponte", screens[15]);
        }

        [Fact]
        public void DigitalPassportAddEstablishment()
        {
            // The Lazy runs the add-then-delete script once, at the first Value read, and both
            // passport tests read that same array. This test checks the add half: screens[7],
            // after ADD, counts three experiences and shows the range from three days ago to
            // yesterday.
            var screens = AddThenDelete.Value;

            Assert.Contains("== DigitalPassportSearchEstablishmentPage", screens[2]);
            Assert.Contains("Bastide du Lac", screens[3]);
            Assert.Contains("== DigitalPassportAddEstablishmentPage", screens[4]);
            Assert.Contains("Lakeside manor", screens[4]);
            Assert.Contains("Experiences: 3", screens[7]);
            Assert.Contains($"From {DateTime.Today.AddDays(-3):M/d/yyyy} to {DateTime.Today.AddDays(-1):M/d/yyyy}", screens[7]);
        }

        [Fact]
        public void DigitalPassportDeleteExperience()
        {
            // Checks the delete half of the shared run. screens[8], after Delete, drops from three
            // experiences to two and loses Bastide du Lac while Mas des Oliviers stays.
            var screens = AddThenDelete.Value;

            Assert.Contains("Bastide du Lac", screens[7]);
            Assert.Contains("Experiences: 2", screens[8]);
            Assert.DoesNotContain("Bastide du Lac", screens[8]);
            Assert.Contains("Mas des Oliviers", screens[8]);
        }

        [Fact]
        public void DigitalPassportPersonalNotes()
        {
            // screens[2] already shows the second note, the one each run leaves behind. The script
            // saves a different note, then writes that one back, so the account ends as it began.
            var screens = Use("tap My digital passport", "tap MY PERSONAL NOTES", "type notesEditor Ask for the lake room.", "tap SAVE",
                "tap MY PERSONAL NOTES", "type notesEditor Ask for room 4 next time.", "tap SAVE");

            Assert.Contains("== DigitalPassportPersonalNotesPage", screens[2]);
            Assert.Contains("Ask for room 4 next time.", screens[2]);
            Assert.Contains("== DigitalPassportPage", screens[4]);
            Assert.Contains("Ask for the lake room.", screens[4]);
            Assert.Contains("Ask for room 4 next time.", screens[7]);
        }

        [Fact]
        public void EventsOpenTheWebSearch()
        {
            // Find events opens the website's event search in a web view rather than a page of the
            // app.
            var screens = Use("tap Find events");

            Assert.Contains("== WebViewPage", screens[1]);
            Assert.Contains("/site/us/events", screens[1]);
        }
    }
}
