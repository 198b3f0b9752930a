/*
 * Reads one civility entry from the API as a numeric id, a code and a label, on top of ApiItem.
 */
using Newtonsoft.Json;
using ElsaNor.Models.Base;

namespace ElsaNor.Models
{
    public class Civility : ApiItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("label")]
        public string Label { get; set; }
    }
}
