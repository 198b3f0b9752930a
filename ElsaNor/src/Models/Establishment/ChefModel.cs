/*
 * Reads a chef's name, speech, square and rectangle media lists, and two flags for female and
 * plural forms of the name.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    public class ChefModel
    {
        /// <summary>
        /// A JSON null for speech is ignored, so Speech keeps its current value.
        /// </summary>
        [JsonProperty("speech", NullValueHandling = NullValueHandling.Ignore)]
        public string Speech { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("squareMedias")]
        public string[] SquareMedias { get; set; }

        [JsonProperty("rectangleMedias")]
        public string[] RectangleMedias { get; set; }

        [JsonProperty("femaleName")]
        public bool FemaleName { get; set; }

        [JsonProperty("pluralName")]
        public bool PluralName { get; set; }

    }
}
