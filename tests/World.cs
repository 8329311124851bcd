using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Each test starts in a fresh world: no objects, the start's scene builders registered, prefs
	/// in memory, LAN announcements sent to this machine, the game's log kept in Log.
	/// </summary>
	public abstract class World : IDisposable
	{
		protected readonly StringWriter Log = new StringWriter();

		protected World()
		{
			Engine.Reset();
			InputSettings.Apply();
			Engine.Out = Log;
			PlayerPrefs.UseFile(null);
			Scenes.Register();
			Scenes.LanBroadcast = "127.0.0.1";
		}

		// A LAN search or announcement left running would keep its port from the next test.
		public virtual void Dispose()
		{
			foreach (LanBroadcastService lan in UnityEngine.Object.FindObjectsOfType(typeof(LanBroadcastService)))
				lan.StopBroadCasting();
		}

		// One object with the script, its unset fields filled as the start's builders fill them.
		protected static T Make<T>(string name, IDictionary<string, int> arraySizes = null) where T : MonoBehaviour
		{
			T made = null;
			SceneBuilder.Build(() =>
			{
				GameObject go = SceneBuilder.Root(name, typeof(T));
				SceneBuilder.Fill(go, arraySizes);
				made = go.GetComponent<T>();
			});
			return made;
		}

		protected static void Seconds(float seconds)
		{
			Engine.RunSeconds(seconds);
		}

		// Presses and releases the mouse over the object, as the host's click does.
		protected static void Click(string name)
		{
			GameObject target = Commands.FindClickable(name);
			Assert.True(target != null, name + " is not on screen");
			Vector3 point = Commands.ScreenPoint(target);
			Input.SetMouse(point, true);
			Engine.RunFrame();
			Input.SetMouse(point, false);
			Engine.RunFrame();
		}

		// What `show` prints.
		protected static string Shown()
		{
			return string.Join("\n", Commands.VisibleTexts());
		}

		// A level from the start's builders, its run started (as a tap on the loading screen does),
		// without enemies (they would end the run).
		protected static GamePlayController StartLevel(int level)
		{
			PrefsWriter.SetValue<int>("LevelToLoad", level);
			Engine.LoadLevelNow(Scenes.GamePlay, false);
			Engine.RunFrame();
			GamePlayController gc = GamePlayController.Instance;
			gc.LoadingScreenObject.LevelWasLoaded(true);
			Instantiator.Instance.StopCoroutine("SpawnEnemies");
			Seconds(1.2f);
			return gc;
		}

		// Runs frames in real time until done, for at most that many seconds; whether it is done.
		protected static bool Until(Func<bool> done, float seconds)
		{
			for (int i = 0; i < seconds * 50 && !done(); i++)
			{
				Engine.RunFrame();
				Thread.Sleep(20);
			}
			return done();
		}

		// Another copy of the game (the start) on this machine, past its first run, fed these
		// commands (";" between them); what it prints goes to output.
		protected static Process Copy(string commands, StringWriter output)
		{
			string prefs = Path.GetTempFileName();
			File.WriteAllText(prefs, "FIRST_TIME_RUNNING_GAME\ti\t0\nLevelUnlocked0Slot_0_Mode_0\ti\t1\n");
			ProcessStartInfo start = new ProcessStartInfo("dotnet", "Host.dll");
			start.WorkingDirectory = AppContext.BaseDirectory;
			start.RedirectStandardInput = start.RedirectStandardOutput = true;
			start.Environment["GAME_PREFS_FILE"] = prefs;
			start.Environment["GAME_LAN_BROADCAST"] = "127.0.0.1";
			Process copy = Process.Start(start);
			copy.OutputDataReceived += (s, e) => { lock (output) output.WriteLine(e.Data); };
			copy.BeginOutputReadLine();
			copy.StandardInput.Write(commands.Replace(";", "\n"));
			copy.StandardInput.Close();
			return copy;
		}

		protected void NoErrors()
		{
			Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
		}
	}
}
