// Stands in for Android.Webkit (Mono.Android): a web view that keeps its settings, clients, JavaScript
// interfaces, the pages loaded and the scripts evaluated. No page is fetched and no script runs: a load
// completes at once and tells the client OnPageFinished.
using System;
using System.Collections.Generic;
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

        public string UserAgentString { get; set; } = $"Mozilla/5.0 (Linux; Android {(int)Android.OS.Build.VERSION.SdkInt}; wv) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Mobile Safari/537.36";

        public bool AppCacheEnabled { get; private set; }

        public bool DomStorageEnabled { get; set; }

        public bool DatabaseEnabled { get; set; }

        public bool LoadWithOverviewMode { get; set; }

        public bool AllowFileAccess { get; set; }

        public bool AllowContentAccess { get; set; }

        public bool UseWideViewPort { get; set; }

        public bool BuiltInZoomControls { get; set; }

        public bool DisplayZoomControls { get; set; } = true;

        public bool SupportZoom { get; private set; } = true;

        public string DefaultTextEncodingName { get; set; } = "UTF-8";

        public bool JavaScriptEnabled { get; set; }

        public void SetAppCacheEnabled(bool flag)
        {
            AppCacheEnabled = flag;
        }

        public void SetSupportZoom(bool support)
        {
            SupportZoom = support;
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

        public WebChromeClient WebChromeClient { get; private set; }

        public WebViewClient WebViewClient { get; private set; }

        public string Url { get; private set; }

        public List<string> History { get; } = new List<string>();

        public List<string> EvaluatedScripts { get; } = new List<string>();

        public Dictionary<string, Java.Lang.Object> JavascriptInterfaces { get; } = new Dictionary<string, Java.Lang.Object>();

        public void SetWebChromeClient(WebChromeClient client)
        {
            WebChromeClient = client;
        }

        public void SetWebViewClient(WebViewClient client)
        {
            WebViewClient = client;
        }

        public void AddJavascriptInterface(Java.Lang.Object obj, string name)
        {
            JavascriptInterfaces[name] = obj;
        }

        public void LoadUrl(string url)
        {
            Url = url ?? throw new ArgumentNullException(nameof(url));
            History.Add(url);
            WebViewClient?.OnPageFinished(this, url);
        }

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            EvaluatedScripts.Add(script);
            resultCallback?.OnReceiveValue(null);
        }
    }
}
