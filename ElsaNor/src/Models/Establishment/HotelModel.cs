using Newtonsoft.Json;
using ElsaNor.Models.Configuration;

namespace ElsaNor.Models.Establishment
{
    /// <summary>
    /// A hotel. Its place, pictures and texts are in Etablissement; prices are in Currency.
    /// </summary>
    public class HotelModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Resource path, e.g. "/hotels/12".
        /// </summary>
        [JsonProperty("@id")]
        public string StringId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("etablissement")]
        public EtablissementModel Etablissement { get; set; }

        /// <summary>
        /// Null when the API does not say; callers then take the hotel as available.
        /// </summary>
        [JsonProperty("available")]
        public bool? Available { get; set; }

        [JsonProperty("currency")]
        public CurrencyModel Currency { get; set; }

        [JsonProperty("minPrice", NullValueHandling = NullValueHandling.Ignore)]
        public double MinPrice { get; set; }

        [JsonProperty("minPriceBeforeTax", NullValueHandling = NullValueHandling.Ignore)]
        public double MinPriceBeforeTaxe { get; set; }

        [JsonProperty("totalRooms", NullValueHandling = NullValueHandling.Ignore)]
        public int TotalRooms { get; set; }

        [JsonProperty("rooms")]
        public EtablissementModel.RoomModel[] Rooms { get; set; }

        /// <summary>
        /// Extras that can be added to a stay.
        /// </summary>
        [JsonProperty("services")]
        public AddonServiceModel[] Services { get; set; }
    }
}
