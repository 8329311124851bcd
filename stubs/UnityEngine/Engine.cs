// Stand-in for the Unity 4 player loop (not a Unity type): the headless frame loop that the host
// and the tests drive. It keeps every object, calls the scripts' messages in Unity's order, runs
// coroutines, destroys objects at the frame's end and loads the scenes that the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static partial class Engine
	{
		// One frame of game time: 50 frames a second, so that runs repeat exactly.
		public const float FrameTime = 0.02f;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> timedDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<GameObject> wakeQueue = new List<GameObject>();
		static readonly HashSet<long> overlaps = new HashSet<long>();
		static int suspended;
		static string pendingLevel;
		static bool pendingAdditive;
		static float fixedAccumulator;

		// Where the game's log goes (Debug.Log, print, OpenURL).
		public static TextWriter Out = Console.Out;
		// Every error and exception logged since the last Reset.
		public static readonly List<string> Errors = new List<string>();
		public static bool QuitRequested { get; private set; }
		// The device's model (Android's Build.MODEL), a setting of the host.
		public static string DeviceModel = Environment.MachineName;
		public static event Action<string> OnLog;

		public static void Log(string message)
		{
			Out.WriteLine(message);
			Out.Flush();
			if (OnLog != null)
				OnLog(message);
		}

		internal static void LogError(string message)
		{
			Errors.Add(message);
			Log(message);
		}

		// A fresh world: no objects, scenes, time, input or cached prefs.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				MarkDestroyed(go);
			objects.Clear();
			scenes.Clear();
			destroyQueue.Clear();
			timedDestroys.Clear();
			wakeQueue.Clear();
			overlaps.Clear();
			Coroutines.Clear();
			Errors.Clear();
			OnLog = null;
			suspended = 0;
			pendingLevel = null;
			fixedAccumulator = 0f;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Application.Reset();
			PlayerPrefs.Reload();
			// The seed is the same after every Reset, so random numbers repeat from run to run.
			// Unity seeds its generator differently at each start.
			Random.seed = 12345;
			Screen.SetResolution(1280, 720, true);
			ScreenDpi = 320f;
			ResetHooks?.Invoke();
		}

		// The screen's density (Screen.dpi): a phone's by default, a test may make it a tablet's.
		public static float ScreenDpi { set { Screen.dpiValue = value; } }

		// Other parts of the stand-in (network, tweens) clear their state here.
		public static event Action ResetHooks;
		// Called at the start of every frame, before the scripts run (the network delivers here).
		public static event Action FrameHooks;

		public static void RegisterScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		internal static int SceneIndex(string name)
		{
			for (int i = 0; i < scenes.Count; i++)
				if (scenes[i].Key == name)
					return i;
			return -1;
		}

		internal static string SceneName(int index)
		{
			return index >= 0 && index < scenes.Count ? scenes[index].Key : null;
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			if (suspended > 0)
				wakeQueue.Add(go);
		}

		public static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed)
					yield return go;
		}

		// While suspended (a scene being built, an object being cloned), scripts are not woken:
		// their fields are set first, then Resume wakes them in order, as a loaded scene does.
		public static void Suspend()
		{
			suspended++;
		}

		public static void Resume()
		{
			if (--suspended > 0)
				return;
			while (wakeQueue.Count > 0)
			{
				GameObject[] queued = wakeQueue.ToArray();
				wakeQueue.Clear();
				foreach (GameObject go in queued)
					if (go.activeInHierarchy)
						WakeHierarchy(go);
			}
		}

		internal static void OnComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !c.gameObject.activeInHierarchy)
				return;
			if (suspended > 0)
				wakeQueue.Add(c.gameObject);
			else
				Wake(mb);
		}

		internal static void OnHierarchyActivated(GameObject go)
		{
			if (suspended > 0)
				wakeQueue.Add(go);
			else
				WakeHierarchy(go);
		}

		static void WakeHierarchy(GameObject go)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					Wake((MonoBehaviour)c);
			foreach (Transform child in go.transform.children.ToArray())
				if (!child.destroyed)
					WakeHierarchy(child.gameObject);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Send(mb, "Awake");
			}
			if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.onEnableCalled = true;
				Messages.Send(mb, "OnEnable");
			}
		}

		internal static void OnHierarchyDeactivated(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				if (mb.onEnableCalled)
				{
					mb.onEnableCalled = false;
					Messages.Send(mb, "OnDisable");
				}
				Coroutines.StopAll(mb);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (!child.destroyed && child.gameObject.activeSelf)
					OnHierarchyDeactivated(child.gameObject);
		}

		internal static void OnBehaviourEnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy)
				return;
			if (mb.enabled && !mb.onEnableCalled)
			{
				mb.onEnableCalled = true;
				Messages.Send(mb, "OnEnable");
			}
			else if (!mb.enabled && mb.onEnableCalled)
			{
				mb.onEnableCalled = false;
				Messages.Send(mb, "OnDisable");
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (delay > 0f)
				timedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
			else if (!destroyQueue.Contains(obj))
				destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy)
					OnHierarchyDeactivated(go);
				SendDestroyMessages(go);
				Transform parent = go.transform.parent;
				if (parent != null)
					parent.children.Remove(go.transform);
				MarkDestroyed(go);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform)
				{
					LogError("Can't destroy Transform component of '" + c.name + "'.");
					return;
				}
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					if (mb.onEnableCalled)
					{
						mb.onEnableCalled = false;
						Messages.Send(mb, "OnDisable");
					}
					Coroutines.StopAll(mb);
					if (mb.awoken)
						Messages.Send(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			obj.destroyed = true;
		}

		static void SendDestroyMessages(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken && !mb.destroyed)
				{
					Coroutines.StopAll(mb);
					Messages.Send(mb, "OnDestroy");
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (!child.destroyed)
					SendDestroyMessages(child.gameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				MarkDestroyed(child.gameObject);
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour)
					Coroutines.StopAll((MonoBehaviour)c);
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		// Loads a scene at once (the host's first scene); Application.LoadLevel waits for the frame's end.
		public static void LoadLevelNow(string name, bool additive)
		{
			int index = SceneIndex(name);
			if (index < 0)
			{
				LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject go in LiveObjects())
					if (go.transform.parent == null && !go.keptOnLoad)
						DestroyNow(go);
				Coroutines.Prune();
			}
			Suspend();
			try
			{
				// The scene is whatever the registered delegate creates, not a scene file from the
				// build. Because Suspend wraps the build, Awake and OnEnable come only after the
				// whole scene exists, as on a Unity scene load.
				scenes[index].Value();
			}
			finally
			{
				Resume();
			}
			if (!additive)
			{
				Application.loadedLevelNameValue = name;
				foreach (MonoBehaviour mb in ActiveBehaviours())
					Messages.SendWithOptionalArgument(mb, "OnLevelWasLoaded", index);
			}
		}

		// A blank asset (material, texture, clip, ...) of that type and name.
		public static Object BlankAsset(Type type, string name)
		{
			Object asset;
			if (type == typeof(Material))
				asset = new Material(name);
			else if (type == typeof(Texture2D))
				asset = new Texture2D(64, 64);
			else if (type == typeof(RenderTexture))
				asset = new RenderTexture(64, 64, 24);
			else
				asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}

		internal static void RequestLevel(string name, bool additive)
		{
			pendingLevel = name;
			pendingAdditive = additive;
		}

		internal static void RequestQuit()
		{
			QuitRequested = true;
		}

		// Every script whose object is active, in creation order.
		static List<MonoBehaviour> ActiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
					if (c is MonoBehaviour && !c.destroyed)
						list.Add((MonoBehaviour)c);
			}
			return list;
		}

		static List<Component> ActiveComponents()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
					if (!c.destroyed)
						list.Add(c);
			}
			return list;
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy;
		}

		// Sends a message to every script of every active object (OnApplicationPause, OnApplicationQuit, network messages).
		public static void Broadcast(string message, object argument)
		{
			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (!mb.destroyed)
					Messages.SendWithOptionalArgument(mb, message, argument);
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
				RunFrame();
		}

		public static void RunSeconds(float seconds)
		{
			RunFrames(Mathf.CeilToInt(seconds / FrameTime - 0.0001f));
		}

		public static void RunFrame()
		{
			// deltaTime is always FrameTime, however long the frame took in real time. In Unity it
			// is measured from the real frame.
			Time.BeginFrame(FrameTime);
			if (FrameHooks != null)
				FrameHooks();

			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (!mb.started && Runs(mb))
				{
					mb.started = true;
					Messages.Send(mb, "Start");
				}

			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in ActiveBehaviours())
					if (mb.started && Runs(mb))
						Messages.Send(mb, "FixedUpdate");
				Physics.Step(overlaps);
				Coroutines.Run(Coroutines.AfterFixedUpdate);
			}

			for (int i = timedDestroys.Count - 1; i >= 0; i--)
				if (timedDestroys[i].Value <= Time.time)
				{
					ScheduleDestroy(timedDestroys[i].Key, 0f);
					timedDestroys.RemoveAt(i);
				}

			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (mb.started && Runs(mb))
					Messages.Send(mb, "Update");

			Coroutines.Run(Coroutines.AfterUpdate);

			foreach (Component c in ActiveComponents())
				if (!(c is MonoBehaviour) && !c.destroyed)
					c.EngineUpdate();

			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (mb.started && Runs(mb))
					Messages.Send(mb, "LateUpdate");

			// OnGUI is sent once a frame and carries no GUI event. Unity calls it several times a
			// frame, once for each event such as layout, repaint and input.
			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (mb.started && Runs(mb))
					Messages.Send(mb, "OnGUI");

			Coroutines.Run(Coroutines.EndOfFrame);

			while (destroyQueue.Count > 0)
			{
				Object[] queued = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object obj in queued)
					DestroyNow(obj);
			}
			Coroutines.Prune();

			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevelNow(level, pendingAdditive);
			}

			Input.EndFrame();

			if (Application.quitting && !QuitRequested)
			{
				Broadcast("OnApplicationQuit", null);
				PlayerPrefs.Save();
				QuitRequested = true;
			}
		}
	}
}
