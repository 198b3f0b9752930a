/*
 * Reads an add-on service record: name, category, description, image, quantity, inclusive flag,
 * type, code, cancel and guarantee text, and price.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    public class AddonServiceModel
    {
        /// <summary>
        /// The JSON key name is stored in Title.
        /// </summary>
        [JsonProperty("name")]
        public string Title { get; set; }

        [JsonProperty("categoryname")]
        public string Category { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("image")]
        public string Image { get; set; }

        [JsonProperty("quantity")]
        public long Quantity { get; set; }

        [JsonProperty("inclusive")]
        public bool Inclusive { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("cancel")]
        public string Cancel { get; set; }

        [JsonProperty("guarantee")]
        public string Guarantee { get; set; }

        /// <summary>
        /// Price is a double, not a decimal, so amounts carry binary floating-point rounding.
        /// </summary>
        [JsonProperty("price")]
        public double Price { get; set; }
    }
}
