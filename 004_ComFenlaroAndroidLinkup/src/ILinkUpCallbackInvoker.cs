using System;
using Android.Runtime;

namespace Com.Fenlaro.Android.Linkup {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.fenlaro.android.linkup']/interface[@name='ILinkUpCallback']"
	[global::Android.Runtime.Register ("com/fenlaro/android/linkup/ILinkUpCallback", DoNotGenerateAcw=true)]
	internal class ILinkUpCallbackInvoker : global::Java.Lang.Object, global::Com.Fenlaro.Android.Linkup.ILinkUpCallback {
		/// <summary>
		/// Global reference to the Java object's runtime class. The method IDs below are looked up
		/// on it, so it must stay valid until Dispose releases it.
		/// </summary>
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ILinkUpCallbackInvoker); }
		}

		public static global::Com.Fenlaro.Android.Linkup.ILinkUpCallback GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.ILinkUpCallback> (handle, transfer);
		}

		/// <summary>
		/// Rejects a handle whose Java object does not implement ILinkUpCallback. The
		/// InvalidCastException names the actual Java class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			// java_class_ref is resolved by the static initializer of the last field, before any
			// instance can be built.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.fenlaro.android.linkup.ILinkUpCallback"));
			return handle;
		}

		/// <summary>
		/// Releases the class reference before the base dispose. Zeroing it makes a second Dispose
		/// skip the delete, so the reference is never freed twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs inside the base-constructor call, so a handle of the wrong type fails
		/// before the wrapper keeps any reference.
		/// </summary>
		public ILinkUpCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Handle is set by the base constructor by now. The local class reference ends with
			// the current JNI frame, so it is promoted to a global one and the local is freed.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Delegate created once per type on first request and reused afterwards. Warning 0169 is
		/// suppressed because no C# code here calls these handlers.
		/// </summary>
		static Delegate cb_onDeviceSelected_Landroid_net_wifi_ScanResult_;
#pragma warning disable 0169
		static Delegate GetOnDeviceSelected_Landroid_net_wifi_ScanResult_Handler ()
		{
			if (cb_onDeviceSelected_Landroid_net_wifi_ScanResult_ == null)
				cb_onDeviceSelected_Landroid_net_wifi_ScanResult_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnDeviceSelected_Landroid_net_wifi_ScanResult_);
			return cb_onDeviceSelected_Landroid_net_wifi_ScanResult_;
		}

		/// <summary>
		/// Java-to-managed entry point. The Java "this" and the argument are wrapped with
		/// DoNotTransfer, so their references stay owned by the caller.
		/// </summary>
		static void n_OnDeviceSelected_Landroid_net_wifi_ScanResult_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Fenlaro.Android.Linkup.ILinkUpCallback __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.ILinkUpCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Net.Wifi.ScanResult p0 = global::Java.Lang.Object.GetObject<global::Android.Net.Wifi.ScanResult> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnDeviceSelected (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID looked up on the first call and then cached for this instance. The lookup uses
		/// class_ref, so it fails after Dispose.
		/// </summary>
		IntPtr id_onDeviceSelected_Landroid_net_wifi_ScanResult_;
		public unsafe void OnDeviceSelected (global::Android.Net.Wifi.ScanResult p0)
		{
			if (id_onDeviceSelected_Landroid_net_wifi_ScanResult_ == IntPtr.Zero)
				id_onDeviceSelected_Landroid_net_wifi_ScanResult_ = JNIEnv.GetMethodID (class_ref, "onDeviceSelected", "(Landroid/net/wifi/ScanResult;)V");
			// One slot, in the order of the signature "(Landroid/net/wifi/ScanResult;)V".
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_onDeviceSelected_Landroid_net_wifi_ScanResult_, __args);
		}

		static Delegate cb_onError_IILjava_lang_String_Ljava_lang_Exception_;
#pragma warning disable 0169
		static Delegate GetOnError_IILjava_lang_String_Ljava_lang_Exception_Handler ()
		{
			if (cb_onError_IILjava_lang_String_Ljava_lang_Exception_ == null)
				cb_onError_IILjava_lang_String_Ljava_lang_Exception_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int, IntPtr, IntPtr>) n_OnError_IILjava_lang_String_Ljava_lang_Exception_);
			return cb_onError_IILjava_lang_String_Ljava_lang_Exception_;
		}

		static void n_OnError_IILjava_lang_String_Ljava_lang_Exception_ (IntPtr jnienv, IntPtr native__this, int p0, int p1, IntPtr native_p2, IntPtr native_p3)
		{
			global::Com.Fenlaro.Android.Linkup.ILinkUpCallback __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.ILinkUpCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java string is copied into a managed string. The Java exception is only wrapped.
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Exception p3 = global::Java.Lang.Object.GetObject<global::Java.Lang.Exception> (native_p3, JniHandleOwnership.DoNotTransfer);
			__this.OnError (p0, p1, p2, p3);
		}
#pragma warning restore 0169

		IntPtr id_onError_IILjava_lang_String_Ljava_lang_Exception_;
		public unsafe void OnError (int p0, int p1, string p2, global::Java.Lang.Exception p3)
		{
			if (id_onError_IILjava_lang_String_Ljava_lang_Exception_ == IntPtr.Zero)
				id_onError_IILjava_lang_String_Ljava_lang_Exception_ = JNIEnv.GetMethodID (class_ref, "onError", "(IILjava/lang/String;Ljava/lang/Exception;)V");
			// NewString creates a local reference. The finally deletes it even when the Java call
			// throws.
			IntPtr native_p2 = JNIEnv.NewString (p2);
			try {
				// Slots follow "(IILjava/lang/String;Ljava/lang/Exception;)V": two ints, then the
				// string, then the exception.
				JValue* __args = stackalloc JValue [4];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (native_p2);
				__args [3] = new JValue (p3);
				JNIEnv.CallVoidMethod (Handle, id_onError_IILjava_lang_String_Ljava_lang_Exception_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p2);
			}
		}

		static Delegate cb_onReceived_IILcom_fenlaro_android_linkup_json_ResultJSON_;
#pragma warning disable 0169
		static Delegate GetOnReceived_IILcom_fenlaro_android_linkup_json_ResultJSON_Handler ()
		{
			if (cb_onReceived_IILcom_fenlaro_android_linkup_json_ResultJSON_ == null)
				cb_onReceived_IILcom_fenlaro_android_linkup_json_ResultJSON_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int, IntPtr>) n_OnReceived_IILcom_fenlaro_android_linkup_json_ResultJSON_);
			return cb_onReceived_IILcom_fenlaro_android_linkup_json_ResultJSON_;
		}

		static void n_OnReceived_IILcom_fenlaro_android_linkup_json_ResultJSON_ (IntPtr jnienv, IntPtr native__this, int p0, int p1, IntPtr native_p2)
		{
			global::Com.Fenlaro.Android.Linkup.ILinkUpCallback __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.ILinkUpCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Fenlaro.Android.Linkup.Json.ResultJSON p2 = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Json.ResultJSON> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.OnReceived (p0, p1, p2);
		}
#pragma warning restore 0169

		IntPtr id_onReceived_IILcom_fenlaro_android_linkup_json_ResultJSON_;
		public unsafe void OnReceived (int p0, int p1, global::Com.Fenlaro.Android.Linkup.Json.ResultJSON p2)
		{
			if (id_onReceived_IILcom_fenlaro_android_linkup_json_ResultJSON_ == IntPtr.Zero)
				id_onReceived_IILcom_fenlaro_android_linkup_json_ResultJSON_ = JNIEnv.GetMethodID (class_ref, "onReceived", "(IILcom/fenlaro/android/linkup/json/ResultJSON;)V");
			// Slots follow "(IILcom/fenlaro/android/linkup/json/ResultJSON;)V": two ints, then the
			// result object.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod (Handle, id_onReceived_IILcom_fenlaro_android_linkup_json_ResultJSON_, __args);
		}

		static Delegate cb_onStatusChanged_I;
#pragma warning disable 0169
		static Delegate GetOnStatusChanged_IHandler ()
		{
			if (cb_onStatusChanged_I == null)
				cb_onStatusChanged_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_OnStatusChanged_I);
			return cb_onStatusChanged_I;
		}

		static void n_OnStatusChanged_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Fenlaro.Android.Linkup.ILinkUpCallback __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.ILinkUpCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnStatusChanged (p0);
		}
#pragma warning restore 0169

		IntPtr id_onStatusChanged_I;
		public unsafe void OnStatusChanged (int p0)
		{
			if (id_onStatusChanged_I == IntPtr.Zero)
				id_onStatusChanged_I = JNIEnv.GetMethodID (class_ref, "onStatusChanged", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_onStatusChanged_I, __args);
		}

		/// <summary>
		/// Resolved once when the type is initialised. Validate checks every incoming instance
		/// against it.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/fenlaro/android/linkup/ILinkUpCallback");
	}
}
