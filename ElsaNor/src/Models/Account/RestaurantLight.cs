/*
 * Restaurant summary with picture and carousel lists and a menu price range, deserialized by
 * Newtonsoft from the JsonProperty keys; both price bounds are nullable.
 */
using Newtonsoft.Json;
using ElsaNor.Models.Establishment;

namespace ElsaNor.Models.Account
{
    public class RestaurantLight
    {
        [JsonProperty("restaurantName")]
        public string RestaurantName { get; set; }

        [JsonProperty("pictures")]
        public string[] Pictures { get; set; }

        [JsonProperty("menuMaxPrice")]
        public long? MenuMaxPrice { get; set; }

        [JsonProperty("menuMinPrice")]
        public long? MenuMinPrice { get; set; }

        [JsonProperty("etablissement")]
        public EtablissementLight Etablissement { get; set; }

        [JsonProperty("carouselInformations")]
        public string[] CarouselInformations { get; set; }

        [JsonProperty("id")]
        public long RestaurantId { get; set; }

        [JsonProperty("@id")]
        public string RestaurantIdString { get; set; }
    }
}
