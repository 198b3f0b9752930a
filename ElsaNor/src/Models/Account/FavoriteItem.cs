using Newtonsoft.Json;

namespace ElsaNor.Models.Account
{
    /// <summary>
    /// A favourite id. Type is the favourite kind as the API names it ("etablissement", "hotel",
    /// "restaurant", read case-insensitively as FavoriteType); it is left out when adding one,
    /// since the route already names the kind.
    /// </summary>
    public class FavoriteItem
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }
    }
}
