/*
 * Managed wrapper for the Java class com/fenlaro/android/linkup/LinkUpResult. It has no members of
 * its own, only the class lookup and the constructor that wraps an existing Java reference.
 */
using System;
using Android.Runtime;

namespace Com.Fenlaro.Android.Linkup {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenlaro.android.linkup']/class[@name='LinkUpResult']"
	[global::Android.Runtime.Register ("com/fenlaro/android/linkup/LinkUpResult", DoNotGenerateAcw=true)]
	public class LinkUpResult : global::Java.Lang.Object {
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// FindClass resolves the class by name and keeps it in java_class_handle through
				// the ref argument, so later reads reuse that handle.
				return JNIEnv.FindClass ("com/fenlaro/android/linkup/LinkUpResult", ref java_class_handle);
			}
		}

		/// <summary>
		/// Tells the Java.Lang.Object base which Java class and managed type this wrapper stands
		/// for.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (LinkUpResult); }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer says how the wrapper treats the JNI reference it
		/// is given.
		/// </summary>
		protected LinkUpResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
