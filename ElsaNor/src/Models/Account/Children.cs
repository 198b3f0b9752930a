using System;
using Newtonsoft.Json;

namespace ElsaNor.Models.Account
{
    /// <summary>
    /// A child of the member's family, read in FamilyMembers.Childs and sent alone to add or
    /// change one child. A new child has no Id, and the id key is then left out.
    /// </summary>
    public class Children
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int? Id { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        /// <summary>
        /// Position of the child in the family, as a number in text ("1", "2", ...).
        /// </summary>
        [JsonProperty("numRow")]
        public string NumRow { get; set; }

        [JsonProperty("birthDay")]
        public DateTime? BirthDay { get; set; }
    }
}
