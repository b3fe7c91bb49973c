/*
 * Lets managed code call a Java object that implements the `WifiHandler` interface, and lets Java
 * call managed `IWifiHandler` implementations. On construction the handle is checked against the
 * interface class, and a global reference to the object's actual runtime class is kept for method
 * lookups until `Dispose`. Each outgoing member resolves its JNI method ID on that class on first
 * use, packs its arguments into a stack-allocated `JValue` array, and calls through `JNIEnv`. Each
 * incoming `n_` callback finds the managed implementation, converts Java strings and objects to
 * managed ones, and forwards the call. The matching handler method builds that callback's delegate
 * once and keeps it in a static field.
 */
using System;
using Android.Runtime;

namespace Com.Fenlaro.Android.Linkup.Wifi_connection {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/interface[@name='WifiHandler']"
	[global::Android.Runtime.RegisterAttribute ("com/fenlaro/android/linkup/wifi_connection/WifiHandler", DoNotGenerateAcw=true)]
	internal class IWifiHandlerInvoker : Java.Lang.Object, global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler {
		/// <summary>
		/// Global reference to the wrapped object's own runtime class, not the interface class.
		/// Method IDs are looked up here, so they belong to this instance and are cached in
		/// instance fields rather than static ones.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Uses the per-instance class reference, so the threshold is the wrapped object's concrete
		/// Java class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IWifiHandlerInvoker); }
		}

		/// <summary>
		/// Returns the managed object for a Java handle, with `transfer` deciding who owns the
		/// handle afterwards.
		/// </summary>
		public static global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base constructor argument, so an object that is not a `WifiHandler` is
		/// rejected before the base wrapper takes the handle.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			// The exception message names the Java class the handle actually belongs to, which
			// shows what was passed in by mistake.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.fenlaro.android.linkup.wifi_connection.WifiHandler"));
			return handle;
		}

		/// <summary>
		/// Releases the class reference before the base wrapper disposes the object handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			// Zeroing the field means a second `Dispose` skips `DeleteGlobalRef` rather than
			// deleting the same reference twice.
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IWifiHandlerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// `GetObjectClass` returns a local reference, which is valid only within the current
			// JNI frame.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			// The global reference keeps the class usable across later calls from any thread until
			// `Dispose` deletes it.
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Delegate cache for Java calls into a managed implementation's `CurrentNetworkID`.
		/// </summary>
		static Delegate cb_getCurrentNetworkID;
#pragma warning disable 0169
		static Delegate GetGetCurrentNetworkIDHandler ()
		{
			if (cb_getCurrentNetworkID == null)
				cb_getCurrentNetworkID = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetCurrentNetworkID);
			return cb_getCurrentNetworkID;
		}

		/// <summary>
		/// Java calls this with its own references, so the peer is resolved with `DoNotTransfer`
		/// and the managed property value is returned unchanged as a JNI int.
		/// </summary>
		static int n_GetCurrentNetworkID (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CurrentNetworkID;
		}
#pragma warning restore 0169

		IntPtr id_getCurrentNetworkID;
		/// <summary>
		/// Reads the value by calling the Java `getCurrentNetworkID` method on each access. The
		/// descriptor `()I` means no arguments and an int result.
		/// </summary>
		public unsafe int CurrentNetworkID {
			get {
				if (id_getCurrentNetworkID == IntPtr.Zero)
					id_getCurrentNetworkID = JNIEnv.GetMethodID (class_ref, "getCurrentNetworkID", "()I");
				return JNIEnv.CallIntMethod  (Handle, id_getCurrentNetworkID);
			}
		}

		static Delegate cb_isReceiverRegistrated;
#pragma warning disable 0169
		static Delegate GetIsReceiverRegistratedHandler ()
		{
			if (cb_isReceiverRegistrated == null)
				cb_isReceiverRegistrated = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsReceiverRegistrated);
			return cb_isReceiverRegistrated;
		}

		/// <summary>
		/// Forwards Java `isReceiverRegistrated` calls to the managed property.
		/// </summary>
		static bool n_IsReceiverRegistrated (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsReceiverRegistrated;
		}
#pragma warning restore 0169

		IntPtr id_isReceiverRegistrated;
		/// <summary>
		/// Calls Java `isReceiverRegistrated` on each read. The descriptor `()Z` means no arguments
		/// and a boolean result.
		/// </summary>
		public unsafe bool IsReceiverRegistrated {
			get {
				if (id_isReceiverRegistrated == IntPtr.Zero)
					id_isReceiverRegistrated = JNIEnv.GetMethodID (class_ref, "isReceiverRegistrated", "()Z");
				return JNIEnv.CallBooleanMethod  (Handle, id_isReceiverRegistrated);
			}
		}

		static Delegate cb_connectToNetwork_I;
#pragma warning disable 0169
		static Delegate GetConnectToNetwork_IHandler ()
		{
			if (cb_connectToNetwork_I == null)
				cb_connectToNetwork_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_ConnectToNetwork_I);
			return cb_connectToNetwork_I;
		}

		/// <summary>
		/// Forwards the int argument as is, because primitives need no conversion across JNI.
		/// </summary>
		static void n_ConnectToNetwork_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ConnectToNetwork (p0);
		}
#pragma warning restore 0169

		IntPtr id_connectToNetwork_I;
		/// <summary>
		/// Calls the Java `connectToNetwork(int)` overload. The descriptor `(I)V` separates it from
		/// the two-string overload of the same name.
		/// </summary>
		public unsafe void ConnectToNetwork (int p0)
		{
			if (id_connectToNetwork_I == IntPtr.Zero)
				id_connectToNetwork_I = JNIEnv.GetMethodID (class_ref, "connectToNetwork", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_connectToNetwork_I, __args);
		}

		static Delegate cb_connectToNetwork_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetConnectToNetwork_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_connectToNetwork_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_connectToNetwork_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ConnectToNetwork_Ljava_lang_String_Ljava_lang_String_);
			return cb_connectToNetwork_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts both Java strings to managed strings without taking ownership, then returns the
		/// managed result as the JNI int.
		/// </summary>
		static int n_ConnectToNetwork_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.ConnectToNetwork (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_connectToNetwork_Ljava_lang_String_Ljava_lang_String_;
		/// <summary>
		/// Calls the Java `connectToNetwork(String, String)` overload and returns its int result.
		/// </summary>
		public unsafe int ConnectToNetwork (string p0, string p1)
		{
			if (id_connectToNetwork_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_connectToNetwork_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "connectToNetwork", "(Ljava/lang/String;Ljava/lang/String;)I");
			// Each managed string becomes a new Java string held by a local reference.
			var native_p0 = JNIEnv.NewString (p0);
			var native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			var __ret = JNIEnv.CallIntMethod  (Handle, id_connectToNetwork_Ljava_lang_String_Ljava_lang_String_, __args);
			// Both local references are deleted once the call has returned, so repeated calls from
			// one long-running native frame do not pile them up.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}

		static Delegate cb_disconnectFromNetwork_ZZ;
#pragma warning disable 0169
		static Delegate GetDisconnectFromNetwork_ZZHandler ()
		{
			if (cb_disconnectFromNetwork_ZZ == null)
				cb_disconnectFromNetwork_ZZ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, bool, bool>) n_DisconnectFromNetwork_ZZ);
			return cb_disconnectFromNetwork_ZZ;
		}

		/// <summary>
		/// Both booleans are forwarded in their original order to the managed
		/// `DisconnectFromNetwork`.
		/// </summary>
		static bool n_DisconnectFromNetwork_ZZ (IntPtr jnienv, IntPtr native__this, bool p0, bool p1)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DisconnectFromNetwork (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_disconnectFromNetwork_ZZ;
		/// <summary>
		/// `(ZZ)Z` describes two booleans in and one boolean out. The argument order in `__args`
		/// must match the order in that descriptor.
		/// </summary>
		public unsafe bool DisconnectFromNetwork (bool p0, bool p1)
		{
			if (id_disconnectFromNetwork_ZZ == IntPtr.Zero)
				id_disconnectFromNetwork_ZZ = JNIEnv.GetMethodID (class_ref, "disconnectFromNetwork", "(ZZ)Z");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			return JNIEnv.CallBooleanMethod  (Handle, id_disconnectFromNetwork_ZZ, __args);
		}

		static Delegate cb_forgetNetwork_I;
#pragma warning disable 0169
		static Delegate GetForgetNetwork_IHandler ()
		{
			if (cb_forgetNetwork_I == null)
				cb_forgetNetwork_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_ForgetNetwork_I);
			return cb_forgetNetwork_I;
		}

		/// <summary>
		/// Forwards the int argument to the managed `ForgetNetwork` and returns its boolean result
		/// to Java.
		/// </summary>
		static bool n_ForgetNetwork_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ForgetNetwork (p0);
		}
#pragma warning restore 0169

		IntPtr id_forgetNetwork_I;
		/// <summary>
		/// Calls Java `forgetNetwork` with descriptor `(I)Z` and returns its boolean result
		/// unchanged.
		/// </summary>
		public unsafe bool ForgetNetwork (int p0)
		{
			if (id_forgetNetwork_I == IntPtr.Zero)
				id_forgetNetwork_I = JNIEnv.GetMethodID (class_ref, "forgetNetwork", "(I)Z");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return JNIEnv.CallBooleanMethod  (Handle, id_forgetNetwork_I, __args);
		}

		static Delegate cb_isExpectedNetwork_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetIsExpectedNetwork_Ljava_lang_String_Handler ()
		{
			if (cb_isExpectedNetwork_Ljava_lang_String_ == null)
				cb_isExpectedNetwork_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IsExpectedNetwork_Ljava_lang_String_);
			return cb_isExpectedNetwork_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string argument without taking ownership before calling the managed
		/// `IsExpectedNetwork`.
		/// </summary>
		static bool n_IsExpectedNetwork_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.IsExpectedNetwork (p0);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_isExpectedNetwork_Ljava_lang_String_;
		/// <summary>
		/// Passes the string as a new Java string, then deletes that local reference after the
		/// boolean result is read.
		/// </summary>
		public unsafe bool IsExpectedNetwork (string p0)
		{
			if (id_isExpectedNetwork_Ljava_lang_String_ == IntPtr.Zero)
				id_isExpectedNetwork_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "isExpectedNetwork", "(Ljava/lang/String;)Z");
			var native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			var __ret = JNIEnv.CallBooleanMethod  (Handle, id_isExpectedNetwork_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate cb_registrateBroadcastReceiver_Landroid_app_Activity_;
#pragma warning disable 0169
		static Delegate GetRegistrateBroadcastReceiver_Landroid_app_Activity_Handler ()
		{
			if (cb_registrateBroadcastReceiver_Landroid_app_Activity_ == null)
				cb_registrateBroadcastReceiver_Landroid_app_Activity_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegistrateBroadcastReceiver_Landroid_app_Activity_);
			return cb_registrateBroadcastReceiver_Landroid_app_Activity_;
		}

		/// <summary>
		/// Resolves the `Activity` argument to its managed wrapper before forwarding the call.
		/// </summary>
		static void n_RegistrateBroadcastReceiver_Landroid_app_Activity_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RegistrateBroadcastReceiver (p0);
		}
#pragma warning restore 0169

		IntPtr id_registrateBroadcastReceiver_Landroid_app_Activity_;
		/// <summary>
		/// The `JValue` is built from the `Activity` wrapper's existing handle, so no local
		/// reference is created and none needs deleting.
		/// </summary>
		public unsafe void RegistrateBroadcastReceiver (global::Android.App.Activity p0)
		{
			if (id_registrateBroadcastReceiver_Landroid_app_Activity_ == IntPtr.Zero)
				id_registrateBroadcastReceiver_Landroid_app_Activity_ = JNIEnv.GetMethodID (class_ref, "registrateBroadcastReceiver", "(Landroid/app/Activity;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_registrateBroadcastReceiver_Landroid_app_Activity_, __args);
		}

		static Delegate cb_unregistrateBroadcastReviver_Landroid_app_Activity_;
#pragma warning disable 0169
		static Delegate GetUnregistrateBroadcastReviver_Landroid_app_Activity_Handler ()
		{
			if (cb_unregistrateBroadcastReviver_Landroid_app_Activity_ == null)
				cb_unregistrateBroadcastReviver_Landroid_app_Activity_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_UnregistrateBroadcastReviver_Landroid_app_Activity_);
			return cb_unregistrateBroadcastReviver_Landroid_app_Activity_;
		}

		/// <summary>
		/// Resolves the `Activity` argument to its managed wrapper and returns the managed boolean
		/// result to Java.
		/// </summary>
		static bool n_UnregistrateBroadcastReviver_Landroid_app_Activity_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.UnregistrateBroadcastReviver (p0);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_unregistrateBroadcastReviver_Landroid_app_Activity_;
		/// <summary>
		/// Calls Java `unregistrateBroadcastReviver` with descriptor `(Landroid/app/Activity;)Z`
		/// and returns its boolean result.
		/// </summary>
		public unsafe bool UnregistrateBroadcastReviver (global::Android.App.Activity p0)
		{
			if (id_unregistrateBroadcastReviver_Landroid_app_Activity_ == IntPtr.Zero)
				id_unregistrateBroadcastReviver_Landroid_app_Activity_ = JNIEnv.GetMethodID (class_ref, "unregistrateBroadcastReviver", "(Landroid/app/Activity;)Z");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			var __ret = JNIEnv.CallBooleanMethod  (Handle, id_unregistrateBroadcastReviver_Landroid_app_Activity_, __args);
			return __ret;
		}

		/// <summary>
		/// The interface class is resolved once, when this type is first initialized, and every
		/// instance's `Validate` check shares it.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/fenlaro/android/linkup/wifi_connection/WifiHandler");
	}
}
