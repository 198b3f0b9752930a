/*
 * Reads an inspiration entry: id, label, image, the introduction key as Subtitle, and description.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using ElsaNor.Models.Establishment;

namespace ElsaNor.Models.Search
{
    public class InspirationItemModel
    {
        /// <summary>
        /// Id is a non-nullable long, so a JSON null is skipped and Id stays 0.
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long Id { get; set; }

        [JsonProperty("label", NullValueHandling = NullValueHandling.Ignore)]
        public string Label { get; set; }

        [JsonProperty("image")]
        public string Image { get; set; }

        [JsonProperty("introduction", NullValueHandling = NullValueHandling.Ignore)]
        public string Subtitle { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
