using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    /// <summary>
    /// An experience an establishment offers; its first category is the inspiration it belongs
    /// to.
    /// </summary>
    public class EtablissementExperienceModel
    {
        [JsonProperty("carouselTitle")]
        public string CarouselTitle { get; set; }

        [JsonProperty("carouselMedias")]
        public string[] CarouselMedias { get; set; }

        /// <summary>
        /// HTML text.
        /// </summary>
        [JsonProperty("citationText")]
        public string CitationText { get; set; }

        [JsonProperty("categories")]
        public CategoryModel[] Categories { get; set; }
    }
}
