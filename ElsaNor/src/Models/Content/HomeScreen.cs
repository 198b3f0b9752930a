using Newtonsoft.Json;

namespace ElsaNor.Models.Content
{
    /// <summary>
    /// Background of the home page. Each image field may hold several URLs separated by ';'; the
    /// first one is shown.
    /// </summary>
    public class HomeScreen
    {
        [JsonProperty("imagePhone")]
        public string ImagePhone { get; set; }

        [JsonProperty("imageTablet")]
        public string ImageTablet { get; set; }
    }
}
