using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    /// <summary>
    /// Full establishment record, as the establishment page, travel books and stays read it. A
    /// hotel establishment has Hotel set; a restaurant-only one has Hotel null and its
    /// restaurants in Restaurants. Hotel and Restaurants point back here through their own
    /// Etablissement, so a filled graph loops when serialized.
    /// </summary>
    public class EtablissementModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("shortName")]
        public string ShortName { get; set; }

        [JsonProperty("subtitle")]
        public string Subtitle { get; set; }

        [JsonProperty("slugUrl")]
        public string SlugUrl { get; set; }

        [JsonProperty("hotel")]
        public HotelModel Hotel { get; set; }

        [JsonProperty("restaurants")]
        public RestaurantModel[] Restaurants { get; set; }

        [JsonProperty("mainRestaurant")]
        public RestaurantModel MainRestaurant { get; set; }

        #region Pictures and video

        [JsonProperty("images")]
        public string[] Images { get; set; }

        [JsonProperty("imagesBig")]
        public string[] ImagesBig { get; set; }

        /// <summary>
        /// Used only when Images is empty.
        /// </summary>
        [JsonProperty("imageCover")]
        public string[] ImageCover { get; set; }

        [JsonProperty("videoUrl")]
        public string VideoUrl { get; set; }

        [JsonProperty("videoThumbnail")]
        public string VideoThumbnail { get; set; }

        [JsonProperty("urlVideoPiksel")]
        public string UrlVideoPiksel { get; set; }

        #endregion

        #region Place

        /// <summary>
        /// A missing coordinate reads as 0.
        /// </summary>
        [JsonProperty("latitude", NullValueHandling = NullValueHandling.Ignore)]
        public double Latitude { get; set; }

        [JsonProperty("longitude", NullValueHandling = NullValueHandling.Ignore)]
        public double Longitude { get; set; }

        [JsonProperty("address1")]
        public string Address1 { get; set; }

        [JsonProperty("zipcode")]
        public string Zipcode { get; set; }

        [JsonProperty("city")]
        public CityModel City { get; set; }

        [JsonProperty("state")]
        public StateModel State { get; set; }

        [JsonProperty("country")]
        public CountryModel Country { get; set; }

        /// <summary>
        /// UTC offset as text, e.g. "+05:30" or "-04".
        /// </summary>
        [JsonProperty("timezone")]
        public string Timezone { get; set; }

        [JsonProperty("access")]
        public string Access { get; set; }

        [JsonProperty("gpsDescription")]
        public string GpsDescription { get; set; }

        [JsonProperty("airportDistanceDescription")]
        public string AirportDistanceDescription { get; set; }

        [JsonProperty("trainStationDistanceDescription")]
        public string TrainStationDistanceDescription { get; set; }

        [JsonProperty("hasHelico")]
        public bool HasHelico { get; set; }

        #endregion

        #region Contact and people

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("fax")]
        public string Fax { get; set; }

        [JsonProperty("website")]
        public string Website { get; set; }

        [JsonProperty("ownerName")]
        public string OwnerName { get; set; }

        [JsonProperty("directorName")]
        public string DirectorName { get; set; }

        /// <summary>
        /// Host of a restaurant-only establishment.
        /// </summary>
        [JsonProperty("host")]
        public ChefModel Host { get; set; }

        /// <summary>
        /// Year the establishment joined.
        /// </summary>
        [JsonProperty("entranceYear")]
        public int? EntranceYear { get; set; }

        #endregion

        #region Texts (HTML)

        [JsonProperty("shortDescription")]
        public string ShortDescription { get; set; }

        [JsonProperty("longDescription")]
        public string LongDescription { get; set; }

        [JsonProperty("commitmentDescription")]
        public string CommitmentDescription { get; set; }

        [JsonProperty("closingDescription")]
        public string ClosingDescription { get; set; }

        [JsonProperty("annualClosingDescription")]
        public string AnnualClosingDescription { get; set; }

        [JsonProperty("workMessage")]
        public string WorkMessage { get; set; }

        #endregion

        #region Ratings

        [JsonProperty("qualitelis")]
        public QualitelisModel Qualitelis { get; set; }

        [JsonProperty("tripadvisorRating")]
        public double? TripadvisorRating { get; set; }

        [JsonProperty("tripadvisorNumReviews")]
        public int? TripadvisorNumReviews { get; set; }

        /// <summary>
        /// A JSON object in text, sub-rating name to value, e.g. "{\"Rooms\": 4.5}".
        /// </summary>
        [JsonProperty("subratings")]
        public string Subratings { get; set; }

        [JsonProperty("michelinStars", NullValueHandling = NullValueHandling.Ignore)]
        public int MichelinStars { get; set; }

        #endregion

        #region Services and experiences

        [JsonProperty("services")]
        public ServiceElementModel[] Services { get; set; }

        /// <summary>
        /// Resource keys of up to five highlighted services; an empty one is skipped.
        /// </summary>
        [JsonProperty("keyServiceOne")]
        public string KeyServiceOne { get; set; }

        [JsonProperty("keyServiceTwo")]
        public string KeyServiceTwo { get; set; }

        [JsonProperty("keyServiceThree")]
        public string KeyServiceThree { get; set; }

        [JsonProperty("keyServiceFour")]
        public string KeyServiceFour { get; set; }

        [JsonProperty("keyServiceFive")]
        public string KeyServiceFive { get; set; }

        [JsonProperty("filters")]
        public FilterItemModel[] Filters { get; set; }

        [JsonProperty("etablissementExperiences")]
        public EtablissementExperienceModel[] EtablissementExperiences { get; set; }

        [JsonProperty("roadsToHappiness")]
        public List<RoadToHappinessModel> roadsToHappiness { get; set; }

        #endregion

        #region Booking

        [JsonProperty("synxisId")]
        public string SynxisId { get; set; }

        [JsonProperty("synxisCurrencyCode")]
        public string SynxisCurrencyCode { get; set; }

        [JsonProperty("currencyCodeIso")]
        public string CurrencyCodeIso { get; set; }

        [JsonProperty("hasOnlineBooking", NullValueHandling = NullValueHandling.Ignore)]
        public bool HasOnlineBooking { get; set; }

        [JsonProperty("displayPlanATripButton", NullValueHandling = NullValueHandling.Ignore)]
        public bool DisplayPlanATripButton { get; set; }

        /// <summary>
        /// Travel agency handling trips there, null when none; whatever token arrives is kept.
        /// </summary>
        [JsonProperty("dmc", NullValueHandling = NullValueHandling.Ignore)]
        public object DMC { get; set; }

        #endregion

        /// <summary>
        /// A room type of a hotel, in HotelModel.Rooms and in a booked stay.
        /// </summary>
        public class RoomModel
        {
            [JsonProperty("id")]
            public long Id { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("shortDescription")]
            public string ShortDescription { get; set; }

            [JsonProperty("longDescription")]
            public string LongDescription { get; set; }

            [JsonProperty("images")]
            public string[] Images { get; set; }

            /// <summary>
            /// Hotel's Synxis id and room code joined by '-', e.g. "12-KING".
            /// </summary>
            [JsonProperty("synxisId")]
            public string SynxisId { get; set; }

            /// <summary>
            /// Lowest price in the hotel's currency, 0 when unknown.
            /// </summary>
            [JsonProperty("minPrice", NullValueHandling = NullValueHandling.Ignore)]
            public double MinPrice { get; set; }

            [JsonProperty("disabled", NullValueHandling = NullValueHandling.Ignore)]
            public bool Disabled { get; set; }
        }
    }

    public class RoadToHappinessModel
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("picture")]
        public string Picture { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
