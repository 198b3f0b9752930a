/*
 * Request body with email, old password and new password in camelCase keys; any null field is left
 * out of the JSON rather than sent as null.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models
{
    public class ResetPasswordRequest
    {
        [JsonProperty("email", NullValueHandling = NullValueHandling.Ignore)]
        public string Email { get; set; }
        [JsonProperty("oldPassword", NullValueHandling = NullValueHandling.Ignore)]
        public string OldPassword { get; set; }
        [JsonProperty("newPassword", NullValueHandling = NullValueHandling.Ignore)]
        public string NewPassword { get; set; }
    }
}
