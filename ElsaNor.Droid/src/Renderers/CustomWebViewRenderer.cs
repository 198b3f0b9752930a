/*
 * Android renderer that hosts a CustomWebView in a native WebView with JavaScript, storage and
 * zoom enabled, registers it with AdjustBridge and loads the element's URL source. The control is
 * built once, for the first element. Afterwards, property changes update the user agent, build a
 * cookie-setting script that JavascriptWebViewClient runs after each page finishes loading, and
 * reload when CanNavigate is true.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using Com.Adjust.Sdk.Webbridge;

using ElsaNor.Controls;

using Xamarin.Forms.Platform.Android;
using Exception = System.Exception;

[assembly: Xamarin.Forms.ExportRenderer(typeof(ElsaNor.Controls.CustomWebView), typeof(ElsaNor.Droid.Renderers.CustomWebViewRenderer))]

namespace ElsaNor.Droid.Renderers
{
    public class CustomWebViewRenderer : ViewRenderer<CustomWebView, WebView>
    {
        public CustomWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<CustomWebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var customWebView = e.NewElement;

                // Control is null only before the first SetNativeControl, so a later element
                // reuses the existing WebView without configuring it again.
                if (customWebView != null && Control == null)
                {
                    var webView = new WebView(Context);

                    // The initial user agent is applied only when it is non-empty; it extends the
                    // default in Append mode and replaces it otherwise.
                    if (!string.IsNullOrEmpty(customWebView.UserAgent?.UserAgent))
                    {
                        if (customWebView.UserAgent.ReplacementMode == Enum.UserAgentReplacementMode.Append)
                        {
                            webView.Settings.UserAgentString += customWebView.UserAgent.UserAgent;
                        }
                        else
                        {
                            webView.Settings.UserAgentString = customWebView.UserAgent.UserAgent;
                        }
                    }

                    webView.Settings.SetAppCacheEnabled(true);
                    webView.Settings.DomStorageEnabled = true;
                    webView.Settings.DatabaseEnabled = true;

                    webView.Settings.LoadWithOverviewMode = true;
                    webView.Settings.AllowFileAccess = true;
                    webView.Settings.AllowContentAccess = true;
                    webView.Settings.UseWideViewPort = true;

                    // Pinch zoom is enabled while the on-screen zoom buttons stay hidden.
                    webView.Settings.BuiltInZoomControls = true;
                    webView.Settings.DisplayZoomControls = false;
                    webView.Settings.SetSupportZoom(true);

                    webView.Settings.DefaultTextEncodingName = "utf-8";

                    webView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

                    webView.Settings.JavaScriptEnabled = true;

                    webView.SetWebChromeClient(new WebChromeClient());
                    // The client starts with an empty script; property changes fill in the cookie
                    // script later.
                    webView.SetWebViewClient(new JavascriptWebViewClient(string.Empty));

                    SetNativeControl(webView);
                    // Registration happens after the control is set and before the first load.
                    AdjustBridge.RegisterAndGetInstance(this.Context.GetActivity().Application, webView);

                    LoadRequest(webView, customWebView);
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            WebView webView = Control;
            if (webView != null)
            {
                CustomWebView webViewElement = Element;
                if (webViewElement != null)
                {
                    // A change to any of these three re-applies the user agent, rebuilds the
                    // cookie script and, if CanNavigate is true, reloads.
                    if (e.PropertyName == "UserAgent" || e.PropertyName == "AllowTargetBlank" || e.PropertyName == "Cookies")
                    {
                        string userAgent = webViewElement.UserAgent.UserAgent;

                        if (webViewElement.UserAgent.ReplacementMode == Enum.UserAgentReplacementMode.Append)
                        {
                            // In Append mode the text is added to whatever string the WebView
                            // currently has, so each such change appends it again.
                            webView.Settings.UserAgentString += userAgent;
                        }
                        else
                        {
                            webView.Settings.UserAgentString = userAgent;
                        }

                        if (Element.Cookies?.Count > 0)
                        {
                            // The script first collects the existing cookie names and sets each
                            // cookie only when no cookie of that name exists. Example: key a with
                            // value b adds if (cookieNames.indexOf('a') == -1) {
                            // document.cookie='a=b'; };
                            string cookies = "var cookieNames = document.cookie.split('; ').map(function(cookie) { return cookie.split('=')[0] } );";

                            foreach (var cookie in Element.Cookies)
                            {
                                var key = EscapeJavascript(cookie.Key);
                                var value = EscapeJavascript(cookie.Value);
                                cookies +=
                                    $"if (cookieNames.indexOf('{key}') == -1) {{ document.cookie='{key}={value}'; }};";
                            }

                            (webView.WebViewClient as JavascriptWebViewClient).Javascript = cookies;
                        }

                        // The new script runs only when a page finishes loading, so this reload is
                        // what applies it.
                        if (webViewElement.CanNavigate)
                        {
                            LoadRequest(webView, webViewElement);
                        }
                    }

                    // These names don't overlap with the group above, so each change triggers at
                    // most one load.
                    if (e.PropertyName == "CanNavigate" || e.PropertyName == "Source" || e.PropertyName == "CustomHeaders")
                    {
                        if (webViewElement.CanNavigate)
                        {
                            LoadRequest(webView, webViewElement);
                        }
                    }
                }
            }
        }

        private static string EscapeJavascript(string text)
        {
            // Backslashes are escaped first, so the backslashes added for quotes and line breaks
            // are not doubled; null stays null. Example: it's becomes it\'s.
            return text?.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private void LoadRequest(WebView webView, CustomWebView element)
        {
            if (element.Source == null)
            {
                return;
            }

            // This cast requires a UrlWebViewSource. Passing the URL through Uri gives its
            // absolute form.
            var url = new Uri(((Xamarin.Forms.UrlWebViewSource) element.Source).Url).AbsoluteUri;

            webView.LoadUrl(url);
        }
    }

    /// <summary>
    /// WebView client that evaluates its Javascript string after every page load, so the renderer's
    /// script runs again on each navigation.
    /// </summary>
    public class JavascriptWebViewClient : WebViewClient
    {
        public string Javascript { get; set; }

        public JavascriptWebViewClient(string javascript)
        {
            Javascript = javascript;
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            // Passing null skips any result callback.
            view.EvaluateJavascript(Javascript, null);
        }
    }
}
