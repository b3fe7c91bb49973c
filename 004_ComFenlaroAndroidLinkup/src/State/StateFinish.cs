/*
 * Binds the Java class com/fenlaro/android/linkup/state/StateFinish to C#, so it can be created
 * with a LinkUpHandler and sent LinkUpEvent objects through JNI. The public constructor makes the
 * Java instance and attaches its handle. HandleEvent forwards to the Java method, and
 * n_HandleEvent routes Java-side calls back to the managed HandleEvent for subclasses that
 * override it. Static fields cache the class handle, method IDs and delegate after their first
 * lookup.
 */
using System;
using Android.Runtime;

namespace Com.Fenlaro.Android.Linkup.State
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='StateFinish']"
	[global::Android.Runtime.RegisterAttribute("com/fenlaro/android/linkup/state/StateFinish", DoNotGenerateAcw=true)]
	public class StateFinish : global::Com.Fenlaro.Android.Linkup.State.State {
		/// <summary>
		/// This holds the class reference once FindClass has resolved it. It is declared new so it
		/// does not share the base State cache.
		/// </summary>
		internal new static IntPtr java_class_handle;
		internal new static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/fenlaro/android/linkup/state/StateFinish", ref java_class_handle);
			}
		}

		/// <summary>
		/// These two properties locate this binding in the hierarchy. HandleEvent checks them to
		/// keep a managed subclass's base call from dispatching back to itself.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (StateFinish); }
		}

		/// <summary>
		/// Used when an already existing Java StateFinish has to be wrapped; transfer states who
		/// owns the reference afterwards.
		/// </summary>
		protected StateFinish (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='StateFinish']/constructor[@name='StateFinish' and count(parameter)=1 and parameter[1][@type='com.fenlaro.android.linkup.LinkUpHandler']]"
		[Register (".ctor", "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", "")]
		public unsafe StateFinish (global::Com.Fenlaro.Android.Linkup.LinkUpHandler p0)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If the handle is already set, the Java side created this object and activated the
			// wrapper, so construction stops here.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The runtime type differs for a managed subclass, so the Java object is created
				// for that subclass's own Java type by signature.
				if (((object) this).GetType () != typeof (StateFinish)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (((object) this).GetType (), "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", __args),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", __args);
					return;
				}

				// The constructor method ID is looked up once; JNI method IDs stay valid while the
				// class remains loaded.
				if (id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_ == IntPtr.Zero)
					id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V");
				// SetHandle runs between the allocation and the Java constructor call, so the peer
				// is already registered if the constructor calls back into managed code.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_, __args);
			} finally {
			}
		}

		/// <summary>
		/// This caches the JNI-callable delegate for handleEvent. The getter named in HandleEvent's
		/// Register attribute creates it on first request.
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
		/// Called from Java. The wrapper and the event are fetched with DoNotTransfer since Java
		/// keeps ownership of both references, then the virtual HandleEvent runs.
		/// </summary>
		static void n_HandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			StateFinish __this = global::Java.Lang.Object.GetObject<StateFinish> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.HandleEvent (p0);
		}
#pragma warning restore 0169

		static IntPtr id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='StateFinish']/method[@name='handleEvent' and count(parameter)=1 and parameter[1][@type='com.fenlaro.android.linkup.LinkUpHandler.LinkUpEvent']]"
		[Register ("handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V", "GetHandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_Handler")]
		public unsafe override void HandleEvent (global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent p0)
		{
			if (id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ == IntPtr.Zero)
				id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ = JNIEnv.GetMethodID (class_ref, "handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V");
			try {

				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// Only an exact StateFinish uses a virtual Java call. A subclass invoking
				// base.HandleEvent takes the nonvirtual call; otherwise Java would dispatch back
				// into the managed override through n_HandleEvent and loop.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V"), __args);
			} finally {
			}
		}

	}
}
