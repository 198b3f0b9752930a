/*
 * Maps a bound string to TrueObject when it has visible text and to FalseObject otherwise; null,
 * non-string and whitespace-only values all give FalseObject.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElsaNor.Converters
{
	public class StringNotNullOrEmptyBoolConverter : IValueConverter
	{
		public bool TrueObject { get; set; } = true;
		public bool FalseObject { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return string.IsNullOrWhiteSpace(value as string) ? FalseObject : TrueObject;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
