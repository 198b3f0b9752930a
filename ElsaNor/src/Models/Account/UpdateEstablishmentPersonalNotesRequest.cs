/*
 * Sends notes for one establishment; a null Notes leaves the comment key out of the body instead
 * of writing null.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Account {
  public class UpdateEstablishmentPersonalNotesRequest {
    [JsonProperty("etablissement")]
    public string EstablishmentUri { get; set; }

    [JsonProperty("comment", NullValueHandling = NullValueHandling.Ignore)]
    public string Notes { get; set; }
  }
}
