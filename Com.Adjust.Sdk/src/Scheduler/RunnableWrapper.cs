/*
 * Gives managed code a handle on the Java RunnableWrapper's run method through JNI, and lets Java
 * calls to run reach a managed override. A managed call to Run invokes the Java method through the
 * shared _members lookup. When Java calls run on an instance registered with GetRunHandler, n_Run
 * finds the managed peer and dispatches to its virtual Run.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Com.Adjust.Sdk.Scheduler;
using Java.Interop;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Com.Adjust.Sdk.Scheduler
{
    /// <summary>
    /// Managed binding of the Java <c>RunnableWrapper</c>, which is a Java <see cref="IRunnable"/>
    /// </summary>
    /// <seealso cref="Object" />
    /// <seealso cref="IRunnable" />
    [Register("com/adjust/sdk/scheduler/RunnableWrapper", DoNotGenerateAcw = true)]
    public class RunnableWrapper : Object, IRunnable
    {
        /// <summary>
        /// Holds the JNI class reference and cached method IDs for the Java type, shared by every
        /// instance and used by all the members below.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/adjust/sdk/scheduler/RunnableWrapper", typeof(RunnableWrapper));

        /// <summary>
        /// Built at most once by GetRunHandler and then reused for any later registration of the
        /// native run callback.
        /// </summary>
        static Delegate cb_run;

        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java object; transfer says whether this wrapper takes over the JNI
        /// reference or leaves it with the caller.
        /// </summary>
        protected RunnableWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (
            javaReference, transfer)
        {
        }
        static Delegate GetRunHandler ()
        {
            if (cb_run == null)
                cb_run = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PP_V (n_Run));
            return cb_run;
        }

        /// <summary>
        /// DoNotTransfer is used because the this reference belongs to the JNI call frame and must
        /// not be released by the wrapper.
        /// </summary>
        static void n_Run (IntPtr jnienv, IntPtr native__this)
        {

            Object.GetObject<RunnableWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Run ();
        }

        [Register ("run", "()V", "GetRunHandler")]
        public unsafe virtual void Run ()
        {
            // The null argument pointer matches the parameterless ()V signature.
            _members.InstanceMethods.InvokeVirtualVoidMethod ("run.()V", this, null);
        }
    }
}
