/*
 * Holds a room availability answer as read from JSON by Newtonsoft. Each offer carries its rates
 * and its cancellation penalties. A rate's total amount breaks down into taxes, and every text
 * comes wrapped in SynxisTextModel. Arrays and nested objects are null when their key is absent,
 * so a reader walking Rates, then TotalAmount, then Taxes checks each step for null.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    /// <summary>
    /// A room offer free for the asked dates. IdSynxis + "-" + Code matches a room's SynxisId.
    /// </summary>
    public class SynxisRoomAvailabilityModel
    {
        [JsonProperty("idSynxis")]
        public string IdSynxis { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("roomTypeCode")]
        public string RoomTypeCode { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Null when no rates are sent; otherwise one entry per rate offered for the room.
        /// </summary>
        [JsonProperty("rates")]
        public SynxisRateModel[] Rates { get; set; }

        [JsonProperty("cancels")]
        public SynxisCancelModel[] Cancels { get; set; }
    }

    public class SynxisRateModel
    {
        [JsonProperty("totalAmount")]
        public SynxisAmountModel TotalAmount { get; set; }
    }

    /// <summary>
    /// Amounts for the whole stay, in the hotel's currency; null when not given.
    /// </summary>
    public class SynxisAmountModel
    {
        [JsonProperty("amountBeforeTax")]
        public double? AmountBeforeTax { get; set; }

        [JsonProperty("amountAfterTax")]
        public double? AmountAfterTax { get; set; }

        [JsonProperty("taxes")]
        public SynxisTaxModel[] Taxes { get; set; }
    }

    public class SynxisTaxModel
    {
        /// <summary>
        /// A JSON null is skipped, so a tax sent without a figure reads as 0.
        /// </summary>
        [JsonProperty("amount", NullValueHandling = NullValueHandling.Ignore)]
        public double Amount { get; set; }

        /// <summary>
        /// Holds one text despite its plural name; its Text is null when not sent.
        /// </summary>
        [JsonProperty("descriptions")]
        public SynxisTextModel Descriptions { get; set; }
    }

    public class SynxisCancelModel
    {
        [JsonProperty("penaltyDescription")]
        public SynxisTextModel PenaltyDescription { get; set; }
    }

    public class SynxisTextModel
    {
        [JsonProperty("text")]
        public string Text { get; set; }
    }
}
