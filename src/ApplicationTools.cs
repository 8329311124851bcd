using UnityEngine;

/// <summary>
/// Loads the game's two scenes by name.
/// </summary>
public static class ApplicationTools
{
	public const string MainMenuScene = "MainMenu";
	public const string GamePlayScene = "GamePlay";

	/// <summary>
	/// With skipToLevelSelect the main menu opens straight at the level select.
	/// </summary>
	public static void LoadLevelMainMenu(bool skipToLevelSelect)
	{
		GeneralPurposeVariables.skipToLevelSelectMenuInMainMenu = skipToLevelSelect;
		Application.LoadLevel(MainMenuScene);
	}

	public static void LoadLevelGamePlay()
	{
		Application.LoadLevel(GamePlayScene);
	}
}
