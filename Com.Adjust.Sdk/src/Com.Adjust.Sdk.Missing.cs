// The parts of the Adjust SDK binding that the files beside this one expect from the same assembly but
// that were not in the repository: the marshalling delegates, the bound types they name, and
// AdjustBridge, whose RegisterAndGetInstance the Android head's web view renderer calls.
using System;
using Android.App;
using Android.Runtime;
using Android.Webkit;
using Java.Interop;

/// <summary>
/// Each delegate's parameters begin with the JNIEnv pointer and a class or object handle. As the
/// signatures show, the letters after PP follow the extra parameters (L an IntPtr reference, Z
/// bool, J long), and the letter after the last underscore gives the return (V void, L IntPtr, Z
/// bool).
/// </summary>
internal delegate void _JniMarshal_PP_V(IntPtr jnienv, IntPtr klass);
internal delegate IntPtr _JniMarshal_PP_L(IntPtr jnienv, IntPtr klass);
internal delegate bool _JniMarshal_PP_Z(IntPtr jnienv, IntPtr klass);
internal delegate void _JniMarshal_PPL_V(IntPtr jnienv, IntPtr klass, IntPtr p0);
internal delegate void _JniMarshal_PPLL_V(IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
internal delegate void _JniMarshal_PPLLL_V(IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, IntPtr p2);
internal delegate void _JniMarshal_PPLZ_V(IntPtr jnienv, IntPtr klass, IntPtr p0, bool p1);
internal delegate void _JniMarshal_PPLJ_V(IntPtr jnienv, IntPtr klass, IntPtr p0, long p1);

namespace Com.Adjust.Sdk
{
    [Register("com/adjust/sdk/ILogger", "", "Com.Adjust.Sdk.ILoggerInvoker")]
    public interface ILogger : IJavaObject
    {
    }

    /// <summary>
    /// DoNotGenerateAcw means no Java wrapper class is generated, so com/adjust/sdk/ResponseData
    /// has to come from the bound Java library; the same holds for the other bound classes here.
    /// </summary>
    [Register("com/adjust/sdk/ResponseData", DoNotGenerateAcw = true)]
    public class ResponseData : Java.Lang.Object
    {
        /// <summary>
        /// The runtime calls this constructor to wrap an existing Java object; transfer decides
        /// whether the new peer takes over the JNI reference.
        /// </summary>
        protected ResponseData(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    [Register("com/adjust/sdk/ActivityPackage", DoNotGenerateAcw = true)]
    public class ActivityPackage : Java.Lang.Object
    {
        protected ActivityPackage(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    [Register("com/adjust/sdk/AdjustEventFailure", DoNotGenerateAcw = true)]
    public class AdjustEventFailure : Java.Lang.Object
    {
        protected AdjustEventFailure(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    [Register("com/adjust/sdk/AdjustEventSuccess", DoNotGenerateAcw = true)]
    public class AdjustEventSuccess : Java.Lang.Object
    {
        protected AdjustEventSuccess(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    [Register("com/adjust/sdk/LogLevel", DoNotGenerateAcw = true)]
    public sealed class LogLevel : Java.Lang.Object
    {
        /// <summary>
        /// This is private and the only constructor, so a LogLevel peer exists only when the
        /// runtime wraps an existing Java LogLevel.
        /// </summary>
        private LogLevel(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace Com.Adjust.Sdk.Scheduler
{
    [Register("com/adjust/sdk/scheduler/ThreadScheduler", "", "Com.Adjust.Sdk.Scheduler.IThreadSchedulerInvoker")]
    public interface IThreadScheduler : IJavaObject
    {
    }
}

namespace Com.Adjust.Sdk.Webbridge
{
    [Register("com/adjust/sdk/webbridge/AdjustBridge", DoNotGenerateAcw = true)]
    public class AdjustBridge : Java.Lang.Object
    {
        /// <summary>
        /// These are the members of the Java class AdjustBridgeInstance, not of this class's own
        /// Java type; RegisterAndGetInstance uses them to run that class's no-argument constructor.
        /// </summary>
        private static readonly JniPeerMembers _instanceMembers = new XAPeerMembers("com/adjust/sdk/webbridge/AdjustBridgeInstance", typeof(AdjustBridgeInstance));
        private static readonly object _lock = new object();
        private static AdjustBridgeInstance _defaultInstance;

        protected AdjustBridge(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The app's bridge instance (made once), given the application and the web view; the web view's
        /// pages reach it as the JavaScript interface "AdjustBridge".
        /// </summary>
        public static unsafe AdjustBridgeInstance RegisterAndGetInstance(Application application, WebView webView)
        {
            lock (_lock)
            {
                if (_defaultInstance == null)
                {
                    // "()V" is the JNI signature of a constructor with no arguments. The peer is
                    // made from the returned handle between the Start and Finish calls, and both
                    // calls must use the same signature.
                    var reference = _instanceMembers.InstanceMethods.StartCreateInstance("()V", typeof(AdjustBridgeInstance), null);
                    // TransferLocalRef gives the new peer ownership of the local reference.
                    _defaultInstance = GetObject<AdjustBridgeInstance>(reference.Handle, JniHandleOwnership.TransferLocalRef);
                    _instanceMembers.InstanceMethods.FinishCreateInstance("()V", _defaultInstance, null);
                }
            }
            // These three steps run on every call and outside the lock, so each call rebinds the
            // one shared instance to the latest application and web view. A null webView is still
            // passed to SetWebView, but the null-conditional call skips AddJavascriptInterface.
            _defaultInstance.SetApplicationContext(application);
            _defaultInstance.SetWebView(webView);
            webView?.AddJavascriptInterface(_defaultInstance, "AdjustBridge");
            return _defaultInstance;
        }
    }
}
