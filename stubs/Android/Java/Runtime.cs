// Stand-in of Android.Runtime (no Java VM behind it): the JNI surface that bindings call. There is no VM, so
// no class, method, field or object is ever found: look-ups and calls give IntPtr.Zero, default or null.
using System;

namespace Android.Runtime
{
    public interface IJavaObject
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Constructor |
        AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) : this(name)
        {
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    /// <summary>One JNI call argument: a primitive or an object handle.</summary>
    public struct JValue
    {
        public readonly long Value;

        public JValue(bool value) { Value = value ? 1 : 0; }
        public JValue(int value) { Value = value; }
        public JValue(long value) { Value = value; }
        public JValue(IntPtr value) { Value = (long)value; }
        public JValue(IJavaObject value) { Value = value == null ? 0 : (long)value.Handle; }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate itself, unwrapped; the real JNINativeWrapper wraps it so that a
        /// managed exception thrown while Java calls into it is caught and passed on to Java, not
        /// left to escape into native code.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public static unsafe class JNIEnv
    {
        /// <summary>
        /// The real method throws a Java exception when no class has the given name, where this one
        /// gives IntPtr.Zero for every name.
        /// </summary>
        public static IntPtr FindClass(string classname) => IntPtr.Zero;
        /// <summary>
        /// Returns the cache as given, so it stays IntPtr.Zero unless the caller already filled it;
        /// the real method looks the class up and stores a global reference there on the first
        /// call.
        /// </summary>
        public static IntPtr FindClass(string className, ref IntPtr cachedJniClassHandle) => cachedJniClassHandle;
        public static IntPtr GetObjectClass(IntPtr jobject) => IntPtr.Zero;
        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) => false;
        public static string GetClassNameFromInstance(IntPtr jobject) => null;

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => IntPtr.Zero;
        public static IntPtr GetStaticMethodID(IntPtr kls, string name, string signature) => IntPtr.Zero;
        public static IntPtr GetFieldID(IntPtr kls, string name, string signature) => IntPtr.Zero;
        public static IntPtr GetStaticFieldID(IntPtr kls, string name, string signature) => IntPtr.Zero;

        public static IntPtr GetObjectField(IntPtr jobject, IntPtr jfieldID) => IntPtr.Zero;
        public static int GetIntField(IntPtr jobject, IntPtr jfieldID) => 0;
        public static bool GetBooleanField(IntPtr jobject, IntPtr jfieldID) => false;
        public static IntPtr GetStaticObjectField(IntPtr jclass, IntPtr jfieldID) => IntPtr.Zero;
        public static void SetField(IntPtr jobject, IntPtr jfieldID, IntPtr val) { }
        public static void SetField(IntPtr jobject, IntPtr jfieldID, int val) { }
        public static void SetField(IntPtr jobject, IntPtr jfieldID, bool val) { }

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms = null) { }
        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, JValue* parms = null) => 0;
        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms = null) => false;
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms = null) => IntPtr.Zero;
        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms = null) { }
        public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms = null) => 0;
        public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms = null) => false;
        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms = null) => IntPtr.Zero;
        public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod, JValue* parms = null) => IntPtr.Zero;

        public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, JValue* constructorParameters) => IntPtr.Zero;
        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) => IntPtr.Zero;
        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, JValue* constructorParameters) { }
        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) { }

        public static IntPtr NewString(string text) => IntPtr.Zero;
        public static string GetString(IntPtr value, JniHandleOwnership transfer) => null;
        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type) => null;
        public static IntPtr ToLocalJniHandle(IJavaObject value) => IntPtr.Zero;
        public static IntPtr NewGlobalRef(IntPtr jobject) => IntPtr.Zero;
        public static void DeleteLocalRef(IntPtr jobject) { }
        public static void DeleteGlobalRef(IntPtr jobject) { }
    }
}
