/*
 * Reads a filter option: the id, the rcCode key as Label and the category key as GroupName.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models
{
    public class FilterItemModel
    {
        /// <summary>
        /// Three fixed ids sit just below long.MaxValue, one each for villa, hotel and restaurant.
        /// </summary>
        public const long VillaId = 9223372036854775806;
        public const long HotelId = 9223372036854775805;
        public const long RestaurantId = 9223372036854775804;

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("rcCode")]
        public string Label { get; set; }

        [JsonProperty("category")]
        public string GroupName { get; set; }
    }
}
