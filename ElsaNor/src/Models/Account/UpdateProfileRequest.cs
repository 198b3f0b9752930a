/*
 * Describes a partial profile update sent to the server. Each field is nullable and is ignored
 * when null, so Newtonsoft.Json writes only the fields a caller actually set and leaves the rest
 * out of the body.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Account
{
    public class UpdateProfileRequest
    {
        [JsonProperty("civility", NullValueHandling = NullValueHandling.Ignore)]
        public int? Civility { get; set; }

        [JsonProperty("firstName", NullValueHandling = NullValueHandling.Ignore)]
        public string FirstName { get; set; }

        [JsonProperty("lastName", NullValueHandling = NullValueHandling.Ignore)]
        public string LastName { get; set; }
        
        /// <summary>
        /// The date goes out as a raw string under the key birthday, and this class does not format
        /// it.
        /// </summary>
        [JsonProperty("birthday", NullValueHandling = NullValueHandling.Ignore)]
        public string BirthDate { get; set; }

        [JsonProperty("email", NullValueHandling = NullValueHandling.Ignore)]
        public string Email { get; set; }

        [JsonProperty("mobile", NullValueHandling = NullValueHandling.Ignore)]
        public string Phone { get; set; }

        [JsonProperty("raisonSocial", NullValueHandling = NullValueHandling.Ignore)]
        public string RaisonSocial { get; set; }
    }
}
