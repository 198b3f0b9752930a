/*
 * Holds a restaurant as read from JSON by Newtonsoft: its own fields, the nested Etablissement,
 * its menus, its quote and three staff members. The nullable flags and numbers stay null when
 * their key is absent or null, so a reader can tell "not given" from false or 0. MenuModel and
 * CitationModel are small parts nested in a restaurant.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Establishment
{
    /// <summary>
    /// A restaurant. Its place, pictures and texts are in Etablissement, whose Hotel is set when
    /// the restaurant belongs to a hotel.
    /// </summary>
    public class RestaurantModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("restaurantName")]
        public string RestaurantName { get; set; }

        [JsonProperty("slugUrl")]
        public string SlugUrl { get; set; }

        [JsonProperty("etablissement")]
        public EtablissementModel Etablissement { get; set; }

        /// <summary>
        /// Three states: null when not given, otherwise the flag sent.
        /// </summary>
        [JsonProperty("available")]
        public bool? Available { get; set; }

        [JsonProperty("isMainRestaurant")]
        public bool? IsMainRestaurant { get; set; }

        /// <summary>
        /// Suffix of the resource "PropertyRestaurantType..." naming the cuisine.
        /// </summary>
        [JsonProperty("cuisineType")]
        public string CuisineType { get; set; }

        [JsonProperty("typoRestau")]
        public string TypoRestau { get; set; }

        [JsonProperty("michelinRatingYear")]
        public int? MichelinRatingYear { get; set; }

        /// <summary>
        /// Null when no minimum price is sent, which is not the same as a price of 0.
        /// </summary>
        [JsonProperty("menuMinPrice")]
        public double? MenuMinPrice { get; set; }

        [JsonProperty("restaurantPriceDescription")]
        public string RestaurantPriceDescription { get; set; }

        /// <summary>
        /// Null when the key is absent, so check before walking the menus.
        /// </summary>
        [JsonProperty("menus")]
        public MenuModel[] Menus { get; set; }

        [JsonProperty("reservationUrl")]
        public string ReservationUrl { get; set; }

        [JsonProperty("reservationSystem")]
        public string ReservationSystem { get; set; }

        [JsonProperty("pictures")]
        public string[] Pictures { get; set; }

        [JsonProperty("carouselInformations")]
        public string[] CarouselInformations { get; set; }

        [JsonProperty("citationInfo")]
        public CitationModel CitationInfo { get; set; }

        [JsonProperty("chef")]
        public ChefModel Chef { get; set; }

        /// <summary>
        /// The wine waiter and the room director reuse ChefModel's shape.
        /// </summary>
        [JsonProperty("winewaiter")]
        public ChefModel Winewaiter { get; set; }

        [JsonProperty("roomDirector")]
        public ChefModel RoomDirector { get; set; }
    }

    public class MenuModel
    {
        [JsonProperty("menumodoUrl")]
        public string MenumodoUrl { get; set; }
    }

    /// <summary>
    /// A quote shown with the restaurant, with its pictures.
    /// </summary>
    public class CitationModel
    {
        [JsonProperty("quote")]
        public string Quote { get; set; }

        /// <summary>
        /// Null when the key is absent; an empty array means the key was sent with no pictures.
        /// </summary>
        [JsonProperty("squareMedias")]
        public string[] SquareMedias { get; set; }
    }
}
