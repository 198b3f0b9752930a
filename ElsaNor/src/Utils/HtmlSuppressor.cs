/*
 * Removes HTML markup with lazy regexes that match from '<' to the nearest '>', either for every
 * tag or only for tags starting with a given name.
 */
using System.Text.RegularExpressions;

namespace ElsaNor.Utils
{
    public static class HtmlSuppressor
    {
        static Regex _htmlRegex = new Regex("<.*?>", RegexOptions.Compiled);

        public static string StripTagsRegexCompiled(string source, string replacement)
        {
            return string.IsNullOrEmpty(source) ? source : _htmlRegex.Replace(source, replacement);
        }

        public static string StripSpecificTag(string tag, string source, string replacement)
        {
            // The tag text goes into the pattern as is and is matched as a prefix, so the tag "b"
            // also matches "<br>" and "<body>".
            var reg = new Regex("<[\\/]?" + tag + ".*?>", RegexOptions.IgnoreCase);
            return reg.Replace(source, replacement);
        }
    }
}
