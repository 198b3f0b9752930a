using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    /// <summary>
    /// Guest reviews of one establishment. Averages are on a 0 to 100 scale; each tag is a
    /// sub-rating whose title is the resource "QualitelisReviewsTag" + Id.
    /// </summary>
    public class QualitelisReviewsModel
    {
        [JsonProperty("satisfactionAverage", NullValueHandling = NullValueHandling.Ignore)]
        public double SatisfactionAverage { get; set; }

        [JsonProperty("reviews")]
        public List<QualitelisReviewItemModel> Reviews { get; set; }

        [JsonProperty("tags")]
        public List<QualitelisTagModel> Tags { get; set; }
    }

    public class QualitelisTagModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("satisfactionAverage", NullValueHandling = NullValueHandling.Ignore)]
        public double SatisfactionAverage { get; set; }
    }
}
