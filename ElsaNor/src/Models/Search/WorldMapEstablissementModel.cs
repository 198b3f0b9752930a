/*
 * Reads the establishment part of a world map item: id, name as Title, coordinates, subtitle,
 * currency code, images and an online-booking flag.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Search
{
    public class WorldMapEstablissementModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Title { get; set; }

        /// <summary>
        /// DMC is typed object, so Newtonsoft stores whatever JSON shape arrives, for example a
        /// JObject for an object value.
        /// </summary>
        [JsonProperty("dmc", NullValueHandling = NullValueHandling.Ignore)]
        public object DMC { get; set; }

        [JsonProperty("synxisCurrencyCode")]
        public string SynxisCurrencyCode { get; set; }

        /// <summary>
        /// Latitude and Longitude are non-nullable, so missing coordinates read as 0.
        /// </summary>
        [JsonProperty("latitude")]
        public double Latitude { get; set; }

        [JsonProperty("longitude")]
        public double Longitude { get; set; }

        [JsonProperty("subtitle")]
        public string Subtitle { get; set; }

        [JsonProperty("images", NullValueHandling = NullValueHandling.Ignore)]
        public string[] Images { get; set; }

        [JsonProperty("hasOnlineBooking", NullValueHandling = NullValueHandling.Ignore)]
        public bool HasOnlineBooking { get; set; }
    }
}
