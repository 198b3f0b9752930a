/*
 * Binding converter that compares the bound number with the converter parameter, both read as
 * decimals with invariant culture, and returns a bool; it works one way only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElsaNor.Converters
{
	public class NumberComparerConverter : IValueConverter
	{
		public bool Superior {get; set;} = true;

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var decimalValue = System.Convert.ToDecimal (value, CultureInfo.InvariantCulture);
			var decimalParameter = System.Convert.ToDecimal (parameter, CultureInfo.InvariantCulture);

            // The comparison is strict: value 5 with parameter "5" gives false either way.
            return Superior ? decimalValue > decimalParameter : decimalValue < decimalParameter;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
