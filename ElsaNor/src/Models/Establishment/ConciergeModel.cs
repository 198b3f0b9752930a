using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    /// <summary>
    /// Concierge desk serving one country: its call centre and its mail address.
    /// </summary>
    public class ConciergeModel
    {
        [JsonProperty("country")]
        public CountryModel Country { get; set; }

        [JsonProperty("callCenter")]
        public ConciergeCallCenterModel CallCenter { get; set; }

        [JsonProperty("email")]
        public ConciergeEmailModel Email { get; set; }
    }

    public class ConciergeCallCenterModel
    {
        [JsonProperty("number")]
        public string Number { get; set; }

        /// <summary>
        /// Call price, e.g. "0.15 EUR/min".
        /// </summary>
        [JsonProperty("rate")]
        public ConciergeRateModel Rate { get; set; }
    }

    public class ConciergeRateModel
    {
        [JsonProperty("label")]
        public string Label { get; set; }
    }

    public class ConciergeEmailModel
    {
        [JsonProperty("email")]
        public string Email { get; set; }
    }
}
