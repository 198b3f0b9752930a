using Newtonsoft.Json;
using ElsaNor.Models.Base;

namespace ElsaNor.Models.State
{
    /// <summary>
    /// This type sits in namespace ElsaNor.Models.State, so Country has to name it State.State.
    /// </summary>
    public class State : ApiItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("label")]
        public string Label { get; set; }
        [JsonProperty("countryCode")]
        public string CountryCode { get; set; }
    }
}
