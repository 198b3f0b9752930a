using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElsaNor.Models.Account
{
    /// <summary>
    /// A travel book card. Type and TypeMedia say what it holds (e.g. "gitm_media"/"cinema");
    /// book, movie and playlist cards hold their entries as Children of the same shape.
    /// </summary>
    public class TravelBookCardItem
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("typeMedia")]
        public string TypeMedia { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("subTitle")]
        public string SubTitle { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("picture")]
        public string[] Picture { get; set; }

        [JsonProperty("icon")]
        public string Icon { get; set; }

        [JsonProperty("location")]
        public string Location { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("latitude")]
        public double? Lattitude { get; set; }

        [JsonProperty("longitude")]
        public double? Longitude { get; set; }

        /// <summary>
        /// Streaming links in free text, e.g. "spotify:... deezer.com/... youtube.com/...".
        /// </summary>
        [JsonProperty("playListDetails")]
        public string PlayListDetails { get; set; }

        [JsonProperty("children")]
        public List<TravelBookCardItem> Children { get; set; }
    }
}
