/*
 * Builds display strings for an establishment's location from its country, optional state, city
 * and zip code labels. Each method returns an empty string when the establishment or a required
 * part is null. The state is left out when its label is null or empty.
 */
using ElsaNor.Models.Account;

namespace ElsaNor
{
    public static class EtablissementModelExtension
    {
        /// <summary>
        /// Country comes first. Country "France", no state and City "Paris" give "France, Paris";
        /// with state "IDF" they give "France, IDF, Paris".
        /// </summary>
        public static string GetLocalisation(this ElsaNor.Models.Establishment.EtablissementModel etablissement)
        {
            if (etablissement?.City == null || etablissement.Country == null)
                return string.Empty;

            if (string.IsNullOrEmpty(etablissement.State?.Label))
                return etablissement.Country.Label + ", " + etablissement.City.Label;

            return etablissement.Country.Label + ", " + etablissement.State.Label + ", " + etablissement.City.Label;
        }

        /// <summary>
        /// Puts the city first and lets the caller pick the separator. For example, " - " gives
        /// "Paris - France".
        /// </summary>
        public static string GetCityFirstLocalisation(this ElsaNor.Models.Establishment.EtablissementModel etablissement, string separator = ", ")
        {
            if (etablissement?.City == null || etablissement.Country == null)
                return string.Empty;

            if (string.IsNullOrEmpty(etablissement.State?.Label))
                return etablissement.City.Label + separator + etablissement.Country.Label;

            return etablissement.City.Label + separator + etablissement.State.Label + separator + etablissement.Country.Label;
        }

        public static string GetLocalisation(this EtablissementLight etablissement)
        {
            if (etablissement?.City == null || etablissement.Country == null)
                return string.Empty;

            if (string.IsNullOrEmpty(etablissement.State?.Label))
                return etablissement.Country.Label + ", " + etablissement.City.Label;

            return etablissement.Country.Label + ", " + etablissement.State.Label + ", " + etablissement.City.Label;
        }

        /// <summary>
        /// Needs a non-empty Zipcode instead of a Country. Zip "75001" with no state gives "75001,
        /// Paris".
        /// </summary>
        public static string GetAddress2(this ElsaNor.Models.Establishment.EtablissementModel etablissement)
        {
            if (etablissement?.City == null || string.IsNullOrEmpty(etablissement.Zipcode))
                return string.Empty;

            if (string.IsNullOrEmpty(etablissement.State?.Label))
                return etablissement.Zipcode + ", " + etablissement.City.Label;

            return etablissement.Zipcode + ", " + etablissement.State.Label + ", " + etablissement.City.Label;
        }
    }
}
