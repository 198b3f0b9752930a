/*
 * Holds a state's label as read from JSON by Newtonsoft.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    public class StateModel
    {
        [JsonProperty("label")]
        public string Label { get; set; }
    }
}
