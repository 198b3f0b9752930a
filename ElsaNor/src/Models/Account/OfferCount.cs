/*
 * Holds the number of offers that the API sends as "count".
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Account
{
    public class OfferCount
    {
        [JsonProperty("count")]
        public int Count { get; set; }
    }
}
