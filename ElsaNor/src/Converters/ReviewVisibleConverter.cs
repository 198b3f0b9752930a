/*
 * Returns true when the bound number is at least MinNote, which is 4 by default: 4 gives true and
 * 3.9 gives false. ConvertBack ignores its input and returns 0.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElsaNor.Converters
{
    public class ReviewVisibleConverter : IValueConverter
    {
        public decimal MinNote { get; set; } = 4;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDecimal(value, CultureInfo.InvariantCulture) >= MinNote;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 0f;
        }
    }
}
