using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    /// <summary>
    /// Country of an establishment or a concierge. Slug is the country's part of the website
    /// URLs, e.g. "france".
    /// </summary>
    public class CountryModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("slug")]
        public string Slug { get; set; }
    }
}
