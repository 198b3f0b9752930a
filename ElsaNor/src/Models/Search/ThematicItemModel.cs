/*
 * Reads a thematic entry, storing the title key in Label and the text1 key in Description.
 */
using Newtonsoft.Json;
using ElsaNor.Models.Establishment;

namespace ElsaNor.Models.Search
{
    public class ThematicItemModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        
        [JsonProperty("title")]
        public string Label { get; set; }

        [JsonProperty("text1")]
        public string Description { get; set; }
    }
}
