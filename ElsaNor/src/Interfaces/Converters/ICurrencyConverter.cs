/*
 * Converts a price between two currency models, either as a number or as a string ready for
 * display.
 */
using ElsaNor.Models.Configuration;

namespace ElsaNor.Interfaces.Converters
{
    public interface ICurrencyConverter
    {
        double GetConvertedPrice(double currentPrice, CurrencyModel currentCurrency, CurrencyModel targetCurrency);
        string GetConvertedDisplayPrice(double currentPrice, CurrencyModel currentCurrency, CurrencyModel targetCurrency);
    }
}
