/*
 * Search-result model for an establishment, filled either straight from JSON or by mapping hotel,
 * restaurant or general establishment models. Static converters read an HttpResponseMessage
 * through ConvertSuccessStatus. Three of them map each item and put the results in a new
 * ApiListItems, keeping the source total count and pager. Computed properties derive the rounded
 * rate and a no-price flag from the raw fields.
 */
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using ElsaNor.Mapper;
using ElsaNor.Models.Base;
using ElsaNor.Models.Establishment;
using ElsaNor.Utils;

namespace ElsaNor.Models.Search
{
    public class EtablissementSearchItem
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("name")]
        public string Title { get; set; }

        [JsonProperty("subTitle")]
        public string SubTitle { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        /// <summary>
        /// Satisfaction average on the raw scale the API sends; Rate scales it down.
        /// </summary>
        [JsonProperty("qualitelisSatisfactionAverage")]
        public double? RateOn100 { get; set; }

        /// <summary>
        /// RateOn100 is divided by Constants.EstablishmentRateRatio and rounded to one decimal
        /// using round-half-to-even, so 4.25 becomes 4.2; a null RateOn100 gives 0, not null, even
        /// though the type is nullable.
        /// </summary>
        public double? Rate => RateOn100.HasValue ? System.Math.Round(RateOn100.Value / Constants.EstablishmentRateRatio, 1) : 0;

        /// <summary>
        /// Defaults to true, so a missing available key counts as available.
        /// </summary>
        [JsonProperty("available")]
        public bool Available { get; set; } = true;

        /// <summary>
        /// A missing or null minPriceBeforeTax leaves PriceFrom at 0, which UnavailableIn3months
        /// treats as having no price.
        /// </summary>
        [DefaultValue(0)]
        [JsonProperty("minPriceBeforeTax", NullValueHandling = NullValueHandling.Ignore)]
        public double PriceFrom { get; set; }

        [JsonProperty("filterServices")]
        public string[] Filters { get; set; }

        [JsonProperty("images")]
        public string[] Images { get; set; }

        [JsonProperty("favorite")]
        public bool Favorite { get; set; }

        /// <summary>
        /// Defaults to true, and a JSON null does not clear it.
        /// </summary>
        [JsonProperty("mainRestaurant", NullValueHandling = NullValueHandling.Ignore)]
        public bool IsMainRestaurant { get; set; } = true;

        [JsonProperty("location")]
        public Location Location { get; set; }

        [JsonProperty("sinxisCurrencyCode")]
        public string sinxisCurrencyCode { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("isHotelRestaurant", NullValueHandling = NullValueHandling.Ignore)]
        public bool IsHotelRestaurant { get; set; } = false;

        /// <summary>
        /// Has no JSON mapping, so it stays true unless code sets it.
        /// </summary>
        public bool BookableInSynxis { get; set; } = true;

        /// <summary>
        /// True only when bookable and PriceFrom is not above 0: bookable with PriceFrom 0 gives
        /// true, PriceFrom 120 gives false, and a non-bookable item always gives false.
        /// </summary>
        public bool UnavailableIn3months => BookableInSynxis && !(PriceFrom > 0);

        [JsonProperty("pictures")]
        public string[] Pictures { get; set; }

        [JsonProperty("carouselInformations")]
        public string[] CarouselInformations { get; set; }

        [DefaultValue(0)]
        [JsonProperty("etablissementId")]
        public long EtablissementId { get; set; }

        [JsonProperty("parentType")]
        public string ParentType { get; set; }

        [JsonProperty("etablissementExperiences")]
        public EtablissementExperienceModel[] EtablissementExperiences { get; set; }

        /// <summary>
        /// Reads a Hydra list of hotels, maps each through MapFromHotelModel and keeps TotalItems
        /// and Pager; a null conversion gives an empty list with total 0 and no pager, while a null
        /// source Items stays null.
        /// </summary>
        public static ApiListItems<EtablissementSearchItem> HttpResponseListHotelConverter(HttpResponseMessage response)
        {
            var apiResult = response.ConvertSuccessStatus<ApiListItems<HotelModel>>();
            if (apiResult == null) return new ApiListItems<EtablissementSearchItem>();
            return new ApiListItems<EtablissementSearchItem>
            {
                Items = apiResult.Items?.Select(i => EtablissementSearchItemMapper.MapFromHotelModel(i)).ToList(),
                TotalItems = apiResult.TotalItems,
                Pager = apiResult.Pager
            };
        }

        /// <summary>
        /// Same flow as the hotel converter, but it reads restaurants and maps them through
        /// MapFromRestaurantModel.
        /// </summary>
        public static ApiListItems<EtablissementSearchItem> HttpResponseListRestaurantConverter(HttpResponseMessage response)
        {
            var apiResult = response.ConvertSuccessStatus<ApiListItems<RestaurantModel>>();
            if (apiResult == null) return new ApiListItems<EtablissementSearchItem>();
            return new ApiListItems<EtablissementSearchItem>
            {
                Items = apiResult.Items?.Select(i => EtablissementSearchItemMapper.MapFromRestaurantModel(i)).ToList(),
                TotalItems = apiResult.TotalItems,
                Pager = apiResult.Pager
            };
        }

        /// <summary>
        /// Returns the ConvertSuccessStatus result as is, with no mapping and without the null
        /// check the other converters apply.
        /// </summary>
        public static ApiListItems<EtablissementSearchItem> HttpResponseListEtablishmentSearchItemConverter(HttpResponseMessage response)
        {
            return response.ConvertSuccessStatus<ApiListItems<EtablissementSearchItem>>();
        }

        /// <summary>
        /// Same flow as the hotel converter, but it reads general establishment models and maps
        /// them through MapFromModel.
        /// </summary>
        public static ApiListItems<EtablissementSearchItem> HttpResponseListEtablishmentConverter(HttpResponseMessage response)
        {
            var apiResult = response.ConvertSuccessStatus<ApiListItems<EtablissementModel>>();
            if (apiResult == null) return new ApiListItems<EtablissementSearchItem>();
            return new ApiListItems<EtablissementSearchItem>
            {
                Items = apiResult.Items?.Select(i => EtablissementSearchItemMapper.MapFromModel(i)).ToList(),
                TotalItems = apiResult.TotalItems,
                Pager = apiResult.Pager
            };
        }
    }
}
