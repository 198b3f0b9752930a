using Newtonsoft.Json;

namespace ElsaNor.Models.Account
{
    /// <summary>
    /// A favourite as listed: an establishment, or a restaurant with its parent establishment.
    /// </summary>
    public class FavoriteListItem
    {
        [JsonProperty("etablissement")]
        public EtablissementLight Etablissement { get; set; }

        [JsonProperty("restaurant")]
        public RestaurantLight Restaurant { get; set; }
    }
}
