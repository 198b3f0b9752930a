/*
 * Wraps the Java SingleThreadCachedScheduler, which is built from a source string, and forwards
 * Schedule, Submit and Teardown to the Java methods of the same JNI signatures through the shared
 * _members lookup. Each method has a Get…Handler that builds its callback delegate on first
 * request and caches it in a static field. The matching n_ method turns the raw JNI handles back
 * into managed peers without taking ownership and calls the virtual managed method. A managed
 * override can therefore receive calls that start on the Java side.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Com.Adjust.Sdk.Scheduler;
using Java.Lang;
using Java.Interop;
using Object = Java.Lang.Object;

namespace Com.Adjust.Sdk.Scheduler
{
    [Register("com/adjust/sdk/scheduler/SingleThreadCachedScheduler", DoNotGenerateAcw = true)]
    public class SingleThreadCachedScheduler : Object, IThreadScheduler
    {
        /// <summary>
        /// Shared by all instances; holds the JNI class reference and caches the method IDs looked
        /// up by the encoded name-and-signature strings below.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/adjust/sdk/scheduler/SingleThreadCachedScheduler", typeof(SingleThreadCachedScheduler));

        /// <summary>
        /// These callback delegates start null and are each filled once by their Get…Handler
        /// method.
        /// </summary>
        static Delegate cb_schedule_Ljava_lang_Runnable_J;
        static Delegate cb_submit_Ljava_lang_Runnable_;
        static Delegate cb_teardown;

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
        /// Used when the runtime wraps a Java object that already exists, instead of creating a new
        /// one.
        /// </summary>
        protected SingleThreadCachedScheduler(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "(Ljava/lang/String;)V", "")]
        public unsafe SingleThreadCachedScheduler(string source) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // If a handle is already attached, a Java object exists for this peer, so creating a
            // second one is skipped.
            if (Handle != IntPtr.Zero)
                return;

            // Creates a JNI local reference to a Java copy of source; the finally block deletes it
            // whether construction succeeds or throws.
            var native_source = JNIEnv.NewString(source);
            const string __id = "(Ljava/lang/String;)V";
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_source);
                // Passes this instance's runtime type, so a managed subclass is constructed as
                // itself rather than as the base binding.
                var __r = _members.InstanceMethods.StartCreateInstance(__id, ((object)this).GetType(), __args);
                // TransferLocalRef hands the new local reference to this wrapper, which then
                // manages it.
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                // Runs only after SetHandle, so this step sees the peer already bound to its Java
                // object.
                _members.InstanceMethods.FinishCreateInstance(__id, this, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_source);
            }
        }

        static Delegate GetSchedule_Ljava_lang_Runnable_JHandler()
        {
            if (cb_schedule_Ljava_lang_Runnable_J == null)
                cb_schedule_Ljava_lang_Runnable_J = JNINativeWrapper.CreateDelegate((Delegate) new _JniMarshal_PPLJ_V(n_Schedule_Ljava_lang_Runnable_J));
            return cb_schedule_Ljava_lang_Runnable_J;
        }

        /// <summary>
        /// millisecondsDelay is a Java long (J) and reaches Schedule unchanged; both handles are
        /// borrowed, so DoNotTransfer is used.
        /// </summary>
        static void n_Schedule_Ljava_lang_Runnable_J(IntPtr jnienv, IntPtr native__this, IntPtr native_task, long millisecondsDelay)
        {
            var __this = Object.GetObject<SingleThreadCachedScheduler>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var task = Object.GetObject<IRunnable>(native_task, JniHandleOwnership.DoNotTransfer);
            __this.Schedule(task, millisecondsDelay);
        }

        [Register("schedule", "(Ljava/lang/Runnable;J)V", "GetSchedule_Ljava_lang_Runnable_JHandler")]
        public unsafe virtual void Schedule(global::Java.Lang.IRunnable task, long millisecondsDelay)
        {
            try
            {
                var __args = stackalloc JniArgumentValue[2];
                // A null task is sent as a zero handle. A non-null task must be a
                // Java.Lang.Object, because the cast to get its Handle would throw otherwise.
                __args[0] = new JniArgumentValue(((object)task) == null ? IntPtr.Zero : ((global::Java.Lang.Object)task).Handle);
                __args[1] = new JniArgumentValue(millisecondsDelay);
                _members.InstanceMethods.InvokeVirtualVoidMethod("schedule.(Ljava/lang/Runnable;J)V", this, __args);
            }
            finally
            {
                // Only the raw handle crosses into Java, so KeepAlive keeps the managed task from
                // being collected before the Java call returns.
                GC.KeepAlive(task);
            }
        }

        static Delegate GetSubmit_Ljava_lang_Runnable_Handler()
        {
            if (cb_submit_Ljava_lang_Runnable_ == null)
                cb_submit_Ljava_lang_Runnable_ = JNINativeWrapper.CreateDelegate((Delegate) new _JniMarshal_PPL_V(n_Submit_Ljava_lang_Runnable_));
            return cb_submit_Ljava_lang_Runnable_;
        }

        /// <summary>
        /// Same route as n_Schedule_Ljava_lang_Runnable_J, but with a single Runnable argument and
        /// no delay.
        /// </summary>
        static void n_Submit_Ljava_lang_Runnable_(IntPtr jnienv, IntPtr native__this, IntPtr native_task)
        {
            var __this = Object.GetObject<SingleThreadCachedScheduler>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var task = Object.GetObject<IRunnable>(native_task, JniHandleOwnership.DoNotTransfer);
            __this.Submit(task);
        }

        [Register("submit", "(Ljava/lang/Runnable;)V", "GetSubmit_Ljava_lang_Runnable_Handler")]
        public unsafe virtual void Submit(global::Java.Lang.IRunnable task)
        {
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                // Same null-to-zero-handle rule as Schedule.
                __args[0] = new JniArgumentValue(((object)task) == null ? IntPtr.Zero : ((global::Java.Lang.Object)task).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("submit.(Ljava/lang/Runnable;)V", this, __args);
            }
            finally
            {
                GC.KeepAlive(task);
            }
        }

        static Delegate GetTeardownHandler()
        {
            if (cb_teardown == null)
                cb_teardown = JNINativeWrapper.CreateDelegate((Delegate) new _JniMarshal_PP_V(n_Teardown));
            return cb_teardown;
        }

        /// <summary>
        /// Called from Java with no arguments; resolves the borrowed this reference and dispatches
        /// to the managed Teardown.
        /// </summary>
        static void n_Teardown(IntPtr jnienv, IntPtr native__this)
        {
            Object.GetObject<SingleThreadCachedScheduler>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).Teardown();
        }

        [Register("teardown", "()V", "GetTeardownHandler")]
        public unsafe virtual void Teardown()
        {
            // Forwards to Java teardown with no arguments, matching the ()V signature.
            _members.InstanceMethods.InvokeVirtualVoidMethod("teardown.()V", this, null);
        }

    }
}
