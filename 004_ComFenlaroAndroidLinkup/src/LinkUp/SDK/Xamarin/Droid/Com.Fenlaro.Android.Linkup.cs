/*
 * Gives managed code typed access to a Java Android library's callbacks and handlers: device
 * selection, status, received results and errors; HTTP responses and message sending; and Wi-Fi
 * connection control. Each Java-facing interface extends IJavaObject and has a Register attribute
 * naming its JNI type and an invoker type, which the Xamarin.Android runtime uses to wrap a Java
 * object so C# can call it. Each member's Register attribute pairs the exact Java method name and
 * JNI signature with a connector naming the invoker's handler, so calls from Java reach the
 * matching C# implementation. Any mismatch with the Java side fails at run time.
 */
using Android.Runtime;

namespace LinkUp.SDK.Xamarin.Droid
{
	public partial interface IAppActivityProvider
	{

		/// <summary>
		/// Unlike the other interfaces here, this one has no Register attribute and does not extend
		/// IJavaObject, so it stays purely managed: Java code cannot call it and no invoker wraps
		/// it. An implementer returns an Android Activity on request, the same type that
		/// IWifiHandler's RegistrateBroadcastReceiver and UnregistrateBroadcastReviver take. The
		/// interface is partial, so another declaration of it in the same assembly may add members,
		/// and every implementer must then satisfy those as well.
		/// </summary>
		Android.App.Activity GetActivity ();
	}
}

namespace Com.Fenlaro.Android.Linkup {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.fenlaro.android.linkup']/interface[@name='ILinkUpCallback']"
	[global::Android.Runtime.Register ("com/fenlaro/android/linkup/ILinkUpCallback", "", "Com.Fenlaro.Android.Linkup.ILinkUpCallbackInvoker")]
	public partial interface ILinkUpCallback : global::Android.Runtime.IJavaObject {


		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/interface[@name='ILinkUpCallback']/method[@name='onDeviceSelected' and count(parameter)=1 and parameter[1][@type='android.net.wifi.ScanResult']]"
		[global::Android.Runtime.Register ("onDeviceSelected", "(Landroid/net/wifi/ScanResult;)V", "GetOnDeviceSelected_Landroid_net_wifi_ScanResult_Handler:Com.Fenlaro.Android.Linkup.ILinkUpCallbackInvoker, LinkUp.SDK.Xamarin.Droid")]
		void OnDeviceSelected (global::Android.Net.Wifi.ScanResult p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/interface[@name='ILinkUpCallback']/method[@name='onError' and count(parameter)=4 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.lang.Exception']]"
		[global::Android.Runtime.Register ("onError", "(IILjava/lang/String;Ljava/lang/Exception;)V", "GetOnError_IILjava_lang_String_Ljava_lang_Exception_Handler:Com.Fenlaro.Android.Linkup.ILinkUpCallbackInvoker, LinkUp.SDK.Xamarin.Droid")]
		void OnError (int p0, int p1, string p2, global::Java.Lang.Exception p3);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/interface[@name='ILinkUpCallback']/method[@name='onReceived' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='com.fenlaro.android.linkup.json.ResultJSON']]"
		[global::Android.Runtime.Register ("onReceived", "(IILcom/fenlaro/android/linkup/json/ResultJSON;)V", "GetOnReceived_IILcom_fenlaro_android_linkup_json_ResultJSON_Handler:Com.Fenlaro.Android.Linkup.ILinkUpCallbackInvoker, LinkUp.SDK.Xamarin.Droid")]
		void OnReceived (int p0, int p1, global::Com.Fenlaro.Android.Linkup.Json.ResultJSON p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup']/interface[@name='ILinkUpCallback']/method[@name='onStatusChanged' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("onStatusChanged", "(I)V", "GetOnStatusChanged_IHandler:Com.Fenlaro.Android.Linkup.ILinkUpCallbackInvoker, LinkUp.SDK.Xamarin.Droid")]
		void OnStatusChanged (int p0);

	}
}

namespace Com.Fenlaro.Android.Linkup.Http {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.fenlaro.android.linkup.http']/interface[@name='IAsyncResponse']"
	[global::Android.Runtime.Register ("com/fenlaro/android/linkup/http/IAsyncResponse", "", "Com.Fenlaro.Android.Linkup.Http.IAsyncResponseInvoker")]
	public partial interface IAsyncResponse : global::Android.Runtime.IJavaObject {


		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.http']/interface[@name='IAsyncResponse']/method[@name='onError' and count(parameter)=1 and parameter[1][@type='java.lang.Exception']]"
		[global::Android.Runtime.Register ("onError", "(Ljava/lang/Exception;)V", "GetOnError_Ljava_lang_Exception_Handler:Com.Fenlaro.Android.Linkup.Http.IAsyncResponseInvoker, LinkUp.SDK.Xamarin.Droid")]
		void OnError (global::Java.Lang.Exception p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.http']/interface[@name='IAsyncResponse']/method[@name='onSuccess' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("onSuccess", "(Ljava/lang/String;)V", "GetOnSuccess_Ljava_lang_String_Handler:Com.Fenlaro.Android.Linkup.Http.IAsyncResponseInvoker, LinkUp.SDK.Xamarin.Droid")]
		void OnSuccess (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.http']/interface[@name='IAsyncResponse']/method[@name='onTimeout' and count(parameter)=0]"
		[global::Android.Runtime.Register ("onTimeout", "()V", "GetOnTimeoutHandler:Com.Fenlaro.Android.Linkup.Http.IAsyncResponseInvoker, LinkUp.SDK.Xamarin.Droid")]
		void OnTimeout ();

	}
}

namespace Com.Fenlaro.Android.Linkup.Http {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.fenlaro.android.linkup.http']/interface[@name='HttpHandler']"
	[global::Android.Runtime.Register ("com/fenlaro/android/linkup/http/HttpHandler", "", "Com.Fenlaro.Android.Linkup.Http.IHttpHandlerInvoker")]
	public partial interface IHttpHandler : global::Android.Runtime.IJavaObject {


		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.http']/interface[@name='HttpHandler']/method[@name='sendMessage' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("sendMessage", "(Ljava/lang/String;Ljava/lang/String;)V", "GetSendMessage_Ljava_lang_String_Ljava_lang_String_Handler:Com.Fenlaro.Android.Linkup.Http.IHttpHandlerInvoker, LinkUp.SDK.Xamarin.Droid")]
		void SendMessage (string p0, string p1);

	}
}

namespace Com.Fenlaro.Android.Linkup.Wifi_connection {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/interface[@name='WifiHandler']"
	[global::Android.Runtime.Register ("com/fenlaro/android/linkup/wifi_connection/WifiHandler", "", "Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandlerInvoker")]
	public partial interface IWifiHandler : global::Android.Runtime.IJavaObject {


		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/interface[@name='WifiHandler']/method[@name='connectToNetwork' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("connectToNetwork", "(I)V", "GetConnectToNetwork_IHandler:Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandlerInvoker, LinkUp.SDK.Xamarin.Droid")]
		void ConnectToNetwork (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/interface[@name='WifiHandler']/method[@name='connectToNetwork' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("connectToNetwork", "(Ljava/lang/String;Ljava/lang/String;)I", "GetConnectToNetwork_Ljava_lang_String_Ljava_lang_String_Handler:Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandlerInvoker, LinkUp.SDK.Xamarin.Droid")]
		int ConnectToNetwork (string p0, string p1);

		// Metadata.xml XPath property reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/interface[@name='WifiHandler']/property[@name='currentNetworkID']"
		int CurrentNetworkID {
			[global::Android.Runtime.Register ("getCurrentNetworkID", "()I", "GetGetCurrentNetworkIDHandler:Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandlerInvoker, LinkUp.SDK.Xamarin.Droid")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/interface[@name='WifiHandler']/method[@name='disconnectFromNetwork' and count(parameter)=2 and parameter[1][@type='boolean'] and parameter[2][@type='boolean']]"
		[global::Android.Runtime.Register ("disconnectFromNetwork", "(ZZ)Z", "GetDisconnectFromNetwork_ZZHandler:Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandlerInvoker, LinkUp.SDK.Xamarin.Droid")]
		bool DisconnectFromNetwork (bool p0, bool p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/interface[@name='WifiHandler']/method[@name='forgetNetwork' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("forgetNetwork", "(I)Z", "GetForgetNetwork_IHandler:Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandlerInvoker, LinkUp.SDK.Xamarin.Droid")]
		bool ForgetNetwork (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/interface[@name='WifiHandler']/method[@name='isExpectedNetwork' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("isExpectedNetwork", "(Ljava/lang/String;)Z", "GetIsExpectedNetwork_Ljava_lang_String_Handler:Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandlerInvoker, LinkUp.SDK.Xamarin.Droid")]
		bool IsExpectedNetwork (string p0);

		// Metadata.xml XPath property reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/interface[@name='WifiHandler']/property[@name='isReceiverRegistrated']"
		bool IsReceiverRegistrated {
			// isReceiverRegistrated is a Java boolean getter with JNI signature ()Z, exposed as a
			// read-only bool property. The Java name keeps its is prefix instead of the get prefix
			// seen on CurrentNetworkID, and the Register attribute carries that name unchanged.
			// The registered name must match the Java method exactly, spelling included, or the
			// method lookup fails when the property is read. Of the two members that follow,
			// RegistrateBroadcastReceiver returns void, since its signature ends in V.
			// UnregistrateBroadcastReviver returns a Java boolean, since its signature ends in Z,
			// so only the unregister call reports a result back to C#.
			[global::Android.Runtime.Register ("isReceiverRegistrated", "()Z", "GetIsReceiverRegistratedHandler:Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandlerInvoker, LinkUp.SDK.Xamarin.Droid")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/interface[@name='WifiHandler']/method[@name='registrateBroadcastReceiver' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[global::Android.Runtime.Register ("registrateBroadcastReceiver", "(Landroid/app/Activity;)V", "GetRegistrateBroadcastReceiver_Landroid_app_Activity_Handler:Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandlerInvoker, LinkUp.SDK.Xamarin.Droid")]
		void RegistrateBroadcastReceiver (global::Android.App.Activity p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/interface[@name='WifiHandler']/method[@name='unregistrateBroadcastReviver' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[global::Android.Runtime.Register ("unregistrateBroadcastReviver", "(Landroid/app/Activity;)Z", "GetUnregistrateBroadcastReviver_Landroid_app_Activity_Handler:Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandlerInvoker, LinkUp.SDK.Xamarin.Droid")]
		bool UnregistrateBroadcastReviver (global::Android.App.Activity p0);

	}
}
