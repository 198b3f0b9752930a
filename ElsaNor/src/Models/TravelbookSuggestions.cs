/*
 * Reads the etablissements array of suggestions into a list of full EtablissementModel objects.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ElsaNor.Models.Establishment;

namespace ElsaNor.Models
{
    public class TravelbookSuggestions
    {
        [JsonProperty("etablissements")]
        public List<EtablissementModel> Etablissements { get; set; }
    }
}
