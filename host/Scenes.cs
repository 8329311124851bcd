using UnityEngine;

namespace Host
{
	/// <summary>
	/// The scene builders, one for each scene name that the game loads, in build order.
	/// </summary>
	public static class Scenes
	{
		public const string MainMenu = "MainMenu";
		// Where LanBroadcastService sends its announcements (GAME_LAN_BROADCAST); the builders put it
		// into the service's broadcastAddress.
		public static string LanBroadcast = "255.255.255.255";

		public static void Register()
		{
			SceneBuilder.ResetGrid();
			Engine.RegisterScene(MainMenu, BuildMainMenu);
		}

		static void BuildMainMenu()
		{
			Debug.Log("The main menu scene is empty: its builder comes with the main menu.");
		}
	}
}
