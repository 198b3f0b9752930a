/*
 * Exposes a Java class to .NET through JNI: a constructor builds the Java object from an
 * ActivityPackage, and two read-only properties fetch its success and failure results. Every call
 * goes through the static _members table, which holds the Java class reference and looks up
 * methods by their JNI signatures. Each getter calls the Java method and wraps the returned
 * reference as a managed object. The static n_ methods let Java call back into the managed
 * getters, and the Get...Handler methods create and cache those callback delegates on first
 * request.
 */
using System;
using Android.Runtime;

namespace Com.Adjust.Sdk {

	/// <java-name>
	/// com/adjust/sdk/EventResponseData
	/// </java-name>
	[global::Android.Runtime.Register ("com/adjust/sdk/EventResponseData", DoNotGenerateAcw=true)]
	public class EventResponseData : global::Com.Adjust.Sdk.ResponseData {
		/// <summary>
		/// Returns the Java class handle held by _members; `new` hides the base class member of the
		/// same name, so this type reports its own class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "<Pending>")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members;}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// Reports this type's own Java class rather than the base class's; ThresholdType below
			// does the same for the managed type.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "<Pending>")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference without creating a Java object; transfer tells whether
		/// this wrapper takes ownership of that reference.
		/// </summary>
		protected EventResponseData (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// As a static field initializer it is set before any member of this type runs, even though
		/// it is declared after the properties that read it.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members =  new global::Android.Runtime.XAPeerMembers ("com/adjust/sdk/EventResponseData", typeof (global::Com.Adjust.Sdk.EventResponseData));
	
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.adjust.sdk']/class[@name='EventResponseData']/constructor[@name='EventResponseData' and count(parameter)=1 and parameter[1][@type='com.adjust.sdk.ActivityPackage']]"
		[global::Android.Runtime.RegisterAttribute (".ctor", "(Lcom/adjust/sdk/ActivityPackage;)V", "")]
		public unsafe EventResponseData (global::Com.Adjust.Sdk.ActivityPackage activityPackage) : base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a Java object is already attached, so no second one is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				 			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// A null activityPackage is passed to Java as a null reference, not rejected here.
				__args [0] = new global::Java.Interop.JniArgumentValue ((activityPackage == null) ? IntPtr.Zero : ((global::Java.Lang.Object) activityPackage).Handle);
			// Passing this.GetType() lets a managed subclass be created with its matching Java
			// class; the handle is attached and the local reference adopted before
			// FinishCreateInstance receives this.
			var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/adjust/sdk/ActivityPackage;)V", this.GetType (), __args);
				SetHandle (__r.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/adjust/sdk/ActivityPackage;)V", this, __args);
			} finally {
				// Keeps the argument's wrapper alive until the Java call has returned, so its
				// handle is not released mid-call.
				global::System.GC.KeepAlive (activityPackage);
			}
		}

		/// <summary>
		/// Stays null until Java first asks for the handler; later requests reuse the same
		/// delegate.
		/// </summary>
		static Delegate cb_getFailureResponseData;
#pragma warning disable 0169
		static Delegate GetGetFailureResponseDataHandler ()
		{
			if (cb_getFailureResponseData == null)
				cb_getFailureResponseData = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetFailureResponseData);
			return cb_getFailureResponseData;
		}

		/// <summary>
		/// Called from Java: finds the managed object without taking ownership of native__this,
		/// reads the property, which a subclass may override, and returns a new local reference to
		/// the result.
		/// </summary>
		static IntPtr n_GetFailureResponseData (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.EventResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.EventResponseData> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.FailureResponseData);
		}
#pragma warning restore 0169

		public virtual unsafe global::Com.Adjust.Sdk.AdjustEventFailure FailureResponseData {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.adjust.sdk']/class[@name='EventResponseData']/method[@name='getFailureResponseData' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getFailureResponseData", "()Lcom/adjust/sdk/AdjustEventFailure;", "GetGetFailureResponseDataHandler")]
			get {
				const string __id = "getFailureResponseData.()Lcom/adjust/sdk/AdjustEventFailure;";
			
				// Calls getFailureResponseData virtually on the Java object, with no arguments.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// The wrapper takes ownership of the returned local reference; a null Java result
				// gives null.
				return global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.AdjustEventFailure> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached callback for getSuccessResponseData, built the same way as the failure handler
		/// above.
		/// </summary>
		static Delegate cb_getSuccessResponseData;
#pragma warning disable 0169
		static Delegate GetGetSuccessResponseDataHandler ()
		{
			if (cb_getSuccessResponseData == null)
				cb_getSuccessResponseData = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSuccessResponseData);
			return cb_getSuccessResponseData;
		}

		static IntPtr n_GetSuccessResponseData (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.EventResponseData __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.EventResponseData> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.SuccessResponseData);
		}
#pragma warning restore 0169

		public virtual unsafe global::Com.Adjust.Sdk.AdjustEventSuccess SuccessResponseData {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.adjust.sdk']/class[@name='EventResponseData']/method[@name='getSuccessResponseData' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getSuccessResponseData", "()Lcom/adjust/sdk/AdjustEventSuccess;", "GetGetSuccessResponseDataHandler")]
			get {
				const string __id = "getSuccessResponseData.()Lcom/adjust/sdk/AdjustEventSuccess;";
			
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.AdjustEventSuccess> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

	}
}
