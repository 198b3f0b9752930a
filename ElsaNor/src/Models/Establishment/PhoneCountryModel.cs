using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    /// <summary>
    /// Phone number of the booking desk for one country; Label is the country code ("FR", or
    /// "OTHER" for the rest of the world).
    /// </summary>
    public class PhoneCountryModel
    {
        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }
    }
}
