using Newtonsoft.Json;

namespace ElsaNor.Models.Account
{
    /// <summary>
    /// An offer as one establishment runs it: its own text, lowest price and booking link.
    /// MinPrice is in Currency (an ISO code, null when unknown).
    /// </summary>
    public class OfferInstance
    {
        [JsonProperty("offer")]
        public OfferModel Offer { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("minPrice", NullValueHandling = NullValueHandling.Ignore)]
        public double MinPrice { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }

    /// <summary>
    /// The offer itself; its category tells whether it is reserved to PR members.
    /// </summary>
    public class OfferModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("category")]
        public OfferType Category { get; set; }
    }
}
