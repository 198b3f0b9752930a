/*
 * Home screen content: a base with title, tablet and phone images, deep link and position, plus a
 * variant with a cta and a slider variant with a subtitle.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models
{
    public class HomeContent
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("imageTablet")]
        public string ImageTablet { get; set; }

        [JsonProperty("imagePhone")]
        public string ImagePhone { get; set; }

        /// <summary>
        /// Image has no JsonProperty, so Newtonsoft matches it by its own name, ignoring case;
        /// otherwise the code has to set it.
        /// </summary>
        public string Image { get; set; }

        [JsonProperty("deepLink")]
        public string Url { get; set; }

        [JsonProperty("position")]
        public int Position { get; set; }
    }

    public class HomePushContent : HomeContent
    {
        [JsonProperty("cta")]
        public string Cta { get; set; }
    }

    public class HomeSliderPushContent : HomeContent
    {
        [JsonProperty("subTitle")]
        public string SubTitle { get; set; }
    }
}
