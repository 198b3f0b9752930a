/*
 * Carries a cardholder's room preferences, identified by easiwareId, as four nested objects
 * serialized under camelCase keys.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Account {
  public class RoomStayPreferenceRequest {
    [JsonProperty("easiwareId")]
    public string EasiwareId { get; set; }

    [JsonProperty("specialRequests")]
    public SpecialRequests SpecialRequests { get; set; }

    [JsonProperty("sleepingHabit")]
    public SleepingHabit SleepingHabit { get; set; }

    [JsonProperty("bathroomHabit")]
    public BathroomHabit BathroomHabit { get; set; }

    [JsonProperty("specificServices")]
    public SpecificServices SpecificServices { get; set; }
  }
}
