using System;
using Newtonsoft.Json;

namespace ElsaNor.Models.Account
{
    /// <summary>
    /// One stay recorded in the digital passport. CrmId is set for stays booked through the CRM
    /// and null for stays the member added by hand.
    /// </summary>
    public class DigitalPassportExperience
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("crmId")]
        public long? CrmId { get; set; }

        [JsonProperty("startDate")]
        public DateTime StartDate { get; set; }

        [JsonProperty("endDate")]
        public DateTime? EndDate { get; set; }

        [JsonProperty("nbNights", NullValueHandling = NullValueHandling.Ignore)]
        public int NbNights { get; set; }
    }
}
