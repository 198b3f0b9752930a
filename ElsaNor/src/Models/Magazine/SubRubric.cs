/*
 * Links an article's sub-rubric to its parent Rubric; active stays a string, and GetBaseLine
 * treats it as true only when it lowercases to "true".
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Magazine
{
    public class SubRubric
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("rubric")]
        public Rubric Rubric { get; set; }

        [JsonProperty("slugUrl")]
        public string slug { get; set; }

        [JsonProperty("active")]
        public string active { get; set; }
    }
}
