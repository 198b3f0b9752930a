// Stands in for ZXing.Net.Mobile.Forms.Android.Platform and ZXing.Mobile (ZXing.Net.Mobile.Forms, Android
// library): Init, which a phone app calls once before a scanner page is shown.
namespace ZXing.Mobile
{
    public static class MobileBarcodeScanner
    {
        public static bool IsInitialized { get; internal set; }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static void Init()
        {
            ZXing.Mobile.MobileBarcodeScanner.IsInitialized = true;
        }
    }
}
