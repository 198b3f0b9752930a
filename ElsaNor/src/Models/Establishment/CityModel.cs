/*
 * City of an establishment, holding only the label the API sends.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    public class CityModel
    {
        [JsonProperty("label")]
        public string Label { get; set; }
    }
}
