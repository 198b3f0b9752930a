/*
 * Reports the device's currency code and country code as strings.
 */
namespace ElsaNor.Interfaces.Services
{
    public interface IAppConfigurationService
    {
        string GetDeviceCurrencyCode();

        string GetDeviceCountryCode();
    }
}
