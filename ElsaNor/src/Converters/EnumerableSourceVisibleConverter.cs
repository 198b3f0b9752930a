using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace ElsaNor.Converters
{
    /// <summary>
    /// True when the value is an enumerable with at least one item; strings count as text, not lists.
    /// </summary>
    public class EnumerableSourceVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string || !(value is IEnumerable items))
            {
                return false;
            }
            if (items is ICollection collection)
            {
                return collection.Count > 0;
            }
            return items.GetEnumerator().MoveNext();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
