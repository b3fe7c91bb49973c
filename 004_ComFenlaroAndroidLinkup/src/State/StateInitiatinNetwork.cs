/*
 * Exposes the Java class com/fenlaro/android/linkup/state/StateInitiatinNetwork to C# over JNI,
 * created with a LinkUpHandler and driven through handleEvent. The constructor creates the Java
 * object and attaches it to this wrapper. HandleEvent forwards calls into Java. n_HandleEvent lets
 * Java call into a managed override of HandleEvent. The class handle, the method IDs and the
 * callback delegate live in static fields, filled lazily and shared by all instances.
 */
using System;
using Android.Runtime;

namespace Com.Fenlaro.Android.Linkup.State
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='StateInitiatinNetwork']"
	[global::Android.Runtime.RegisterAttribute("com/fenlaro/android/linkup/state/StateInitiatinNetwork", DoNotGenerateAcw=true)]
	public class StateInitiatinNetwork : global::Com.Fenlaro.Android.Linkup.State.State {
		/// <summary>
		/// FindClass stores the resolved class reference here on first use. It is declared new so
		/// it stays distinct from the base State cache.
		/// </summary>
		internal new static IntPtr java_class_handle;
		internal new static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/fenlaro/android/linkup/state/StateInitiatinNetwork", ref java_class_handle);
			}
		}

		/// <summary>
		/// These properties mark the level of this binding; HandleEvent compares against them to
		/// pick virtual or nonvirtual dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (StateInitiatinNetwork); }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer tells whether the wrapper takes the reference it
		/// is given.
		/// </summary>
		protected StateInitiatinNetwork (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='StateInitiatinNetwork']/constructor[@name='StateInitiatinNetwork' and count(parameter)=1 and parameter[1][@type='com.fenlaro.android.linkup.LinkUpHandler']]"
		[Register (".ctor", "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", "")]
		public unsafe StateInitiatinNetwork (global::Com.Fenlaro.Android.Linkup.LinkUpHandler p0)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means Java built the object first and activated the
			// wrapper, so construction returns early.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// A managed subclass has its own Java type, so creation uses the runtime type and
				// signature rather than this class's constructor ID.
				if (((object) this).GetType () != typeof (StateInitiatinNetwork)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (((object) this).GetType (), "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", __args),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", __args);
					return;
				}

				// The constructor ID is cached after the first lookup; JNI IDs remain valid while
				// the class stays loaded.
				if (id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_ == IntPtr.Zero)
					id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V");
				// SetHandle runs before the Java constructor is invoked, so callbacks made during
				// construction find this wrapper. TransferLocalRef passes the local reference to
				// the wrapper.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_, __args);
			} finally {
			}
		}

		/// <summary>
		/// The delegate cache is filled by the getter below, which HandleEvent's Register attribute
		/// names for the runtime when it binds Java's handleEvent to n_HandleEvent.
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
		/// Receives calls from Java. Both references are read with DoNotTransfer because Java still
		/// owns them, and the virtual call lets a managed override run.
		/// </summary>
		static void n_HandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			StateInitiatinNetwork __this = global::Java.Lang.Object.GetObject<StateInitiatinNetwork> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.HandleEvent (p0);
		}
#pragma warning restore 0169

		static IntPtr id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='StateInitiatinNetwork']/method[@name='handleEvent' and count(parameter)=1 and parameter[1][@type='com.fenlaro.android.linkup.LinkUpHandler.LinkUpEvent']]"
		[Register ("handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V", "GetHandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_Handler")]
		public unsafe override void HandleEvent (global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent p0)
		{
			if (id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ == IntPtr.Zero)
				id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ = JNIEnv.GetMethodID (class_ref, "handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V");
			try {

				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// An exact StateInitiatinNetwork lets Java dispatch virtually. A subclass's
				// base.HandleEvent call instead goes nonvirtually to this class's Java method,
				// because virtual dispatch would come back through n_HandleEvent into the override
				// and recurse.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V"), __args);
			} finally {
			}
		}

	}
}
