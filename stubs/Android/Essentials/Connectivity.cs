// Stands in for Xamarin.Essentials.Connectivity (Xamarin.Essentials 1.8.1): this machine reaches the
// back end over loopback, so the phone is online.
namespace Xamarin.Essentials
{
    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }
}
