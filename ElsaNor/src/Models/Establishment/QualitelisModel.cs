using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    /// <summary>
    /// Guest satisfaction of an establishment. SatisfactionAverage is on a 0 to 100 scale and null
    /// when no survey was answered.
    /// </summary>
    public class QualitelisModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("nbAnsweredSurveys", NullValueHandling = NullValueHandling.Ignore)]
        public int NbAnsweredSurveys { get; set; }

        [JsonProperty("satisfactionAverage")]
        public double? SatisfactionAverage { get; set; }
    }
}
