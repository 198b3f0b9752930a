/*
 * Hotel name and lowest-price summary read by Newtonsoft from the JsonProperty keys; each price is
 * nullable, so an absent or null price stays null, not zero.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Account
{
    public class HotelLight
    {
        [JsonProperty("id")]
        public long HotelId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("minPrice")]
        public double? MinPrice { get; set; }

        [JsonProperty("minPriceBeforeTax")]
        public long? MinPriceBeforeTax { get; set; }

        [JsonProperty("minPriceEur")]
        public long? MinPriceEur { get; set; }

        [JsonProperty("roomMinPrice")]
        public long? RoomMinPrice { get; set; }
    }
}
