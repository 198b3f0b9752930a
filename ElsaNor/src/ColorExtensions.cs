/*
 * Formats a Color as an ARGB or RGB hex string. Each channel is scaled to 0–255 and truncated, so
 * 0.5 gives 127, written 7F.
 */
using Xamarin.Forms;

namespace ElsaNor
{
    public static class ColorExtensions
    {
        public static string GetHexString(this Color color, bool withoutAlpha = false)
        {
            var red = (int)(color.R * 255);
            var green = (int)(color.G * 255);
            var blue = (int)(color.B * 255);
            var alpha = (int)(color.A * 255);
            return withoutAlpha ? $"#{red:X2}{green:X2}{blue:X2}" : $"#{alpha:X2}{red:X2}{green:X2}{blue:X2}";
        }
    }
}
