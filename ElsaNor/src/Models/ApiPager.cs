/*
 * Holds the Hydra view paging links as plain strings; any link missing from the JSON stays null.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models
{
    public class ApiPager
    {
        [JsonProperty("hydra:first")]
        public string First { get; set; }
        [JsonProperty("hydra:last")]
        public string Last { get; set; }
        [JsonProperty("hydra:next")]
        public string Next { get; set; }
        [JsonProperty("hydra:previous")]
        public string Previous { get; set; }
    }
}
