using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElsaNor.Converters
{
    /// <summary>
    /// Gives TrueObject for true and FalseObject for anything else; back, gives true when the value
    /// equals TrueObject.
    /// </summary>
    public class BoolToObjectConverter<T> : IValueConverter
    {
        public T TrueObject { get; set; }
        public T FalseObject { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool flag && flag ? TrueObject : FalseObject;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, TrueObject);
        }
    }
}
