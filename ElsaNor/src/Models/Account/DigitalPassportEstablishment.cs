using Newtonsoft.Json;
using ElsaNor.Models.Establishment;

namespace ElsaNor.Models.Account
{
    /// <summary>
    /// Establishment as the passport and offer lists send it: the hotel and the restaurants are
    /// resource paths ("/hotels/12", "/restaurants/7"), not objects. Hotel is null for a
    /// restaurant-only establishment.
    /// </summary>
    public class DigitalPassportEstablishment
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("subtitle")]
        public string Subtitle { get; set; }

        [JsonProperty("slugUrl")]
        public string SlugUrl { get; set; }

        [JsonProperty("hotel")]
        public string Hotel { get; set; }

        [JsonProperty("restaurants")]
        public string[] Restaurants { get; set; }

        [JsonProperty("images")]
        public string[] Images { get; set; }

        [JsonProperty("latitude")]
        public double? Latitude { get; set; }

        [JsonProperty("longitude")]
        public double? Longitude { get; set; }

        [JsonProperty("city")]
        public CityModel City { get; set; }

        [JsonProperty("state")]
        public StateModel State { get; set; }

        [JsonProperty("country")]
        public CountryModel Country { get; set; }

        [JsonProperty("qualitelis")]
        public QualitelisModel Qualitelis { get; set; }
    }
}
