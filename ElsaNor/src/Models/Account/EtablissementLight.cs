/*
 * Establishment summary read from account JSON by Newtonsoft through the JsonProperty keys. It
 * nests a hotel summary and restaurant summaries, and each restaurant summary may point back to an
 * establishment, so these types can nest inside one another in a payload.
 */
using Newtonsoft.Json;
using ElsaNor.Models.Establishment;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace ElsaNor.Models.Account
{
    public class EtablissementLight
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("subtitle")]
        public string Subtitle { get; set; }

        [JsonProperty("images")]
        public string[] Images { get; set; }

        [JsonProperty("hotel")]
        public HotelLight Hotel { get; set; }

        [JsonProperty("restaurants")]
        public RestaurantLight[] Restaurants { get; set; }

        [JsonProperty("id")]
        public long EtablissementId { get; set; }

        /// <summary>
        /// Coordinates are nullable, so a payload without them yields null rather than 0,0.
        /// </summary>
        [JsonProperty("latitude")]
        public double? Latitude { get; set; }

        [JsonProperty("longitude")]
        public double? Longitude { get; set; }

        [JsonProperty("synxisCurrencyCode")]
        public string SynxisCurrencyCode { get; set; }

        [JsonProperty("state")]
        public StateModel State { get; set; }

        [JsonProperty("city")]
        public CityModel City { get; set; }

        [JsonProperty("country")]
        public CountryModel Country { get; set; }

        [JsonProperty("qualitelis")]
        public QualitelisModel Qualitelis { get; set; }
    }
}
