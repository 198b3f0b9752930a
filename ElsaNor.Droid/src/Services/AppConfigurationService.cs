/*
 * Reads the device's default locale on each call. One method returns the ISO 4217 currency code
 * for that locale, and the other returns the locale's country code.
 */
using Java.Util;

using ElsaNor.Interfaces.Services;

[assembly: Xamarin.Forms.Dependency(typeof(ElsaNor.Droid.Services.AppConfigurationService))]

namespace ElsaNor.Droid.Services
{
    public class AppConfigurationService : IAppConfigurationService
    {
        public string GetDeviceCurrencyCode()
        {
            return Currency.GetInstance(Locale.Default).CurrencyCode;
        }

        public string GetDeviceCountryCode()
        {
            return Locale.Default.Country;
        }
    }
}
