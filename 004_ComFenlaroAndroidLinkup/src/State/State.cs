/*
 * Exposes Java state objects to managed code so it can create them, read and write their `handler`
 * field, and pass `handleEvent` calls in both directions through JNI. `State` is the abstract
 * base. Its `Handler` property reads and writes the Java field directly, and its constructor
 * builds the Java object before any method can run on it. `StateClearDeviceAP` forwards
 * `HandleEvent` to its Java implementation, and `StateInvoker` wraps Java `State` objects that
 * have no known managed subclass. Calls from Java enter through the static `n_HandleEvent`
 * callbacks, which find the managed peer and dispatch to its virtual `HandleEvent`. Class handles,
 * field IDs and method IDs are looked up on first use and kept in static fields.
 */
using System;
using Android.Runtime;

namespace Com.Fenlaro.Android.Linkup.State {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='State']"
	[global::Android.Runtime.Register ("com/fenlaro/android/linkup/state/State", DoNotGenerateAcw=true)]
	public abstract class State : Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='State']/field[@name='handler']"
		[Register ("handler")]
		protected global::Com.Fenlaro.Android.Linkup.LinkUpHandler Handler {
			// Reads the Java `handler` field of this object on every get, so the result always
			// reflects the current Java value rather than a managed copy.
			get {
				// The field ID is resolved once per process and shared by all instances through
				// the static `handler_jfieldId`.
				if (handler_jfieldId == IntPtr.Zero)
					handler_jfieldId = JNIEnv.GetFieldID (class_ref, "handler", "Lcom/fenlaro/android/linkup/LinkUpHandler;");
				// `GetObjectField` returns a new local reference to the field value, which is zero
				// when the Java field is null.
				IntPtr __ret = JNIEnv.GetObjectField (Handle, handler_jfieldId);
				// `TransferLocalRef` hands the local reference to the returned wrapper, so this
				// getter does not delete it.
				return global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			// Writes the value straight into the Java field, replacing whatever the Java side
			// stored there.
			set {
				if (handler_jfieldId == IntPtr.Zero)
					handler_jfieldId = JNIEnv.GetFieldID (class_ref, "handler", "Lcom/fenlaro/android/linkup/LinkUpHandler;");
				// The managed wrapper is turned into a fresh local JNI reference so it can be
				// passed to `SetField`.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, handler_jfieldId, native_value);
				} finally {
					// The local reference is deleted even if `SetField` throws. The Java field
					// keeps its own reference to the object, so nothing is lost.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// JNI class handle for the Java `State` class, used for the field and constructor lookups
		/// above and below. The `ref` argument keeps the handle in `java_class_handle` after the
		/// first lookup.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/fenlaro/android/linkup/state/State", ref java_class_handle);
			}
		}

		/// <summary>
		/// Tells the base wrapper which Java class this managed type stands for. Subclasses
		/// override it with their own class handle.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Compared with `GetType()` in overriding `HandleEvent` methods to tell an exact wrapper
		/// from a managed subclass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (State); }
		}

		/// <summary>
		/// Wraps an already existing Java object. The `transfer` flag says whether this wrapper
		/// takes ownership of the handle.
		/// </summary>
		protected State (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Cached JNI method ID of the one-argument Java constructor, resolved on first use only
		/// when the exact `State` type is constructed.
		/// </summary>
		static IntPtr id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='State']/constructor[@name='State' and count(parameter)=1 and parameter[1][@type='com.fenlaro.android.linkup.LinkUpHandler']]"
		[Register (".ctor", "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", "")]
		public unsafe State (global::Com.Fenlaro.Android.Linkup.LinkUpHandler p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle here means the Java object already exists, for example when Java
			// created it and asked for a managed peer. Running the constructor again would create
			// a second Java object.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				// One JNI argument slot holds the handler passed to the Java constructor.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// A managed subclass has its own Java class, so the object is created from
				// `GetType()` and its constructor signature rather than from `State`'s class.
				if (GetType () != typeof (State)) {
					// `SetHandle` binds the new Java object to this instance before
					// `FinishCreateInstance` runs the Java constructor. Any call Java makes back
					// into managed code during construction can therefore find this peer.
					SetHandle (global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", __args), JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", __args);
					return;
				}

				// This path runs only for an exact `State` type and uses the constructor ID
				// resolved on `class_ref`.
				if (id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_ == IntPtr.Zero)
					id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V");
				SetHandle (global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_, __args), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_, __args);
			} finally {
			}
		}

		/// <summary>
		/// Holds the delegate that Java `handleEvent` calls are routed through. Keeping it in a
		/// static field stops it from being collected while Java still holds it.
		/// </summary>
		static Delegate cb_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_;
#pragma warning disable 0169
		/// <summary>
		/// The runtime calls this handler, named in `HandleEvent`'s `Register` attribute, when it
		/// binds the Java native method. It builds the delegate on the first call and returns the
		/// same one afterwards.
		/// </summary>
		static Delegate GetHandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_Handler ()
		{
			if (cb_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ == null)
				cb_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_HandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_);
			return cb_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_;
		}

		/// <summary>
		/// Entry point when Java calls `handleEvent` on an object that has a managed peer.
		/// </summary>
		static void n_HandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// `DoNotTransfer` is used because the references belong to the calling Java frame and
			// must not be deleted here.
			global::Com.Fenlaro.Android.Linkup.State.State __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.State.State> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The call is virtual, so the most derived managed override handles the event.
			__this.HandleEvent (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='State']/method[@name='handleEvent' and count(parameter)=1 and parameter[1][@type='com.fenlaro.android.linkup.LinkUpHandler.LinkUpEvent']]"
		[Register ("handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V", "GetHandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_Handler")]
		public abstract void HandleEvent (global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent p0);

		/// <summary>
		/// Per-process cache for the Java `handler` field ID, starting at zero until the first
		/// access to `Handler`.
		/// </summary>
		static IntPtr handler_jfieldId;

		/// <summary>
		/// Holds the Java `State` class handle once `class_ref` has looked it up.
		/// </summary>
		internal static IntPtr java_class_handle;
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='StateClearDeviceAP']"
	[global::Android.Runtime.Register ("com/fenlaro/android/linkup/state/StateClearDeviceAP", DoNotGenerateAcw=true)]
	public class StateClearDeviceAP : global::Com.Fenlaro.Android.Linkup.State.State {
		/// <summary>
		/// These declarations hide the base `java_class_handle` and `class_ref`, so lookups in this
		/// class resolve against the Java `StateClearDeviceAP` class instead of `State`.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/fenlaro/android/linkup/state/StateClearDeviceAP", ref java_class_handle);
			}
		}

		/// <summary>
		/// The threshold values point at `StateClearDeviceAP`, so `HandleEvent` below can tell this
		/// exact type from managed subclasses of it.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (StateClearDeviceAP); }
		}

		/// <summary>
		/// Wraps an existing Java `StateClearDeviceAP` object without creating a new one.
		/// </summary>
		protected StateClearDeviceAP (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Cached constructor ID, separate from the one in `State` because it is resolved on this
		/// class.
		/// </summary>
		static IntPtr id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='StateClearDeviceAP']/constructor[@name='StateClearDeviceAP' and count(parameter)=1 and parameter[1][@type='com.fenlaro.android.linkup.LinkUpHandler']]"
		[Register (".ctor", "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", "")]
		public unsafe StateClearDeviceAP (global::Com.Fenlaro.Android.Linkup.LinkUpHandler p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Follows the same create-then-initialize sequence as the `State` constructor, but
			// checks against `StateClearDeviceAP`.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				if (GetType () != typeof (StateClearDeviceAP)) {
					SetHandle (global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", __args), JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V", __args);
					return;
				}

				if (id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_ == IntPtr.Zero)
					id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/fenlaro/android/linkup/LinkUpHandler;)V");
				SetHandle (global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_, __args), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor_Lcom_fenlaro_android_linkup_LinkUpHandler_, __args);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for Java calls into this class's `handleEvent`, kept alive in the same
		/// way as the one in `State`.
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
		/// Resolves the peer as `StateClearDeviceAP` and dispatches virtually, so a managed
		/// subclass override still runs.
		/// </summary>
		static void n_HandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Fenlaro.Android.Linkup.State.StateClearDeviceAP __this = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.State.StateClearDeviceAP> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.HandleEvent (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID of the Java `handleEvent`, resolved on this class only for the virtual-call
		/// path.
		/// </summary>
		static IntPtr id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='StateClearDeviceAP']/method[@name='handleEvent' and count(parameter)=1 and parameter[1][@type='com.fenlaro.android.linkup.LinkUpHandler.LinkUpEvent']]"
		[Register ("handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V", "GetHandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_Handler")]
		public override unsafe void HandleEvent (global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent p0)
		{
			if (id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ == IntPtr.Zero)
				id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ = JNIEnv.GetMethodID (class_ref, "handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// For an exact `StateClearDeviceAP`, a virtual call reaches the Java
				// implementation directly. For a managed subclass that calls `base.HandleEvent`, a
				// virtual call would bounce back into the override and recurse. The non-virtual
				// call on `ThresholdClass` runs the Java `StateClearDeviceAP` method instead, with
				// its method ID looked up on each call.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V"), __args);
			} finally {
			}
		}

	}

	/// <summary>
	/// Concrete wrapper registered under the Java `State` class name. It gives Java `State` objects
	/// with no known managed subclass a managed form, because `State` itself is abstract and cannot
	/// be instantiated.
	/// </summary>
	[global::Android.Runtime.Register ("com/fenlaro/android/linkup/state/State", DoNotGenerateAcw=true)]
	internal class StateInvoker : global::Com.Fenlaro.Android.Linkup.State.State {

		/// <summary>
		/// Used only to wrap an existing Java handle. It never creates a Java object.
		/// </summary>
		public StateInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Only `ThresholdType` is overridden. `ThresholdClass` stays the base `State` class.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (StateInvoker); }
		}

		/// <summary>
		/// Uses the inherited `State` `class_ref`, so the method ID is resolved on the abstract
		/// Java class.
		/// </summary>
		static IntPtr id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenlaro.android.linkup.state']/class[@name='State']/method[@name='handleEvent' and count(parameter)=1 and parameter[1][@type='com.fenlaro.android.linkup.LinkUpHandler.LinkUpEvent']]"
		[Register ("handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V", "GetHandleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_Handler")]
		public override unsafe void HandleEvent (global::Com.Fenlaro.Android.Linkup.LinkUpHandler.LinkUpEvent p0)
		{
			if (id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ == IntPtr.Zero)
				id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_ = JNIEnv.GetMethodID (class_ref, "handleEvent", "(Lcom/fenlaro/android/linkup/LinkUpHandler$LinkUpEvent;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The call is always virtual, so Java dispatch picks whichever concrete
				// `handleEvent` the wrapped object's real class provides.
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_handleEvent_Lcom_fenlaro_android_linkup_LinkUpHandler_LinkUpEvent_, __args);
			} finally {
			}
		}

	}
}
