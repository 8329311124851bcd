using System;
using System.Collections.Generic;
using System.IO;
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
		public void Dispose()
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

		protected void NoErrors()
		{
			Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
		}
	}
}
