/*
 * Request body for creating an account, written with camelCase keys; any null string field is left
 * out of the JSON rather than sent as null.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models
{
    public class CreateAccountRequest
    {
        [JsonProperty("firstName", NullValueHandling = NullValueHandling.Ignore)]
        public string Firstname { get; set; }
        [JsonProperty("lastName", NullValueHandling = NullValueHandling.Ignore)]
        public string Lastname { get; set; }
        [JsonProperty("email", NullValueHandling = NullValueHandling.Ignore)]
        public string Email { get; set; }
        [JsonProperty("password", NullValueHandling = NullValueHandling.Ignore)]
        public string Password { get; set; }
        [JsonProperty("country", NullValueHandling = NullValueHandling.Ignore)]
        public string Country { get; set; }
        /// <summary>
        /// Newsletter is a non-nullable bool, so the null rule never drops it; it is always sent
        /// and is false unless set.
        /// </summary>
        [JsonProperty("newsletter", NullValueHandling = NullValueHandling.Ignore)]
        public bool Newsletter { get; set; }
    }
}
