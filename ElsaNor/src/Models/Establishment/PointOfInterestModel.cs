using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    /// <summary>
    /// A place near an establishment. Type "2" is tourism and sport, "3" entertainment and
    /// culture; any other value is shown as other.
    /// </summary>
    public class PointOfInterestModel
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("latitude", NullValueHandling = NullValueHandling.Ignore)]
        public double Latitude { get; set; }

        [JsonProperty("longitude", NullValueHandling = NullValueHandling.Ignore)]
        public double Longitude { get; set; }

        [JsonProperty("medias")]
        public string[] Medias { get; set; }
    }
}
