using UnityEngine;

namespace Host
{
	/// <summary>
	/// The scene builders, one for each scene name that the game loads, in build order: the main
	/// menu (0), the gameplay scene (1), and the nine levels (2 to 10) that it loads on top.
	/// </summary>
	public static class Scenes
	{
		public const string MainMenu = "MainMenu";
		public const string GamePlay = "GamePlay";
		// Where LanBroadcastService sends its announcements (GAME_LAN_BROADCAST); the builders put it
		// into the service's broadcastAddress.
		public static string LanBroadcast = "255.255.255.255";

		public static void Register()
		{
			SceneBuilder.ResetGrid();
			Engine.RegisterScene(MainMenu, MainMenuScene.Build);
			Engine.RegisterScene(GamePlay, GamePlayScene.Build);
			for (int i = 0; i < GConst.LEVEL_NAMES.Length; i++)
			{
				int level = i + 2;
				Engine.RegisterScene(GConst.LEVEL_NAMES[i], () => GamePlayScene.BuildLevel(level));
			}
		}
	}
}
