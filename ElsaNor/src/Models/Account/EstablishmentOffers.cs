using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElsaNor.Models.Account
{
    /// <summary>
    /// One establishment of the offers list with the offers it runs.
    /// </summary>
    public class EstablishmentOffers
    {
        [JsonProperty("etablissement")]
        public DigitalPassportEstablishment Establishment { get; set; }

        [JsonProperty("offers")]
        public List<OfferInstance> Offers { get; set; }
    }
}
