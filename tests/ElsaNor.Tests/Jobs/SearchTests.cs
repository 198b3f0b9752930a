/*
 * Checks establishment search through the destination tree, text suggestions, recent searches, the
 * current location, inspirations, filters, sorting, dates and maps. Each test scripts taps,
 * typing, picks and scrolls through Phone.Use and reads screens[n] as the screen after the n-th
 * line. The location test also passes a dictionary of named values ahead of its lines.
 */
using System.Collections.Generic;
using Xunit;

namespace ElsaNor.Tests.Jobs
{
    public class SearchTests
    {
        [Fact]
        public void DestinationTreeLeadsToTheResultsOfAnArea()
        {
            // The France level offers an All of France entry next to its cities; Paris leads to a
            // result page with two establishments.
            var screens = Phone.Use("tap Destinations", "tap Europe", "tap France", "tap Paris");

            Assert.Contains("- All of France", screens[3]);
            Assert.Contains("== SearchResultPage", screens[4]);
            Assert.Contains("2 establishments", screens[4]);
            Assert.Contains("Maison Valmont", screens[4]);
            Assert.Contains("Le Petit Comptoir", screens[4]);
        }

        [Fact]
        public void TextSearchSuggestsAndListsTheMatches()
        {
            // A partial name suggests establishments with their country and city, and See more
            // results opens a list of 31.
            var screens = Phone.Use("tap Destinations", "type Destination Eur", "tap See more results");

            Assert.Contains("- Villa Serena", screens[2]);
            Assert.Contains("Italy - Siena", screens[2]);
            Assert.Contains("== SearchResultPage", screens[3]);
            Assert.Contains("31 establishments", screens[3]);
            Assert.Contains("Osteria del Ponte", screens[3]);
        }

        [Fact]
        public void RecentSearchesReopenAViewedEstablishment()
        {
            // Opening an establishment records it, so after back the recent searches list holds it
            // and shows no Results section. Tapping it there reopens the same page.
            var screens = Phone.Use("tap Destinations", "type Destination Valmont", "tap Maison Valmont", "back", "tap RECENT SEARCHES", "tap Maison Valmont");

            Assert.Contains("== EstablishmentPage", screens[3]);
            Assert.Contains("- Maison Valmont", screens[5]);
            Assert.DoesNotContain("Results", screens[5]);
            Assert.Contains("== EstablishmentPage", screens[6]);
            Assert.Contains("BOOK FROM 341 USD", screens[6]);
        }

        [Fact]
        public void AroundMeListsTheNearestEstablishments()
        {
            // ELSANOR_LOCATION holds a comma-separated position. With it the nearest establishment
            // is listed at 0 mi and a distant one is absent.
            var paris = new Dictionary<string, string> { ["ELSANOR_LOCATION"] = "48.85,2.35" };
            var screens = Phone.Use(paris, "tap Destinations", "tap AROUND ME");

            Assert.Contains("== SearchResultPage", screens[2]);
            Assert.Contains("0 mi", screens[2]);
            Assert.Contains("Maison Valmont", screens[2]);
            Assert.DoesNotContain("Villa Serena", screens[2]);
        }

        [Fact]
        public void InspireMeSearchesByAnInspiration()
        {
            var screens = Phone.Use("tap Inspire me", "tap Culture");

            Assert.Contains("== SearchInspireMePage", screens[1]);
            Assert.Contains("Experience: Culture", screens[2]);
            Assert.Contains("Books, art and old stones.", screens[2]);
            Assert.Contains("3 establishments", screens[2]);
            Assert.Contains("Podere Luce", screens[2]);
        }

        [Fact]
        public void ResultsAreRefinedByFilterSortAndDates()
        {
            var screens = Phone.Use("tap Destinations", "tap Europe", "tap All of Europe", "scroll", "tap Filters", "tap Spa", "tap See results",
                "pick Sort by Price: high", "tap Dates", "tap >", "tap 20", "tap 22", "tap CLOSE");

            Assert.Contains("31 establishments", screens[3]);
            Assert.DoesNotContain("Villa Serena", screens[3]);
            Assert.Contains("Villa Serena", screens[4]);
            Assert.Contains("== Filters", screens[5]);
            Assert.Contains("3 establishments", screens[7]);
            Assert.DoesNotContain("Podere Luce", screens[7]);
            var sorted = screens[8];
            // Compares the positions of the three names in the sorted screen text: Villa Serena
            // must come before Maison Valmont, which must come before Bastide du Lac.
            Assert.True(sorted.IndexOf("Villa Serena") < sorted.IndexOf("Maison Valmont") && sorted.IndexOf("Maison Valmont") < sorted.IndexOf("Bastide du Lac"));
            // After > and days 20 and 22, the month digits depend on the run date, so only the
            // days are fixed.
            Assert.Matches(@"20/\d\d - 22/\d\d", screens[13]);
        }

        [Fact]
        public void ResultsMapSearchesThisAreaAndOpensADetail()
        {
            // After SEARCH THIS AREA, the screen shows the Paris establishment's starting price;
            // tapping its description then opens the establishment page.
            var screens = Phone.Use("tap Destinations", "tap Europe", "tap France", "tap Paris", "tap Map", "tap SEARCH THIS AREA",
                "tap Town house by the river");

            Assert.Contains("== SearchResultMap", screens[5]);
            Assert.Contains("[Pin] Maison Valmont", screens[5]);
            Assert.Contains("From 341 USD", screens[6]);
            Assert.Contains("== EstablishmentPage", screens[7]);
        }

        [Fact]
        public void WorldMapShowsEveryEstablishmentAndOpensAPin()
        {
            // Maison Valmont is tapped twice, and the establishment page is expected only after
            // the second tap, at screens[4].
            var screens = Phone.Use("tap Destinations", "tap WORLD MAP", "tap Maison Valmont", "tap Maison Valmont");

            Assert.Contains("== MapPage", screens[2]);
            Assert.Contains("[Pin] Domaine des Erables", screens[2]);
            Assert.Contains("[Pin] Chez Margot", screens[2]);
            Assert.Contains("== EstablishmentPage", screens[4]);
            Assert.Contains("BOOK FROM 341 USD", screens[4]);
        }
    }
}
