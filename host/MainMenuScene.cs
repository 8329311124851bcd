using UnityEngine;

namespace Host
{
	/// <summary>The main menu scene.</summary>
	public static class MainMenuScene
	{
		public static void Build()
		{
			Debug.Log("The main menu scene is empty: its builder comes with the main menu.");
		}
	}
}
