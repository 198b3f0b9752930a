using System;
using System.Globalization;
using System.Linq;
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Converters
{
    /// <summary>
    /// Between a result item and its map pin. Back, the parameter is the map, whose binding context
    /// lists the items; a pin of no item gives null.
    /// </summary>
    public class HotelItemToPinConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as HotelItemViewModel)?.Pin;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var items = ((parameter as BindableObject)?.BindingContext as BaseListHotelItemViewModel)?.Items;
            return value == null ? null : items?.FirstOrDefault(item => item.Pin == value);
        }
    }
}
