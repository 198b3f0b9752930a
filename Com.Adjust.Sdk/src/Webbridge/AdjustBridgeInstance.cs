/*
 * Wraps a Java bridge object for .NET and lets Java calls reach .NET overrides of its methods.
 * Each Java method has a virtual C# member that calls into Java through the shared _members table.
 * That table is keyed by a "name.signature" string, and the member turns .NET strings into JNI
 * local references that it frees after the call. In the other direction, each Get...Handler lazily
 * builds and caches a delegate to a static n_ method, named by the third argument of the matching
 * Register attribute. The n_ method finds the .NET instance for the incoming Java handle, converts
 * the JNI arguments and calls the virtual member, so a .NET subclass that overrides it receives
 * the call. The only shared state is the static _members instance and one cached delegate field
 * per bound Java signature.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Adjust.Sdk.Webbridge {
	/// <summary>
	/// <para>This class is the bridge between SDK and the webview.</para>
	/// </summary>
	/// <java-name>
	/// com/adjust/sdk/webbridge/AdjustBridgeInstance
	/// </java-name>
	[global::Android.Runtime.Register ("com/adjust/sdk/webbridge/AdjustBridgeInstance", DoNotGenerateAcw=true)]
	public class AdjustBridgeInstance : global::Java.Lang.Object {

		/// <summary>
		/// Each cb_ field caches the delegate for one Java signature. A field stays null until its
		/// Get...Handler first runs, and after that the same delegate is returned every time. The
		/// delegate must be kept in a static field rather than a local, because native registration
		/// holds only a function pointer to it.
		/// </summary>
		static Delegate? cb_getAdid;
		static Delegate? cb_getAmazonAdId;
		static Delegate? cb_isEnabled;
		static Delegate? cb_getSdkVersion;
		/// <summary>
		/// Field names spell out the Java parameter types so that each signature gets its own slot;
		/// a new overload needs its own field.
		/// </summary>
		static Delegate? cb_addSessionCallbackParameter_Ljava_lang_String_Ljava_lang_String_;
		static Delegate? cb_addSessionPartnerParameter_Ljava_lang_String_Ljava_lang_String_;
		static Delegate? cb_appWillOpenUrl_Ljava_lang_String_;
		static Delegate? cb_disableThirdPartySharing;
		static Delegate? cb_fbPixelEvent_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static Delegate? cb_gdprForgetMe;
		static Delegate? cb_getAttribution_Ljava_lang_String_;
		static Delegate? cb_getGoogleAdId_Ljava_lang_String_;
		/// <summary>
		/// Separate from cb_isEnabled because Java has two isEnabled methods: one takes no
		/// arguments and returns a boolean, the other takes a String and returns void. Each
		/// signature needs its own delegate.
		/// </summary>
		static Delegate? cb_isEnabled_Ljava_lang_String_;
		static Delegate? cb_onCreate_Ljava_lang_String_;
		static Delegate? cb_onPause;
		static Delegate? cb_onResume;
		static Delegate? cb_registerFacebookSDKJSInterface;
		static Delegate? cb_removeSessionCallbackParameter_Ljava_lang_String_;
		static Delegate? cb_removeSessionPartnerParameter_Ljava_lang_String_;
		static Delegate? cb_resetSessionCallbackParameters;
		static Delegate? cb_resetSessionPartnerParameters;
		static Delegate? cb_sendFirstPackages;
		/// <summary>
		/// Fields for methods that take Java objects, such as Application and WebView, follow the
		/// same one-per-signature rule as the String ones.
		/// </summary>
		static Delegate? cb_setApplicationContext_Landroid_app_Application_;
		static Delegate? cb_setEnabled_Ljava_lang_String_;
		static Delegate? cb_setOfflineMode_Ljava_lang_String_;
		static Delegate? cb_setPushToken_Ljava_lang_String_;
		static Delegate? cb_setReferrer_Ljava_lang_String_;
		static Delegate? cb_setTestOptions_Ljava_lang_String_;
		static Delegate? cb_setWebView_Landroid_webkit_WebView_;
		static Delegate? cb_teardown;
		static Delegate? cb_trackAdRevenue_Ljava_lang_String_Ljava_lang_String_;
		static Delegate? cb_trackEvent_Ljava_lang_String_;

		/// <summary>
		/// The new modifier hides the base class_ref, so code using this type gets the JNI class
		/// handle of this Java class. The handle is read through _members rather than stored
		/// separately.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				// PeerReference.Handle is the raw JNI class reference held by _members. It is not
				// copied, so callers must not delete it.
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// These attributes keep the plumbing member out of the debugger view and out of default
		/// editor completion; they do not change behaviour.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Returning the one static _members makes every instance, and the base
			// Java.Lang.Object code, resolve method IDs through the same per-class cache.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// ThresholdClass and ThresholdType report this binding's Java class handle and managed
			// type to the base class. Both come from _members, so they stay consistent with the
			// Register name.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The only constructor declared here; it wraps an existing Java object from its handle and
		/// does not create a new one. transfer tells the base class whether this wrapper takes
		/// ownership of javaReference or leaves it with the caller.
		/// </summary>
		protected AdjustBridgeInstance (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// This is the connector named in the Register attribute on the Adid getter. The runtime
		/// calls it when a .NET subclass overrides Adid. It creates the delegate once and returns
		/// the cached one on later calls.
		/// </summary>
		static Delegate GetGetAdidHandler ()
		{
			// The delegate type in the cast below must match n_GetAdid's parameters and return
			// type: env and this pointers in, one object reference out.
			if (cb_getAdid == null)
				cb_getAdid = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAdid);
			return cb_getAdid;
		}

		/// <summary>
		/// Runs when Java calls getAdid on an object whose .NET peer overrides Adid. GetObject
		/// finds or creates the .NET wrapper for native__this. DoNotTransfer leaves the handle
		/// owned by the JNI caller, so it is not released here.
		/// </summary>
		static IntPtr n_GetAdid (IntPtr jnienv, IntPtr native__this)
		{
			// The trailing ! only silences the nullable warning. No runtime check is made on the
			// looked-up instance.
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// NewString creates a fresh local reference for the result. Returning it hands it to
			// the Java caller, so it must not be deleted here.
			return Android.Runtime.JNIEnv.NewString (__this.Adid);
		}

		public unsafe virtual string? Adid {
			[Register ("getAdid", "()Ljava/lang/String;", "GetGetAdidHandler")]
			get {
				// __id is the Java method name and JNI signature joined by a dot. _members uses it
				// to look up and cache the method ID, so it must match the Register attribute
				// character for character.
				const string __id = "getAdid.()Ljava/lang/String;";
				
				try {
					// Virtual dispatch means a Java subclass override of getAdid is what runs. No
					// arguments are needed, so null is passed for the argument pointer.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// TransferLocalRef lets GetString take over the local reference from the call
					// and delete it after copying the text. Without it, each read would leave a
					// local reference behind.
					return Android.Runtime.JNIEnv.GetString (__rm.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Same connector pattern as Adid. If the Java name changes, the Register attribute, __id
		/// and this handler's name must change together.
		/// </summary>
		static Delegate GetGetAmazonAdIdHandler ()
		{
			if (cb_getAmazonAdId == null)
				cb_getAmazonAdId = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAmazonAdId);
			return cb_getAmazonAdId;
		}

		/// <summary>
		/// Mirrors n_GetAdid but reads AmazonAdId, so an override of that property supplies the
		/// string sent back to Java.
		/// </summary>
		static IntPtr n_GetAmazonAdId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			return Android.Runtime.JNIEnv.NewString (__this.AmazonAdId);
		}

		public unsafe virtual string? AmazonAdId {
			[Register ("getAmazonAdId", "()Ljava/lang/String;", "GetGetAmazonAdIdHandler")]
			get {
				// The signature part "()Ljava/lang/String;" means no parameters and a String
				// result. A mismatch with the real Java method would make the method ID lookup
				// fail.
				const string __id = "getAmazonAdId.()Ljava/lang/String;";
				
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// Ownership is handled as in Adid: the local reference from the call is
					// released inside GetString.
					return Android.Runtime.JNIEnv.GetString (__rm.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Uses a boolean-returning delegate shape because Java isEnabled()Z returns a boolean. The
		/// cast must agree with n_IsEnabled.
		/// </summary>
		static Delegate GetIsEnabledHandler ()
		{
			if (cb_isEnabled == null)
				cb_isEnabled = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsEnabled);
			return cb_isEnabled;
		}

		/// <summary>
		/// Returns the override's bool directly. No JNI reference is created, so there is nothing
		/// to release.
		/// </summary>
		static bool n_IsEnabled (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			return __this.IsEnabled;
		}

		/// <summary>
		/// Bound to Java isEnabled()Z. The String-taking overload of the same Java name is exposed
		/// as InvokeIsEnabled, because a C# class cannot have a property and a method with the same
		/// name.
		/// </summary>
		public unsafe virtual bool IsEnabled {
			[Register ("isEnabled", "()Z", "GetIsEnabledHandler")]
			get {
				const string __id = "isEnabled.()Z";
				
				try {
					// InvokeVirtualBooleanMethod yields a plain bool. Unlike the string getters,
					// there is no reference to transfer or delete.
					var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

		/// <summary>
		/// Connector for the SdkVersion getter; it caches in cb_getSdkVersion exactly like the
		/// other getters.
		/// </summary>
		static Delegate GetGetSdkVersionHandler ()
		{
			if (cb_getSdkVersion == null)
				cb_getSdkVersion = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSdkVersion);
			return cb_getSdkVersion;
		}

		/// <summary>
		/// Lets a .NET override of SdkVersion answer Java's getSdkVersion; the text goes back as a
		/// new Java string.
		/// </summary>
		static IntPtr n_GetSdkVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			return Android.Runtime.JNIEnv.NewString (__this.SdkVersion);
		}

		public unsafe virtual string? SdkVersion {
			[Register ("getSdkVersion", "()Ljava/lang/String;", "GetGetSdkVersionHandler")]
			get {
				// The key is getSdkVersion with no parameters and a String return, matching the
				// Register attribute above.
				const string __id = "getSdkVersion.()Ljava/lang/String;";
				
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// The local reference is owned and freed by GetString through
					// TransferLocalRef, as in the other string getters.
					return Android.Runtime.JNIEnv.GetString (__rm.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// The delegate shape carries two object references and a void return, one reference for
		/// each String parameter of addSessionCallbackParameter.
		/// </summary>
		static Delegate GetAddSessionCallbackParameter_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_addSessionCallbackParameter_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_addSessionCallbackParameter_Ljava_lang_String_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_AddSessionCallbackParameter_Ljava_lang_String_Ljava_lang_String_);
			return cb_addSessionCallbackParameter_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-.NET entry for addSessionCallbackParameter. Parameters arrive in Java order, key
		/// then value, as raw local references owned by the calling frame.
		/// </summary>
		static void n_AddSessionCallbackParameter_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key, IntPtr native_value)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// Both strings are copied with DoNotTransfer because the caller owns the references.
			// The ! marks only suppress nullable warnings; nothing stops a Java null from reaching
			// the override.
			string key = Android.Runtime.JNIEnv.GetString (native_key, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string value = Android.Runtime.JNIEnv.GetString (native_value, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// Calling the virtual member sends the call to a .NET subclass override, if there is
			// one.
			__this.AddSessionCallbackParameter (key, value);
		}

		[Register ("addSessionCallbackParameter", "(Ljava/lang/String;Ljava/lang/String;)V", "GetAddSessionCallbackParameter_Ljava_lang_String_Ljava_lang_String_Handler")]
		public unsafe virtual void AddSessionCallbackParameter (string? key, string? value)
		{
			// The two-String, void signature here must match both the Register attribute and the
			// argument count packed below.
			const string __id = "addSessionCallbackParameter.(Ljava/lang/String;Ljava/lang/String;)V";
			// Each NewString creates a JNI local reference that must be freed; the finally block
			// deletes both.
			IntPtr native_key = Android.Runtime.JNIEnv.NewString (key);
			IntPtr native_value = Android.Runtime.JNIEnv.NewString (value);
			try {
				// stackalloc keeps the argument array on the stack, which is why the method is
				// marked unsafe. The size 2 must equal the Java parameter count.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Slot order follows the Java signature: key in slot 0, value in slot 1. Both are
				// Strings, so a swap would compile and run but pass the values the wrong way
				// round.
				__args [0] = new JniArgumentValue (native_key);
				__args [1] = new JniArgumentValue (native_value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Deleting the local references in finally frees them even when the Java call
				// throws. The table of local reference slots is limited, so repeated calls within
				// one native frame would otherwise fill it.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_key);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
			}
		}

		/// <summary>
		/// Same shape as the callback-parameter connector, for the Java method
		/// addSessionPartnerParameter.
		/// </summary>
		static Delegate GetAddSessionPartnerParameter_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_addSessionPartnerParameter_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_addSessionPartnerParameter_Ljava_lang_String_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_AddSessionPartnerParameter_Ljava_lang_String_Ljava_lang_String_);
			return cb_addSessionPartnerParameter_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Partner parameters follow the same path as callback parameters: key and value are read
		/// as strings, then passed to the override in that order.
		/// </summary>
		static void n_AddSessionPartnerParameter_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key, IntPtr native_value)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string key = Android.Runtime.JNIEnv.GetString (native_key, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string value = Android.Runtime.JNIEnv.GetString (native_value, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.AddSessionPartnerParameter (key, value);
		}

		[Register ("addSessionPartnerParameter", "(Ljava/lang/String;Ljava/lang/String;)V", "GetAddSessionPartnerParameter_Ljava_lang_String_Ljava_lang_String_Handler")]
		public unsafe virtual void AddSessionPartnerParameter (string? key, string? value)
		{
			// Only the Java method name differs from addSessionCallbackParameter; the signature
			// and marshaling are identical.
			const string __id = "addSessionPartnerParameter.(Ljava/lang/String;Ljava/lang/String;)V";
			IntPtr native_key = Android.Runtime.JNIEnv.NewString (key);
			IntPtr native_value = Android.Runtime.JNIEnv.NewString (value);
			try {
				// Two slots again, holding key and value in signature order.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_key);
				__args [1] = new JniArgumentValue (native_value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Both references are freed whatever the outcome of the Java call.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_key);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
			}
		}

		/// <summary>
		/// A single object reference parameter, so the delegate shape takes one reference after env
		/// and this.
		/// </summary>
		static Delegate GetAppWillOpenUrl_Ljava_lang_String_Handler ()
		{
			if (cb_appWillOpenUrl_Ljava_lang_String_ == null)
				cb_appWillOpenUrl_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_AppWillOpenUrl_Ljava_lang_String_);
			return cb_appWillOpenUrl_Ljava_lang_String_;
		}

		/// <summary>
		/// Receives deeplinkString from Java and forwards it to AppWillOpenUrl; no parsing or
		/// validation happens on this side.
		/// </summary>
		static void n_AppWillOpenUrl_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_deeplinkString)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string deeplinkString = Android.Runtime.JNIEnv.GetString (native_deeplinkString, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.AppWillOpenUrl (deeplinkString);
		}

		[Register ("appWillOpenUrl", "(Ljava/lang/String;)V", "GetAppWillOpenUrl_Ljava_lang_String_Handler")]
		public unsafe virtual void AppWillOpenUrl (string? deeplinkString)
		{
			// One String in and void out, matching appWillOpenUrl's JNI signature.
			const string __id = "appWillOpenUrl.(Ljava/lang/String;)V";
			IntPtr native_deeplinkString = Android.Runtime.JNIEnv.NewString (deeplinkString);
			try {
				// A one-slot stack array, because the Java method takes only the deep link string.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_deeplinkString);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// The single local reference made by NewString is released here.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_deeplinkString);
			}
		}

		/// <summary>
		/// Connector for a method with no parameters and a void return, so the delegate takes only
		/// env and this.
		/// </summary>
		static Delegate GetDisableThirdPartySharingHandler ()
		{
			if (cb_disableThirdPartySharing == null)
				cb_disableThirdPartySharing = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_DisableThirdPartySharing);
			return cb_disableThirdPartySharing;
		}

		/// <summary>
		/// No arguments to convert; the handler only looks up the instance and calls the override.
		/// </summary>
		static void n_DisableThirdPartySharing (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.DisableThirdPartySharing ();
		}

		[Register ("disableThirdPartySharing", "()V", "GetDisableThirdPartySharingHandler")]
		public unsafe virtual void DisableThirdPartySharing ()
		{
			// With no parameters there is no argument array or local reference, so null is passed
			// and nothing needs releasing.
			const string __id = "disableThirdPartySharing.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// The delegate carries three object references, one for each String that fbPixelEvent
		/// takes.
		/// </summary>
		static Delegate GetFbPixelEvent_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_fbPixelEvent_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_fbPixelEvent_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_V) n_FbPixelEvent_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
			return cb_fbPixelEvent_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Three strings arrive in Java order: pixelId, event_name, jsonString. Each is copied
		/// without taking ownership of the caller's reference.
		/// </summary>
		static void n_FbPixelEvent_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_pixelId, IntPtr native_event_name, IntPtr native_jsonString)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string pixelId = Android.Runtime.JNIEnv.GetString (native_pixelId, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string event_name = Android.Runtime.JNIEnv.GetString (native_event_name, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string jsonString = Android.Runtime.JNIEnv.GetString (native_jsonString, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.FbPixelEvent (pixelId, event_name, jsonString);
		}

		[Register ("fbPixelEvent", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetFbPixelEvent_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public unsafe virtual void FbPixelEvent (string? pixelId, string? event_name, string? jsonString)
		{
			// The signature lists three Strings and a void return. All three values must be packed
			// in that order below.
			const string __id = "fbPixelEvent.(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V";
			// Three local references are created, one per argument, and each is deleted in the
			// finally block.
			IntPtr native_pixelId = Android.Runtime.JNIEnv.NewString (pixelId);
			IntPtr native_event_name = Android.Runtime.JNIEnv.NewString (event_name);
			IntPtr native_jsonString = Android.Runtime.JNIEnv.NewString (jsonString);
			try {
				// Slots 0, 1 and 2 hold pixelId, event_name and jsonString. Since all are Strings,
				// a wrong order would not be detected.
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_pixelId);
				__args [1] = new JniArgumentValue (native_event_name);
				__args [2] = new JniArgumentValue (native_jsonString);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// All three deletions run even if the call throws, so none of the references
				// outlives this method.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_pixelId);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_event_name);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_jsonString);
			}
		}

		/// <summary>
		/// A no-argument, void connector, cached in cb_gdprForgetMe on first use.
		/// </summary>
		static Delegate GetGdprForgetMeHandler ()
		{
			if (cb_gdprForgetMe == null)
				cb_gdprForgetMe = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_GdprForgetMe);
			return cb_gdprForgetMe;
		}

		/// <summary>
		/// Looks up the .NET peer and calls GdprForgetMe; there are no arguments to marshal.
		/// </summary>
		static void n_GdprForgetMe (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.GdprForgetMe ();
		}

		[Register ("gdprForgetMe", "()V", "GetGdprForgetMeHandler")]
		public unsafe virtual void GdprForgetMe ()
		{
			// Takes no parameters and returns nothing; null is passed for the argument pointer
			// below.
			const string __id = "gdprForgetMe.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// The Java method takes one String and returns void, so this uses the one-reference, void
		/// delegate shape.
		/// </summary>
		static Delegate GetGetAttribution_Ljava_lang_String_Handler ()
		{
			if (cb_getAttribution_Ljava_lang_String_ == null)
				cb_getAttribution_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_GetAttribution_Ljava_lang_String_);
			return cb_getAttribution_Ljava_lang_String_;
		}

		/// <summary>
		/// The JNI parameter is named native__callback but the Java signature gives it as a plain
		/// String, so it is copied like any other string argument.
		/// </summary>
		static void n_GetAttribution_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native__callback)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string callback = Android.Runtime.JNIEnv.GetString (native__callback, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.GetAttribution (callback);
		}

		[Register ("getAttribution", "(Ljava/lang/String;)V", "GetGetAttribution_Ljava_lang_String_Handler")]
		public unsafe virtual void GetAttribution (string? callback)
		{
			// Despite its name, this returns void; nothing comes back to .NET from the call. The
			// callback text is passed to Java unchanged.
			const string __id = "getAttribution.(Ljava/lang/String;)V";
			// One local reference for the callback string, released in the finally block.
			IntPtr native_callback = Android.Runtime.JNIEnv.NewString (callback);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_callback);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				Android.Runtime.JNIEnv.DeleteLocalRef (native_callback);
			}
		}

		/// <summary>
		/// Same one-String, void shape as getAttribution, with its own cache field.
		/// </summary>
		static Delegate GetGetGoogleAdId_Ljava_lang_String_Handler ()
		{
			if (cb_getGoogleAdId_Ljava_lang_String_ == null)
				cb_getGoogleAdId_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_GetGoogleAdId_Ljava_lang_String_);
			return cb_getGoogleAdId_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the callback string and forwards it to GetGoogleAdId unchanged.
		/// </summary>
		static void n_GetGoogleAdId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native__callback)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string callback = Android.Runtime.JNIEnv.GetString (native__callback, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.GetGoogleAdId (callback);
		}

		[Register ("getGoogleAdId", "(Ljava/lang/String;)V", "GetGetGoogleAdId_Ljava_lang_String_Handler")]
		public unsafe virtual void GetGoogleAdId (string? callback)
		{
			// Returns void, so the ad id is not returned from this call; the method only passes
			// the callback string.
			const string __id = "getGoogleAdId.(Ljava/lang/String;)V";
			IntPtr native_callback = Android.Runtime.JNIEnv.NewString (callback);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_callback);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Frees the callback string's local reference whether or not Java threw.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_callback);
			}
		}

		/// <summary>
		/// The handler's name follows the managed member InvokeIsEnabled, while its cache field
		/// follows the Java name and signature. Both appear in the Register attribute below, so
		/// renaming either means updating that attribute.
		/// </summary>
		static Delegate GetInvokeIsEnabled_Ljava_lang_String_Handler ()
		{
			if (cb_isEnabled_Ljava_lang_String_ == null)
				cb_isEnabled_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_InvokeIsEnabled_Ljava_lang_String_);
			return cb_isEnabled_Ljava_lang_String_;
		}

		/// <summary>
		/// Reached when Java calls isEnabled(String) on an object whose .NET peer overrides
		/// InvokeIsEnabled.
		/// </summary>
		static void n_InvokeIsEnabled_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native__callback)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string callback = Android.Runtime.JNIEnv.GetString (native__callback, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.InvokeIsEnabled (callback);
		}

		/// <summary>
		/// Registered under the Java name isEnabled. Only the signature, with one String and a void
		/// return, tells it apart from the boolean IsEnabled getter.
		/// </summary>
		[Register ("isEnabled", "(Ljava/lang/String;)V", "GetInvokeIsEnabled_Ljava_lang_String_Handler")]
		public unsafe virtual void InvokeIsEnabled (string? callback)
		{
			// The __id uses the Java name isEnabled, not InvokeIsEnabled, because the method ID is
			// looked up on the Java class.
			const string __id = "isEnabled.(Ljava/lang/String;)V";
			IntPtr native_callback = Android.Runtime.JNIEnv.NewString (callback);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_callback);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Releases the callback string reference as in the other single-String methods.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_callback);
			}
		}

		/// <summary>
		/// The one-String, void connector for onCreate, cached in its own field.
		/// </summary>
		static Delegate GetOnCreate_Ljava_lang_String_Handler ()
		{
			if (cb_onCreate_Ljava_lang_String_ == null)
				cb_onCreate_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnCreate_Ljava_lang_String_);
			return cb_onCreate_Ljava_lang_String_;
		}

		/// <summary>
		/// The configuration arrives as a single string and is forwarded as-is; nothing here parses
		/// it.
		/// </summary>
		static void n_OnCreate_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_adjustConfigString)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string adjustConfigString = Android.Runtime.JNIEnv.GetString (native_adjustConfigString, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.OnCreate (adjustConfigString);
		}

		[Register ("onCreate", "(Ljava/lang/String;)V", "GetOnCreate_Ljava_lang_String_Handler")]
		public unsafe virtual void OnCreate (string? adjustConfigString)
		{
			// JNI signature is one String and a void return. The adjustConfigString text is passed
			// to Java unchanged.
			const string __id = "onCreate.(Ljava/lang/String;)V";
			IntPtr native_adjustConfigString = Android.Runtime.JNIEnv.NewString (adjustConfigString);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_adjustConfigString);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// The config string's local reference is deleted after the call, including when it
				// fails.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_adjustConfigString);
			}
		}

		/// <summary>
		/// A no-argument, void connector for onPause.
		/// </summary>
		static Delegate GetOnPauseHandler ()
		{
			if (cb_onPause == null)
				cb_onPause = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnPause);
			return cb_onPause;
		}

		/// <summary>
		/// Forwards Java onPause calls to a .NET override of OnPause.
		/// </summary>
		static void n_OnPause (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.OnPause ();
		}

		[Register ("onPause", "()V", "GetOnPauseHandler")]
		public unsafe virtual void OnPause ()
		{
			// onPause takes nothing and returns nothing, so no arguments are built.
			const string __id = "onPause.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// A no-argument, void connector for onResume, the counterpart of onPause.
		/// </summary>
		static Delegate GetOnResumeHandler ()
		{
			if (cb_onResume == null)
				cb_onResume = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnResume);
			return cb_onResume;
		}

		/// <summary>
		/// Forwards Java onResume calls to a .NET override of OnResume.
		/// </summary>
		static void n_OnResume (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.OnResume ();
		}

		[Register ("onResume", "()V", "GetOnResumeHandler")]
		public unsafe virtual void OnResume ()
		{
			// Same empty-argument invocation as onPause, differing only in the method key.
			const string __id = "onResume.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// A no-argument, void connector; its cache field name is the Java method name with no
		/// signature suffix.
		/// </summary>
		static Delegate GetRegisterFacebookSDKJSInterfaceHandler ()
		{
			if (cb_registerFacebookSDKJSInterface == null)
				cb_registerFacebookSDKJSInterface = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_RegisterFacebookSDKJSInterface);
			return cb_registerFacebookSDKJSInterface;
		}

		/// <summary>
		/// Calls RegisterFacebookSDKJSInterface on the .NET peer; there is nothing to convert.
		/// </summary>
		static void n_RegisterFacebookSDKJSInterface (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.RegisterFacebookSDKJSInterface ();
		}

		[Register ("registerFacebookSDKJSInterface", "()V", "GetRegisterFacebookSDKJSInterfaceHandler")]
		public unsafe virtual void RegisterFacebookSDKJSInterface ()
		{
			// The __id key must keep the exact Java capitalisation,
			// registerFacebookSDKJSInterface, because method lookup is case-sensitive.
			const string __id = "registerFacebookSDKJSInterface.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// The one-String, void connector for removeSessionCallbackParameter.
		/// </summary>
		static Delegate GetRemoveSessionCallbackParameter_Ljava_lang_String_Handler ()
		{
			if (cb_removeSessionCallbackParameter_Ljava_lang_String_ == null)
				cb_removeSessionCallbackParameter_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_RemoveSessionCallbackParameter_Ljava_lang_String_);
			return cb_removeSessionCallbackParameter_Ljava_lang_String_;
		}

		/// <summary>
		/// Only the key arrives from Java; it is copied and passed to the override.
		/// </summary>
		static void n_RemoveSessionCallbackParameter_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string key = Android.Runtime.JNIEnv.GetString (native_key, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.RemoveSessionCallbackParameter (key);
		}

		[Register ("removeSessionCallbackParameter", "(Ljava/lang/String;)V", "GetRemoveSessionCallbackParameter_Ljava_lang_String_Handler")]
		public unsafe virtual void RemoveSessionCallbackParameter (string? key)
		{
			// Takes just the key, so one argument slot and one local reference are used.
			const string __id = "removeSessionCallbackParameter.(Ljava/lang/String;)V";
			IntPtr native_key = Android.Runtime.JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_key);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// The key's local reference is deleted after the Java call, including when it
				// fails.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_key);
			}
		}

		/// <summary>
		/// Partner-parameter counterpart of the removeSessionCallbackParameter connector.
		/// </summary>
		static Delegate GetRemoveSessionPartnerParameter_Ljava_lang_String_Handler ()
		{
			if (cb_removeSessionPartnerParameter_Ljava_lang_String_ == null)
				cb_removeSessionPartnerParameter_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_RemoveSessionPartnerParameter_Ljava_lang_String_);
			return cb_removeSessionPartnerParameter_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the key and forwards it to RemoveSessionPartnerParameter.
		/// </summary>
		static void n_RemoveSessionPartnerParameter_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string key = Android.Runtime.JNIEnv.GetString (native_key, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.RemoveSessionPartnerParameter (key);
		}

		[Register ("removeSessionPartnerParameter", "(Ljava/lang/String;)V", "GetRemoveSessionPartnerParameter_Ljava_lang_String_Handler")]
		public unsafe virtual void RemoveSessionPartnerParameter (string? key)
		{
			// Same one-String signature as the callback-parameter removal; only the Java method
			// name differs.
			const string __id = "removeSessionPartnerParameter.(Ljava/lang/String;)V";
			IntPtr native_key = Android.Runtime.JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_key);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				Android.Runtime.JNIEnv.DeleteLocalRef (native_key);
			}
		}

		/// <summary>
		/// A no-argument connector for resetSessionCallbackParameters.
		/// </summary>
		static Delegate GetResetSessionCallbackParametersHandler ()
		{
			if (cb_resetSessionCallbackParameters == null)
				cb_resetSessionCallbackParameters = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_ResetSessionCallbackParameters);
			return cb_resetSessionCallbackParameters;
		}

		/// <summary>
		/// Forwards to ResetSessionCallbackParameters on the .NET peer.
		/// </summary>
		static void n_ResetSessionCallbackParameters (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.ResetSessionCallbackParameters ();
		}

		[Register ("resetSessionCallbackParameters", "()V", "GetResetSessionCallbackParametersHandler")]
		public unsafe virtual void ResetSessionCallbackParameters ()
		{
			// No key is taken; the call resets with no arguments, so null is passed.
			const string __id = "resetSessionCallbackParameters.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// A no-argument connector for resetSessionPartnerParameters.
		/// </summary>
		static Delegate GetResetSessionPartnerParametersHandler ()
		{
			if (cb_resetSessionPartnerParameters == null)
				cb_resetSessionPartnerParameters = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_ResetSessionPartnerParameters);
			return cb_resetSessionPartnerParameters;
		}

		/// <summary>
		/// Forwards to ResetSessionPartnerParameters on the .NET peer.
		/// </summary>
		static void n_ResetSessionPartnerParameters (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.ResetSessionPartnerParameters ();
		}

		[Register ("resetSessionPartnerParameters", "()V", "GetResetSessionPartnerParametersHandler")]
		public unsafe virtual void ResetSessionPartnerParameters ()
		{
			// Same empty-argument call as the callback reset, keyed by the partner method name.
			const string __id = "resetSessionPartnerParameters.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// A no-argument, void connector for sendFirstPackages.
		/// </summary>
		static Delegate GetSendFirstPackagesHandler ()
		{
			if (cb_sendFirstPackages == null)
				cb_sendFirstPackages = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_SendFirstPackages);
			return cb_sendFirstPackages;
		}

		/// <summary>
		/// Forwards Java sendFirstPackages calls to a .NET override.
		/// </summary>
		static void n_SendFirstPackages (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.SendFirstPackages ();
		}

		[Register ("sendFirstPackages", "()V", "GetSendFirstPackagesHandler")]
		public unsafe virtual void SendFirstPackages ()
		{
			// No parameters and no return value, so no marshaling is needed.
			const string __id = "sendFirstPackages.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// The parameter is an Android Application object rather than a String, but the delegate
		/// shape is still one object reference and a void return.
		/// </summary>
		static Delegate GetSetApplicationContext_Landroid_app_Application_Handler ()
		{
			if (cb_setApplicationContext_Landroid_app_Application_ == null)
				cb_setApplicationContext_Landroid_app_Application_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetApplicationContext_Landroid_app_Application_);
			return cb_setApplicationContext_Landroid_app_Application_;
		}

		/// <summary>
		/// Object arguments go through GetObject rather than GetString, which yields the .NET
		/// wrapper for the Java Application.
		/// </summary>
		static void n_SetApplicationContext_Landroid_app_Application_ (IntPtr jnienv, IntPtr native__this, IntPtr native_application)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// Without a ! the result stays nullable and is passed on without a check.
			// DoNotTransfer leaves the caller's reference untouched.
			global::Android.App.Application? application = global::Java.Lang.Object.GetObject<global::Android.App.Application> (native_application, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.SetApplicationContext (application);
		}

		[Register ("setApplicationContext", "(Landroid/app/Application;)V", "GetSetApplicationContext_Landroid_app_Application_Handler")]
		public unsafe virtual void SetApplicationContext (global::Android.App.Application? application)
		{
			// The signature names android/app/Application, so the argument must be an Application
			// handle, not just any Context.
			const string __id = "setApplicationContext.(Landroid/app/Application;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null application becomes IntPtr.Zero, which is a null reference in JNI.
				// Otherwise the wrapper's existing Handle is passed, so no new reference is
				// created and none has to be deleted.
				__args [0] = new JniArgumentValue (application == null ? IntPtr.Zero : ((global::Java.Lang.Object) application).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Only the raw handle crossed into Java, so KeepAlive keeps the .NET wrapper
				// reachable until the call returns. Without it, the collector could finalize the
				// wrapper and release the handle while Java still used it.
				global::System.GC.KeepAlive (application);
			}
		}

		/// <summary>
		/// The one-String, void connector for setEnabled.
		/// </summary>
		static Delegate GetSetEnabled_Ljava_lang_String_Handler ()
		{
			if (cb_setEnabled_Ljava_lang_String_ == null)
				cb_setEnabled_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetEnabled_Ljava_lang_String_);
			return cb_setEnabled_Ljava_lang_String_;
		}

		/// <summary>
		/// The enabled state arrives as a string, isEnabledString, not a boolean, and is forwarded
		/// as text.
		/// </summary>
		static void n_SetEnabled_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_isEnabledString)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string isEnabledString = Android.Runtime.JNIEnv.GetString (native_isEnabledString, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.SetEnabled (isEnabledString);
		}

		[Register ("setEnabled", "(Ljava/lang/String;)V", "GetSetEnabled_Ljava_lang_String_Handler")]
		public unsafe virtual void SetEnabled (string? isEnabledString)
		{
			// The parameter is a String, so no boolean conversion is done here; any text is passed
			// to Java unchanged.
			const string __id = "setEnabled.(Ljava/lang/String;)V";
			IntPtr native_isEnabledString = Android.Runtime.JNIEnv.NewString (isEnabledString);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_isEnabledString);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Releases the state string's local reference.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_isEnabledString);
			}
		}

		/// <summary>
		/// The one-String, void connector for setOfflineMode.
		/// </summary>
		static Delegate GetSetOfflineMode_Ljava_lang_String_Handler ()
		{
			if (cb_setOfflineMode_Ljava_lang_String_ == null)
				cb_setOfflineMode_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetOfflineMode_Ljava_lang_String_);
			return cb_setOfflineMode_Ljava_lang_String_;
		}

		/// <summary>
		/// Like setEnabled, the offline flag arrives as a string and is passed to the override
		/// unchanged.
		/// </summary>
		static void n_SetOfflineMode_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_isOfflineString)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string isOfflineString = Android.Runtime.JNIEnv.GetString (native_isOfflineString, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.SetOfflineMode (isOfflineString);
		}

		[Register ("setOfflineMode", "(Ljava/lang/String;)V", "GetSetOfflineMode_Ljava_lang_String_Handler")]
		public unsafe virtual void SetOfflineMode (string? isOfflineString)
		{
			// Takes the offline state as a String rather than a boolean, matching the JNI
			// signature.
			const string __id = "setOfflineMode.(Ljava/lang/String;)V";
			IntPtr native_isOfflineString = Android.Runtime.JNIEnv.NewString (isOfflineString);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_isOfflineString);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				Android.Runtime.JNIEnv.DeleteLocalRef (native_isOfflineString);
			}
		}

		/// <summary>
		/// The one-String, void connector for setPushToken.
		/// </summary>
		static Delegate GetSetPushToken_Ljava_lang_String_Handler ()
		{
			if (cb_setPushToken_Ljava_lang_String_ == null)
				cb_setPushToken_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetPushToken_Ljava_lang_String_);
			return cb_setPushToken_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the push token string and forwards it to SetPushToken.
		/// </summary>
		static void n_SetPushToken_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_pushToken)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string pushToken = Android.Runtime.JNIEnv.GetString (native_pushToken, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.SetPushToken (pushToken);
		}

		[Register ("setPushToken", "(Ljava/lang/String;)V", "GetSetPushToken_Ljava_lang_String_Handler")]
		public unsafe virtual void SetPushToken (string? pushToken)
		{
			// The token is sent to Java as one String; there is no length or format check here.
			const string __id = "setPushToken.(Ljava/lang/String;)V";
			IntPtr native_pushToken = Android.Runtime.JNIEnv.NewString (pushToken);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_pushToken);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				Android.Runtime.JNIEnv.DeleteLocalRef (native_pushToken);
			}
		}

		/// <summary>
		/// The one-String, void connector for setReferrer.
		/// </summary>
		static Delegate GetSetReferrer_Ljava_lang_String_Handler ()
		{
			if (cb_setReferrer_Ljava_lang_String_ == null)
				cb_setReferrer_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetReferrer_Ljava_lang_String_);
			return cb_setReferrer_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the referrer string and forwards it to SetReferrer.
		/// </summary>
		static void n_SetReferrer_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_referrer)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string referrer = Android.Runtime.JNIEnv.GetString (native_referrer, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.SetReferrer (referrer);
		}

		[Register ("setReferrer", "(Ljava/lang/String;)V", "GetSetReferrer_Ljava_lang_String_Handler")]
		public unsafe virtual void SetReferrer (string? referrer)
		{
			// The referrer text crosses to Java as a single String argument.
			const string __id = "setReferrer.(Ljava/lang/String;)V";
			IntPtr native_referrer = Android.Runtime.JNIEnv.NewString (referrer);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_referrer);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				Android.Runtime.JNIEnv.DeleteLocalRef (native_referrer);
			}
		}

		/// <summary>
		/// The one-String, void connector for setTestOptions.
		/// </summary>
		static Delegate GetSetTestOptions_Ljava_lang_String_Handler ()
		{
			if (cb_setTestOptions_Ljava_lang_String_ == null)
				cb_setTestOptions_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetTestOptions_Ljava_lang_String_);
			return cb_setTestOptions_Ljava_lang_String_;
		}

		/// <summary>
		/// Test options arrive as one string and are forwarded without parsing.
		/// </summary>
		static void n_SetTestOptions_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_testOptionsString)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string testOptionsString = Android.Runtime.JNIEnv.GetString (native_testOptionsString, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.SetTestOptions (testOptionsString);
		}

		[Register ("setTestOptions", "(Ljava/lang/String;)V", "GetSetTestOptions_Ljava_lang_String_Handler")]
		public unsafe virtual void SetTestOptions (string? testOptionsString)
		{
			// One String parameter; the options text is passed to Java unchanged.
			const string __id = "setTestOptions.(Ljava/lang/String;)V";
			IntPtr native_testOptionsString = Android.Runtime.JNIEnv.NewString (testOptionsString);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_testOptionsString);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				Android.Runtime.JNIEnv.DeleteLocalRef (native_testOptionsString);
			}
		}

		/// <summary>
		/// Takes an android.webkit.WebView object reference; the delegate shape is one reference
		/// and a void return.
		/// </summary>
		static Delegate GetSetWebView_Landroid_webkit_WebView_Handler ()
		{
			if (cb_setWebView_Landroid_webkit_WebView_ == null)
				cb_setWebView_Landroid_webkit_WebView_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetWebView_Landroid_webkit_WebView_);
			return cb_setWebView_Landroid_webkit_WebView_;
		}

		/// <summary>
		/// Like setApplicationContext, this resolves a Java object handle to its .NET wrapper
		/// rather than copying a string.
		/// </summary>
		static void n_SetWebView_Landroid_webkit_WebView_ (IntPtr jnienv, IntPtr native__this, IntPtr native_webView)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// Nullable, with no check: a missing WebView reaches the override as whatever
			// GetObject returns.
			global::Android.Webkit.WebView? webView = global::Java.Lang.Object.GetObject<global::Android.Webkit.WebView> (native_webView, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.SetWebView (webView);
		}

		[Register ("setWebView", "(Landroid/webkit/WebView;)V", "GetSetWebView_Landroid_webkit_WebView_Handler")]
		public unsafe virtual void SetWebView (global::Android.Webkit.WebView? webView)
		{
			// The signature requires an android/webkit/WebView handle.
			const string __id = "setWebView.(Landroid/webkit/WebView;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null webView maps to IntPtr.Zero; otherwise the wrapper's existing handle is
				// used, so nothing is allocated or deleted.
				__args [0] = new JniArgumentValue (webView == null ? IntPtr.Zero : ((global::Java.Lang.Object) webView).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the WebView wrapper alive for the length of the Java call, for the same
				// reason as in SetApplicationContext.
				global::System.GC.KeepAlive (webView);
			}
		}

		/// <summary>
		/// A no-argument, void connector for teardown.
		/// </summary>
		static Delegate GetTeardownHandler ()
		{
			if (cb_teardown == null)
				cb_teardown = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Teardown);
			return cb_teardown;
		}

		/// <summary>
		/// Forwards Java teardown calls to a .NET override of Teardown.
		/// </summary>
		static void n_Teardown (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.Teardown ();
		}

		[Register ("teardown", "()V", "GetTeardownHandler")]
		public unsafe virtual void Teardown ()
		{
			// No parameters and no result, so only the method key is needed.
			const string __id = "teardown.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// A two-reference, void connector, one reference for each of trackAdRevenue's String
		/// arguments.
		/// </summary>
		static Delegate GetTrackAdRevenue_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_trackAdRevenue_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_trackAdRevenue_Ljava_lang_String_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_TrackAdRevenue_Ljava_lang_String_Ljava_lang_String_);
			return cb_trackAdRevenue_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// source and payload arrive in Java order and are both copied without taking ownership.
		/// </summary>
		static void n_TrackAdRevenue_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_source, IntPtr native_payload)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string source = Android.Runtime.JNIEnv.GetString (native_source, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string payload = Android.Runtime.JNIEnv.GetString (native_payload, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.TrackAdRevenue (source, payload);
		}

		[Register ("trackAdRevenue", "(Ljava/lang/String;Ljava/lang/String;)V", "GetTrackAdRevenue_Ljava_lang_String_Ljava_lang_String_Handler")]
		public unsafe virtual void TrackAdRevenue (string? source, string? payload)
		{
			// Signature of two Strings and a void return. The packing below must keep source first
			// and payload second.
			const string __id = "trackAdRevenue.(Ljava/lang/String;Ljava/lang/String;)V";
			IntPtr native_source = Android.Runtime.JNIEnv.NewString (source);
			IntPtr native_payload = Android.Runtime.JNIEnv.NewString (payload);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Slot 0 is source and slot 1 is payload; swapping them would still compile and
				// run.
				__args [0] = new JniArgumentValue (native_source);
				__args [1] = new JniArgumentValue (native_payload);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Both local references are freed after the call, even on failure.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_source);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_payload);
			}
		}

		/// <summary>
		/// The one-String, void connector for trackEvent.
		/// </summary>
		static Delegate GetTrackEvent_Ljava_lang_String_Handler ()
		{
			if (cb_trackEvent_Ljava_lang_String_ == null)
				cb_trackEvent_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_TrackEvent_Ljava_lang_String_);
			return cb_trackEvent_Ljava_lang_String_;
		}

		/// <summary>
		/// The event is passed as a single serialised string, adjustEventString, and forwarded
		/// unchanged.
		/// </summary>
		static void n_TrackEvent_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_adjustEventString)
		{
			global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Webbridge.AdjustBridgeInstance> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string adjustEventString = Android.Runtime.JNIEnv.GetString (native_adjustEventString, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.TrackEvent (adjustEventString);
		}

		[Register ("trackEvent", "(Ljava/lang/String;)V", "GetTrackEvent_Ljava_lang_String_Handler")]
		public unsafe virtual void TrackEvent (string? adjustEventString)
		{
			// One String parameter; the event text is not parsed on the .NET side.
			const string __id = "trackEvent.(Ljava/lang/String;)V";
			IntPtr native_adjustEventString = Android.Runtime.JNIEnv.NewString (adjustEventString);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_adjustEventString);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Deletes the event string's local reference once the Java call ends.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_adjustEventString);
			}
		}

		/// <summary>
		/// Declared last but, as a static readonly field, _members is initialized before it is
		/// first read, whatever its position in the file. It binds the Java class name to this
		/// managed type and caches method IDs under each __id key, so every handler, property and
		/// method above depends on it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/adjust/sdk/webbridge/AdjustBridgeInstance", typeof (AdjustBridgeInstance));
	}
}
