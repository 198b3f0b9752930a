/*
 * Reads a category's id, label and image; GoogleId is nullable, so a missing googleId stays null
 * instead of 0.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    public class CategoryModel
    {
        [JsonProperty("googleId")]
        public long? GoogleId { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("image")]
        public string Image { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }

    }
}
