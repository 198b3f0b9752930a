/*
 * Multiplies a bound number by the ratio given as the parameter; if either fails to parse, the
 * value passes through unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElsaNor.Converters
{
	public class RatioConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Commas in the value become dots, so "2,5" with parameter "10" gives 25; the
			// parameter gets no such replacement.
			if (double.TryParse(value?.ToString().Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out double number)
			    && double.TryParse(parameter?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out double ratio))
			{
				return number * ratio;
			}

			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
