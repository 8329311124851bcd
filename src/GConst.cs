using UnityEngine;

/// <summary>
/// Build flags and the game's tables. This is the free Google Play build: the demo, with co-op
/// multiplayer, and no other store, region or device. Per-level tables have one entry per level
/// (Prefs.LEVELS_COUNT), indexed by LEVEL_ACTUALLY_LOADED - 2; the last level is the beanstalk.
/// </summary>
public static class GConst
{
	public const bool DemoBuild = true;
	public const bool UseCoopMultiplayer = true;
	public const bool ChinaMobile = false;
	public const bool ChineseOnlyBuild = false;
	public const bool KoreanOnlyBuild = false;
	public const bool UseTheAppsInKoreanBuild = false;
	public const bool OuyaBuild = false;
	public const bool GameStickBuild = false;
	public const bool SamsungBuild = false;
	public const bool UseAmazonIAP = false;
	public const bool Use3rdPartyAppStores = false;
	public const bool UseChineseLmMob = false;
	public const bool UseNearMe = false;
	public const bool UseFacebookIntegration = false;
	public const bool HideYoutubeFacebookTwitter = false;
	public const bool GameFirstLaunchedPromoPeriodIOS = false;

	/// <summary>
	/// True until the purchase of all levels clears the pref.
	/// </summary>
	public static bool DemoModeLevels
	{
		get { return PrefsWriter.GetValue<bool>(Prefs.DEMO_MODE_LEVELS, true); }
	}

	/// <summary>
	/// True until the purchase of all characters clears the pref.
	/// </summary>
	public static bool DemoModeCharacters
	{
		get { return PrefsWriter.GetValue<bool>(Prefs.DEMO_MODE_CHARACTERS, true); }
	}

	public static string[] LEVEL_NAMES = { "Bridge", "Forest", "Graveyard", "Windmill", "Castle", "GhostTown", "Christmas", "LavaPit", "Beanstalk" };
	/// <summary>
	/// Muffins gathered in one run, and the player level, that unlock each level.
	/// </summary>
	public static int[] LEVELS_UNLOCK_AT_MUFFIN = { 0, 10, 15, 20, 25, 30, 35, 40, 45 };
	public static int[] LEVELS_UNLOCK_AT_PLAYERLEVEL = { 0, 2, 4, 6, 8, 10, 12, 14, 16 };
	public static int[] LEVELS_STARTING_DIFFICULTY = { 0, 0, 1, 1, 2, 2, 3, 3, 4 };
	/// <summary>
	/// Per level, the muffins gathered in a run at which difficulty tiers 0 to 7 begin.
	/// </summary>
	public static int[,] MUFFINS_REQUIRED_FOR_DIFFICULTY_INCREASE = Rows(9, 0, 5, 10, 15, 20, 25, 30, 35);
	/// <summary>
	/// Enemies on screen at once for each difficulty tier.
	/// </summary>
	public static int[] MAX_ENEMIES_ON_SCREEN_PER_DIFFICULTY = { 3, 4, 5, 6, 7, 8, 9, 10 };
	/// <summary>
	/// The longest factor on the time between enemy formations at the start of a run.
	/// </summary>
	public static float[] LEVELS_DIFFICULTY_MULTIPLIER_FORMATION_TIMEOUTS = { 3f, 3f, 3f, 3f, 3f, 3f, 3f, 3f, 3f };
	public static float[] LEVEL_ENEMY_DISTANCE_TO_TRAVEL = { 20f, 20f, 20f, 20f, 20f, 20f, 20f, 20f, 20f };
	/// <summary>
	/// Per level, the high scores that earn stars 1 to 5.
	/// </summary>
	public static int[,] STARS_AT_MUFFINS = Rows(9, 10, 20, 30, 40, 50);
	public static float[] LEVEL_DIFFICULTY_XP_MULTIPLIER = { 1f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f, 1.6f, 1.7f, 1.8f };
	/// <summary>
	/// XP multiplier of prestige levels 1 to 4.
	/// </summary>
	public static float[] PRESTIGE_MODE_MULTIPLIER = { 1.5f, 2f, 2.5f, 3f };

	/// <summary>
	/// The first loading tip shown at random; the tips run to LOADING_TIP_5.
	/// </summary>
	public static int TIP_START_INDEX = 0;
	/// <summary>
	/// The new monsters that levels 1 to 8 bring in (level 0 brings two, 13 in all).
	/// </summary>
	public static int[] TIP_MONSTER_COUNT_ON_LEVELS = { 2, 2, 3, 2, 2, 0, 0, 0 };

	/// <summary>
	/// The characters' names in PlayerType.CharacterType's order, and the order they unlock in.
	/// </summary>
	public static string[] CHARACTER_NAMES = { "Knight", "Mage", "Gnome", "Archer", "Cyclops", "NinjaKitty", "Dragon", "Monkey", "Unicorn", "Zombie", "Grizzly", "Bird", "Frog", "RainbowMan", "Bull", "PumpKing", "Panda", "Yeti" };
	public static PlayerType.CharacterType[] UNLOCK_ORDER = System.Array.ConvertAll(CHARACTER_NAMES, n => (PlayerType.CharacterType)System.Enum.Parse(typeof(PlayerType.CharacterType), n));

	static int[,] Rows(int count, params int[] row)
	{
		int[,] table = new int[count, row.Length];
		for (int i = 0; i < count; i++)
			for (int j = 0; j < row.Length; j++)
				table[i, j] = row[j];
		return table;
	}

	/// <summary>
	/// The Korean build has no unlock button: it is hidden and the other buttons move by offset
	/// into its place.
	/// </summary>
	public static void PrepForKorean(Transform buttonsParent, GameObject unlockButton, float offset)
	{
		if (KoreanOnlyBuild)
		{
			unlockButton.SetActive(false);
			buttonsParent.localPosition += new Vector3(offset, 0f, 0f);
		}
	}

	/// <summary>
	/// The muffins still needed for the next character.
	/// </summary>
	public static void SetRequiredText(TextMesh required, TextMesh cost, int muffinCount)
	{
		required.SetText("REQUIRED");
		cost.SetText(muffinCount.ToString());
	}

	public static void SetRequiredTextLarge(TextMesh text, TextMesh required, int muffinCount)
	{
		text.SetText("NEXT_UNLOCK");
		required.SetText(Language.Instance.GetText("REQUIRED") + ": " + muffinCount);
	}

	/// <summary>
	/// The menu's texts that are named after a language key follow the language when it changes.
	/// </summary>
	public static void AddLanguageListeners(MainMenuView view)
	{
		view.gameObject.AddNewTextMeshesToLanguageUpdates();
	}

	/// <summary>
	/// Only the Korean build sells the full version from the options, in place of restoring
	/// purchases.
	/// </summary>
	public static void HandleRestorePurchasesAndFullVersionButtonKorean(MainMenuView view)
	{
		view.buttonPurchaseFullVersionKorean.gameObject.SetActive(KoreanOnlyBuild);
		if (KoreanOnlyBuild && view.buttonRestorePurchases)
			view.buttonRestorePurchases.gameObject.SetActive(false);
	}
}
