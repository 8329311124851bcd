/*
 * Runs the game without the Unity player. It resets the engine, applies input and environment
 * settings, registers the scenes, loads the main menu, then paces a frame loop in real time. A
 * background thread reads standard input into a shared queue. The loop starts the next line only
 * when no command is running, and advances that command's iterator one step before each frame.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The start: plays the part of the Unity player. It opens the first scene, runs the frame loop
	/// in real time and carries out the commands typed on standard input, one a line.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Filled by the reader thread and drained by the frame loop, so it is a concurrent queue.
		/// </summary>
		static readonly ConcurrentQueue<string> commands = new ConcurrentQueue<string>();

		public static int Main(string[] args)
		{
			// Reset has to come before InputSettings.Apply, because Reset clears the mappings that
			// Apply sets.
			Engine.Reset();
			// The player seeds its random numbers anew on each start.
			UnityEngine.Random.seed = Environment.TickCount;
			InputSettings.Apply();
			PlayerPrefs.UseFile(Environment.GetEnvironmentVariable("GAME_PREFS_FILE") ?? "playerprefs.txt");
			Engine.DeviceModel = Environment.GetEnvironmentVariable("GAME_DEVICE_MODEL") ?? Environment.MachineName;
			Scenes.LanBroadcast = Environment.GetEnvironmentVariable("GAME_LAN_BROADCAST") ?? Scenes.LanBroadcast;
			Scenes.Register();
			Engine.LoadLevelNow(Scenes.MainMenu, false);

			Thread reader = new Thread(ReadCommands);
			reader.IsBackground = true;
			reader.Start();

			Stopwatch clock = Stopwatch.StartNew();
			long frame = 0;
			IEnumerator running = null;
			while (!Engine.QuitRequested)
			{
				string line;
				if (running == null && commands.TryDequeue(out line))
					running = Run(line.Trim());
				if (running != null && !running.MoveNext())
					running = null;
				if (Engine.QuitRequested)
					break;
				Engine.RunFrame();
				frame++;
				// With a frame time of 0.02 s, frame 50 targets 1000 ms; at 900 ms elapsed the
				// loop sleeps 100 ms, and when behind it runs frames back to back.
				int ahead = (int)(frame * Engine.FrameTime * 1000 - clock.ElapsedMilliseconds);
				if (ahead > 0)
					Thread.Sleep(ahead);
			}
			return 0;
		}

		static void ReadCommands()
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				commands.Enqueue(line);
			// Closed input becomes a quit, so the loop ends.
			commands.Enqueue("quit");
		}

		// A command runs over frames: each step sets the input for the frame that follows.
		static IEnumerator Run(string line)
		{
			// Splits only at the first whitespace, so an object name keeps its spaces.
			string[] words = line.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				yield break;
			string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
			switch (words[0].ToLowerInvariant())
			{
				case "click":
					GameObject target = Commands.FindClickable(argument);
					if (target == null)
					{
						Console.WriteLine("no visible object named '" + argument + "'");
						yield break;
					}
					Vector3 point = Commands.ScreenPoint(target);
					Input.SetMouse(point, true);
					yield return null;
					Input.SetMouse(point, false);
					yield return null;
					break;
				case "key":
					string[] parts = argument.Split(' ');
					KeyCode key;
					if (!Enum.TryParse(parts[0], true, out key))
					{
						Console.WriteLine("no key named '" + parts[0] + "'");
						yield break;
					}
					// "key Space 5" holds the key for 5 frames and releases it on the sixth; a
					// non-numeric count makes int.Parse throw.
					int frames = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 1;
					Input.SetKey(key, true);
					for (int i = 0; i < frames; i++)
						yield return null;
					Input.SetKey(key, false);
					yield return null;
					break;
				case "wait":
					float seconds = float.Parse(argument, CultureInfo.InvariantCulture);
					// Rounds up, so 0.05 s at a 0.02 s frame time waits 3 frames.
					for (int i = Mathf.CeilToInt(seconds / Engine.FrameTime); i > 0; i--)
						yield return null;
					break;
				case "show":
					foreach (string text in Commands.VisibleTexts())
						Console.WriteLine(text);
					break;
				case "quit":
					Application.Quit();
					yield return null;
					break;
				default:
					Console.WriteLine("commands: click <object name>, key <KeyCode> [frames], wait <seconds>, show, quit");
					break;
			}
		}
	}
}
