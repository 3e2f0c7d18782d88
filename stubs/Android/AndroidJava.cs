// Stand-in for Unity's Android JNI bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass, AndroidJNI,
// AndroidJNIHelper, jvalue): Java objects are plain C# objects; every call goes to StandIn.Android,
// which plays the app's Java side (the activity, the ReYun SDK, java.lang.String, java.util.HashMap).
// Raw JNI pointers are GC handles to those objects (a method id is a handle to the method's name).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal string cls;
		internal object state; // java.lang.String: the text; java.util.HashMap: the pairs
		IntPtr raw;

		internal AndroidJavaObject() { }

		public AndroidJavaObject(string className, params object[] args)
		{
			cls = className;
			if (className == "java.lang.String") state = args[0];
			else if (className == "java.util.HashMap") state = new Dictionary<string, string>();
		}

		public void Call(string methodName, params object[] args) { global::StandIn.Android.Invoke(this, methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return global::StandIn.Android.Invoke(this, methodName, args) is T t ? t : default(T); }
		public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Call<T>(methodName, args); }
		public T GetStatic<T>(string fieldName) { return global::StandIn.Android.GetStatic(this, fieldName) is T t ? t : default(T); }

		public IntPtr GetRawObject() { return raw != IntPtr.Zero ? raw : raw = AndroidJNIHelper.Ref(this); }
		public IntPtr GetRawClass() { return AndroidJNIHelper.Ref(cls); }

		public void Dispose()
		{
			if (raw != IntPtr.Zero) GCHandle.FromIntPtr(raw).Free();
			raw = IntPtr.Zero;
		}

		// As Java prints it: a String is its text, a HashMap "{k=v,...}", other objects their class.
		public override string ToString()
		{
			if (state is Dictionary<string, string> d) return "{" + string.Join(",", d.Select(kv => kv.Key + "=" + kv.Value)) + "}";
			return state != null ? state.ToString() : cls;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { cls = className; }
	}

	public struct jvalue
	{
		public IntPtr l;
	}

	public static class AndroidJNIHelper
	{
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { return Ref(methodName); }
		public static jvalue[] CreateJNIArgArray(object[] args) { return Array.ConvertAll(args, a => new jvalue { l = Ref(a) }); }

		internal static IntPtr Ref(object o) { return o == null ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(o)); }
		internal static object Deref(IntPtr p) { return p == IntPtr.Zero ? null : GCHandle.FromIntPtr(p).Target; }
	}

	public static class AndroidJNI
	{
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			var o = (AndroidJavaObject)AndroidJNIHelper.Deref(obj);
			return AndroidJNIHelper.Ref(o.Call<object>((string)AndroidJNIHelper.Deref(methodID), Array.ConvertAll(args, a => AndroidJNIHelper.Deref(a.l))));
		}
	}
}
