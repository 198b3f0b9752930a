using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElsaNor.Converters
{
	/// <summary>Reverses a boolean value.</summary>
	public class ReverseBoolConverter : IValueConverter
	{
		/// <summary>Converts a value.</summary>
		/// <param name="value">The value.</param>
		/// <param name="targetType">The target type.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="culture">The culture.</param>
		/// <returns>The converted value.</returns>
		public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The cast throws for null or non-bool values, so bind this only to bool properties.
			return !((bool) value);
		}

		/// <summary>Converts a value.</summary>
		/// <param name="value">The value.</param>
		/// <param name="targetType">The target type.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="culture">The Culture.</param>
		/// <returns>The converted value.</returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Conversion back is not supported, so use this converter only in one-way bindings
			// where no value flows back.
			throw new NotImplementedException ();
		}
	}
}
