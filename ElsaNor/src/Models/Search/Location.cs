/*
 * Reads latitude and longitude from the lat and lon keys; both are nullable, so missing
 * coordinates stay null.
 */
namespace ElsaNor.Models.Search
{
    public class Location
    {
        [Newtonsoft.Json.JsonProperty("lat")]
        public double? Latitude { get; set; }

        [Newtonsoft.Json.JsonProperty("lon")]
        public double? Longitude { get; set; }

    }
}
