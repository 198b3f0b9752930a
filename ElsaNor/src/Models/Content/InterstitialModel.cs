using Newtonsoft.Json;

namespace ElsaNor.Models.Content
{
    /// <summary>
    /// Launch ad from the ad host. Values come as text: DisplayOnLaunch is "0" to hide the ad,
    /// DisplaySeconds a whole number of seconds.
    /// </summary>
    public class InterstitialModel
    {
        [JsonProperty("displayOnLaunch")]
        public string DisplayOnLaunch { get; set; }

        [JsonProperty("displaySeconds")]
        public string DisplaySeconds { get; set; }

        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
