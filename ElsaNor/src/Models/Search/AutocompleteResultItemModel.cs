/*
 * Reads one autocomplete hit: id, type, name, country, city, state, plus etablissementId and
 * parentType.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace ElsaNor.Models.Search
{
    public class AutocompleteResultItemModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// The JSON key here is "Type" with a capital T, unlike the lowercase keys around it.
        /// </summary>
        [JsonProperty("Type")]
        public string Type { get; set; }

        [JsonProperty("name")]
        public string Title { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        /// <summary>
        /// DefaultValue(0) only affects the serializer's default-value handling; a missing key
        /// leaves the int at 0 in any case.
        /// </summary>
        [DefaultValue(0)]
        [JsonProperty("etablissementId")]
        public int EtablissementId { get; set; }

        [JsonProperty("parentType")]
        public string ParentType { get; set; }
    }
}
