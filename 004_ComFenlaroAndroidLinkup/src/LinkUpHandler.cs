using System;
using Android.Runtime;

namespace Com.Fenlaro.Android.Linkup {
	/// <java-name>
	/// com/fenlaro/android/linkup/LinkUpHandler
	/// </java-name>
	[global::Android.Runtime.Register ("com/fenlaro/android/linkup/LinkUpHandler", DoNotGenerateAcw=true)]
	public class LinkUpHandler : global::Java.Lang.Object {

		/// <java-name>
		/// APIP
		/// </java-name>
		[global::Android.Runtime.Register ("APIP")]
		public const string Apip = "192.168.4.1";

		/// <java-name>
		/// CLEAR_TIMER
		/// </java-name>
		[global::Android.Runtime.Register ("CLEAR_TIMER")]
		public const long ClearTimer = 5000L;

		/// <java-name>
		/// CONNECT_TO_DEVICE_TIMEOUT
		/// </java-name>
		[global::Android.Runtime.Register ("CONNECT_TO_DEVICE_TIMEOUT")]
		public const long ConnectToDeviceTimeout = 15000L;

		/// <java-name>
		/// DEVCIE_RESULT_NO_AP
		/// </java-name>
		[global::Android.Runtime.Register ("DEVCIE_RESULT_NO_AP")]
		public const string DevcieResultNoAp = "NO_AP_FOUND";

		/// <java-name>
		/// DEVCIE_RESULT_WRONG_PASSWORD
		/// </java-name>
		[global::Android.Runtime.Register ("DEVCIE_RESULT_WRONG_PASSWORD")]
		public const string DevcieResultWrongPassword = "WRONG_PASSWORD";

		/// <java-name>
		/// DEVICE_RESULT_GOT_IP
		/// </java-name>
		[global::Android.Runtime.Register ("DEVICE_RESULT_GOT_IP")]
		public const string DeviceResultGotIp = "GOT_IP";

		/// <java-name>
		/// DEVICE_RESULT_STATION_CONNECT_FAIL
		/// </java-name>
		[global::Android.Runtime.Register ("DEVICE_RESULT_STATION_CONNECT_FAIL")]
		public const string DeviceResultStationConnectFail = "CONNECTION_FAILED";

		/// <java-name>
		/// INIT_TIMEOUT
		/// </java-name>
		[global::Android.Runtime.Register ("INIT_TIMEOUT")]
		public const long InitTimeout = 10000L;

		/// <java-name>
		/// NO_AP_TIMER
		/// </java-name>
		[global::Android.Runtime.Register ("NO_AP_TIMER")]
		public const long NoApTimer = 2000L;

		/// <java-name>
		/// RECONNECT_TIMER
		/// </java-name>
		[global::Android.Runtime.Register ("RECONNECT_TIMER")]
		public const long ReconnectTimer = 5000L;

		/// <java-name>
		/// STATUS_TIMEOUT
		/// </java-name>
		[global::Android.Runtime.Register ("STATUS_TIMEOUT")]
		public const long StatusTimeout = 15000L;

		/// <java-name>
		/// TURN_OF_AP_TIMER
		/// </java-name>
		[global::Android.Runtime.Register ("TURN_OF_AP_TIMER")]
		public const long TurnOfApTimer = 10000L;

		/// <java-name>
		/// CurrentState
		/// </java-name>
		[global::Android.Runtime.Register ("CurrentState")]
		public int CurrentState {
			get {
				if (CurrentState_jfieldId == IntPtr.Zero)
					CurrentState_jfieldId = JNIEnv.GetFieldID (class_ref, "CurrentState", "I");
				return JNIEnv.GetIntField (Handle, CurrentState_jfieldId);
			}
			set {
				if (CurrentState_jfieldId == IntPtr.Zero)
					CurrentState_jfieldId = JNIEnv.GetFieldID (class_ref, "CurrentState", "I");
				try {
					JNIEnv.SetField (Handle, CurrentState_jfieldId, value);
				} finally {
				}
			}
		}
		static IntPtr CurrentState_jfieldId;

		/// <java-name>
		/// PRODUCT_KEY
		/// </java-name>
		[global::Android.Runtime.Register ("PRODUCT_KEY")]
		public string ProductKey {
			get {
				if (PRODUCT_KEY_jfieldId == IntPtr.Zero)
					PRODUCT_KEY_jfieldId = JNIEnv.GetFieldID (class_ref, "PRODUCT_KEY", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, PRODUCT_KEY_jfieldId);
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (PRODUCT_KEY_jfieldId == IntPtr.Zero)
					PRODUCT_KEY_jfieldId = JNIEnv.GetFieldID (class_ref, "PRODUCT_KEY", "Ljava/lang/String;");
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, PRODUCT_KEY_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		static IntPtr PRODUCT_KEY_jfieldId;

		/// <java-name>
		/// PWD_WIFI
		/// </java-name>
		[global::Android.Runtime.Register ("PWD_WIFI")]
		public string PwdWifi {
			get {
				if (PWD_WIFI_jfieldId == IntPtr.Zero)
					PWD_WIFI_jfieldId = JNIEnv.GetFieldID (class_ref, "PWD_WIFI", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, PWD_WIFI_jfieldId);
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (PWD_WIFI_jfieldId == IntPtr.Zero)
					PWD_WIFI_jfieldId = JNIEnv.GetFieldID (class_ref, "PWD_WIFI", "Ljava/lang/String;");
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, PWD_WIFI_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		static IntPtr PWD_WIFI_jfieldId;

		/// <java-name>
		/// SSID_DEVICE
		/// </java-name>
		[global::Android.Runtime.Register ("SSID_DEVICE")]
		public string SsidDevice {
			get {
				if (SSID_DEVICE_jfieldId == IntPtr.Zero)
					SSID_DEVICE_jfieldId = JNIEnv.GetFieldID (class_ref, "SSID_DEVICE", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, SSID_DEVICE_jfieldId);
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (SSID_DEVICE_jfieldId == IntPtr.Zero)
					SSID_DEVICE_jfieldId = JNIEnv.GetFieldID (class_ref, "SSID_DEVICE", "Ljava/lang/String;");
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, SSID_DEVICE_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		static IntPtr SSID_DEVICE_jfieldId;

		/// <java-name>
		/// SSID_WIFI
		/// </java-name>
		[global::Android.Runtime.Register ("SSID_WIFI")]
		public string SsidWifi {
			get {
				if (SSID_WIFI_jfieldId == IntPtr.Zero)
					SSID_WIFI_jfieldId = JNIEnv.GetFieldID (class_ref, "SSID_WIFI", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, SSID_WIFI_jfieldId);
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (SSID_WIFI_jfieldId == IntPtr.Zero)
					SSID_WIFI_jfieldId = JNIEnv.GetFieldID (class_ref, "SSID_WIFI", "Ljava/lang/String;");
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, SSID_WIFI_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		static IntPtr SSID_WIFI_jfieldId;

		/// <java-name>
		/// StationIP
		/// </java-name>
		[global::Android.Runtime.Register ("StationIP")]
		public string StationIP {
			get {
				if (StationIP_jfieldId == IntPtr.Zero)
					StationIP_jfieldId = JNIEnv.GetFieldID (class_ref, "StationIP", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, StationIP_jfieldId);
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (StationIP_jfieldId == IntPtr.Zero)
					StationIP_jfieldId = JNIEnv.GetFieldID (class_ref, "StationIP", "Ljava/lang/String;");
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, StationIP_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		static IntPtr StationIP_jfieldId;

		/// <java-name>
		/// TOKEN
		/// </java-name>
		[global::Android.Runtime.Register ("TOKEN")]
		public string Token {
			get {
				if (TOKEN_jfieldId == IntPtr.Zero)
					TOKEN_jfieldId = JNIEnv.GetFieldID (class_ref, "TOKEN", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, TOKEN_jfieldId);
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (TOKEN_jfieldId == IntPtr.Zero)
					TOKEN_jfieldId = JNIEnv.GetFieldID (class_ref, "TOKEN", "Ljava/lang/String;");
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, TOKEN_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		static IntPtr TOKEN_jfieldId;

		/// <java-name>
		/// ap_net_id
		/// </java-name>
		[global::Android.Runtime.Register ("ap_net_id")]
		public int ApNetId {
			get {
				if (ap_net_id_jfieldId == IntPtr.Zero)
					ap_net_id_jfieldId = JNIEnv.GetFieldID (class_ref, "ap_net_id", "I");
				return JNIEnv.GetIntField (Handle, ap_net_id_jfieldId);
			}
			set {
				if (ap_net_id_jfieldId == IntPtr.Zero)
					ap_net_id_jfieldId = JNIEnv.GetFieldID (class_ref, "ap_net_id", "I");
				try {
					JNIEnv.SetField (Handle, ap_net_id_jfieldId, value);
				} finally {
				}
			}
		}
		static IntPtr ap_net_id_jfieldId;

		/// <java-name>
		/// callback
		/// </java-name>
		[global::Android.Runtime.Register ("callback")]
		public unsafe global::Com.Fenlaro.Android.Linkup.ILinkUpCallback Callback {
			get {
				if (callback_jfieldId == IntPtr.Zero)
					callback_jfieldId = JNIEnv.GetFieldID (class_ref, "callback", "Lcom/fenlaro/android/linkup/ILinkUpCallback;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, callback_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.ILinkUpCallback> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (callback_jfieldId == IntPtr.Zero)
					callback_jfieldId = JNIEnv.GetFieldID (class_ref, "callback", "Lcom/fenlaro/android/linkup/ILinkUpCallback;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, callback_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		static IntPtr callback_jfieldId;

		/// <java-name>
		/// httpHandler
		/// </java-name>
		[global::Android.Runtime.Register ("httpHandler")]
		public unsafe global::Com.Fenlaro.Android.Linkup.Http.IHttpHandler HttpHandler {
			get {
				if (httpHandler_jfieldId == IntPtr.Zero)
					httpHandler_jfieldId = JNIEnv.GetFieldID (class_ref, "httpHandler", "Lcom/fenlaro/android/linkup/http/HttpHandler;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, httpHandler_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Http.IHttpHandler> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (httpHandler_jfieldId == IntPtr.Zero)
					httpHandler_jfieldId = JNIEnv.GetFieldID (class_ref, "httpHandler", "Lcom/fenlaro/android/linkup/http/HttpHandler;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, httpHandler_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		static IntPtr httpHandler_jfieldId;

		/// <java-name>
		/// jsonResult
		/// </java-name>
		[global::Android.Runtime.Register ("jsonResult")]
		public unsafe global::Com.Fenlaro.Android.Linkup.Json.ResultJSON JsonResult {
			get {
				if (jsonResult_jfieldId == IntPtr.Zero)
					jsonResult_jfieldId = JNIEnv.GetFieldID (class_ref, "jsonResult", "Lcom/fenlaro/android/linkup/json/ResultJSON;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, jsonResult_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Json.ResultJSON> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (jsonResult_jfieldId == IntPtr.Zero)
					jsonResult_jfieldId = JNIEnv.GetFieldID (class_ref, "jsonResult", "Lcom/fenlaro/android/linkup/json/ResultJSON;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, jsonResult_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		static IntPtr jsonResult_jfieldId;

		/// <java-name>
		/// linkUpResult
		/// </java-name>
		[global::Android.Runtime.Register ("linkUpResult")]
		public unsafe global::Com.Fenlaro.Android.Linkup.LinkUpResult LinkUpResult {
			get {
				if (linkUpResult_jfieldId == IntPtr.Zero)
					linkUpResult_jfieldId = JNIEnv.GetFieldID (class_ref, "linkUpResult", "Lcom/fenlaro/android/linkup/LinkUpResult;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, linkUpResult_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpResult> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (linkUpResult_jfieldId == IntPtr.Zero)
					linkUpResult_jfieldId = JNIEnv.GetFieldID (class_ref, "linkUpResult", "Lcom/fenlaro/android/linkup/LinkUpResult;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, linkUpResult_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		static IntPtr linkUpResult_jfieldId;

		/// <java-name>
		/// local_timer
		/// </java-name>
		[global::Android.Runtime.Register ("local_timer")]
		public unsafe global::Java.Util.Timer LocalTimer {
			get {
				if (local_timer_jfieldId == IntPtr.Zero)
					local_timer_jfieldId = JNIEnv.GetFieldID (class_ref, "local_timer", "Ljava/util/Timer;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, local_timer_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Java.Util.Timer> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (local_timer_jfieldId == IntPtr.Zero)
					local_timer_jfieldId = JNIEnv.GetFieldID (class_ref, "local_timer", "Ljava/util/Timer;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, local_timer_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		static IntPtr local_timer_jfieldId;

		/// <java-name>
		/// mActivity
		/// </java-name>
		[global::Android.Runtime.Register ("mActivity")]
		public unsafe global::Android.App.Activity MActivity {
			get {
				if (mActivity_jfieldId == IntPtr.Zero)
					mActivity_jfieldId = JNIEnv.GetFieldID (class_ref, "mActivity", "Landroid/app/Activity;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mActivity_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Android.App.Activity> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mActivity_jfieldId == IntPtr.Zero)
					mActivity_jfieldId = JNIEnv.GetFieldID (class_ref, "mActivity", "Landroid/app/Activity;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mActivity_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		static IntPtr mActivity_jfieldId;

		/// <java-name>
		/// original_net_id
		/// </java-name>
		[global::Android.Runtime.Register ("original_net_id")]
		public int OriginalNetId {
			get {
				if (original_net_id_jfieldId == IntPtr.Zero)
					original_net_id_jfieldId = JNIEnv.GetFieldID (class_ref, "original_net_id", "I");
				return JNIEnv.GetIntField (Handle, original_net_id_jfieldId);
			}
			set {
				if (original_net_id_jfieldId == IntPtr.Zero)
					original_net_id_jfieldId = JNIEnv.GetFieldID (class_ref, "original_net_id", "I");
				try {
					JNIEnv.SetField (Handle, original_net_id_jfieldId, value);
				} finally {
				}
			}
		}
		static IntPtr original_net_id_jfieldId;

		/// <java-name>
		/// using_ssl
		/// </java-name>
		[global::Android.Runtime.Register ("using_ssl")]
		public bool UsingSsl {
			get {
				if (using_ssl_jfieldId == IntPtr.Zero)
					using_ssl_jfieldId = JNIEnv.GetFieldID (class_ref, "using_ssl", "Z");
				return JNIEnv.GetBooleanField (Handle, using_ssl_jfieldId);
			}
			set {
				if (using_ssl_jfieldId == IntPtr.Zero)
					using_ssl_jfieldId = JNIEnv.GetFieldID (class_ref, "using_ssl", "Z");
				try {
					JNIEnv.SetField (Handle, using_ssl_jfieldId, value);
				} finally {
				}
			}
		}
		static IntPtr using_ssl_jfieldId;

		/// <java-name>
		/// wifiHandler
		/// </java-name>
		[global::Android.Runtime.Register ("wifiHandler")]
		public unsafe global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler WifiHandler {
			get {
				if (wifiHandler_jfieldId == IntPtr.Zero)
					wifiHandler_jfieldId = JNIEnv.GetFieldID (class_ref, "wifiHandler", "Lcom/fenlaro/android/linkup/wifi_connection/WifiHandler;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, wifiHandler_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (wifiHandler_jfieldId == IntPtr.Zero)
					wifiHandler_jfieldId = JNIEnv.GetFieldID (class_ref, "wifiHandler", "Lcom/fenlaro/android/linkup/wifi_connection/WifiHandler;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, wifiHandler_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		static IntPtr wifiHandler_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='CurrentState']"
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='PRODUCT_KEY']"
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='PWD_WIFI']"
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='SSID_DEVICE']"
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='SSID_WIFI']"
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='StationIP']"
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='TOKEN']"
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='ap_net_id']"
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='callback']"
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='httpHandler']"
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='jsonResult']"
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='linkUpResult']"
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='local_timer']"
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='mActivity']"
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='original_net_id']"
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='using_ssl']"
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/field[@name='wifiHandler']"
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/fenlaro/android/linkup/LinkUpHandler", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (LinkUpHandler); }
		}

		protected LinkUpHandler (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static Delegate cb_hasValidParameters;
#pragma warning disable 0169
		static Delegate GetHasValidParametersHandler ()
		{
			if (cb_hasValidParameters == null)
				cb_hasValidParameters = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_HasValidParameters);
			return cb_hasValidParameters;
		}

		static bool n_HasValidParameters (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HasValidParameters;
		}
#pragma warning restore 0169

		static IntPtr id_hasValidParameters;
		public virtual unsafe bool HasValidParameters {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='hasValidParameters' and count(parameter)=0]"
			[Register ("hasValidParameters", "()Z", "GetHasValidParametersHandler")]
			get {
				if (id_hasValidParameters == IntPtr.Zero)
					id_hasValidParameters = JNIEnv.GetMethodID (class_ref, "hasValidParameters", "()Z");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod (Handle, id_hasValidParameters);
					else
						return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "hasValidParameters", "()Z"));
				} finally {
				}
			}
		}

		static Delegate cb_getHttpError;
#pragma warning disable 0169
		static Delegate GetGetHttpErrorHandler ()
		{
			if (cb_getHttpError == null)
				cb_getHttpError = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetHttpError);
			return cb_getHttpError;
		}

		static IntPtr n_GetHttpError (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.HttpError);
		}
#pragma warning restore 0169

		static Delegate cb_setHttpError_Ljava_lang_Exception_;
#pragma warning disable 0169
		static Delegate GetSetHttpError_Ljava_lang_Exception_Handler ()
		{
			if (cb_setHttpError_Ljava_lang_Exception_ == null)
				cb_setHttpError_Ljava_lang_Exception_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetHttpError_Ljava_lang_Exception_);
			return cb_setHttpError_Ljava_lang_Exception_;
		}

		static void n_SetHttpError_Ljava_lang_Exception_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Exception p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Exception> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.HttpError = p0;
		}
#pragma warning restore 0169

		static IntPtr id_getHttpError;
		static IntPtr id_setHttpError_Ljava_lang_Exception_;
		public virtual unsafe global::Java.Lang.Exception HttpError {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='getHttpError' and count(parameter)=0]"
			[Register ("getHttpError", "()Ljava/lang/Exception;", "GetGetHttpErrorHandler")]
			get {
				if (id_getHttpError == IntPtr.Zero)
					id_getHttpError = JNIEnv.GetMethodID (class_ref, "getHttpError", "()Ljava/lang/Exception;");
				try {

					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Exception> (JNIEnv.CallObjectMethod  (Handle, id_getHttpError), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Exception> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getHttpError", "()Ljava/lang/Exception;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='setHttpError' and count(parameter)=1 and parameter[1][@type='java.lang.Exception']]"
			[Register ("setHttpError", "(Ljava/lang/Exception;)V", "GetSetHttpError_Ljava_lang_Exception_Handler")]
			set {
				if (id_setHttpError_Ljava_lang_Exception_ == IntPtr.Zero)
					id_setHttpError_Ljava_lang_Exception_ = JNIEnv.GetMethodID (class_ref, "setHttpError", "(Ljava/lang/Exception;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);

					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setHttpError_Ljava_lang_Exception_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setHttpError", "(Ljava/lang/Exception;)V"), __args);
				} finally {
				}
			}
		}

		static Delegate cb_getHttpResult;
#pragma warning disable 0169
		static Delegate GetGetHttpResultHandler ()
		{
			if (cb_getHttpResult == null)
				cb_getHttpResult = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetHttpResult);
			return cb_getHttpResult;
		}

		static IntPtr n_GetHttpResult (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.HttpResult);
		}
#pragma warning restore 0169

		static Delegate cb_setHttpResult_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetHttpResult_Ljava_lang_String_Handler ()
		{
			if (cb_setHttpResult_Ljava_lang_String_ == null)
				cb_setHttpResult_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetHttpResult_Ljava_lang_String_);
			return cb_setHttpResult_Ljava_lang_String_;
		}

		static void n_SetHttpResult_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.HttpResult = p0;
		}
#pragma warning restore 0169

		static IntPtr id_getHttpResult;
		static IntPtr id_setHttpResult_Ljava_lang_String_;
		public virtual unsafe string HttpResult {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='getHttpResult' and count(parameter)=0]"
			[Register ("getHttpResult", "()Ljava/lang/String;", "GetGetHttpResultHandler")]
			get {
				if (id_getHttpResult == IntPtr.Zero)
					id_getHttpResult = JNIEnv.GetMethodID (class_ref, "getHttpResult", "()Ljava/lang/String;");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getHttpResult), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getHttpResult", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='setHttpResult' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setHttpResult", "(Ljava/lang/String;)V", "GetSetHttpResult_Ljava_lang_String_Handler")]
			set {
				if (id_setHttpResult_Ljava_lang_String_ == IntPtr.Zero)
					id_setHttpResult_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setHttpResult", "(Ljava/lang/String;)V");
				IntPtr native_p0 = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_p0);

					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setHttpResult_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setHttpResult", "(Ljava/lang/String;)V"), __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		static Delegate cb_createCurrentStateHandler;
#pragma warning disable 0169
		static Delegate GetCreateCurrentStateHandlerHandler ()
		{
			if (cb_createCurrentStateHandler == null)
				cb_createCurrentStateHandler = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_CreateCurrentStateHandler);
			return cb_createCurrentStateHandler;
		}

		static IntPtr n_CreateCurrentStateHandler (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.CreateCurrentStateHandler ());
		}
#pragma warning restore 0169

		static IntPtr id_createCurrentStateHandler;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='createCurrentStateHandler' and count(parameter)=0]"
		[Register ("createCurrentStateHandler", "()Lcom/fenlaro/android/linkup/state/State;", "GetCreateCurrentStateHandlerHandler")]
		public virtual unsafe global::Com.Fenlaro.Android.Linkup.State.State CreateCurrentStateHandler ()
		{
			if (id_createCurrentStateHandler == IntPtr.Zero)
				id_createCurrentStateHandler = JNIEnv.GetMethodID (class_ref, "createCurrentStateHandler", "()Lcom/fenlaro/android/linkup/state/State;");
			try {

				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.State.State> (JNIEnv.CallObjectMethod  (Handle, id_createCurrentStateHandler), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.State.State> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "createCurrentStateHandler", "()Lcom/fenlaro/android/linkup/state/State;")), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static Delegate cb_createLocalTimer_J;
#pragma warning disable 0169
		static Delegate GetCreateLocalTimer_JHandler ()
		{
			if (cb_createLocalTimer_J == null)
				cb_createLocalTimer_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_CreateLocalTimer_J);
			return cb_createLocalTimer_J;
		}

		static void n_CreateLocalTimer_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.CreateLocalTimer (p0);
		}
#pragma warning restore 0169

		static IntPtr id_createLocalTimer_J;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='createLocalTimer' and count(parameter)=1 and parameter[1][@type='long']]"
		[Register ("createLocalTimer", "(J)V", "GetCreateLocalTimer_JHandler")]
		public virtual unsafe void CreateLocalTimer (long p0)
		{
			if (id_createLocalTimer_J == IntPtr.Zero)
				id_createLocalTimer_J = JNIEnv.GetMethodID (class_ref, "createLocalTimer", "(J)V");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_createLocalTimer_J, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "createLocalTimer", "(J)V"), __args);
			} finally {
			}
		}

		static Delegate cb_enterState_I;
#pragma warning disable 0169
		static Delegate GetEnterState_IHandler ()
		{
			if (cb_enterState_I == null)
				cb_enterState_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_EnterState_I);
			return cb_enterState_I;
		}

		static void n_EnterState_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.EnterState (p0);
		}
#pragma warning restore 0169

		static IntPtr id_enterState_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='enterState' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("enterState", "(I)V", "GetEnterState_IHandler")]
		public virtual unsafe void EnterState (int p0)
		{
			if (id_enterState_I == IntPtr.Zero)
				id_enterState_I = JNIEnv.GetMethodID (class_ref, "enterState", "(I)V");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_enterState_I, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "enterState", "(I)V"), __args);
			} finally {
			}
		}

		static Delegate cb_registrateEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_;
#pragma warning disable 0169
		static Delegate GetRegistrateEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_Handler ()
		{
			if (cb_registrateEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ == null)
				cb_registrateEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegistrateEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_);
			return cb_registrateEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_;
		}

		static void n_RegistrateEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RegistrateEvent (p0);
		}
#pragma warning restore 0169

		static IntPtr id_registrateEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='registrateEvent' and count(parameter)=1 and parameter[1][@type='com.fenlaro.android.linkup.LinkUpHandler.LinkUpEvent']]"
		[Register ("registrateEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V", "GetRegistrateEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_Handler")]
		public virtual unsafe void RegistrateEvent (global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent p0)
		{
			if (id_registrateEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ == IntPtr.Zero)
				id_registrateEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ = JNIEnv.GetMethodID (class_ref, "registrateEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_registrateEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "registrateEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V"), __args);
			} finally {
			}
		}

		static Delegate cb_sendClearConfig;
#pragma warning disable 0169
		static Delegate GetSendClearConfigHandler ()
		{
			if (cb_sendClearConfig == null)
				cb_sendClearConfig = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SendClearConfig);
			return cb_sendClearConfig;
		}

		static void n_SendClearConfig (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SendClearConfig ();
		}
#pragma warning restore 0169

		static IntPtr id_sendClearConfig;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='sendClearConfig' and count(parameter)=0]"
		[Register ("sendClearConfig", "()V", "GetSendClearConfigHandler")]
		public virtual unsafe void SendClearConfig ()
		{
			if (id_sendClearConfig == IntPtr.Zero)
				id_sendClearConfig = JNIEnv.GetMethodID (class_ref, "sendClearConfig", "()V");
			try {

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_sendClearConfig);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "sendClearConfig", "()V"));
			} finally {
			}
		}

		static Delegate cb_sendInit;
#pragma warning disable 0169
		static Delegate GetSendInitHandler ()
		{
			if (cb_sendInit == null)
				cb_sendInit = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SendInit);
			return cb_sendInit;
		}

		static void n_SendInit (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SendInit ();
		}
#pragma warning restore 0169

		static IntPtr id_sendInit;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='sendInit' and count(parameter)=0]"
		[Register ("sendInit", "()V", "GetSendInitHandler")]
		public virtual unsafe void SendInit ()
		{
			if (id_sendInit == IntPtr.Zero)
				id_sendInit = JNIEnv.GetMethodID (class_ref, "sendInit", "()V");
			try {

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_sendInit);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "sendInit", "()V"));
			} finally {
			}
		}

		static Delegate cb_sendStatus_I;
#pragma warning disable 0169
		static Delegate GetSendStatus_IHandler ()
		{
			if (cb_sendStatus_I == null)
				cb_sendStatus_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SendStatus_I);
			return cb_sendStatus_I;
		}

		static void n_SendStatus_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SendStatus (p0);
		}
#pragma warning restore 0169

		static IntPtr id_sendStatus_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='sendStatus' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("sendStatus", "(I)V", "GetSendStatus_IHandler")]
		public virtual unsafe void SendStatus (int p0)
		{
			if (id_sendStatus_I == IntPtr.Zero)
				id_sendStatus_I = JNIEnv.GetMethodID (class_ref, "sendStatus", "(I)V");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_sendStatus_I, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "sendStatus", "(I)V"), __args);
			} finally {
			}
		}

		static Delegate cb_sendStatusRequest;
#pragma warning disable 0169
		static Delegate GetSendStatusRequestHandler ()
		{
			if (cb_sendStatusRequest == null)
				cb_sendStatusRequest = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SendStatusRequest);
			return cb_sendStatusRequest;
		}

		static void n_SendStatusRequest (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SendStatusRequest ();
		}
#pragma warning restore 0169

		static IntPtr id_sendStatusRequest;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='sendStatusRequest' and count(parameter)=0]"
		[Register ("sendStatusRequest", "()V", "GetSendStatusRequestHandler")]
		public virtual unsafe void SendStatusRequest ()
		{
			if (id_sendStatusRequest == IntPtr.Zero)
				id_sendStatusRequest = JNIEnv.GetMethodID (class_ref, "sendStatusRequest", "()V");
			try {

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_sendStatusRequest);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "sendStatusRequest", "()V"));
			} finally {
			}
		}

		static Delegate cb_sendTurnOfAP;
#pragma warning disable 0169
		static Delegate GetSendTurnOfAPHandler ()
		{
			if (cb_sendTurnOfAP == null)
				cb_sendTurnOfAP = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SendTurnOfAP);
			return cb_sendTurnOfAP;
		}

		static void n_SendTurnOfAP (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SendTurnOfAP ();
		}
#pragma warning restore 0169

		static IntPtr id_sendTurnOfAP;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='sendTurnOfAP' and count(parameter)=0]"
		[Register ("sendTurnOfAP", "()V", "GetSendTurnOfAPHandler")]
		public virtual unsafe void SendTurnOfAP ()
		{
			if (id_sendTurnOfAP == IntPtr.Zero)
				id_sendTurnOfAP = JNIEnv.GetMethodID (class_ref, "sendTurnOfAP", "()V");
			try {

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_sendTurnOfAP);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "sendTurnOfAP", "()V"));
			} finally {
			}
		}

		static Delegate cb_setHandlers_Lcom_fenlaro_android_linkup_wifi_connection_WifiHandler_Lcom_fenlaro_android_linkup_http_HttpHandler_;
#pragma warning disable 0169
		static Delegate GetSetHandlers_Lcom_fenlaro_android_linkup_wifi_connection_WifiHandler_Lcom_fenlaro_android_linkup_http_HttpHandler_Handler ()
		{
			if (cb_setHandlers_Lcom_fenlaro_android_linkup_wifi_connection_WifiHandler_Lcom_fenlaro_android_linkup_http_HttpHandler_ == null)
				cb_setHandlers_Lcom_fenlaro_android_linkup_wifi_connection_WifiHandler_Lcom_fenlaro_android_linkup_http_HttpHandler_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetHandlers_Lcom_fenlaro_android_linkup_wifi_connection_WifiHandler_Lcom_fenlaro_android_linkup_http_HttpHandler_);
			return cb_setHandlers_Lcom_fenlaro_android_linkup_wifi_connection_WifiHandler_Lcom_fenlaro_android_linkup_http_HttpHandler_;
		}

		static void n_SetHandlers_Lcom_fenlaro_android_linkup_wifi_connection_WifiHandler_Lcom_fenlaro_android_linkup_http_HttpHandler_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler p0 = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Fenlaro.Android.Linkup.Http.IHttpHandler p1 = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Http.IHttpHandler> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetHandlers (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_setHandlers_Lcom_fenlaro_android_linkup_wifi_connection_WifiHandler_Lcom_fenlaro_android_linkup_http_HttpHandler_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='setHandlers' and count(parameter)=2 and parameter[1][@type='com.fenlaro.android.linkup.wifi_connection.WifiHandler'] and parameter[2][@type='com.fenlaro.android.linkup.http.HttpHandler']]"
		[Register ("setHandlers", "(Lcom/fenlaro/android/linkup/wifi_connection/WifiHandler;Lcom/fenlaro/android/linkup/http/HttpHandler;)V", "GetSetHandlers_Lcom_fenlaro_android_linkup_wifi_connection_WifiHandler_Lcom_fenlaro_android_linkup_http_HttpHandler_Handler")]
		public virtual unsafe void SetHandlers (global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler p0, global::Com.Fenlaro.Android.Linkup.Http.IHttpHandler p1)
		{
			if (id_setHandlers_Lcom_fenlaro_android_linkup_wifi_connection_WifiHandler_Lcom_fenlaro_android_linkup_http_HttpHandler_ == IntPtr.Zero)
				id_setHandlers_Lcom_fenlaro_android_linkup_wifi_connection_WifiHandler_Lcom_fenlaro_android_linkup_http_HttpHandler_ = JNIEnv.GetMethodID (class_ref, "setHandlers", "(Lcom/fenlaro/android/linkup/wifi_connection/WifiHandler;Lcom/fenlaro/android/linkup/http/HttpHandler;)V");
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setHandlers_Lcom_fenlaro_android_linkup_wifi_connection_WifiHandler_Lcom_fenlaro_android_linkup_http_HttpHandler_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setHandlers", "(Lcom/fenlaro/android/linkup/wifi_connection/WifiHandler;Lcom/fenlaro/android/linkup/http/HttpHandler;)V"), __args);
			} finally {
			}
		}

		static Delegate cb_setParameters_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_fenlaro_android_linkup_ILinkUpCallback_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetParameters_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_fenlaro_android_linkup_ILinkUpCallback_Ljava_lang_String_Handler ()
		{
			if (cb_setParameters_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_fenlaro_android_linkup_ILinkUpCallback_Ljava_lang_String_ == null)
				cb_setParameters_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_fenlaro_android_linkup_ILinkUpCallback_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool, IntPtr, IntPtr>) n_SetParameters_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_fenlaro_android_linkup_ILinkUpCallback_Ljava_lang_String_);
			return cb_setParameters_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_fenlaro_android_linkup_ILinkUpCallback_Ljava_lang_String_;
		}

		static void n_SetParameters_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_fenlaro_android_linkup_ILinkUpCallback_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3, IntPtr native_p4, bool p5, IntPtr native_p6, IntPtr native_p7)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			string p3 = JNIEnv.GetString (native_p3, JniHandleOwnership.DoNotTransfer);
			string p4 = JNIEnv.GetString (native_p4, JniHandleOwnership.DoNotTransfer);
			global::Com.Fenlaro.Android.Linkup.ILinkUpCallback p6 = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.ILinkUpCallback> (native_p6, JniHandleOwnership.DoNotTransfer);
			string p7 = JNIEnv.GetString (native_p7, JniHandleOwnership.DoNotTransfer);
			__this.SetParameters (p0, p1, p2, p3, p4, p5, p6, p7);
		}
#pragma warning restore 0169

		static IntPtr id_setParameters_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_fenlaro_android_linkup_ILinkUpCallback_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='setParameters' and count(parameter)=8 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='java.lang.String'] and parameter[6][@type='boolean'] and parameter[7][@type='com.fenlaro.android.linkup.ILinkUpCallback'] and parameter[8][@type='java.lang.String']]"
		[Register ("setParameters", "(Landroid/app/Activity;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;ZLcom/fenlaro/android/linkup/ILinkUpCallback;Ljava/lang/String;)V", "GetSetParameters_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_fenlaro_android_linkup_ILinkUpCallback_Ljava_lang_String_Handler")]
		public virtual unsafe void SetParameters (global::Android.App.Activity p0, string p1, string p2, string p3, string p4, bool p5, global::Com.Fenlaro.Android.Linkup.ILinkUpCallback p6, string p7)
		{
			if (id_setParameters_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_fenlaro_android_linkup_ILinkUpCallback_Ljava_lang_String_ == IntPtr.Zero)
				id_setParameters_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_fenlaro_android_linkup_ILinkUpCallback_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setParameters", "(Landroid/app/Activity;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;ZLcom/fenlaro/android/linkup/ILinkUpCallback;Ljava/lang/String;)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			IntPtr native_p3 = JNIEnv.NewString (p3);
			IntPtr native_p4 = JNIEnv.NewString (p4);
			IntPtr native_p7 = JNIEnv.NewString (p7);
			try {
				JValue* __args = stackalloc JValue [8];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (native_p1);
				__args [2] = new JValue (native_p2);
				__args [3] = new JValue (native_p3);
				__args [4] = new JValue (native_p4);
				__args [5] = new JValue (p5);
				__args [6] = new JValue (p6);
				__args [7] = new JValue (native_p7);

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setParameters_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZLcom_fenlaro_android_linkup_ILinkUpCallback_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setParameters", "(Landroid/app/Activity;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;ZLcom/fenlaro/android/linkup/ILinkUpCallback;Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p1);
				JNIEnv.DeleteLocalRef (native_p2);
				JNIEnv.DeleteLocalRef (native_p3);
				JNIEnv.DeleteLocalRef (native_p4);
				JNIEnv.DeleteLocalRef (native_p7);
			}
		}

		static Delegate cb_startConnectingToAp;
#pragma warning disable 0169
		static Delegate GetStartConnectingToApHandler ()
		{
			if (cb_startConnectingToAp == null)
				cb_startConnectingToAp = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_StartConnectingToAp);
			return cb_startConnectingToAp;
		}

		static int n_StartConnectingToAp (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.StartConnectingToAp ();
		}
#pragma warning restore 0169

		static IntPtr id_startConnectingToAp;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='startConnectingToAp' and count(parameter)=0]"
		[Register ("startConnectingToAp", "()I", "GetStartConnectingToApHandler")]
		public virtual unsafe int StartConnectingToAp ()
		{
			if (id_startConnectingToAp == IntPtr.Zero)
				id_startConnectingToAp = JNIEnv.GetMethodID (class_ref, "startConnectingToAp", "()I");
			try {

				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_startConnectingToAp);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "startConnectingToAp", "()I"));
			} finally {
			}
		}

		static Delegate cb_startConnectingToOriginalNet;
#pragma warning disable 0169
		static Delegate GetStartConnectingToOriginalNetHandler ()
		{
			if (cb_startConnectingToOriginalNet == null)
				cb_startConnectingToOriginalNet = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_StartConnectingToOriginalNet);
			return cb_startConnectingToOriginalNet;
		}

		static void n_StartConnectingToOriginalNet (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.StartConnectingToOriginalNet ();
		}
#pragma warning restore 0169

		static IntPtr id_startConnectingToOriginalNet;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='startConnectingToOriginalNet' and count(parameter)=0]"
		[Register ("startConnectingToOriginalNet", "()V", "GetStartConnectingToOriginalNetHandler")]
		public virtual unsafe void StartConnectingToOriginalNet ()
		{
			if (id_startConnectingToOriginalNet == IntPtr.Zero)
				id_startConnectingToOriginalNet = JNIEnv.GetMethodID (class_ref, "startConnectingToOriginalNet", "()V");
			try {

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_startConnectingToOriginalNet);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "startConnectingToOriginalNet", "()V"));
			} finally {
			}
		}

		static Delegate cb_stopTimer_Ljava_util_Timer_;
#pragma warning disable 0169
		static Delegate GetStopTimer_Ljava_util_Timer_Handler ()
		{
			if (cb_stopTimer_Ljava_util_Timer_ == null)
				cb_stopTimer_Ljava_util_Timer_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_StopTimer_Ljava_util_Timer_);
			return cb_stopTimer_Ljava_util_Timer_;
		}

		static void n_StopTimer_Ljava_util_Timer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Util.Timer p0 = global::Java.Lang.Object.GetObject<global::Java.Util.Timer> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.StopTimer (p0);
		}
#pragma warning restore 0169

		static IntPtr id_stopTimer_Ljava_util_Timer_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler']/method[@name='stopTimer' and count(parameter)=1 and parameter[1][@type='java.util.Timer']]"
		[Register ("stopTimer", "(Ljava/util/Timer;)V", "GetStopTimer_Ljava_util_Timer_Handler")]
		public virtual unsafe void StopTimer (global::Java.Util.Timer p0)
		{
			if (id_stopTimer_Ljava_util_Timer_ == IntPtr.Zero)
				id_stopTimer_Ljava_util_Timer_ = JNIEnv.GetMethodID (class_ref, "stopTimer", "(Ljava/util/Timer;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_stopTimer_Ljava_util_Timer_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "stopTimer", "(Ljava/util/Timer;)V"), __args);
			} finally {
			}
		}

		/// <java-name>
		/// com/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent
		/// </java-name>
		[global::Android.Runtime.Register ("com/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent", DoNotGenerateAcw=true)]
		public sealed class LinkUpEvent : global::Java.Lang.Enum {


			/// <java-name>
			/// EVENT_CONNECTED
			/// </java-name>
			[global::Android.Runtime.Register ("EVENT_CONNECTED")]
			public static global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent EventConnected {
				get {
					if (EVENT_CONNECTED_jfieldId == IntPtr.Zero)
						EVENT_CONNECTED_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "EVENT_CONNECTED", "Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, EVENT_CONNECTED_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			static IntPtr EVENT_CONNECTED_jfieldId;

			/// <java-name>
			/// EVENT_HTTP_ERROR
			/// </java-name>
			[global::Android.Runtime.Register ("EVENT_HTTP_ERROR")]
			public static global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent EventHttpError {
				get {
					if (EVENT_HTTP_ERROR_jfieldId == IntPtr.Zero)
						EVENT_HTTP_ERROR_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "EVENT_HTTP_ERROR", "Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, EVENT_HTTP_ERROR_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			static IntPtr EVENT_HTTP_ERROR_jfieldId;

			/// <java-name>
			/// EVENT_HTTP_OK
			/// </java-name>
			[global::Android.Runtime.Register ("EVENT_HTTP_OK")]
			public static global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent EventHttpOk {
				get {
					if (EVENT_HTTP_OK_jfieldId == IntPtr.Zero)
						EVENT_HTTP_OK_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "EVENT_HTTP_OK", "Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, EVENT_HTTP_OK_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			static IntPtr EVENT_HTTP_OK_jfieldId;

			/// <java-name>
			/// EVENT_HTTP_TIMEOUT
			/// </java-name>
			[global::Android.Runtime.Register ("EVENT_HTTP_TIMEOUT")]
			public static global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent EventHttpTimeout {
				get {
					if (EVENT_HTTP_TIMEOUT_jfieldId == IntPtr.Zero)
						EVENT_HTTP_TIMEOUT_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "EVENT_HTTP_TIMEOUT", "Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, EVENT_HTTP_TIMEOUT_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			static IntPtr EVENT_HTTP_TIMEOUT_jfieldId;

			/// <java-name>
			/// EVENT_OPERATION_TIME_OUT
			/// </java-name>
			[global::Android.Runtime.Register ("EVENT_OPERATION_TIME_OUT")]
			public static global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent EventOperationTimeOut {
				get {
					if (EVENT_OPERATION_TIME_OUT_jfieldId == IntPtr.Zero)
						EVENT_OPERATION_TIME_OUT_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "EVENT_OPERATION_TIME_OUT", "Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, EVENT_OPERATION_TIME_OUT_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			static IntPtr EVENT_OPERATION_TIME_OUT_jfieldId;

			/// <java-name>
			/// EVENT_START
			/// </java-name>
			[global::Android.Runtime.Register ("EVENT_START")]
			public static global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent EventStart {
				get {
					if (EVENT_START_jfieldId == IntPtr.Zero)
						EVENT_START_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "EVENT_START", "Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, EVENT_START_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			static IntPtr EVENT_START_jfieldId;

			/// <java-name>
			/// EVENT_STATE_ENTERED
			/// </java-name>
			[global::Android.Runtime.Register ("EVENT_STATE_ENTERED")]
			public static global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent EventStateEntered {
				get {
					if (EVENT_STATE_ENTERED_jfieldId == IntPtr.Zero)
						EVENT_STATE_ENTERED_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "EVENT_STATE_ENTERED", "Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, EVENT_STATE_ENTERED_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			static IntPtr EVENT_STATE_ENTERED_jfieldId;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler.LinkUpEvent']/field[@name='EVENT_CONNECTED']"
			// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler.LinkUpEvent']/field[@name='EVENT_HTTP_ERROR']"
			// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler.LinkUpEvent']/field[@name='EVENT_HTTP_OK']"
			// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler.LinkUpEvent']/field[@name='EVENT_HTTP_TIMEOUT']"
			// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler.LinkUpEvent']/field[@name='EVENT_OPERATION_TIME_OUT']"
			// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler.LinkUpEvent']/field[@name='EVENT_START']"
			// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler.LinkUpEvent']/field[@name='EVENT_STATE_ENTERED']"
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (LinkUpEvent); }
			}

			internal LinkUpEvent (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			static IntPtr id_valueOf_Ljava_lang_String_;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler.LinkUpEvent']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;", "")]
			public static unsafe global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent ValueOf (string p0)
			{
				if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
					id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;");
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_p0);
					global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent __ret = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent> (JNIEnv.CallStaticObjectMethod (class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
					return __ret;
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			static IntPtr id_values;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpHandler.LinkUpEvent']/method[@name='values' and count(parameter)=0]"
			[global::Android.Runtime.Register ("values", "()[Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;", "")]
			public static unsafe global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent[] Values ()
			{
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;");
				try {
					return (global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent));
				} finally {
				}
			}

		}

	}
}
