// Stands in for FFImageLoading (Xamarin.FFImageLoading core): the cache kinds a CachedImage may use.
namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None
    }
}
