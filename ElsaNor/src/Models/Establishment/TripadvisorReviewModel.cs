using System;
using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    /// <summary>
    /// One Tripadvisor review. Url is the rating icon, whose name carries the rating ("4.5");
    /// Owner and OwnerText are the establishment's answer.
    /// </summary>
    public class TripadvisorReviewModel
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }

        [JsonProperty("author")]
        public string Author { get; set; }

        [JsonProperty("userLocation")]
        public string UserLocation { get; set; }

        [JsonProperty("locale")]
        public string Locale { get; set; }

        [JsonProperty("date")]
        public DateTime Date { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("owner")]
        public string Owner { get; set; }

        [JsonProperty("ownerText")]
        public string OwnerText { get; set; }
    }
}
