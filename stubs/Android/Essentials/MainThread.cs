// Stands in for Xamarin.Essentials.MainThread (Xamarin.Essentials 1.8.1): every caller is taken to be on
// the main thread, so work meant for it runs at once.
namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static bool IsMainThread => true;
    }
}
