using Newtonsoft.Json;

namespace ElsaNor.Models.Account
{
    /// <summary>
    /// Records a stay in the digital passport. The establishment goes as its resource path
    /// ("/etablissements/42") and the dates as ISO 8601 UTC text.
    /// </summary>
    public class DigitalPassportAddExperienceRequest
    {
        [JsonProperty("etablissement")]
        public string EstablishmentUri { get; set; }

        [JsonProperty("startDate")]
        public string ExperienceStartDate { get; set; }

        [JsonProperty("endDate")]
        public string ExperienceEndDate { get; set; }
    }
}
