using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ElsaNor.Models.Account
{
    /// <summary>
    /// The member's partner and children. The same shape is sent back to set the partner.
    /// </summary>
    public class FamilyMembers
    {
        [JsonConstructor]
        public FamilyMembers()
        {
        }

        /// <summary>
        /// Copies source, or starts empty when source is null. The copy gets its own list of
        /// children, so editing it leaves source unchanged.
        /// </summary>
        public FamilyMembers(FamilyMembers source)
        {
            if (source == null)
            {
                return;
            }

            PartnerTitle = source.PartnerTitle;
            PartnerFirstName = source.PartnerFirstName;
            PartnerLastName = source.PartnerLastName;
            DateAnniversary = source.DateAnniversary;
            Childs = source.Childs?.Select(child => new Children { Id = child.Id, FirstName = child.FirstName, NumRow = child.NumRow, BirthDay = child.BirthDay }).ToList();
        }

        /// <summary>
        /// Civility id of the partner.
        /// </summary>
        [JsonProperty("partnerTitle")]
        public int? PartnerTitle { get; set; }

        [JsonProperty("partnerFirstName")]
        public string PartnerFirstName { get; set; }

        [JsonProperty("partnerLastName")]
        public string PartnerLastName { get; set; }

        [JsonProperty("dateAnniversary")]
        public DateTime? DateAnniversary { get; set; }

        /// <summary>
        /// Null when the member has no children. Left out when sending the partner.
        /// </summary>
        [JsonProperty("childs", NullValueHandling = NullValueHandling.Ignore)]
        public List<Children> Childs { get; set; }

        /// <summary>
        /// A partner exists once either of its names is filled.
        /// </summary>
        public bool HasPartner()
        {
            return !string.IsNullOrWhiteSpace(PartnerFirstName) || !string.IsNullOrWhiteSpace(PartnerLastName);
        }
    }
}
