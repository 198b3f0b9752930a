/*
 * Reads a country's id, code and label, plus an optional list of its states.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ElsaNor.Models.Base;
using ElsaNor.Models.State;

namespace ElsaNor.Models
{
    public class Country : ApiItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("label")]
        public string Label { get; set; }
        /// <summary>
        /// When States is null it is left out of serialized JSON, and a JSON null leaves it unset.
        /// </summary>
        [JsonProperty("states", NullValueHandling = NullValueHandling.Ignore)]
        public List<State.State> States { get; set; }
    }
}
