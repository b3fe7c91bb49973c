/*
 * Binds a Java class through JNI so that managed code can call its Wi-Fi methods and Java can call
 * back into managed overrides of them. Each Java method has three parts: a cached method ID, a
 * managed virtual member that invokes the Java method, and a static n_ callback reached through a
 * delegate built on first request. When the object's runtime type is exactly this class, managed
 * members dispatch virtually; otherwise they call this class's Java implementation non-virtually.
 * The class reference and all method IDs and delegates are static, so every instance shares them
 * once they are resolved.
 */
using System;
using Android.Runtime;

namespace Com.Fenlaro.Android.Linkup.Wifi_connection {

	/// <summary>
	/// Maps this managed type to the named Java class; DoNotGenerateAcw tells the build not to emit
	/// a Java wrapper class for it, because the Java class already exists.
	/// </summary>
	[global::Android.Runtime.Register ("com/fenlaro/android/linkup/wifi_connection/AndroidWifiHandler", DoNotGenerateAcw=true)]
	public class AndroidWifiHandler : global::Java.Lang.Object, global::Com.Fenlaro.Android.Linkup.Wifi_connection.IWifiHandler {
		/// <summary>
		/// Holds the Java class reference once FindClass has resolved it; it stays zero until the
		/// first use of class_ref.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// FindClass writes into java_class_handle through the ref argument, so the class
				// is looked up once and later calls return the stored handle.
				return JNIEnv.FindClass ("com/fenlaro/android/linkup/wifi_connection/AndroidWifiHandler", ref java_class_handle);
			}
		}

		/// <summary>
		/// Every member passes this class reference to its non-virtual calls, so a managed subclass
		/// still reaches this class's Java code rather than its own Java peer.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Each member compares GetType() with this type to choose between a virtual and a
		/// non-virtual JNI call.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (AndroidWifiHandler); }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists; transfer says whether the
		/// wrapper takes over the incoming reference.
		/// </summary>
		protected AndroidWifiHandler (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Constructor method ID; it stays zero until the first construction whose runtime type is
		/// exactly this class.
		/// </summary>
		static IntPtr id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_;
		[global::Android.Runtime.Register (".ctor", "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", "")]
		public unsafe AndroidWifiHandler (global::Com.Fenlaro.Android.Linkup.LinkUpHandler p0)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle here means the base constructor already attached a Java object, so
			// creating another would leave two Java peers for one managed object.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// The stack buffer lives until the constructor returns, which covers both JNI
				// calls that read it.
				JValue* __args = stackalloc JValue [1];
				// JValue takes p0's Java handle, so the Java constructor receives the peer of the
				// managed handler object.
				__args [0] = new JValue (p0);

				// For a managed subclass the Java object is created from the subclass's own type
				// and the signature string, so the Java peer matches the subclass and can route
				// overridden methods back to it.
				if (GetType () != typeof (AndroidWifiHandler)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Creation is split into allocation and the constructor call so that Handle is
					// already set when the Java constructor runs and can call back into managed
					// overrides.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", __args);
					// Returning here skips the exact-type path below, which would otherwise create
					// a second Java object.
					return;
				}

				if (id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_ == IntPtr.Zero)
					id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V");
				// TransferLocalRef hands the new local reference to SetHandle, so the wrapper
				// takes over managing it.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_, __args);
			} finally {
			}
		}

		/// <summary>
		/// Caches the delegate for the callback so the first request builds it and later requests
		/// reuse it.
		/// </summary>
		static Delegate cb_getCurrentNetworkID;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on CurrentNetworkID names this method; the runtime calls it to
		/// get the native entry point when a managed subclass overrides the property.
		/// </summary>
		static Delegate GetGetCurrentNetworkIDHandler ()
		{
			if (cb_getCurrentNetworkID == null)
				cb_getCurrentNetworkID = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetCurrentNetworkID);
			return cb_getCurrentNetworkID;
		}

		/// <summary>
		/// Java calls this for a managed subclass; GetObject finds the wrapper for native__this
		/// without taking its reference, and reading the virtual property runs the managed
		/// override.
		/// </summary>
		static int n_GetCurrentNetworkID (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CurrentNetworkID;
		}
#pragma warning restore 0169

		static IntPtr id_getCurrentNetworkID;
		public virtual unsafe int CurrentNetworkID {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/class[@name='AndroidWifiHandler']/method[@name='getCurrentNetworkID' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getCurrentNetworkID", "()I", "GetGetCurrentNetworkIDHandler")]
			get {
				// A zero ID means the lookup has not happened yet; after the first call the cached
				// ID is reused.
				if (id_getCurrentNetworkID == IntPtr.Zero)
					id_getCurrentNetworkID = JNIEnv.GetMethodID (class_ref, "getCurrentNetworkID", "()I");
				try {

					// Example: a subclass overrides CurrentNetworkID and calls base, so GetType()
					// differs from ThresholdType. The non-virtual call then runs this class's Java
					// getter directly, while a virtual call would reach the subclass's Java peer,
					// come back to the override and recurse. The non-virtual branch looks up its
					// method ID again on every call rather than using the cache.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_getCurrentNetworkID);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCurrentNetworkID", "()I"));
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate cache for the Java-to-managed IsReceiverRegistrated callback, filled the first
		/// time the runtime asks for the handler.
		/// </summary>
		static Delegate cb_isReceiverRegistrated;
#pragma warning disable 0169
		static Delegate GetIsReceiverRegistratedHandler ()
		{
			if (cb_isReceiverRegistrated == null)
				cb_isReceiverRegistrated = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsReceiverRegistrated);
			return cb_isReceiverRegistrated;
		}

		/// <summary>
		/// Returns the managed property's value to Java as the result of isReceiverRegistrated.
		/// </summary>
		static bool n_IsReceiverRegistrated (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsReceiverRegistrated;
		}
#pragma warning restore 0169

		static IntPtr id_isReceiverRegistrated;
		public virtual unsafe bool IsReceiverRegistrated {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/class[@name='AndroidWifiHandler']/method[@name='isReceiverRegistrated' and count(parameter)=0]"
			[global::Android.Runtime.Register ("isReceiverRegistrated", "()Z", "GetIsReceiverRegistratedHandler")]
			get {
				if (id_isReceiverRegistrated == IntPtr.Zero)
					id_isReceiverRegistrated = JNIEnv.GetMethodID (class_ref, "isReceiverRegistrated", "()Z");
				try {

					// Uses the same dispatch rule as CurrentNetworkID: virtual for the exact type,
					// non-virtual against ThresholdClass for subclasses.
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod (Handle, id_isReceiverRegistrated);
					else
						return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isReceiverRegistrated", "()Z"));
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate cache for the one-int connectToNetwork overload, kept apart from the two-string
		/// overload's cache because their JNI signatures differ.
		/// </summary>
		static Delegate cb_connectToNetwork_I;
#pragma warning disable 0169
		static Delegate GetConnectToNetwork_IHandler ()
		{
			if (cb_connectToNetwork_I == null)
				cb_connectToNetwork_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_ConnectToNetwork_I);
			return cb_connectToNetwork_I;
		}

		/// <summary>
		/// Forwards p0 unchanged to the virtual ConnectToNetwork(int), so a managed override
		/// receives the value Java passed.
		/// </summary>
		static void n_ConnectToNetwork_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ConnectToNetwork (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for signature (I)V only; the string overload has its own ID because JNI
		/// resolves methods by name and signature together.
		/// </summary>
		static IntPtr id_connectToNetwork_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/class[@name='AndroidWifiHandler']/method[@name='connectToNetwork' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("connectToNetwork", "(I)V", "GetConnectToNetwork_IHandler")]
		public virtual unsafe void ConnectToNetwork (int p0)
		{
			if (id_connectToNetwork_I == IntPtr.Zero)
				id_connectToNetwork_I = JNIEnv.GetMethodID (class_ref, "connectToNetwork", "(I)V");
			try {
				// A single JValue carries the int by value, so no Java reference is created and
				// nothing needs releasing afterwards.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_connectToNetwork_I, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "connectToNetwork", "(I)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the two-string connectToNetwork overload, whose callback returns an
		/// int.
		/// </summary>
		static Delegate cb_connectToNetwork_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetConnectToNetwork_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_connectToNetwork_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_connectToNetwork_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ConnectToNetwork_Ljava_lang_String_Ljava_lang_String_);
			return cb_connectToNetwork_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Java's string arguments are turned into managed strings before the override runs.
		/// DoNotTransfer leaves the incoming references to Java, so this callback does not delete
		/// them.
		/// </summary>
		static int n_ConnectToNetwork_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			// The int that the managed override returns goes back to Java unchanged as
			// connectToNetwork's result.
			int __ret = __this.ConnectToNetwork (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_connectToNetwork_Ljava_lang_String_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/class[@name='AndroidWifiHandler']/method[@name='connectToNetwork' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("connectToNetwork", "(Ljava/lang/String;Ljava/lang/String;)I", "GetConnectToNetwork_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe int ConnectToNetwork (string p0, string p1)
		{
			if (id_connectToNetwork_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_connectToNetwork_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "connectToNetwork", "(Ljava/lang/String;Ljava/lang/String;)I");
			// Each NewString creates a Java local reference, and the finally block below must
			// delete it.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// Both strings are created before the try, so the finally can delete them however the
			// call inside ends.
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				int __ret;
				if (GetType () == ThresholdType)
					__ret = JNIEnv.CallIntMethod  (Handle, id_connectToNetwork_Ljava_lang_String_Ljava_lang_String_, __args);
				else
					__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "connectToNetwork", "(Ljava/lang/String;Ljava/lang/String;)I"), __args);
				// The result is copied to __ret first so that the finally runs its cleanup before
				// the value leaves the method.
				return __ret;
			} finally {
				// Deleting both local references after every call, even when the JNI call throws,
				// keeps repeated calls from filling the thread's local reference table.
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// Delegate cache for the disconnectFromNetwork callback, whose delegate type takes two
		/// bools and returns a bool.
		/// </summary>
		static Delegate cb_disconnectFromNetwork_ZZ;
#pragma warning disable 0169
		static Delegate GetDisconnectFromNetwork_ZZHandler ()
		{
			if (cb_disconnectFromNetwork_ZZ == null)
				cb_disconnectFromNetwork_ZZ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, bool, bool>) n_DisconnectFromNetwork_ZZ);
			return cb_disconnectFromNetwork_ZZ;
		}

		/// <summary>
		/// Passes both bools straight to the virtual DisconnectFromNetwork and returns its result
		/// to Java.
		/// </summary>
		static bool n_DisconnectFromNetwork_ZZ (IntPtr jnienv, IntPtr native__this, bool p0, bool p1)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DisconnectFromNetwork (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_disconnectFromNetwork_ZZ;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/class[@name='AndroidWifiHandler']/method[@name='disconnectFromNetwork' and count(parameter)=2 and parameter[1][@type='boolean'] and parameter[2][@type='boolean']]"
		[global::Android.Runtime.Register ("disconnectFromNetwork", "(ZZ)Z", "GetDisconnectFromNetwork_ZZHandler")]
		public virtual unsafe bool DisconnectFromNetwork (bool p0, bool p1)
		{
			if (id_disconnectFromNetwork_ZZ == IntPtr.Zero)
				id_disconnectFromNetwork_ZZ = JNIEnv.GetMethodID (class_ref, "disconnectFromNetwork", "(ZZ)Z");
			try {
				// Two JValues hold p0 and p1 in the same order as the (ZZ)Z signature; swapping
				// them would swap the Java arguments.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_disconnectFromNetwork_ZZ, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "disconnectFromNetwork", "(ZZ)Z"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the forgetNetwork callback, which takes an int and returns a bool.
		/// </summary>
		static Delegate cb_forgetNetwork_I;
#pragma warning disable 0169
		static Delegate GetForgetNetwork_IHandler ()
		{
			if (cb_forgetNetwork_I == null)
				cb_forgetNetwork_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_ForgetNetwork_I);
			return cb_forgetNetwork_I;
		}

		/// <summary>
		/// Forwards p0 to the virtual ForgetNetwork, so a managed override decides what Java
		/// receives.
		/// </summary>
		static bool n_ForgetNetwork_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ForgetNetwork (p0);
		}
#pragma warning restore 0169

		static IntPtr id_forgetNetwork_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/class[@name='AndroidWifiHandler']/method[@name='forgetNetwork' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("forgetNetwork", "(I)Z", "GetForgetNetwork_IHandler")]
		public virtual unsafe bool ForgetNetwork (int p0)
		{
			if (id_forgetNetwork_I == IntPtr.Zero)
				id_forgetNetwork_I = JNIEnv.GetMethodID (class_ref, "forgetNetwork", "(I)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// Dispatch rule as elsewhere; only the non-virtual branch looks up its method ID
				// again on each call.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_forgetNetwork_I, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "forgetNetwork", "(I)Z"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the isExpectedNetwork callback, whose single string argument arrives
		/// from Java as a reference.
		/// </summary>
		static Delegate cb_isExpectedNetwork_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetIsExpectedNetwork_Ljava_lang_String_Handler ()
		{
			if (cb_isExpectedNetwork_Ljava_lang_String_ == null)
				cb_isExpectedNetwork_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IsExpectedNetwork_Ljava_lang_String_);
			return cb_isExpectedNetwork_Ljava_lang_String_;
		}

		static bool n_IsExpectedNetwork_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java string is turned into a managed string without taking its reference, so
			// Java keeps ownership of its argument.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.IsExpectedNetwork (p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_isExpectedNetwork_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/class[@name='AndroidWifiHandler']/method[@name='isExpectedNetwork' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("isExpectedNetwork", "(Ljava/lang/String;)Z", "GetIsExpectedNetwork_Ljava_lang_String_Handler")]
		public virtual unsafe bool IsExpectedNetwork (string p0)
		{
			if (id_isExpectedNetwork_Ljava_lang_String_ == IntPtr.Zero)
				id_isExpectedNetwork_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "isExpectedNetwork", "(Ljava/lang/String;)Z");
			// Creates a local reference that the finally block deletes after the call, on every
			// path out of the method.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				bool __ret;
				if (GetType () == ThresholdType)
					__ret = JNIEnv.CallBooleanMethod  (Handle, id_isExpectedNetwork_Ljava_lang_String_, __args);
				else
					__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isExpectedNetwork", "(Ljava/lang/String;)Z"), __args);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Delegate cache for the registrateBroadcastReceiver callback, whose Activity argument
		/// arrives as a Java reference.
		/// </summary>
		static Delegate cb_registrateBroadcastReceiver_Landroid_app_Activity_;
#pragma warning disable 0169
		static Delegate GetRegistrateBroadcastReceiver_Landroid_app_Activity_Handler ()
		{
			if (cb_registrateBroadcastReceiver_Landroid_app_Activity_ == null)
				cb_registrateBroadcastReceiver_Landroid_app_Activity_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegistrateBroadcastReceiver_Landroid_app_Activity_);
			return cb_registrateBroadcastReceiver_Landroid_app_Activity_;
		}

		static void n_RegistrateBroadcastReceiver_Landroid_app_Activity_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// GetObject finds or creates the managed wrapper for the Java Activity without taking
			// the incoming reference.
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RegistrateBroadcastReceiver (p0);
		}
#pragma warning restore 0169

		static IntPtr id_registrateBroadcastReceiver_Landroid_app_Activity_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/class[@name='AndroidWifiHandler']/method[@name='registrateBroadcastReceiver' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[global::Android.Runtime.Register ("registrateBroadcastReceiver", "(Landroid/app/Activity;)V", "GetRegistrateBroadcastReceiver_Landroid_app_Activity_Handler")]
		public virtual unsafe void RegistrateBroadcastReceiver (global::Android.App.Activity p0)
		{
			if (id_registrateBroadcastReceiver_Landroid_app_Activity_ == IntPtr.Zero)
				id_registrateBroadcastReceiver_Landroid_app_Activity_ = JNIEnv.GetMethodID (class_ref, "registrateBroadcastReceiver", "(Landroid/app/Activity;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// JValue takes the Activity wrapper's existing handle and creates no new local
				// reference, which is why the finally block has nothing to release.
				__args [0] = new JValue (p0);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_registrateBroadcastReceiver_Landroid_app_Activity_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "registrateBroadcastReceiver", "(Landroid/app/Activity;)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the unregistrateBroadcastReviver callback; its Java method returns a
		/// boolean, unlike the void registration method.
		/// </summary>
		static Delegate cb_unregistrateBroadcastReviver_Landroid_app_Activity_;
#pragma warning disable 0169
		static Delegate GetUnregistrateBroadcastReviver_Landroid_app_Activity_Handler ()
		{
			if (cb_unregistrateBroadcastReviver_Landroid_app_Activity_ == null)
				cb_unregistrateBroadcastReviver_Landroid_app_Activity_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_UnregistrateBroadcastReviver_Landroid_app_Activity_);
			return cb_unregistrateBroadcastReviver_Landroid_app_Activity_;
		}

		/// <summary>
		/// Converts the Java Activity to its managed wrapper, calls the virtual
		/// UnregistrateBroadcastReviver and returns its bool to Java.
		/// </summary>
		static bool n_UnregistrateBroadcastReviver_Landroid_app_Activity_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.Wifi_connection.AndroidWifiHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.UnregistrateBroadcastReviver (p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for signature (Landroid/app/Activity;)Z, looked up once against class_ref on
		/// the first call.
		/// </summary>
		static IntPtr id_unregistrateBroadcastReviver_Landroid_app_Activity_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.wifi_connection']/class[@name='AndroidWifiHandler']/method[@name='unregistrateBroadcastReviver' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[global::Android.Runtime.Register ("unregistrateBroadcastReviver", "(Landroid/app/Activity;)Z", "GetUnregistrateBroadcastReviver_Landroid_app_Activity_Handler")]
		public virtual unsafe bool UnregistrateBroadcastReviver (global::Android.App.Activity p0)
		{
			if (id_unregistrateBroadcastReviver_Landroid_app_Activity_ == IntPtr.Zero)
				id_unregistrateBroadcastReviver_Landroid_app_Activity_ = JNIEnv.GetMethodID (class_ref, "unregistrateBroadcastReviver", "(Landroid/app/Activity;)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				bool __ret;
				// Exact-type instances call through the cached ID; subclasses call this class's
				// Java implementation non-virtually, for the same reason as CurrentNetworkID.
				if (GetType () == ThresholdType)
					__ret = JNIEnv.CallBooleanMethod  (Handle, id_unregistrateBroadcastReviver_Landroid_app_Activity_, __args);
				else
					__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "unregistrateBroadcastReviver", "(Landroid/app/Activity;)Z"), __args);
				return __ret;
			} finally {
			}
		}

	}
}
