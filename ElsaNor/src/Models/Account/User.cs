/*
 * Holds a user account as read from the API, deriving from ApiItem: identity, roles, token,
 * contact and address data, each bound to a camel-case JSON key through JsonProperty. Most
 * free-text contact and address fields are read and written through StringCleanerJsonConverter
 * instead of the default string handling.
 */
using System;
using Newtonsoft.Json;
using ElsaNor.Enum;
using ElsaNor.Models.Base;
using ElsaNor.Utils.JsonConverters;

namespace ElsaNor.Models.Account
{
    public class User : ApiItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("roles")]
        public UserRole[] Roles { get; set; }

        [JsonProperty("apiToken")]
        public string ApiToken { get; set; }

        [JsonProperty("photoURL")]
        public string PhotoUrl { get; set; }

        /// <summary>
        /// The JSON keys firstName and lastName land in Firstname and Lastname. The C# casing
        /// differs from UpdateProfileRequest, but the wire names match.
        /// </summary>
        [JsonProperty("firstName")]
        public string Firstname { get; set; }

        [JsonProperty("lastName")]
        public string Lastname { get; set; }

        /// <summary>
        /// Nullable, so a missing or null civility stays null rather than becoming 0.
        /// </summary>
        [JsonProperty("civility")]
        public int? Civility { get; set; }

        /// <summary>
        /// Read from the key birthdate, unlike the update request's birthday key. It is nullable,
        /// so an absent date comes out as null, not DateTime.MinValue.
        /// </summary>
        [JsonProperty("birthdate")]
        public DateTime? Birthdate { get; set; }

        [JsonProperty("mobile")]
        [JsonConverter(typeof(StringCleanerJsonConverter))]
        public string Phone { get; set; }

        [JsonProperty("memberStatus")]
        public string MemberStatus { get; set; }

        [JsonProperty("addressType")]
        public string AddressType { get; set; }

        [JsonProperty("address1")]
        [JsonConverter(typeof(StringCleanerJsonConverter))]
        public string Address1 { get; set; }

        [JsonProperty("address2")]
        [JsonConverter(typeof(StringCleanerJsonConverter))]
        public string Address2 { get; set; }

        [JsonProperty("zipCode")]
        [JsonConverter(typeof(StringCleanerJsonConverter))]
        public string ZipCode { get; set; }

        [JsonProperty("city")]
        [JsonConverter(typeof(StringCleanerJsonConverter))]
        public string City { get; set; }

        [JsonProperty("country")]
        [JsonConverter(typeof(StringCleanerJsonConverter))]
        public string Country { get; set; }

        [JsonProperty("state")]
        [JsonConverter(typeof(StringCleanerJsonConverter))]
        public string State { get; set; }

        [JsonProperty("raisonSocial")]
        [JsonConverter(typeof(StringCleanerJsonConverter))]
        public string RaisonSocial { get; set; }

        [JsonProperty("enterpriseFunction")]
        [JsonConverter(typeof(StringCleanerJsonConverter))]
        public string EnterpriseFunction { get; set; }

        [JsonProperty("firm")]
        [JsonConverter(typeof(StringCleanerJsonConverter))]
        public string Firm { get; set; }

        /// <summary>
        /// The only User property that skips null on output, so a null AmiId is left out of
        /// serialized JSON instead of being written as null.
        /// </summary>
        [JsonProperty("amiID", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringCleanerJsonConverter))]
        public string AmiId { get; set; }
    }
}
