using System;
using System.Globalization;
using ElsaNor.Interfaces.Converters;
using ElsaNor.Models.Configuration;

namespace ElsaNor.Utils
{
    /// <summary>
    /// Converts prices between currencies through their rates, which are given against one
    /// reference currency. A missing currency or rate leaves the price as it is.
    /// </summary>
    public class CurrencyConverter : ICurrencyConverter
    {
        public double GetConvertedPrice(double currentPrice, CurrencyModel currentCurrency, CurrencyModel targetCurrency)
        {
            if (currentCurrency?.Rate is double fromRate && targetCurrency?.Rate is double toRate && fromRate != 0)
            {
                return currentPrice / fromRate * toRate;
            }
            return currentPrice;
        }

        /// <summary>
        /// The converted price rounded up to a whole amount, followed by the code of the currency it
        /// is in. It is first rounded to cents, so a float error (350 * 1.1 = 385.00000000000006)
        /// does not lift it a unit.
        /// </summary>
        public string GetConvertedDisplayPrice(double currentPrice, CurrencyModel currentCurrency, CurrencyModel targetCurrency)
        {
            var converted = currentCurrency?.Rate != null && targetCurrency?.Rate != null;
            var code = (converted ? targetCurrency : currentCurrency ?? targetCurrency)?.Code;
            var price = Math.Ceiling(Math.Round(GetConvertedPrice(currentPrice, currentCurrency, targetCurrency), 2)).ToString("N0", CultureInfo.CurrentCulture);
            return string.IsNullOrEmpty(code) ? price : $"{price} {code}";
        }
    }
}
