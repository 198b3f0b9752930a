using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElsaNor.Converters
{
    /// <summary>Tells whether a string is null, empty or white space.</summary>
    public class StringNullOrEmptyBoolConverter : IValueConverter
    {
        /// <summary>Converts a value.</summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The converted value.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
			// Non-string values, numbers included, are treated as null and give true, as does
			// whitespace-only text.
			return string.IsNullOrWhiteSpace(value as string);
        }

        /// <summary>Converts a value.</summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The Culture.</param>
        /// <returns>The converted value.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back is not supported, so use this converter only in one-way bindings.
            throw new NotImplementedException();
        }
    }
}
