// Stands in for Java.Lang.Object and Java.Lang.IRunnable (Mono.Android): managed peers of Java objects.
// There is no Java VM here: the "Java side" of a peer is a JavaInstance kept in JNIEnv's handle table.
using System;
using System.Reflection;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    public class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        private static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

        private IntPtr _handle;

        // Objects made from C# get their Java side on first use of Handle.
        private bool _lazy;

        public Object()
        {
            _lazy = true;
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle != IntPtr.Zero)
            {
                SetHandle(handle, transfer);
            }
        }

        public IntPtr Handle
        {
            get
            {
                if (_handle == IntPtr.Zero && _lazy)
                {
                    _lazy = false;
                    var type = GetType().GetCustomAttribute<RegisterAttribute>(false)?.Name ?? GetType().FullName;
                    SetHandle(JNIEnv.NewRef(new JavaInstance(type)), JniHandleOwnership.TransferLocalRef);
                }
                return _handle;
            }
        }

        JniObjectReference IJavaPeerable.PeerReference => new JniObjectReference(Handle);

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => _members.ManagedPeerType;

        /// <summary>
        /// Ties this peer to the Java object behind handle; with DoNotTransfer the caller keeps its reference.
        /// </summary>
        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            _lazy = false;
            var instance = JNIEnv.Resolve(value) as JavaInstance;
            if (instance == null)
            {
                _handle = IntPtr.Zero;
                return;
            }
            _handle = transfer == JniHandleOwnership.DoNotTransfer ? JNIEnv.NewRef(instance) : value;
            instance.Peer = this;
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return GetObject<T>(handle, transfer);
        }

        /// <summary>
        /// The managed peer of the Java object behind handle; one is made (through the type's
        /// (IntPtr, JniHandleOwnership) constructor) when the Java object has none yet.
        /// </summary>
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            var instance = JNIEnv.Resolve(handle) as JavaInstance;
            if (instance == null)
            {
                return null;
            }
            if (instance.Peer != null)
            {
                if (transfer != JniHandleOwnership.DoNotTransfer)
                {
                    JNIEnv.DeleteLocalRef(handle);
                }
                return instance.Peer as T;
            }
            if (typeof(T).IsInterface || typeof(T).IsAbstract)
            {
                return null;
            }
            return (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new object[] { handle, transfer }, null);
        }

        /// <summary>
        /// The Java object lives on, but this managed object is no longer its peer.
        /// </summary>
        public void UnregisterFromRuntime()
        {
            _lazy = false;
            if (JNIEnv.Resolve(_handle) is JavaInstance instance && instance.Peer == this)
            {
                instance.Peer = null;
            }
            JNIEnv.DeleteLocalRef(_handle);
            _handle = IntPtr.Zero;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            UnregisterFromRuntime();
        }
    }

    public interface IRunnable : IJavaObject
    {
        void Run();
    }
}
