/*
 * Checks the Offers, Magazine and Gifts tabs by scripting taps, typing and scrolls through
 * Phone.Use and asserting on the text of the returned screens. screens[n] is the screen after the
 * n-th line. Each test is a separate script, so none depends on what another left open.
 */
using Xunit;

namespace ElsaNor.Tests.Jobs
{
    public class OffersMagazineGiftsTests
    {
        [Fact]
        public void OffersShownAgainAfterATabSwitchScrollWithoutRepeats()
        {
            // Scrolls, switches to OFFERS and back to ESTABLISHMENTS, then scrolls again. The
            // second scroll must list Clos de Roussillon once, without a numbered repeat.
            var screens = Phone.Use("tap Offers", "scroll", "tap OFFERS", "tap ESTABLISHMENTS", "scroll");

            Assert.Contains("Clos de Roussillon", screens[5]);
            Assert.DoesNotContain("Clos de Roussillon #2", screens[5]);
        }

        [Fact]
        public void SpecialOffersAreBrowsedByEstablishmentAndByOfferType()
        {
            // One script narrows the list step by step. There are 11 establishments before
            // scrolling, and Clos de Roussillon appears only after the scroll. The Long stays
            // offer type brings the count to 4, and All of Europe brings it to 3, dropping the Inn
            // on the river bank. The last lines open the map, go back and switch to the offers
            // list.
            var screens = Phone.Use("tap Offers", "scroll", "tap OFFER TYPES", "tap Long stays", "tap SEE ALL", "tap DESTINATION", "tap Europe",
                "tap All of Europe", "tap MAP", "back", "tap OFFERS", "tap DISCOVER");

            Assert.Contains("== OffersPage", screens[1]);
            Assert.Contains("11 establishments", screens[1]);
            Assert.Contains("Maison Valmont", screens[1]);
            Assert.DoesNotContain("Clos de Roussillon", screens[1]);
            Assert.Contains("Clos de Roussillon", screens[2]);
            Assert.Contains("== OfferTypeFilterPage", screens[3]);
            // The checkbox mark shows Long stays selected before SEE ALL applies it.
            Assert.Contains("[x]", screens[4]);
            Assert.Contains("1 OFFER TYPES", screens[5]);
            Assert.Contains("4 establishments", screens[5]);
            Assert.Contains("Inn on the river bank", screens[5]);
            Assert.Contains("== DestinationFilterPage", screens[6]);
            Assert.Contains("EUROPE", screens[8]);
            Assert.Contains("3 establishments", screens[8]);
            Assert.DoesNotContain("Inn on the river bank", screens[8]);
            Assert.Contains("== SearchResultMap", screens[9]);
            Assert.Contains("Lakeside manor", screens[9]);
            Assert.Contains("DISCOVER", screens[11]);
            Assert.Contains("Long stays,", screens[12]);
            Assert.Contains("Week by the river", screens[12]);
        }

        [Fact]
        public void OfferAvailabilityOpensTheOfferPage()
        {
            // The check stops at the establishment parameter's name, so the test does not depend
            // on its value.
            var screens = Phone.Use("tap Offers", "tap CHECK AVAILABILITY");

            Assert.Contains("== WebViewPage", screens[2]);
            Assert.Contains("/site/us/offers/third-night-offered?etablissement=", screens[2]);
        }

        [Fact]
        public void MagazineIsBrowsedFromHomeAndByCategory()
        {
            // Choosing Travel on the home screen drops the Table article, and choosing Table on
            // the magazine page drops the Travel one, so each category filters the other out.
            var screens = Phone.Use("show", "tap Travel", "tap See our magazine", "tap Table");

            Assert.Contains("The chef's olive oil", screens[1]);
            Assert.Contains("Lake mornings", screens[2]);
            Assert.DoesNotContain("The chef's olive oil", screens[2]);
            Assert.Contains("== MagazineListPage", screens[3]);
            Assert.Contains("Contributors", screens[3]);
            Assert.Contains("Photographer", screens[3]);
            Assert.Contains("The chef's olive oil", screens[4]);
            Assert.DoesNotContain("Lake mornings", screens[4]);
        }

        [Fact]
        public void MagazineArticleOpensOnTheWebsite()
        {
            var screens = Phone.Use("tap Magazine", "tap Lake mornings");

            Assert.Contains("== WebViewPage", screens[2]);
            Assert.Contains("https://127.0.0.1:5180/site/us/magazine/travel/stays/lake-mornings", screens[2]);
        }

        [Fact]
        public void ContributorPageOpensInAModal()
        {
            // Tapping a contributor's role opens that person's page in a modal web view rather
            // than a full page.
            var screens = Phone.Use("tap Magazine", "tap Writer");

            Assert.Contains("== ModalWebView", screens[2]);
            Assert.Contains("/site/us/contributors/anne-vidal", screens[2]);
        }

        [Fact]
        public void GiftsTabOpensTheGiftBoxShop()
        {
            var screens = Phone.Use("tap Gifts");

            Assert.Contains("== WebViewPage", screens[1]);
            Assert.Contains("/site/us/gift-box", screens[1]);
            Assert.Contains("Check a gift voucher", screens[1]);
        }

        [Fact]
        public void GiftNumberCheckShowsTheVoucher()
        {
            // Types the voucher code into the Code field and scans. The result page must show the
            // voucher's title, its status and its end date.
            var screens = Phone.Use("tap Gifts", "tap Check a gift voucher", "type Code 0012345678", "tap Scan");

            Assert.Contains("== GiftCheckResultPage", screens[4]);
            Assert.Contains("Two nights for two", screens[4]);
            Assert.Contains("Valid", screens[4]);
            Assert.Contains("2026-12-31", screens[4]);
        }
    }
}
