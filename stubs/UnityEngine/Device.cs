// Stand-in for the Unity 4 engine (UnityEngine): the device and the system. An Android device with
// no game controller attached and its slide-out keyboard closed; its model is a setting of the
// host. The Java bridge answers the few calls the game makes; nothing is called out. There is no
// internet: a download through WWW ends with an error. Resources.Load reads the data files in the
// Resources folder beside the program, and gives a blank object of the asked type for anything else.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static string deviceModel { get { return Engine.DeviceModel; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public enum FullScreenMovieControlMode
	{
		Full = 0,
		Minimal = 1,
		CancelOnInput = 2,
		Hidden = 3
	}

	public sealed class Handheld
	{
		// There is no screen to play on: the call returns at once.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			return true;
		}
	}

	public sealed class NotificationServices
	{
		public static void UnregisterForAllNotifications()
		{
		}
	}

	public struct jvalue
	{
		public IntPtr l;
	}

	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return Answer<ReturnType>(methodName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return Answer<ReturnType>(methodName);
		}

		public FieldType Get<FieldType>(string fieldName)
		{
			return Answer<FieldType>(fieldName);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return Answer<FieldType>(fieldName);
		}

		public IntPtr GetRawObject()
		{
			return IntPtr.Zero;
		}

		public IntPtr GetRawClass()
		{
			return IntPtr.Zero;
		}

		public void Dispose()
		{
		}

		// What the device answers; anything else is Java's default (0, false, null).
		T Answer<T>(string member)
		{
			object answer = null;
			switch (className + "." + member)
			{
				case "android.os.Build.MODEL":
					answer = Engine.DeviceModel;
					break;
				case "com.unity3d.player.UnityPlayer.currentActivity":
					answer = new AndroidJavaObject("android.app.Activity");
					break;
				case "android.app.Activity.getResources":
					answer = new AndroidJavaObject("android.content.res.Resources");
					break;
				case "android.content.res.Resources.getConfiguration":
					answer = new AndroidJavaObject("android.content.res.Configuration");
					break;
				case "android.content.res.Configuration.navigationHidden":
					answer = 2; // NAVIGATIONHIDDEN_YES: the slide-out keyboard is closed
					break;
				case "com.bda.controller.Controller.getInstance":
					answer = new AndroidJavaObject("com.bda.controller.Controller");
					break;
			}
			return answer is T ? (T)answer : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	public static class AndroidJNI
	{
		public static IntPtr GetMethodID(IntPtr clazz, string name, string sig)
		{
			return IntPtr.Zero;
		}

		public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
		}
	}

	public static class AndroidJNIHelper
	{
		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			return new jvalue[args.Length];
		}

		public static void DeleteJNIArgArray(object[] args, jvalue[] jniArgs)
		{
		}
	}

	public sealed class AssetBundle : Object
	{
	}

	public sealed class WWW
	{
		readonly string url;

		public WWW(string url)
		{
			this.url = url;
		}

		public bool isDone { get { return true; } }
		public string error { get { return "Couldn't resolve host '" + new Uri(url).Host + "'"; } }
		public string text { get { return string.Empty; } }
		public byte[] bytes { get { return new byte[0]; } }
		public AssetBundle assetBundle { get { return null; } }

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}
	}

	public sealed class Caching
	{
		public static bool IsVersionCached(string url, int version)
		{
			return false;
		}
	}

	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];

		public string text
		{
			get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); }
		}

		public byte[] bytes
		{
			get { return data; }
		}
	}

	public sealed class Resources
	{
		public static Object Load(string path)
		{
			return LoadFile(path);
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				TextAsset file = LoadFile(path);
				if (file != null)
					return file;
			}
			if (systemTypeInstance.IsAbstract || !typeof(Object).IsAssignableFrom(systemTypeInstance) || typeof(Component).IsAssignableFrom(systemTypeInstance))
				return null;
			return Engine.BlankAsset(systemTypeInstance, Path.GetFileName(path));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		static TextAsset LoadFile(string path)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(folder))
				return null;
			foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
			{
				TextAsset asset = new TextAsset();
				asset.name = Path.GetFileName(path);
				asset.data = File.ReadAllBytes(file);
				return asset;
			}
			return null;
		}
	}
}
