/*
 * Reads one review: id, comment, author, url and locale, with the date kept as a raw string rather
 * than parsed into a DateTime.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Search
{
    public class ReviewModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }

        [JsonProperty("author")]
        public string Author { get; set; }

        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("locale")]
        public string Locale { get; set; }
    }
}
