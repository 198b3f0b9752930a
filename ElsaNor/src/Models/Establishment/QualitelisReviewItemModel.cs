/*
 * Holds one guest review as read from JSON by Newtonsoft, each property bound to the key named in
 * its attribute. A stay or reply date absent from the JSON is left at DateTime.MinValue.
 */
using System;
using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    /// <summary>
    /// One guest review. Note is on a 0 to 100 scale.
    /// </summary>
    public class QualitelisReviewItemModel
    {
        [JsonProperty("firstname")]
        public string Firstname { get; set; }

        [JsonProperty("lastname")]
        public string Lastname { get; set; }

        [JsonProperty("commentTitle")]
        public string CommentTitle { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }

        [JsonProperty("language")]
        public string language { get; set; }

        /// <summary>
        /// A JSON null here is skipped instead of read, so Note keeps its default of 0.
        /// </summary>
        [JsonProperty("note", NullValueHandling = NullValueHandling.Ignore)]
        public double Note { get; set; }

        [JsonProperty("stayStart")]
        public DateTime stayStart { get; set; }

        [JsonProperty("stayEnd")]
        public DateTime stayEnd { get; set; }

        [JsonProperty("replyDate")]
        public DateTime replyDate { get; set; }
    }
}
