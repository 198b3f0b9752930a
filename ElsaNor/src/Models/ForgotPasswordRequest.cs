/*
 * Request body holding only an email, which is left out of the JSON when null.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models
{
    public class ForgotPasswordRequest
    {
        [JsonProperty("email", NullValueHandling = NullValueHandling.Ignore)]
        public string Email { get; set; }
    }
}
