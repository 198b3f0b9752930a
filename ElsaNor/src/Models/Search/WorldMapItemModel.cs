/*
 * Reads one world map entry and folds alternative JSON keys into the same properties, so records
 * with different key names fill the same Title and PriceFrom.
 */
using ElsaNor.Models.Establishment;
using Newtonsoft.Json;
using ElsaNor.Services.Establishment;
namespace ElsaNor.Models.Search
{
    public class WorldMapItemModel
    {
        [JsonProperty("Id")]
        public long Id { get; set; }

        [JsonProperty("@type")]
        public string Type { get; set; }

        [JsonProperty("name")]
        public string Title { get; set; }

        /// <summary>
        /// Write-only alias: restaurantName overwrites Title, so when both name and restaurantName
        /// are present, whichever comes later in the JSON wins.
        /// </summary>
        [JsonProperty("restaurantName")]
        public string RestaurantName { set { Title = value; } }

        [JsonProperty("minPriceBeforeTax")]
        public double? PriceFrom { get; set; }

        /// <summary>
        /// Write-only alias: menuMinPrice sets PriceFrom and overrides minPriceBeforeTax in the
        /// same way, by order in the JSON.
        /// </summary>
        [JsonProperty("menuMinPrice")]
        public double? MenuMinPrice { set { PriceFrom = value; } }

        [JsonProperty("etablissement")]
        public WorldMapEstablissementModel Etablissement { get; set; }


        [JsonProperty("pictures")]
        public string[] Pictures { get; set; }

        [JsonProperty("carouselInformations")]
        public string[] CarouselInformations { get; set; }

    }
}
