/*
 * Reads a service category's title, code and picto, with the same fields and JSON keys as
 * CategoryServices.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    public class CategoryServicesModel
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("codeCategoryServices")]
        public string CodeCategoryServices { get; set; }

        [JsonProperty("picto")]
        public string Picto { get; set; }
    }
}
