using Newtonsoft.Json;

namespace ElsaNor.Models.Configuration
{
    /// <summary>
    /// A currency of the API's list. Rate converts from the API's reference currency; a currency
    /// without a rate cannot be used for conversion.
    /// </summary>
    public class CurrencyModel
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("rate")]
        public double? Rate { get; set; }
    }
}
