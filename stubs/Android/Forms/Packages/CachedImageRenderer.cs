// Stands in for FFImageLoading.Forms.Platform.CachedImageRenderer (Xamarin.FFImageLoading.Forms, Android
// library): Init, which a phone app calls once so the image loader is set up before CachedImage is shown.
namespace FFImageLoading.Forms.Platform
{
    public class CachedImageRenderer
    {
        public static bool IsInitialized { get; private set; }

        public static bool? FastRenderer { get; private set; }

        public static void Init(bool? enableFastRenderer)
        {
            FastRenderer = enableFastRenderer;
            IsInitialized = true;
        }
    }
}
