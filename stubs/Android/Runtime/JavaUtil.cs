// Stands in for Java.Util.Locale and Java.Util.Currency (Mono.Android), read from the process culture.
using System;
using System.Globalization;

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        private Locale(CultureInfo culture)
        {
            Language = culture.TwoLetterISOLanguageName;
            Country = new RegionInfo(culture.Name).TwoLetterISORegionName;
        }

        /// <summary>
        /// The device locale: the current culture of the process when it names a country, else en-US,
        /// as a phone always has a language and country set.
        /// </summary>
        public static Locale Default
        {
            get
            {
                var culture = CultureInfo.CurrentCulture;
                return new Locale(culture.IsNeutralCulture || culture.Name.Length == 0 ? new CultureInfo("en-US") : culture);
            }
        }

        public string Language { get; }

        public string Country { get; }
    }

    public sealed class Currency : Java.Lang.Object
    {
        private Currency(string currencyCode)
        {
            CurrencyCode = currencyCode;
        }

        public string CurrencyCode { get; }

        /// <summary>The currency of the locale's country; a locale with no country has none (as on Android, this throws).</summary>
        public static Currency GetInstance(Locale locale)
        {
            if (string.IsNullOrEmpty(locale?.Country))
            {
                throw new ArgumentException("The locale has no country, so no currency.", nameof(locale));
            }
            return new Currency(new RegionInfo(locale.Country).ISOCurrencySymbol);
        }
    }
}
