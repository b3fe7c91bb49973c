/*
 * Wraps the Java class com/fenlaro/android/linkup/state/StateConnectingToDevice so C# can build it
 * from a LinkUpHandler and call its handleEvent over JNI. The constructor creates the Java object
 * and binds its handle to this wrapper. HandleEvent carries calls from C# into Java. n_HandleEvent
 * carries Java's calls back into the managed HandleEvent, so a managed subclass can override it.
 * The class reference, method IDs and callback delegate are static caches that are filled on first
 * use and shared by every instance.
 */
using System;
using Android.Runtime;

namespace Com.Fenlaro.Android.Linkup.State
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='StateConnectingToDevice']"
	[global::Android.Runtime.RegisterAttribute("com/fenlaro/android/linkup/state/StateConnectingToDevice", DoNotGenerateAcw=true)]
	public class StateConnectingToDevice : global::Com.Fenlaro.Android.Linkup.State.State {
		/// <summary>
		/// FindClass fills this on first access and reuses it afterwards. The new modifier hides
		/// the base State field so this type resolves its own Java class.
		/// </summary>
		internal new static IntPtr java_class_handle;
		internal new static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/fenlaro/android/linkup/state/StateConnectingToDevice", ref java_class_handle);
			}
		}

		/// <summary>
		/// HandleEvent compares the runtime type with ThresholdType to decide whether Java may
		/// dispatch virtually or must call this exact class's method.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (StateConnectingToDevice); }
		}

		/// <summary>
		/// Binds an existing Java object, such as one that GetObject meets in n_HandleEvent;
		/// transfer decides whether this wrapper takes over the passed reference.
		/// </summary>
		protected StateConnectingToDevice (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='StateConnectingToDevice']/constructor[@name='StateConnectingToDevice' and count(parameter)=1 and parameter[1][@type='com.fenlaro.android.linkup.LinkUpHandler']]"
		[Register (".ctor", "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", "")]
		public unsafe StateConnectingToDevice (global::Com.Fenlaro.Android.Linkup.LinkUpHandler p0)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the Java peer already exists, for example when Java created
			// the object first, so no second Java object is made.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// A managed subclass maps to its own Java type, so that runtime type and this
				// signature are used instead of this class's cached constructor ID.
				if (((object) this).GetType () != typeof (StateConnectingToDevice)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (((object) this).GetType (), "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", __args),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", __args);
					return;
				}

				if (id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_ == IntPtr.Zero)
					id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V");
				// Allocation and construction are split so SetHandle binds the peer before the
				// Java constructor runs, letting callbacks from inside it find this wrapper;
				// TransferLocalRef hands the local reference to the wrapper.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_, __args);
			} finally {
			}
		}

		/// <summary>
		/// The delegate is built once by the getter below. The Register attribute on HandleEvent
		/// names that getter so the runtime can route Java's handleEvent to n_HandleEvent.
		/// </summary>
		static Delegate cb_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_;
#pragma warning disable 0169
		static Delegate GetHandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_Handler ()
		{
			if (cb_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ == null)
				cb_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_HandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_);
			return cb_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_;
		}

		/// <summary>
		/// Java-to-C# entry point. Both references are looked up with DoNotTransfer because the
		/// Java caller still owns them. The call is virtual, so a managed override receives the
		/// event.
		/// </summary>
		static void n_HandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			StateConnectingToDevice __this = global::Java.Lang.Object.GetObject<StateConnectingToDevice> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.HandleEvent (p0);
		}
#pragma warning restore 0169

		static IntPtr id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='StateConnectingToDevice']/method[@name='handleEvent' and count(parameter)=1 and parameter[1][@type='com.fenlaro.android.linkup.LinkUpHandler.LinkUpEvent']]"
		[Register ("handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V", "GetHandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_Handler")]
		public unsafe override void HandleEvent (global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent p0)
		{
			if (id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ == IntPtr.Zero)
				id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ = JNIEnv.GetMethodID (class_ref, "handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V");
			try {

				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// Example: a managed subclass calling base.HandleEvent(e) fails this test and
				// takes the nonvirtual path to this class's Java handleEvent. A virtual call would
				// return through n_HandleEvent into the override and recurse.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V"), __args);
			} finally {
			}
		}

	}
}
