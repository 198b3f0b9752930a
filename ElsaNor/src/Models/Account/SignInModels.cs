/*
 * Request and response shapes for the signed-in account: gift checks, offer categories and special
 * offers, orders with their items and images, the sign-in credentials, and booked stays broken
 * down into rooms, rate plans, cancel penalties and add-on services. Newtonsoft maps each member
 * through its JsonProperty key. Non-nullable numbers and flags marked NullValueHandling.Ignore
 * keep their default when the payload sends null. Non-nullable members without it fail
 * deserialization on a null value. Nullable members simply become null.
 */
using Newtonsoft.Json;
using ElsaNor.Models.Establishment;
using ElsaNor.Resources;
using Xamarin.Forms;
using static ElsaNor.Models.Establishment.EtablissementModel;

namespace ElsaNor.Models.Account
{
    /// <summary>
    /// Gift check status record; the date stays the raw string from the payload, not a parsed
    /// DateTime.
    /// </summary>
    public class GiftCheck
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("product_name")]
        public string ProductName { get; set; }

        [JsonProperty("date")]
        public string Date { get; set; }
    }

    public class OfferType
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Read from "exclusiveOffer"; with Ignore, a null in the payload leaves the flag false
        /// instead of failing.
        /// </summary>
        [JsonProperty("exclusiveOffer", NullValueHandling = NullValueHandling.Ignore)]
        public bool IsParticularOffer { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("subDescription")]
        public string SubDescription { get; set; }

        [JsonProperty("nbOffers")]
        public int NbOffers { get; set; }

        [JsonProperty("active")]
        public bool Active { get; set; }

        [JsonProperty("subtitle")]
        public string SubTitle { get; set; }
    }

    public class Order
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("numOrder")]
        public long OrderNumber { get; set; }

        /// <summary>
        /// Not nullable and without Ignore: an absent key leaves DateTime.MinValue, and a null
        /// value fails deserialization.
        /// </summary>
        [JsonProperty("orderDate")]
        public System.DateTime OrderDate { get; set; }

        [JsonProperty("shippingAddress")]
        public string ShippingAddress { get; set; }

        [JsonProperty("shippingCity")]
        public string ShippingCity { get; set; }

        [JsonProperty("shippingZipCode")]
        public string ShippingZipCode { get; set; }

        [JsonProperty("shippingCountry")]
        public string ShippingCountry { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// Nullable, so an order without a total keeps null rather than 0.
        /// </summary>
        [JsonProperty("totalPriceTTC")]
        public double? TotalPrice { get; set; }

        [JsonProperty("items")]
        public OrderItem[] Items { get; set; }
    }

    public class OrderItem
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// The C# names differ from the keys: "label" fills Title and "productText" fills SubTitle.
        /// </summary>
        [JsonProperty("label")]
        public string Title { get; set; }

        [JsonProperty("productText")]
        public string SubTitle { get; set; }

        /// <summary>
        /// Filled from the "imgBox" array; each entry pairs a code with an image path.
        /// </summary>
        [JsonProperty("imgBox")]
        public OrderImage[] Images { get; set; }

        [JsonProperty("format")]
        public string Format { get; set; }

        [JsonProperty("deliveryMethod")]
        public string DeliveryMethod { get; set; }

        [JsonProperty("deliveryMode")]
        public string DeliveryMode { get; set; }

        [JsonProperty("quantity")]
        public int? Quantity { get; set; }

        [JsonProperty("unitPriceTTC")]
        public double? Price { get; set; }

        [JsonProperty("galittCode")]
        public string GalittCode { get; set; }
    }

    public class OrderImage
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }
    }

    public class SignInRequest
    {
        /// <summary>
        /// Ignore here acts on serialization: a null email or password is left out of the request
        /// body instead of being sent as null.
        /// </summary>
        [JsonProperty("email", NullValueHandling = NullValueHandling.Ignore)]
        public string Email { get; set; }

        [JsonProperty("password", NullValueHandling = NullValueHandling.Ignore)]
        public string Password { get; set; }
    }


    public class SpecialOffer
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("slug")]
        public string Slug { get; set; }

        /// <summary>
        /// Establishments are given as strings here, not as nested establishment objects.
        /// </summary>
        [JsonProperty("etablissements")]
        public string[] Etablissements { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// The "category" key fills the OfferType object.
        /// </summary>
        [JsonProperty("category")]
        public OfferType OfferType { get; set; }
    }

    public class StayModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("crmId")]
        public long CrmId { get; set; }

        /// <summary>
        /// Unlike the account summaries, a stay carries the full EtablissementModel.
        /// </summary>
        [JsonProperty("etablissement")]
        public EtablissementModel Etablissement { get; set; }

        [JsonProperty("startDate")]
        public System.DateTime StartDate { get; set; }

        [JsonProperty("endDate")]
        public System.DateTime EndDate { get; set; }

        /// <summary>
        /// Night and room counts fall back to 0 when the payload sends null.
        /// </summary>
        [JsonProperty("nbNights", NullValueHandling = NullValueHandling.Ignore)]
        public int NbNights { get; set; }

        [JsonProperty("nbRooms", NullValueHandling = NullValueHandling.Ignore)]
        public int NbRooms { get; set; }

        [JsonProperty("rooms")]
        public RoomStayModel[] Rooms { get; set; }


        /// <summary>
        /// The "services" key fills the add-on list.
        /// </summary>
        [JsonProperty("services")]
        public AddonStayModel[] Addons { get; set; }


        [JsonProperty("bookingNumber")]
        public string BookingNumber { get; set; }

        /// <summary>
        /// With Ignore, a null price reads as 0; the currency code is a separate string.
        /// </summary>
        [JsonProperty("price", NullValueHandling = NullValueHandling.Ignore)]
        public double Price { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// Read from "cancellableOnWeb".
        /// </summary>
        [JsonProperty("cancellableOnWeb")]
        public bool IsCancellable { get; set; }

        [JsonProperty("travelBookUrl")]
        public string TravelBookUrl { get; set; }

        [JsonProperty("digitalPassportUrl")]
        public string DigitalPassportUrl { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("isRetire")]
        public bool IsRetire { get; set; }

        /// <summary>
        /// No JsonProperty, so Newtonsoft uses the member name TitlePush. The initializer runs for
        /// each instance and uppercases the localized resource string with the current culture.
        /// That value stays unless a payload supplies the key.
        /// </summary>
        public string TitlePush { get; set; } = AppResources.TravelBookMyNextStay.ToUpper();

    }

    public class RoomStayModel
    {
        /// <summary>
        /// Room type, rate plan and cancel penalty are public fields rather than properties;
        /// Newtonsoft still maps them through their JsonProperty keys.
        /// </summary>
        [JsonProperty("roomType")]
        public RoomModel RoomDetails;

        [JsonProperty("ratePlan")]
        public RatePlanModel RatePlan;

        [JsonProperty("cancelPenalty")]
        public CancelPenaltyModel CancelPenalty;

        /// <summary>
        /// Each amount has its own currency code beside it, and a null amount reads as 0.
        /// </summary>
        [JsonProperty("totalAmountBeforeTax", NullValueHandling = NullValueHandling.Ignore)]
        public double TotalAmountBeforeTax { get; set; }

        [JsonProperty("totalAmountAfterTax", NullValueHandling = NullValueHandling.Ignore)]
        public double TotalAmountAfterTax { get; set; }

        [JsonProperty("totalAmountCurrency")]
        public string TotalAmountCurrencyCode { get; set; }

        [JsonProperty("totalFees", NullValueHandling = NullValueHandling.Ignore)]
        public double TotalFees { get; set; }

        [JsonProperty("totalFeesCurrencyCode")]
        public string TotalFeesCurrencyCode { get; set; }

        [JsonProperty("totalTaxes", NullValueHandling = NullValueHandling.Ignore)]
        public double TotalTaxes { get; set; }

        [JsonProperty("totalTaxesCurrencyCode")]
        public string TotalTaxesCurrencyCode { get; set; }
    }

    public class RatePlanModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("ratePayment")]
        public RatePaymentModel RatePayment { get; set; }
    }

    /// <summary>
    /// Rate payment and cancel penalty share the id, code and description shape but stay separate
    /// types.
    /// </summary>
    public class RatePaymentModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }

    public class CancelPenaltyModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }

    public class AddonStayModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("serviceType")]
        public AddonServiceModel ServiceDetails { get; set; }

        /// <summary>
        /// Read from "startAt" into a non-nullable DateTime, so a null value fails deserialization.
        /// </summary>
        [JsonProperty("startAt")]
        public System.DateTime StartDate { get; set; }
    }
}
