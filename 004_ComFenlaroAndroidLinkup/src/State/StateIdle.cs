/*
 * Lets C# create the Java class com/fenlaro/android/linkup/state/StateIdle from a LinkUpHandler
 * and pass LinkUpEvent values to its handleEvent through JNI. Construction allocates the Java
 * object, binds the handle and then runs the Java constructor. HandleEvent calls into Java. The
 * static n_HandleEvent is how Java reaches a managed override of HandleEvent. The class reference,
 * method IDs and delegate are cached statically after first use.
 */
using System;
using Android.Runtime;

namespace Com.Fenlaro.Android.Linkup.State
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='StateIdle']"
	[global::Android.Runtime.RegisterAttribute("com/fenlaro/android/linkup/state/StateIdle", DoNotGenerateAcw=true)]
	public class StateIdle : global::Com.Fenlaro.Android.Linkup.State.State {
		/// <summary>
		/// This caches the class reference after the first FindClass. The new modifier keeps it
		/// separate from the base State field.
		/// </summary>
		internal new static IntPtr java_class_handle;
		internal new static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/fenlaro/android/linkup/state/StateIdle", ref java_class_handle);
			}
		}

		/// <summary>
		/// HandleEvent uses ThresholdClass and ThresholdType to choose between virtual dispatch and
		/// a direct call to StateIdle's own method.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (StateIdle); }
		}

		/// <summary>
		/// Wraps a Java StateIdle that already exists; transfer sets whether the reference is taken
		/// over or left with the caller.
		/// </summary>
		protected StateIdle (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='StateIdle']/constructor[@name='StateIdle' and count(parameter)=1 and parameter[1][@type='com.fenlaro.android.linkup.LinkUpHandler']]"
		[Register (".ctor", "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", "")]
		public unsafe StateIdle (global::Com.Fenlaro.Android.Linkup.LinkUpHandler p0)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The handle is already nonzero when Java created the object and activated this
			// wrapper, so no new Java object is created.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// For a managed subclass, the Java object is created for that subclass's Java type
				// from its runtime type and signature, then this returns.
				if (((object) this).GetType () != typeof (StateIdle)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (((object) this).GetType (), "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", __args),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", __args);
					return;
				}

				if (id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_ == IntPtr.Zero)
					id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V");
				// Binding the handle before FinishCreateInstance runs the Java constructor lets
				// any callback from that constructor resolve to this wrapper. TransferLocalRef
				// gives the local reference to the wrapper.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_, __args);
			} finally {
			}
		}

		/// <summary>
		/// A single delegate is cached here. The Register attribute on HandleEvent names the getter
		/// below, through which the runtime connects Java's handleEvent to n_HandleEvent.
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
		/// Runs when Java invokes handleEvent. The references use DoNotTransfer since Java still
		/// owns them. The virtual HandleEvent call lets a managed subclass's override handle the
		/// event.
		/// </summary>
		static void n_HandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			StateIdle __this = global::Java.Lang.Object.GetObject<StateIdle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.HandleEvent (p0);
		}
#pragma warning restore 0169

		static IntPtr id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='StateIdle']/method[@name='handleEvent' and count(parameter)=1 and parameter[1][@type='com.fenlaro.android.linkup.LinkUpHandler.LinkUpEvent']]"
		[Register ("handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V", "GetHandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_Handler")]
		public unsafe override void HandleEvent (global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent p0)
		{
			if (id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ == IntPtr.Zero)
				id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ = JNIEnv.GetMethodID (class_ref, "handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V");
			try {

				// One stack JValue holds the LinkUpEvent argument only for the duration of the JNI
				// call.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// Example: MyIdle, a managed subclass, calling base.HandleEvent fails this check
				// and makes a nonvirtual call to StateIdle.handleEvent. A virtual call would loop
				// back into MyIdle's override.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V"), __args);
			} finally {
			}
		}

	}
}
