using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElsaNor.Converters
{
	/// <summary>
	/// Maps an icon name to the path of an embedded SVG resource for image sources.
	/// </summary>
	public class ResourceSvgConverter : IValueConverter
    {
        /// <summary>
        /// Resource root
        /// </summary>
        private const string resourceNamespaceFormat = "resource://ElsaNor.Resources.svg.{0}.svg";

        /// <summary>Converts a value.</summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The Culture</param>
        /// <returns>The converted value.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var resourceName = value as string;
            if (!string.IsNullOrEmpty(resourceName))
            {
                return string.Format(culture, resourceNamespaceFormat, resourceName.ToLower());
            }
            // Null, empty or non-string values give an empty string, not null.
            return string.Empty;
        }

        /// <summary>Converts a value.</summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The converted value.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
