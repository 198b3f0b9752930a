using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElsaNor.Models.Account
{
    /// <summary>
    /// One establishment of the digital passport with the member's stays there and the member's
    /// own notes (the "comment" that UpdateEstablishmentPersonalNotesRequest sends).
    /// </summary>
    public class DigitalPassportItem
    {
        [JsonProperty("etablissement")]
        public DigitalPassportEstablishment Establishment { get; set; }

        [JsonProperty("experiences")]
        public List<DigitalPassportExperience> Experiences { get; set; }

        [JsonProperty("comment")]
        public string PersonalNotes { get; set; }
    }
}
