/*
 * Holds the string keys and numeric constants that name stored settings and progress, and keeps
 * RemotePrefs, a static in-memory store of character levels, perk values and level unlock status.
 * RemotePrefs seeds its perk and level tables once in its static constructor from Prefs.PERK,
 * Prefs.LEVEL_UNLOCKED and Prefs.LEVELS_COUNT, so those tables keep a fixed key set afterwards.
 * Perk and level updates only change seeded keys, while character levels are inserted on first
 * update. Getters return 0 for an unknown character and -1 for an unknown perk or level key.
 */
using UnityEngine;
using System.Collections.Generic;


public class Prefs
{
	/// <summary>
	/// These two are static fields rather than const, so they can be reassigned at runtime and
	/// cannot serve where a compile-time constant is required, such as a switch case label.
	/// </summary>
	public static string SANTA_S_IN_A_HURRY = "SANTA_S_IN_A_HURRY";
	public static string TAPJOY_FEATURE_INSTALL_SHOWED = "TAPJOY_FEATURE_INSTALL_SHOWED";
	
	public const string LEVEL_HIGH_SCORE = "LevelHighScore";
	public const string LEVEL_UNLOCKED = "LevelUnlocked";
	/// <summary>
	/// Sets how many level keys RemotePrefs seeds: 9 gives LevelUnlocked0 through LevelUnlocked8.
	/// </summary>
	public const int LEVELS_COUNT = 9;
	public const string MUFFIN_COUNT = "TOTAL_COUNT";
	public const string ALL_TIME_MUFFIN_COUNT = "ALL_TIME_TOTAL_COUNT";
	public const string PLAYERS_LEVEL = "PLAYER_LEVEL";
	public const string XP = "XP";
	public const string LEVELUP_POINTS = "L.U.P.";
	public const string PERK = "PERK";
	public const string CHARACTER_UNLOCKED = "CharacterUnlocked";
	public const string FIRST_RUN = "TheveryFirstRun";
	public const string LAST_USED_IP = "PR_LastUsedIp";
	
	public const string BUTTON_JUMP = "JBUTTON";
	public const string BUTTON_LEFT = "LBUTTON";
	public const string BUTTON_RIGHT = "RBUTTON";
	public const string BUTTON_SHOOT = "SBUTTON";
	public const string SOUND_ON = "SoundOn";
	public const string MUSIC_ON = "MusicOn";
	public const string VOICEFX_ON = "VoiceFxOn";
	public const string GAMEFEED_ON = "GameFeed_On";
	public const string BLUETOOTH_ARCADE_ON = "BluetoothArcadeOn";
	public const string JOYSTICK_UP_JUMPS = "JoystickUpJumps";
	public const string CHARACTER_SLOT = "CharacterSlot";
	public const string PLAYER_MODE = "PlayerMode";
	
	public const string LEVEL_TO_LOAD = "LevelToLoad";
	
	public const string LOCAL_COOP_SCOORE = "LocalCoopScore";
	public const string ONLINE_COOP_SCORE = "OnlineCoopScore";
	
	public const string PRESTIGE_MODE = "PrestigeMode";
	public const string CONNECTION_ORDER_INDEX = "ConnectionIndex";
	public const string DIABLO_DEAD = "R.I.P.";
	public const string CAMERA_LIMIT_UP = "PP_CameraLimitUp";
	public const string CAMERA_LIMIT_DOWN = "PP_CameraLimitDown";
	public const string CAMERA_LIMIT_LEFT = "PP_CameraLimitLeft";
	public const string ACHIEVEMENT_UNLOCKED = "PP_AchievementUnlocked_For_Real";
	public const string ONLINE_MULTIPLAYER_SERVER = "OnlineMultiplayerServer";
	public const string GUI_CUSTOM_LAYOUT_SET = "rebel at device";
	public const string GUI_LOCALPOSITION = "guiLocalPos";
	public const string GUI_LOCALSCALE = "guiLocalScale";
	public const string GUI_COL_CENTER = "guiColCetner";
	public const string GUI_COL_SIZE = "guiColSize";
	public const string FIRST_TIME_PLAY = "noob at device";
	
	public const string FIRST_TIME_RUNNING_GAME = "FIRST_TIME_RUNNING_GAME";	
	public const string FIRST_TIME_RUNNING_LATEST_VERSION = "FIRST_TIME_RUNNING_LATEST_VERSION_v1.7.0";
	public const string FIRST_TIME_RUNNING_V14 = "FIRST_TIME_RUNNING_LATEST_VERSION_v1.4";
	public const string SECOND_TIME_RUNNING_LATEST_VERSION = "SECOND_TIME_RUNNING_LATEST_VERSION_v1.3";
	public const string FIRST_TIME_RUNNING_LATEST_VERSION_REFRESH_ACH = "FIRST_TIME_RUNNING_LATEST_VERSION_REFRESH_ACH_v1.2";
	
	public const string GAME_FIRST_LAUNCHED_DURING_PROMO_PERIOD = "GAME_FIRST_LAUNCHED_DURING_PROMO_PERIOD_2";
	public const string PROMO_PERIOD_DATA_RECEIVED = "PROMO_PERIOD_DATA_RECEIVED_2";
	
	public const string UPDATED_PREFS_TO_PLAYER_MODES_PREFS = "UPDATED_PREFS_TO_PLAYER_MODES_PREFS";
	public const string UPDATED_PREFS_TO_PLAYER_MODES_PREFS_FROM_ICLOUD = "UPDATED_FROM_ICLOUD_PREFS_TO_PLAYER_MODES_PREFS";
	public const string FIRST_TIME_PRESSING_AUTOMATCH = "FIRST_TIME_PRESSING_AUTOMATCH_2";
	
	public const string TUTORIAL_MSG_SHOWN = "TutMsgShown";
	
	public const string TIME = "time";
	public const string XP_SIMPLE = "simpleXp";
	
	// Achievements
	public const string ACH_SAVED_TO_PREFS_COUNT = "AchSavedCount_";
	public const string ACH_SAVED_TO_PREFS_PREFIX = "SAVED_ACH_";
	public const string ACH_SAVED_PERCENT = "AchPercent_";
	public const string ACH_SAVED_COUNTER = "AchCounter_";
	public const string ACH_TOTAL_KILL = "ACH_TOTAL_KILL";
	
	public const string STATS_ENEMY_KILL_COUNT = "KilledBy_";
	public const string STATS_ENEMY_ANGRY_KILL_COUNT = "DyingWithAnger_";
	public const string STATS_ENEMY_PLAYER_DEAD_COUNT = "OwnedIt_";
	public const string STATS_PLAYER_USED_COUNT = "UserUsed_";
	public const string STATS_PLAYER_DIED_COUNT = "deadManWalking_";
	public const string STATS_PLAYER_KILL_COUNT = "KillerOnTheRoad_";	
	
	public const string ZOOM_VALUE = "ZoomValue_";

	
	public const string GAME_WAS_ALREADY_RATED = "GameWasRatedForVersion_1.0.2";
	public const string GAME_TWITTED = "GameWasTwittedForVersion_1.0";
	public const string GAME_FACEBOOKED = "GameWasFacebookedForVersion_1.0";
	
	public const string DEVICE_MODEL_POSTED = "modelPosted";
	
	
	
	
	public const string DEMO_MODE_LEVELS = "DEMO_MODE_LVLS";
	public const string DEMO_MODE_CHARACTERS = "DEMO_MODE_CHARACTERS";

}



public static class RemotePrefs
{
	/// <summary>
	/// Public and mutable; it starts empty and gains an entry only through UpdateCharacterLevel,
	/// and GetUnlockedCharactersCount counts those entries.
	/// </summary>
	public static Dictionary<PlayerType.CharacterType, int> characterStatsTable = new Dictionary<PlayerType.CharacterType, int>();
	/// <summary>
	/// Keys are fixed by Initialize; no method here adds keys to this table or the next one after
	/// startup.
	/// </summary>
	private static IDictionary<string, int> perksTable = new Dictionary<string, int>();
	private static IDictionary<string, int> levelStatusTable = new Dictionary<string, int>();
	public static int PrestigeMode {get;set;}
	public static bool isRemoteDemo;
	/// <summary>
	/// Runs once before the first use of any RemotePrefs member, so the tables are seeded before
	/// any update or lookup.
	/// </summary>
	static RemotePrefs()
	{
		Initialize();
	}
	
	private static void Initialize()
	{
		//Perks
		for(var i = 0; i < 6; i++)
		{
			// Builds keys PERK_0 through PERK_5, each starting at 0.
			perksTable.Add(string.Concat(Prefs.PERK, "_", i), 0);
		}
			
		for(var i = 0; i < Prefs.LEVELS_COUNT; i++)
		{
			// No separator is added here, so index 3 gives LevelUnlocked3 rather than
			// LevelUnlocked_3.
			levelStatusTable.Add(string.Concat(Prefs.LEVEL_UNLOCKED, i), 0);
		}
		
		PrestigeMode = 0;
	}
	
	/// <summary>
	/// Inserts on the first call and overwrites afterwards, so any character type can be added,
	/// unlike perks and levels.
	/// </summary>
	public static void UpdateCharacterLevel(PlayerType.CharacterType chType, int level)
	{
		if(characterStatsTable.ContainsKey(chType))
		{
			characterStatsTable[chType] = level;
		}
		else
		{
			characterStatsTable.Add(chType, level);
		}
	}
	
	/// <summary>
	/// A key that was not seeded is ignored without error, so PERK_6 or a misspelled key changes
	/// nothing.
	/// </summary>
	public static void UpdatePerk(string perk, int value)
	{
		if(perksTable.ContainsKey(perk))
		{
			perksTable[perk] = value;
		}
	}
	
	public static void UpdateLevelStatus(string level, int value)
	{
		if(levelStatusTable.ContainsKey(level))
		{
			levelStatusTable[level] = value;
		}
	}

	/// <summary>
	/// Returns 0 for a missing type, so a stored level of 0 and an absent character look the same.
	/// </summary>
	public static int GetCharacterLevelForType(PlayerType.CharacterType chType)
	{
		return characterStatsTable.ContainsKey(chType) ? characterStatsTable[chType] : 0;
	}

	/// <summary>
	/// Counts every entry, including one stored with level 0.
	/// </summary>
	public static int GetUnlockedCharactersCount()
	{
		return characterStatsTable.Count;
	}

	/// <summary>
	/// -1 marks an unknown key, distinct from the seeded value 0.
	/// </summary>
	public static int GetPerkValue(string perk)
	{
		return perksTable.ContainsKey(perk) ? perksTable[perk] : -1;
	}

	/// <summary>
	/// Same sentinel rule as GetPerkValue: -1 when the key was not seeded.
	/// </summary>
	public static int GetLevelStatus(string level)
	{
		return levelStatusTable.ContainsKey(level) ? levelStatusTable[level] : -1;
	}
}
