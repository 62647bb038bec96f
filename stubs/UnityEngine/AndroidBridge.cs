// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI,
// AndroidJNIHelper, AndroidJavaRunnable): it stands for the device and its Java side, which are not
// here. Each call is logged with Debug.Log as one line,
//   new AndroidJavaClass(com.x.Y)                        (construction, with any constructor arguments)
//   AndroidJavaClass(com.x.Y).CallStatic(method, arg, ...)
//   AndroidJavaObject(com.x.Y).Call(method, arg, ...)    (also GetStatic, GetRawObject, GetRawClass, Dispose)
//   AndroidJNI.CallObjectMethod(0, 0, 2 args)  /  AndroidJNIHelper.GetMethodID(0, name, signature)
// (arguments in order, ", " between them; a Java object as Type(class), null as "null", bools as
// true/false, numbers invariant), and returns the type's default: null, 0, false, IntPtr.Zero. Only
// where a Java object is asked for (GetStatic<AndroidJavaObject>, Call<AndroidJavaObject>...) it returns
// a new AndroidJavaObject named "owner class.member" (e.g. com.unity3d.player.UnityPlayer.currentActivity),
// so calls on it are logged as well. An Activity's runOnUiThread runs the AndroidJavaRunnable at once.
// Nothing reaches a real Java class.
using System;
using System.Globalization;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	// Unity's JNI argument value (Unity's lower-case name); its fields are never read here.
#pragma warning disable CS8981
	public struct jvalue { }
#pragma warning restore CS8981

	public class AndroidJavaObject : IDisposable
	{
		internal string className;
		string label;

		public AndroidJavaObject(string className, params object[] args) : this(className, args, true) { }

		internal AndroidJavaObject(string className, object[] args, bool logged)
		{
			this.className = className;
			string kind = GetType().Name;
			label = kind + "(" + (args == null || args.Length == 0 ? className : className + ", " + AndroidBridge.Args(args)) + ")";
			if (logged)
				Debug.Log("new " + label);
		}

		public override string ToString() { return label; }

		void Log(string member, string detail) { Debug.Log(label + "." + member + "(" + detail + ")"); }

		T Result<T>(string member)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(className + "." + member, null, false);
			return default(T);
		}

		public void Call(string methodName, params object[] args)
		{
			Log("Call", AndroidBridge.Args(methodName, args));
			if (methodName == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable)
				((AndroidJavaRunnable)args[0])();
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Log("Call", AndroidBridge.Args(methodName, args));
			return Result<T>(methodName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Log("CallStatic", AndroidBridge.Args(methodName, args));
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			Log("CallStatic", AndroidBridge.Args(methodName, args));
			return Result<T>(methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			Log("GetStatic", fieldName);
			return Result<T>(fieldName);
		}

		public IntPtr GetRawObject()
		{
			Log("GetRawObject", "");
			return IntPtr.Zero;
		}

		public IntPtr GetRawClass()
		{
			Log("GetRawClass", "");
			return IntPtr.Zero;
		}

		public void Dispose()
		{
			Log("Dispose", "");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread()
		{
			Debug.Log("AndroidJNI.AttachCurrentThread()");
			return 0;
		}

		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			Debug.Log("AndroidJNI.CallObjectMethod(" + AndroidBridge.Args(obj, methodID, args) + ")");
			return IntPtr.Zero;
		}
	}

	public static class AndroidJNIHelper
	{
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
		{
			Debug.Log("AndroidJNIHelper.GetMethodID(" + AndroidBridge.Args(javaClass, methodName, signature) + ")");
			return IntPtr.Zero;
		}

		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			Debug.Log("AndroidJNIHelper.CreateJNIArgArray(" + AndroidBridge.Args(args) + ")");
			return new jvalue[args.Length];
		}
	}

	// The log's argument text.
	static class AndroidBridge
	{
		internal static string Args(string first, object[] rest)
		{
			return rest == null || rest.Length == 0 ? first : first + ", " + Args(rest);
		}

		internal static string Args(params object[] args)
		{
			if (args == null)
				return "null";
			string[] parts = new string[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				object a = args[i];
				if (a == null) parts[i] = "null";
				else if (a is bool) parts[i] = (bool)a ? "true" : "false";
				else if (a is IntPtr) parts[i] = ((IntPtr)a).ToInt64().ToString(CultureInfo.InvariantCulture);
				else if (a is jvalue[]) parts[i] = ((jvalue[])a).Length + " args";
				else if (a is Delegate) parts[i] = a.GetType().Name;
				else if (a is IFormattable) parts[i] = ((IFormattable)a).ToString(null, CultureInfo.InvariantCulture);
				else parts[i] = a.ToString();
			}
			return string.Join(", ", parts);
		}
	}
}
