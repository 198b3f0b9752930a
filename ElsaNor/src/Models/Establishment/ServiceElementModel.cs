using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    /// <summary>
    /// A service of an establishment, grouped on the page by its category.
    /// </summary>
    public class ServiceElementModel
    {
        [JsonProperty("service")]
        public ServiceModel Service { get; set; }
    }

    /// <summary>
    /// Description is a resource key such as "rcCarteVisa"; CodeDetail the text shown, when set.
    /// </summary>
    public class ServiceModel
    {
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("codeDetail")]
        public string CodeDetail { get; set; }

        [JsonProperty("categoryServices")]
        public CategoryServicesModel CategoryServices { get; set; }
    }
}
