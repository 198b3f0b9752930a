/*
 * Describes an address update in which every field is optional. Newtonsoft.Json omits any key
 * whose value is null, so only the fields that were set appear in the body. An empty string is not
 * null and is still sent.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Account {
  public class UpdateProfileAddressRequest {
    [JsonProperty("country", NullValueHandling = NullValueHandling.Ignore)]
    public string Country { get; set; }

    [JsonProperty("addressType", NullValueHandling = NullValueHandling.Ignore)]
    public string AddressType { get; set; }

    [JsonProperty("address1", NullValueHandling = NullValueHandling.Ignore)]
    public string Address1 { get; set; }

    [JsonProperty("address2", NullValueHandling = NullValueHandling.Ignore)]
    public string Address2 { get; set; }

    [JsonProperty("zipCode", NullValueHandling = NullValueHandling.Ignore)]
    public string ZipCode { get; set; }

    [JsonProperty("city", NullValueHandling = NullValueHandling.Ignore)]
    public string City { get; set; }

    [JsonProperty("state", NullValueHandling = NullValueHandling.Ignore)]
    public string State { get; set; }
  }
}
