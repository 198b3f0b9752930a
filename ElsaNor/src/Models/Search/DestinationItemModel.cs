/*
 * Reads a destination node as a tree: each item can hold child destinations under childs and a
 * list of establishment strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ElsaNor.Enum;

namespace ElsaNor.Models.Search
{
    public class DestinationItemModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        /// <summary>
        /// Type is a non-nullable enum, so a JSON null is ignored and Type keeps its default value.
        /// </summary>
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public DestinationType Type { get; set; }

        [JsonProperty("childs", NullValueHandling = NullValueHandling.Ignore)]
        public List<DestinationItemModel> Children { get; set; }

        [JsonProperty("etablissements", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Establishments { get; set; }
    }
}
