// Stands in for ZXing.Net.Mobile.Forms: ZXingScannerPage. There is no camera, so the page scans what
// it is handed: a ZXing.Result passed to Scan, or a code typed in its "Code" entry and sent with its
// "Scan" button. Results are reported only while IsScanning is true.
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    public static class ZXingScannerView
    {
        public delegate void ScanResultDelegate(Result result);
    }

    public class ZXingScannerPage : ContentPage
    {
        public ZXingScannerPage()
        {
            var code = new Entry { Placeholder = "Code" };
            var scan = new Button { Text = "Scan" };
            // A typed code has no image to tell its format; it is reported as a QR code.
            scan.Clicked += (sender, e) =>
            {
                if (!string.IsNullOrWhiteSpace(code.Text))
                {
                    Scan(new Result(code.Text.Trim(), null, null, BarcodeFormat.QR_CODE));
                }
            };
            Content = new StackLayout { Children = { code, scan } };
        }

        public event ZXingScannerView.ScanResultDelegate OnScanResult;

        /// <summary>
        /// The page scans from the moment it exists until this is turned off.
        /// </summary>
        public bool IsScanning { get; set; } = true;

        /// <summary>
        /// Reports the result to OnScanResult; false when not scanning.
        /// </summary>
        public bool Scan(Result result)
        {
            if (!IsScanning || result == null)
            {
                return false;
            }

            OnScanResult?.Invoke(result);
            return true;
        }
    }
}
