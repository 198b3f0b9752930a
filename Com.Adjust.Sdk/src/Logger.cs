/*
 * Exposes a Java logging object to .NET through JNI, in both directions. Managed calls such as
 * Debug or SetLogLevel turn their arguments into JNI local references, invoke the Java method
 * registered under the same name through the shared _members table, and release those references
 * afterwards. Java calls into a managed subclass that overrides one of these methods arrive at the
 * static n_ callbacks. Each callback looks up the managed peer, converts the JNI arguments and
 * dispatches to the virtual method. Each callback reaches the runtime through a Get...Handler
 * method, which builds its delegate on first use and caches it in a static cb_ field.
 */
using System;
using Android.Runtime;
using Java.Lang;

namespace Com.Adjust.Sdk
{
	/// <summary>
	/// The Register attribute ties this type to the Java class path shown. DoNotGenerateAcw means
	/// no Java callable wrapper is emitted for this type itself, because the Java class already
	/// exists. Implementing ILogger lets instances be passed wherever that interface is expected.
	/// </summary>
	[global::Android.Runtime.Register("com/adjust/sdk/Logger", DoNotGenerateAcw = true)]
	public class Logger : global::Java.Lang.Object, global::Com.Adjust.Sdk.ILogger
	{
		/// <summary>
		/// One lookup table serves every instance and method here. It resolves the Java class from
		/// the path string and caches method IDs keyed by the name-plus-signature strings used as
		/// __id below, so each Java method is looked up once rather than on every call.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers("com/adjust/sdk/Logger", typeof(Logger));

		internal static IntPtr class_ref {
			// Raw JNI handle of the Java class, for code in the same assembly that needs the class
			// reference directly.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Lets the helpers in Java.Lang.Object reach the same member table that this class
			// uses.
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the runtime which Java class and managed type this
		/// binding stands for. When the instance is a managed subclass, the invoke helpers call the
		/// Java implementation non-virtually, so an override that calls base does not loop back
		/// into itself.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists. The transfer value says
		/// whether the wrapper takes ownership of javaReference or must leave it to the caller.
		/// </summary>
		protected Logger(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Creates a new Java object through its no-argument constructor, whose signature is ()V.
		/// </summary>
		[global::Android.Runtime.Register(".ctor", "()V", "")]
		public unsafe Logger() : base(IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// The base constructor starts with no handle. A handle is present here only if the
			// runtime attached one while activating a Java-created instance, and in that case a
			// second Java object must not be made.
			if (Handle != IntPtr.Zero)
				return;

			// Passing GetType() lets the runtime pick the Java class that matches a managed
			// subclass rather than always this class, so that subclass overrides have a Java
			// counterpart.
			var __r = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
			// TransferLocalRef hands the local reference from StartCreateInstance to this wrapper,
			// which keeps a lasting reference and frees the local one. The handle must be set
			// before FinishCreateInstance runs the Java constructor against it.
			SetHandle(__r.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance("()V", this, null);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed calls of Assert; it stays null until the runtime
		/// first asks for it.
		/// </summary>
		static Delegate cb_Assert_Ljava_lang_String_arrayLjava_lang_Object_;

		/// <summary>
		/// Named as the third argument of Assert's Register attribute. The runtime calls it when
		/// binding a managed subclass that overrides Assert, and every call after the first returns
		/// the same delegate.
		/// </summary>
		static Delegate GetAssert_Ljava_lang_String_arrayLjava_lang_Object_Handler()
		{
			// CreateDelegate wraps the callback so that a managed exception thrown inside it is
			// handed back to Java instead of crossing the JNI boundary unhandled.
			if (cb_Assert_Ljava_lang_String_arrayLjava_lang_Object_ == null)
				cb_Assert_Ljava_lang_String_arrayLjava_lang_Object_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_Assert_Ljava_lang_String_arrayLjava_lang_Object_));
			return cb_Assert_Ljava_lang_String_arrayLjava_lang_Object_;
		}

		/// <summary>
		/// Entry point when Java calls Assert on an object whose managed peer overrides it. The
		/// PPLL marshal type matches its four pointer-sized arguments: the JNI environment, the
		/// target object, the string and the array.
		/// </summary>
		static void n_Assert_Ljava_lang_String_arrayLjava_lang_Object_(IntPtr jnienv, IntPtr native__this, IntPtr native_message, IntPtr native_parameters)
		{
			// DoNotTransfer is used because these JNI references belong to the calling Java frame,
			// so the wrapper must not free them.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Logger>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var message = global::Android.Runtime.JNIEnv.GetString(native_message, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// GetArray copies the Java Object[] into a new managed array. A null Java array gives
			// null here.
			var parameters = (global::Java.Lang.Object[]) global::Android.Runtime.JNIEnv.GetArray(native_parameters, global::Android.Runtime.JniHandleOwnership.DoNotTransfer, typeof(global::Java.Lang.Object));
			__this.Assert(message, parameters);
			// Writes the managed elements back into the Java array, so if the override replaced an
			// entry, the Java caller sees the change too.
			if (parameters != null)
				global::Android.Runtime.JNIEnv.CopyArray(parameters, native_parameters);
		}

		/// <summary>
		/// Forwards to the Java method registered as Assert, which takes a String and an Object[]
		/// and returns nothing. For example, Assert("bad %s", x) builds a Java String and a
		/// one-element Object[] holding x's Java peer, and passes both as the two JNI arguments.
		/// </summary>
		[global::Android.Runtime.Register("Assert", "(Ljava/lang/String;[Ljava/lang/Object;)V", "GetAssert_Ljava_lang_String_arrayLjava_lang_Object_Handler")]
		public virtual unsafe void Assert(string message, params global::Java.Lang.Object[] parameters)
		{
			// Both values become JNI local references. They must be released in the finally block
			// whatever the Java call does, including when it throws.
			var native_message = global::Android.Runtime.JNIEnv.NewString(message);
			var native_parameters = global::Android.Runtime.JNIEnv.NewArray(parameters);

			try {
				// The name and JNI signature together form the key that _members uses to find and
				// cache the Java method ID.
				const string __id = "Assert.(Ljava/lang/String;[Ljava/lang/Object;)V";
				// Two-slot argument buffer on the stack, filled in the order of the Java
				// parameters; it needs no freeing.
				Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [2];
				__args [0] = new Java.Interop.JniArgumentValue(native_message);
				__args [1] = new Java.Interop.JniArgumentValue(native_parameters);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_message);
				// Only a non-null managed array has a Java copy to sync. The Java method may have
				// changed that array in place, so its contents are copied back before the
				// reference is released.
				if (parameters != null) {
					global::Android.Runtime.JNIEnv.CopyArray (native_parameters, parameters);
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_parameters);
				}
				// Keeps the managed array and its element peers reachable until the Java call has
				// finished, so their Java objects are not collected while still in use.
				GC.KeepAlive (parameters);
			}
		}

		static Delegate cb_debug_Ljava_lang_String_arrayLjava_lang_Object_;

		/// <summary>
		/// Supplies the cached callback for overrides of Debug, built only on first request.
		/// </summary>
		static Delegate GetDebug_Ljava_lang_String_arrayLjava_lang_Object_Handler()
		{
			if (cb_debug_Ljava_lang_String_arrayLjava_lang_Object_ == null)
				cb_debug_Ljava_lang_String_arrayLjava_lang_Object_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_Debug_Ljava_lang_String_arrayLjava_lang_Object_));
			return cb_debug_Ljava_lang_String_arrayLjava_lang_Object_;
		}

		static void n_Debug_Ljava_lang_String_arrayLjava_lang_Object_(IntPtr jnienv, IntPtr native__this, IntPtr native_message, IntPtr native_parameters)
		{
			// Same conversion as the Assert callback, ending in a call to the managed Debug
			// override.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Logger>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var message = global::Android.Runtime.JNIEnv.GetString(native_message, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var parameters = (global::Java.Lang.Object[]) global::Android.Runtime.JNIEnv.GetArray(native_parameters, global::Android.Runtime.JniHandleOwnership.DoNotTransfer, typeof(global::Java.Lang.Object));
			__this.Debug(message, parameters);
			if (parameters != null)
				global::Android.Runtime.JNIEnv.CopyArray(parameters, native_parameters);
		}

		/// <summary>
		/// Forwards to the Java method debug. A call with no extra arguments passes an empty C#
		/// params array, so Java receives a zero-length Object[] rather than null.
		/// </summary>
		[global::Android.Runtime.Register("debug", "(Ljava/lang/String;[Ljava/lang/Object;)V", "GetDebug_Ljava_lang_String_arrayLjava_lang_Object_Handler")]
		public virtual unsafe void Debug(string message, params global::Java.Lang.Object[] parameters)
		{
			var native_message = global::Android.Runtime.JNIEnv.NewString(message);
			var native_parameters = global::Android.Runtime.JNIEnv.NewArray(parameters);

			try {
				const string __id = "debug.(Ljava/lang/String;[Ljava/lang/Object;)V";
				Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [2];
				__args [0] = new Java.Interop.JniArgumentValue(native_message);
				__args [1] = new Java.Interop.JniArgumentValue(native_parameters);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_message);
				if (parameters != null) {
					// Copying back happens before DeleteLocalRef because the array reference is
					// unusable once deleted.
					global::Android.Runtime.JNIEnv.CopyArray (native_parameters, parameters);
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_parameters);
				}
				GC.KeepAlive (parameters);
			}
		}

		static Delegate cb_error_Ljava_lang_String_arrayLjava_lang_Object_;

		static Delegate GetError_Ljava_lang_String_arrayLjava_lang_Object_Handler()
		{
			if (cb_error_Ljava_lang_String_arrayLjava_lang_Object_ == null)
				cb_error_Ljava_lang_String_arrayLjava_lang_Object_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_Error_Ljava_lang_String_arrayLjava_lang_Object_));
			return cb_error_Ljava_lang_String_arrayLjava_lang_Object_;
		}

		static void n_Error_Ljava_lang_String_arrayLjava_lang_Object_(IntPtr jnienv, IntPtr native__this, IntPtr native_message, IntPtr native_parameters)
		{
			// Same lookup as the other callbacks, dispatching to the managed Error override.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Logger>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var message = global::Android.Runtime.JNIEnv.GetString(native_message, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var parameters = (global::Java.Lang.Object[]) global::Android.Runtime.JNIEnv.GetArray(native_parameters, global::Android.Runtime.JniHandleOwnership.DoNotTransfer, typeof(global::Java.Lang.Object));
			__this.Error(message, parameters);
			if (parameters != null)
				global::Android.Runtime.JNIEnv.CopyArray(parameters, native_parameters);
		}

		/// <summary>
		/// Forwards to the Java method error. If a caller explicitly passes null for parameters,
		/// the copy-back and the array release in the finally block are both skipped.
		/// </summary>
		[global::Android.Runtime.Register("error", "(Ljava/lang/String;[Ljava/lang/Object;)V", "GetError_Ljava_lang_String_arrayLjava_lang_Object_Handler")]
		public virtual unsafe void Error(string message, params global::Java.Lang.Object[] parameters)
		{
			var native_message = global::Android.Runtime.JNIEnv.NewString(message);
			var native_parameters = global::Android.Runtime.JNIEnv.NewArray(parameters);

			try {
				const string __id = "error.(Ljava/lang/String;[Ljava/lang/Object;)V";
				Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [2];
				__args [0] = new Java.Interop.JniArgumentValue(native_message);
				__args [1] = new Java.Interop.JniArgumentValue(native_parameters);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_message);
				if (parameters != null) {
					global::Android.Runtime.JNIEnv.CopyArray (native_parameters, parameters);
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_parameters);
				}
				GC.KeepAlive (parameters);
			}
		}

		static Delegate cb_info_Ljava_lang_String_arrayLjava_lang_Object_;

		static Delegate GetInfo_Ljava_lang_String_arrayLjava_lang_Object_Handler()
		{
			if (cb_info_Ljava_lang_String_arrayLjava_lang_Object_ == null)
				cb_info_Ljava_lang_String_arrayLjava_lang_Object_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_Info_Ljava_lang_String_arrayLjava_lang_Object_));
			return cb_info_Ljava_lang_String_arrayLjava_lang_Object_;
		}

		static void n_Info_Ljava_lang_String_arrayLjava_lang_Object_(IntPtr jnienv, IntPtr native__this, IntPtr native_message, IntPtr native_parameters)
		{
			// Resolves the managed peer and dispatches to the Info override, with the same array
			// write-back as the other message callbacks.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Logger>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var message = global::Android.Runtime.JNIEnv.GetString(native_message, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var parameters = (global::Java.Lang.Object[]) global::Android.Runtime.JNIEnv.GetArray(native_parameters, global::Android.Runtime.JniHandleOwnership.DoNotTransfer, typeof(global::Java.Lang.Object));
			__this.Info(message, parameters);
			if (parameters != null)
				global::Android.Runtime.JNIEnv.CopyArray(parameters, native_parameters);
		}

		/// <summary>
		/// Forwards to the Java method info. The finally block runs even if the Java method throws,
		/// so no local reference outlives this call, and the Java exception then reaches the caller
		/// as a managed exception.
		/// </summary>
		[global::Android.Runtime.Register("info", "(Ljava/lang/String;[Ljava/lang/Object;)V", "GetInfo_Ljava_lang_String_arrayLjava_lang_Object_Handler")]
		public virtual unsafe void Info(string message, params global::Java.Lang.Object[] parameters)
		{
			var native_message = global::Android.Runtime.JNIEnv.NewString(message);
			var native_parameters = global::Android.Runtime.JNIEnv.NewArray(parameters);

			try {
				const string __id = "info.(Ljava/lang/String;[Ljava/lang/Object;)V";
				Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [2];
				__args [0] = new Java.Interop.JniArgumentValue(native_message);
				__args [1] = new Java.Interop.JniArgumentValue(native_parameters);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_message);
				if (parameters != null) {
					global::Android.Runtime.JNIEnv.CopyArray (native_parameters, parameters);
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_parameters);
				}
				GC.KeepAlive (parameters);
			}
		}

		static Delegate cb_lockLogLevel;

		/// <summary>
		/// Delegate for overrides of LockLogLevel, created once and then reused.
		/// </summary>
		static Delegate GetLockLogLevelHandler()
		{
			if (cb_lockLogLevel == null)
				cb_lockLogLevel = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_LockLogLevel));
			return cb_lockLogLevel;
		}

		/// <summary>
		/// The PP marshal type carries only the environment and target pointers, which matches the
		/// ()V signature.
		/// </summary>
		static void n_LockLogLevel(IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Logger>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.LockLogLevel();
		}

		/// <summary>
		/// Calls the Java method lockLogLevel with no arguments, so a null argument pointer is
		/// passed and there is nothing to release.
		/// </summary>
		[global::Android.Runtime.Register("lockLogLevel", "()V", "GetLockLogLevelHandler")]
		public virtual unsafe void LockLogLevel()
		{
			const string __id = "lockLogLevel.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		static Delegate cb_setLogLevel_Lcom_adjust_sdk_LogLevel_Z;

		static Delegate GetSetLogLevel_Lcom_adjust_sdk_LogLevel_ZHandler()
		{
			if (cb_setLogLevel_Lcom_adjust_sdk_LogLevel_Z == null)
				cb_setLogLevel_Lcom_adjust_sdk_LogLevel_Z = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLZ_V(n_SetLogLevel_Lcom_adjust_sdk_LogLevel_Z));
			return cb_setLogLevel_Lcom_adjust_sdk_LogLevel_Z;
		}

		/// <summary>
		/// The PPLZ marshal type carries the environment, the target, one object reference and a
		/// JNI boolean, matching the (LogLevel, boolean) signature.
		/// </summary>
		static void n_SetLogLevel_Lcom_adjust_sdk_LogLevel_Z(IntPtr jnienv, IntPtr native__this, IntPtr native_logLevel, bool isProductionEnvironment)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Logger>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The LogLevel argument is a Java object, so it is wrapped as its managed peer rather
			// than copied the way strings and arrays are.
			var logLevel = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.LogLevel>(native_logLevel, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.SetLogLevel(logLevel, isProductionEnvironment);
		}

		/// <summary>
		/// Passes the LogLevel's existing Java handle directly, so no local reference is created or
		/// freed. A null logLevel is sent as a Java null through IntPtr.Zero, and the boolean goes
		/// in the second slot to match the Z in the signature.
		/// </summary>
		[global::Android.Runtime.Register("setLogLevel", "(Lcom/adjust/sdk/LogLevel;Z)V", "GetSetLogLevel_Lcom_adjust_sdk_LogLevel_ZHandler")]
		public virtual unsafe void SetLogLevel(global::Com.Adjust.Sdk.LogLevel logLevel, bool isProductionEnvironment)
		{
			try {
				const string __id = "setLogLevel.(Lcom/adjust/sdk/LogLevel;Z)V";
				Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [2];
				__args [0] = new Java.Interop.JniArgumentValue(logLevel == null ? IntPtr.Zero : ((global::Java.Lang.Object) logLevel).Handle);
				__args [1] = new Java.Interop.JniArgumentValue(isProductionEnvironment);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps logLevel reachable until the call returns, so its handle stays valid while
				// Java reads it.
				GC.KeepAlive (logLevel);
			}
		}

		static Delegate cb_setLogLevelString_Ljava_lang_String_Z;

		static Delegate GetSetLogLevelString_Ljava_lang_String_ZHandler()
		{
			if (cb_setLogLevelString_Ljava_lang_String_Z == null)
				cb_setLogLevelString_Ljava_lang_String_Z = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLZ_V(n_SetLogLevelString_Ljava_lang_String_Z));
			return cb_setLogLevelString_Ljava_lang_String_Z;
		}

		static void n_SetLogLevelString_Ljava_lang_String_Z(IntPtr jnienv, IntPtr native__this, IntPtr native_logLevelString, bool isProductionEnvironment)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Logger>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The Java string is copied into a managed string, so unlike the array callbacks
			// nothing needs writing back after the call.
			var logLevelString = global::Android.Runtime.JNIEnv.GetString(native_logLevelString, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.SetLogLevelString(logLevelString, isProductionEnvironment);
		}

		/// <summary>
		/// Text variant of SetLogLevel: the level is sent as a Java String instead of a LogLevel
		/// object, and that string is the only local reference to release.
		/// </summary>
		[global::Android.Runtime.Register("setLogLevelString", "(Ljava/lang/String;Z)V", "GetSetLogLevelString_Ljava_lang_String_ZHandler")]
		public virtual unsafe void SetLogLevelString(string logLevelString, bool isProductionEnvironment)
		{
			var native_logLevelString = global::Android.Runtime.JNIEnv.NewString(logLevelString);
			try {
				const string __id = "setLogLevelString.(Ljava/lang/String;Z)V";
				Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [2];
				__args [0] = new Java.Interop.JniArgumentValue(native_logLevelString);
				__args [1] = new Java.Interop.JniArgumentValue(isProductionEnvironment);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Released in finally so the string reference is freed even when the Java call
				// throws.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_logLevelString);
			}
		}

		static Delegate cb_verbose_Ljava_lang_String_arrayLjava_lang_Object_;

		static Delegate GetVerbose_Ljava_lang_String_arrayLjava_lang_Object_Handler()
		{
			if (cb_verbose_Ljava_lang_String_arrayLjava_lang_Object_ == null)
				cb_verbose_Ljava_lang_String_arrayLjava_lang_Object_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_Verbose_Ljava_lang_String_arrayLjava_lang_Object_));
			return cb_verbose_Ljava_lang_String_arrayLjava_lang_Object_;
		}

		/// <summary>
		/// Dispatches Java calls of verbose to the managed Verbose override, copying any changes to
		/// the array back afterwards.
		/// </summary>
		static void n_Verbose_Ljava_lang_String_arrayLjava_lang_Object_(IntPtr jnienv, IntPtr native__this, IntPtr native_message, IntPtr native_parameters)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Logger>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var message = global::Android.Runtime.JNIEnv.GetString(native_message, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var parameters = (global::Java.Lang.Object[]) global::Android.Runtime.JNIEnv.GetArray(native_parameters, global::Android.Runtime.JniHandleOwnership.DoNotTransfer, typeof(global::Java.Lang.Object));
			__this.Verbose(message, parameters);
			if (parameters != null)
				global::Android.Runtime.JNIEnv.CopyArray(parameters, native_parameters);
		}

		/// <summary>
		/// Forwards to the Java method verbose with the same string and array handling as the other
		/// message methods.
		/// </summary>
		[global::Android.Runtime.Register("verbose", "(Ljava/lang/String;[Ljava/lang/Object;)V", "GetVerbose_Ljava_lang_String_arrayLjava_lang_Object_Handler")]
		public virtual unsafe void Verbose(string message, params global::Java.Lang.Object[] parameters)
		{
			var native_message = global::Android.Runtime.JNIEnv.NewString(message);
			var native_parameters = global::Android.Runtime.JNIEnv.NewArray(parameters);

			try {
				const string __id = "verbose.(Ljava/lang/String;[Ljava/lang/Object;)V";
				Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [2];
				__args [0] = new Java.Interop.JniArgumentValue(native_message);
				__args [1] = new Java.Interop.JniArgumentValue(native_parameters);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_message);
				if (parameters != null) {
					global::Android.Runtime.JNIEnv.CopyArray (native_parameters, parameters);
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_parameters);
				}
				// As with the other message methods, keeps the managed arguments alive until after
				// the JNI call.
				GC.KeepAlive (parameters);
			}
		}

		static Delegate cb_warn_Ljava_lang_String_arrayLjava_lang_Object_;

		static Delegate GetWarn_Ljava_lang_String_arrayLjava_lang_Object_Handler()
		{
			if (cb_warn_Ljava_lang_String_arrayLjava_lang_Object_ == null)
				cb_warn_Ljava_lang_String_arrayLjava_lang_Object_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_Warn_Ljava_lang_String_arrayLjava_lang_Object_));
			return cb_warn_Ljava_lang_String_arrayLjava_lang_Object_;
		}

		/// <summary>
		/// Dispatches Java calls of warn to the managed Warn override.
		/// </summary>
		static void n_Warn_Ljava_lang_String_arrayLjava_lang_Object_(IntPtr jnienv, IntPtr native__this, IntPtr native_message, IntPtr native_parameters)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Logger>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var message = global::Android.Runtime.JNIEnv.GetString(native_message, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var parameters = (global::Java.Lang.Object[]) global::Android.Runtime.JNIEnv.GetArray(native_parameters, global::Android.Runtime.JniHandleOwnership.DoNotTransfer, typeof(global::Java.Lang.Object));
			__this.Warn(message, parameters);
			if (parameters != null)
				global::Android.Runtime.JNIEnv.CopyArray(parameters, native_parameters);
		}

		/// <summary>
		/// Forwards to the Java method warn. Message and parameters are passed unchanged, with no
		/// formatting done on the managed side.
		/// </summary>
		[global::Android.Runtime.Register("warn", "(Ljava/lang/String;[Ljava/lang/Object;)V", "GetWarn_Ljava_lang_String_arrayLjava_lang_Object_Handler")]
		public virtual unsafe void Warn(string message, params global::Java.Lang.Object[] parameters)
		{
			var native_message = global::Android.Runtime.JNIEnv.NewString(message);
			var native_parameters = global::Android.Runtime.JNIEnv.NewArray(parameters);

			try {
				const string __id = "warn.(Ljava/lang/String;[Ljava/lang/Object;)V";
				Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [2];
				__args [0] = new Java.Interop.JniArgumentValue(native_message);
				__args [1] = new Java.Interop.JniArgumentValue(native_parameters);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_message);
				if (parameters != null) {
					global::Android.Runtime.JNIEnv.CopyArray (native_parameters, parameters);
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_parameters);
				}
				GC.KeepAlive (parameters);
			}
		}

		static Delegate cb_warnInProduction_Ljava_lang_String_arrayLjava_lang_Object_;

		static Delegate GetWarnInProduction_Ljava_lang_String_arrayLjava_lang_Object_Handler()
		{
			if (cb_warnInProduction_Ljava_lang_String_arrayLjava_lang_Object_ == null)
				cb_warnInProduction_Ljava_lang_String_arrayLjava_lang_Object_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_WarnInProduction_Ljava_lang_String_arrayLjava_lang_Object_));
			return cb_warnInProduction_Ljava_lang_String_arrayLjava_lang_Object_;
		}

		static void n_WarnInProduction_Ljava_lang_String_arrayLjava_lang_Object_(IntPtr jnienv, IntPtr native__this, IntPtr native_message, IntPtr native_parameters)
		{
			// Resolves the peer for a Java call of warnInProduction and hands the converted
			// arguments to the managed override.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Adjust.Sdk.Logger>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var message = global::Android.Runtime.JNIEnv.GetString(native_message, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			var parameters = (global::Java.Lang.Object[]) global::Android.Runtime.JNIEnv.GetArray(native_parameters, global::Android.Runtime.JniHandleOwnership.DoNotTransfer, typeof(global::Java.Lang.Object));
			__this.WarnInProduction(message, parameters);
			if (parameters != null)
				global::Android.Runtime.JNIEnv.CopyArray(parameters, native_parameters);
		}

		/// <summary>
		/// Forwards to the Java method warnInProduction, with argument handling identical to Warn.
		/// Only the registered Java name and signature differ.
		/// </summary>
		[global::Android.Runtime.Register("warnInProduction", "(Ljava/lang/String;[Ljava/lang/Object;)V", "GetWarnInProduction_Ljava_lang_String_arrayLjava_lang_Object_Handler")]
		public virtual unsafe void WarnInProduction(string message, params global::Java.Lang.Object[] parameters)
		{
			var native_message = global::Android.Runtime.JNIEnv.NewString(message);
			var native_parameters = global::Android.Runtime.JNIEnv.NewArray(parameters);

			try {
				const string __id = "warnInProduction.(Ljava/lang/String;[Ljava/lang/Object;)V";
				Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [2];
				__args [0] = new Java.Interop.JniArgumentValue(native_message);
				__args [1] = new Java.Interop.JniArgumentValue(native_parameters);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_message);
				if (parameters != null) {
					global::Android.Runtime.JNIEnv.CopyArray (native_parameters, parameters);
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_parameters);
				}
				// Last use of parameters, after the copy-back, so the array cannot be collected
				// mid-call.
				GC.KeepAlive (parameters);
			}
		}
	}
}
