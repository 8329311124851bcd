using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>What the typed commands look at: the objects on screen and their texts.</summary>
	public static class Commands
	{
		// The active object of that name with a collider, the newest first (a pop-up over a menu).
		public static GameObject FindClickable(string name)
		{
			GameObject found = null;
			foreach (GameObject go in Engine.LiveObjects())
				if (go.name == name && go.activeInHierarchy && go.GetComponent<Collider>() != null)
					found = go;
			return found;
		}

		// The screen point over the middle of the object's collider, as the main camera sees it.
		public static Vector3 ScreenPoint(GameObject target)
		{
			Camera camera = Camera.main;
			if (camera == null)
			{
				Camera[] cameras = Camera.allCameras;
				camera = cameras.Length > 0 ? cameras[0] : null;
			}
			Vector3 world = target.GetComponent<Collider>().bounds.center;
			return camera != null ? camera.WorldToScreenPoint(world) : world;
		}

		// "name: text" for every TextMesh on screen, in the order the objects were made.
		public static List<string> VisibleTexts()
		{
			List<string> texts = new List<string>();
			foreach (GameObject go in Engine.LiveObjects())
				foreach (TextMesh t in go.GetComponents<TextMesh>())
					if (t.IsVisible && !string.IsNullOrEmpty(t.text))
						texts.Add(go.name + ": " + t.text.Replace("\n", "\\n"));
			return texts;
		}
	}
}
