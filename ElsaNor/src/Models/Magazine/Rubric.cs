/*
 * Reads a rubric; MagazineArticleItem.CategoryId parses the last path segment of its @id as a
 * number.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Magazine
{
    public class Rubric
    {
        [JsonProperty("@id")]
        public string Id { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("slugUrl")]
        public string slug { get; set; }
    }
}
