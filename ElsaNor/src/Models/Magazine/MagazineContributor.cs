/*
 * Reads an article contributor's name, job and image, with the absolutePath key stored in Url.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Magazine
{
    public class MagazineContributor
    {
        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("Job")]
        public string Job { get; set; }

        [JsonProperty("Image")]
        public string Image { get; set; }

        [JsonProperty("absolutePath")]
        public string Url { get; set; }
    }
}
