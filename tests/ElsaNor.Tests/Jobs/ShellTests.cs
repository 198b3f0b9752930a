/*
 * Checks the app shell: the launch ad, home links, the signed-in home, the tab bar, the
 * notification prompt, and the settings for store rating, language, currency, credits and legal
 * notice. It also checks the villas button and the account terms. Each test scripts lines through
 * Phone.Use and reads screens[n] as the screen after the n-th line. One test prefixes
 * Phone.SignIn, so its index also counts the sign-in lines.
 */
using System.Linq;
using Xunit;

namespace ElsaNor.Tests.Jobs
{
    public class ShellTests
    {
        [Fact]
        public void LaunchAdShowsOverTheHomePageAndOpensItsLink()
        {
            // The ad image appears on the screen after show, and tapping it opens the offers page.
            var screens = Phone.Use("show", "tap interstitial");

            Assert.Contains("[Image] interstitial", screens[1]);
            Assert.Contains("== OffersPage", screens[2]);
        }

        [Fact]
        public void HomeSliderAndPushLinksOpenTheirTargets()
        {
            var screens = Phone.Use("tap Spring in Provence", "back", "tap Choose a gift box");

            Assert.Contains("== SearchResultPage", screens[1]);
            Assert.Contains("Bastide du Lac", screens[1]);
            Assert.Contains("[Web] http://127.0.0.1:5180/site/us/gift-box", screens[3]);
        }

        [Fact]
        public void SignedInHomeShowsTheNextStay()
        {
            // Appends tap Search after the sign-in lines, so the last screen is the home page of a
            // signed-in member.
            var screens = Phone.Use(Phone.SignIn.Append("tap Search").ToArray());

            Assert.Contains("MY NEXT STAY", screens[6]);
            Assert.Contains("Villa Serena", screens[6]);
        }

        [Fact]
        public void TabBarOpensEachTab()
        {
            var screens = Phone.Use("tap Profile", "tap Gifts", "tap Magazine", "tap Offers", "tap Search");

            Assert.Contains("== HomeConnectionPage", screens[1]);
            Assert.Contains("[Web] http://127.0.0.1:5180/site/us/gift-box", screens[2]);
            Assert.Contains("== MagazineListPage", screens[3]);
            Assert.Contains("== OffersPage", screens[4]);
            Assert.Contains("== HomePage", screens[5]);
        }

        [Fact]
        public void ThirdPageAsksToAllowNotifications()
        {
            // The prompt is expected on the third page opened, Magazine, but not on the second.
            // Settings in the prompt opens the app's system settings page.
            var screens = Phone.Use("tap Profile", "tap Gifts", "tap Magazine", "tap Settings");

            Assert.DoesNotContain("Allow notifications", screens[2]);
            Assert.Contains("Allow notifications", screens[3]);
            Assert.Contains("(opened: app-settings:com.elsanor.guide)", screens[4]);
        }

        [Fact]
        public void RateTheAppOpensTheStorePage()
        {
            var screens = Phone.Use("tap Profile", "tap SETTINGS", "tap Rate the app");

            Assert.Contains("(opened: https://play.google.com/store/apps/details?id=com.elsanor.guide)", screens[3]);
        }

        [Fact]
        public void ChangingLanguageMovesTheWebsiteLinks()
        {
            // After choosing Français the app returns to the home page, and the gift box link then
            // uses the fr path with a translated slug.
            var screens = Phone.Use("tap Profile", "tap SETTINGS", "tap Language", "tap Français", "tap Gifts");

            Assert.Contains("== HomePage", screens[4]);
            Assert.Contains("[Web] http://127.0.0.1:5180/site/fr/coffret-cadeau", screens[5]);
        }

        [Fact]
        public void ChangingCurrencyConvertsPrices()
        {
            // The currency list shows US Dollar before the change; after choosing Euro, the Spring
            // in Provence results show prices converted to EUR.
            var screens = Phone.Use("tap Profile", "tap SETTINGS", "tap Currency", "tap Euro", "tap Spring in Provence");

            Assert.Contains("- US Dollar", screens[3]);
            Assert.Contains("280 EUR", screens[5]);
        }

        [Fact]
        public void SettingsOpenCreditsAndLegalNotice()
        {
            var screens = Phone.Use("tap Profile", "tap SETTINGS", "tap Credits", "back", "tap Legal notice");

            Assert.Contains("[Web] http://127.0.0.1:5180/site/us/credits", screens[3]);
            Assert.Contains("[Web] http://127.0.0.1:5180/site/us/legal-notice", screens[5]);
        }

        [Fact]
        public void VillasButtonOpensTheVillasPage()
        {
            var screens = Phone.Use("tap Villas");

            Assert.Contains("[Web] http://127.0.0.1:5180/site/villas", screens[1]);
        }

        [Fact]
        public void AccountCreationOpensTheTerms()
        {
            var screens = Phone.Use("tap Profile", "tap Create an account", "pick Country France", "tap terms of the programme", "back", "tap terms of hospitality", "back", "tap See the terms");

            Assert.Contains("[Web] http://127.0.0.1:5180/site/terms/programme", screens[4]);
            Assert.Contains("[Web] http://127.0.0.1:5180/site/terms/hospitality", screens[6]);
            Assert.Contains("[Web] http://127.0.0.1:5180/site/terms/newsletter", screens[8]);
        }
    }
}
