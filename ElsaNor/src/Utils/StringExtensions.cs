/*
 * String helpers for API data: they pull numeric ids from paths, normalise URLs to https, turn
 * HTML fragments and escape sequences into plain text, and handle small formatting and
 * type-mapping tasks.
 */
using ElsaNor.Enum;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;

namespace ElsaNor.Utils
{
    public static class StringExtensions
    {
        private const string RestaurantType = "restaurant";

        /// <summary>
        /// Takes the segment after the last slash: "/items/42" gives 42, while an empty or
        /// non-numeric last segment gives 0.
        /// </summary>
        public static int ExtractApiId(this string idStr)
        {
            if (string.IsNullOrEmpty(idStr))
            {
                return 0;
            }

            if (!int.TryParse(idStr.Split('/').Last(), out int id))
            {
                return 0;
            }

            return id;
        }

        public static string ToHttpsUrl(this string url)
        {
            if (string.IsNullOrEmpty(url) || url == "false")
            {
                return string.Empty;
            }

            if (url.StartsWith("//", StringComparison.CurrentCultureIgnoreCase))
            {
                return $"https:{url}";
            }

            var parts = url.Split(new[] { ':' }, 2);
            if (parts.Length == 2)
            {
                return $"https:{parts[1]}";
            }

            return $"https://{url}";
        }

        public static string DecodeUnicode(this string encodedText)
        {
            if (encodedText == null)
            {
                return string.Empty;
            }

            return StripHTML(Regex.Replace(HttpUtility.HtmlDecode(encodedText), @"\\u(?<Value>[a-zA-Z0-9]{4})", m =>
            {
                return ((char)int.Parse(m.Groups["Value"].Value, NumberStyles.HexNumber)).ToString();
            }));
        }

        public static string StripHTML(this string input)
        {
            if (input == null)
            {
                return string.Empty;
            }

            // The lazy match removes each tag separately; a tag that spans a line break is not
            // matched, since . excludes newlines.
            return Regex.Replace(input, "<.*?>", string.Empty);
        }

        public static string TrimNewLines(this string input)
        {
            // Collapses whitespace around a line break into one \n when at least one whitespace
            // character follows it, so "a \n  b" gives "a\nb".
            return Regex.Replace(input.Trim(), @"(\s)*[\n\r](\s)+", $"{'\n'}{string.Empty}");
        }

        public static string CleanHtmlList(this string input, string puce = "&#8226;")
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            // Line breaks are removed first, so only each <li> (newline plus marker) and each <i>
            // start new lines. Decoding afterwards also turns the default marker's character
            // reference into its character.
            var result = HttpUtility.HtmlDecode(input?.Replace('\n'.ToString(), string.Empty).Replace('\r'.ToString(), string.Empty).Replace("<li>", $"{Environment.NewLine}{puce} ").Replace("<i>", $"{Environment.NewLine}"));
            return HtmlSuppressor.StripTagsRegexCompiled(result, "").Trim();
        }


        public static string Captitalize(this string input)
        {
            return string.IsNullOrEmpty(input) ? string.Empty : input.Substring(0, 1).ToUpper() + input.Substring(1).ToLower();
        }

        public static string Quote(this string input)
        {
            return string.IsNullOrEmpty(input) ? string.Empty : $"\"{input}\"";
        }

        public static FavoriteType EtablissementItemToFavoriteType(this string type)
        {
            // Case-insensitive; null or any other value maps to Etablissement.
            return RestaurantType.Equals(type, StringComparison.OrdinalIgnoreCase) ? FavoriteType.Restaurant : FavoriteType.Etablissement;
        }
    }
}
