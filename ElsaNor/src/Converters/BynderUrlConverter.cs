using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElsaNor.Converters
{
    /// <summary>
    /// Asks the image host for a picture of the size the view shows. The parameter is a width: in
    /// pixels when above 1, else a share of the screen width (0.5 is half the screen). With no size,
    /// or for a value that is not a web address, the value is returned as it is.
    /// </summary>
    public class BynderUrlConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var url = value as string;
            if (string.IsNullOrWhiteSpace(url) || !url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                return value;
            }
            var query = SizeQuery(ReadSize(parameter));
            if (string.IsNullOrEmpty(query))
            {
                return url;
            }
            return url + (url.Contains("?") ? "&" : "?") + query;
        }

        /// <summary>
        /// The sized address never goes back to the source of a two-way image property.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;

        /// <summary>
        /// The query that asks for the given size, or null for none.
        /// </summary>
        protected virtual string SizeQuery(double size)
        {
            if (size <= 0)
            {
                return null;
            }
            var width = size <= 1 ? size * Device.Info.PixelScreenSize.Width : size;
            return FormattableString.Invariant($"w={(int)Math.Round(width)}");
        }

        private static double ReadSize(object parameter)
        {
            switch (parameter)
            {
                case null:
                    return 0;
                case string text:
                    return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var size) ? size : 0;
                default:
                    return System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            }
        }
    }
}
