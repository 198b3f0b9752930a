/*
 * Upper-cases a bound string one way; null and non-string values give null. ToUpper uses the
 * current culture, not the converter's culture argument.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElsaNor.Converters
{
    public class StringToUpperCaseStringConverter : IValueConverter
    {
        public StringToUpperCaseStringConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as string)?.ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
