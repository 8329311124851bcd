// Stand-in for the Unity 4 engine (UnityEngine): Time, Application, Screen, Debug and PlayerPrefs
// of a headless player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class Time
	{
		static float timeValue, deltaTimeValue, unscaledDeltaTimeValue, realtime, timeScaleValue = 1f;
		static int frames;

		public static float time { get { return timeValue; } }
		public static float deltaTime { get { return deltaTimeValue; } }
		public static float unscaledDeltaTime { get { return unscaledDeltaTimeValue; } }
		public static float fixedDeltaTime = 0.02f;
		public static float realtimeSinceStartup { get { return realtime; } }
		public static int frameCount { get { return frames; } }

		public static float timeScale
		{
			get { return timeScaleValue; }
			set { timeScaleValue = Math.Max(0f, value); }
		}

		internal static void BeginFrame(float frameTime)
		{
			frames++;
			realtime += frameTime;
			unscaledDeltaTimeValue = frameTime;
			deltaTimeValue = frameTime * timeScaleValue;
			timeValue += deltaTimeValue;
		}

		internal static void Reset()
		{
			timeValue = deltaTimeValue = unscaledDeltaTimeValue = realtime = 0f;
			timeScaleValue = 1f;
			fixedDeltaTime = 0.02f;
			frames = 0;
		}
	}

	public sealed class Application
	{
		internal static string loadedLevelNameValue = string.Empty;
		internal static bool quitting;

		/// <summary>
		/// These answers are fixed in this stub: Unity reports the real editor state, platform,
		/// network reachability and device language, while here the game always sees a non-editor
		/// Android player on a local network with English chosen.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate = -1;
		public static string loadedLevelName { get { return loadedLevelNameValue; } }

		public static string persistentDataPath
		{
			// Unity gives a platform-specific writable folder; this stub returns the folder of the
			// prefs file, or of playerprefs.txt resolved against the current directory when no
			// file is chosen.
			get { return Path.GetDirectoryName(Path.GetFullPath(PlayerPrefs.filePath ?? "playerprefs.txt")); }
		}

		// The level changes at the end of the frame, as in Unity.
		public static void LoadLevel(string name)
		{
			Engine.RequestLevel(name, false);
		}

		public static void LoadLevel(int index)
		{
			LoadLevel(Engine.SceneName(index) ?? index.ToString());
		}

		public static void LoadLevelAdditive(string name)
		{
			Engine.RequestLevel(name, true);
		}

		public static void LoadLevelAdditive(int index)
		{
			LoadLevelAdditive(Engine.SceneName(index) ?? index.ToString());
		}

		public static void OpenURL(string url)
		{
			// Nothing is opened, unlike Unity, which hands the address to the system browser; the
			// address only goes to the log.
			Engine.Log("OpenURL: " + url);
		}

		// OnApplicationQuit reaches the scripts and the prefs are saved at the frame's end.
		public static void Quit()
		{
			quitting = true;
		}

		internal static void Reset()
		{
			loadedLevelNameValue = string.Empty;
			quitting = false;
			targetFrameRate = -1;
		}
	}

	public sealed class Screen
	{
		static int widthValue = 1280, heightValue = 720;
		internal static float dpiValue = 320f;

		public static int width { get { return widthValue; } }
		public static int height { get { return heightValue; } }
		public static float dpi { get { return dpiValue; } }
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static bool showCursor = true;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static bool fullScreen = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// Only the reported size and the fullScreen flag change; nothing is resized, unlike
			// Unity, which switches the display to the new mode.
			widthValue = width;
			heightValue = height;
			fullScreen = fullscreen;
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class Debug
	{
		public static void Log(object message)
		{
			Engine.Log(message == null ? "Null" : message.ToString());
		}

		public static void Log(object message, Object context)
		{
			// The context object is ignored; Unity uses it to pick out that object in the editor
			// when the message is selected.
			Log(message);
		}

		public static void LogWarning(object message)
		{
			// Logged just like Log, with no warning level, whereas Unity marks the entry as a
			// warning.
			Log(message);
		}

		public static void LogError(object message)
		{
			Engine.LogError(message == null ? "Null" : message.ToString());
		}

		public static void LogException(Exception exception)
		{
			Engine.ReportException(exception);
		}
	}

	// Kept in a plain file whose path the host chooses (see the README); without one, in memory only.
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		internal static string filePath;

		public static string FilePath
		{
			get { return filePath; }
		}

		internal static void Reload()
		{
			values = new Dictionary<string, object>();
			if (filePath == null || !File.Exists(filePath))
				return;
			foreach (string line in File.ReadAllLines(filePath, new UTF8Encoding(false)))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[0]), value = Unescape(parts[2]);
				if (parts[1] == "i")
					values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[1] == "f")
					values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else
					values[key] = value;
			}
		}

		// Chooses the prefs file (null: memory only) and reads what it holds.
		public static void UseFile(string path)
		{
			filePath = path;
			Reload();
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
					sb.Append(s[i]);
			}
			return sb.ToString();
		}

		public static void Save()
		{
			if (filePath == null)
				return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in values)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				lines.Add(Escape(pair.Key) + "\t" + type + "\t" + Escape(value));
			}
			string directory = Path.GetDirectoryName(Path.GetFullPath(filePath));
			Directory.CreateDirectory(directory);
			File.WriteAllLines(filePath, lines, new UTF8Encoding(false));
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value ?? string.Empty;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public enum DeviceOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		FaceUp = 5,
		FaceDown = 6
	}

	public enum SystemLanguage
	{
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		Hungarian = 18,
		Unknown = 40
	}
}
