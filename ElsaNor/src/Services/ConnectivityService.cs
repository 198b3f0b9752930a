/*
 * Reports network access only when Xamarin.Essentials sees full internet connectivity.
 */
using ElsaNor.Interfaces.Services;
using Xamarin.Essentials;

namespace ElsaNor.Services
{
    public class ConnectivityService : IConnectivityService
    {
        public bool HasNetworkAccess()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }
    }
}
