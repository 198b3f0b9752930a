/*
 * Gathers a cardholder's food and drink preferences, identified by easiwareId, into one serialized
 * object. Nested objects such as FoodConstraints and Wine write their flags under their own dotted
 * keys. Plain strings carry free text next to them, such as SpecialRequestsMeals and
 * ChampagneOther.
 */
using Newtonsoft.Json;

namespace ElsaNor.Models.Account {
  public class FoodStayPreferenceRequest {
    [JsonProperty("easiwareId")]
    public string EasiwareId { get; set; }

    [JsonProperty("favoriteMoment")]
    public FavoriteMoment FavoriteMoment { get; set; }

    [JsonProperty("breakfast")]
    public Breakfast Breakfast { get; set; }

    [JsonProperty("gastronomicExperience")]
    public GastronomicExperience GastronomicExperience { get; set; }

    [JsonProperty("culinaryPreference")]
    public CulinaryPreference CulinaryPreference { get; set; }

    [JsonProperty("foodConstraints")]
    public FoodConstraints FoodConstraints { get; set; }

    [JsonProperty("specialRequestsMeals")]
    public string SpecialRequestsMeals { get; set; }

    [JsonProperty("cocktail")]
    public string Cocktail { get; set; }

    [JsonProperty("champagne")]
    public Champagne Champagne { get; set; }

    [JsonProperty("champagneOther")]
    public string ChampagneOther { get; set; }

    [JsonProperty("wine")]
    public Wine Wine { get; set; }
  }
}
