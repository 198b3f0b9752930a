using System;
using Newtonsoft.Json;

namespace ElsaNor.Models.Account
{
    /// <summary>
    /// A travel book in the member's list: the booked stay and the id of its detailed item
    /// (TravelBookItem.Id).
    /// </summary>
    public class TravelBookListItem
    {
        [JsonProperty("travelBookItemId")]
        public int TravelBookItemId { get; set; }

        [JsonProperty("bookingId")]
        public long BookingId { get; set; }

        [JsonProperty("stayStartDate")]
        public DateTime StayStartDate { get; set; }

        [JsonProperty("stayEndDate")]
        public DateTime StayEndDate { get; set; }

        [JsonProperty("digitalPassportUrl")]
        public string DigitalPassportUrl { get; set; }
    }
}
