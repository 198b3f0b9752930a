// Stands in for Android.Webkit (Mono.Android): a web view that keeps its settings and its page client.
// No page is fetched and no script runs: a load completes at once and tells the client OnPageFinished,
// and a script evaluates to null.
using System;
using Android.Content;
using Android.Views;

namespace Android.Webkit
{
    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebSettings : Java.Lang.Object
    {
        internal WebSettings()
        {
        }

        /// <summary>
        /// Setting null keeps null here, where Android falls back to its default user agent.
        /// </summary>
        public string UserAgentString { get; set; } = $"Mozilla/5.0 (Linux; Android {(int)Android.OS.Build.VERSION.SdkInt}; wv) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Mobile Safari/537.36";

        public bool DomStorageEnabled { get; set; }

        public bool DatabaseEnabled { get; set; }

        public bool LoadWithOverviewMode { get; set; }

        public bool AllowFileAccess { get; set; }

        public bool AllowContentAccess { get; set; }

        public bool UseWideViewPort { get; set; }

        public bool BuiltInZoomControls { get; set; }

        public bool DisplayZoomControls { get; set; } = true;

        public string DefaultTextEncodingName { get; set; } = "UTF-8";

        public bool JavaScriptEnabled { get; set; }

        public void SetAppCacheEnabled(bool flag)
        {
        }

        public void SetSupportZoom(bool support)
        {
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public WebViewClient WebViewClient { get; private set; }

        public void SetWebChromeClient(WebChromeClient client)
        {
        }

        public void SetWebViewClient(WebViewClient client)
        {
            WebViewClient = client;
        }

        public void AddJavascriptInterface(Java.Lang.Object obj, string name)
        {
        }

        public void LoadUrl(string url)
        {
            // Android loads asynchronously and calls OnPageStarted first; here OnPageFinished runs
            // at once on the calling thread.
            WebViewClient?.OnPageFinished(this, url ?? throw new ArgumentNullException(nameof(url)));
        }

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            resultCallback?.OnReceiveValue(null);
        }
    }
}
