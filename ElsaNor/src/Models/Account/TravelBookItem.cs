using System.Collections.Generic;
using Newtonsoft.Json;
using ElsaNor.Models.Establishment;

namespace ElsaNor.Models.Account
{
    /// <summary>
    /// A detailed travel book: the establishment of the stay and its cards, which TravelBook
    /// sorts by Type and TypeMedia.
    /// </summary>
    public class TravelBookItem
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("etablissement")]
        public EtablissementModel Etablissement { get; set; }

        [JsonProperty("cards")]
        public List<TravelBookCardItem> Cards { get; set; } = new List<TravelBookCardItem>();
    }
}
