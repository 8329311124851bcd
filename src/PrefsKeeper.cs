using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The current character's progress for the level being played, read from the prefs once when
/// the level starts. Callers write a value to the prefs themselves and then update the copy kept
/// here; achievement values and flags are kept here until WriteAch2Prefs saves them.
/// </summary>
public class PrefsKeeper
{
	public int LevelHighScore { get; set; }
	public int MuffinCount { get; set; }
	public int PlayerLevel { get; set; }
	public int PlayerMode { get; private set; }
	public int XP { get; set; }
	public int LevelUpPoints { get; set; }
	public int AchKillCount { get; set; }
	public bool DiabloDead { get; private set; }

	private Dictionary<string, int> achValues = new Dictionary<string, int>();
	private Dictionary<string, bool> achUnlocked = new Dictionary<string, bool>();
	private Dictionary<string, bool> levelUnlocks = new Dictionary<string, bool>();

	/// <summary>
	/// levelIndex is the level's number in the per-level tables (LEVEL_ACTUALLY_LOADED - 2).
	/// </summary>
	public PrefsKeeper(int levelIndex)
	{
		LevelHighScore = PrefsWriter.GetValueCSPM<int>(Prefs.LEVEL_HIGH_SCORE + "_" + levelIndex, 0);
		MuffinCount = PrefsWriter.GetValueCSPM<int>(Prefs.MUFFIN_COUNT, 0);
		PlayerLevel = PrefsWriter.GetValueCSPM<int>(Prefs.PLAYERS_LEVEL, 1);
		PlayerMode = PrefsWriter.GetValueCS<int>(Prefs.PLAYER_MODE, 0);
		XP = PrefsWriter.GetValueCSPM<int>(Prefs.XP, 0);
		LevelUpPoints = PrefsWriter.GetValueCS<int>(Prefs.LEVELUP_POINTS, 0);
		AchKillCount = PrefsWriter.GetValue<int>(Prefs.ACH_TOTAL_KILL, 0);
		DiabloDead = PrefsWriter.GetValue<bool>(Prefs.DIABLO_DEAD, false);
	}

	public int GetAchValue(string id)
	{
		if (!achValues.ContainsKey(id))
			achValues[id] = PrefsWriter.GetValue<int>(id, 0);
		return achValues[id];
	}

	public void SetAchValue(string id, int value)
	{
		achValues[id] = value;
	}

	public bool GetAchUnlocked(string id)
	{
		if (!achUnlocked.ContainsKey(id))
			achUnlocked[id] = PrefsWriter.GetValue<bool>(Prefs.ACHIEVEMENT_UNLOCKED + id, false);
		return achUnlocked[id];
	}

	public void SetAchUnlocked(string id)
	{
		achUnlocked[id] = true;
	}

	public bool GetLevelUnlock(string key)
	{
		if (!levelUnlocks.ContainsKey(key))
			levelUnlocks[key] = PrefsWriter.GetValueCSPM<bool>(key, false);
		return levelUnlocks[key];
	}

	public void SetLevelUnlock(string key, bool unlocked)
	{
		levelUnlocks[key] = unlocked;
	}

	public void WriteAch2Prefs()
	{
		foreach (KeyValuePair<string, int> ach in achValues)
			PrefsWriter.SetValue<int>(ach.Key, ach.Value);
		foreach (KeyValuePair<string, bool> ach in achUnlocked)
			PrefsWriter.SetValue<bool>(Prefs.ACHIEVEMENT_UNLOCKED + ach.Key, ach.Value);
		PrefsWriter.SetValue<int>(Prefs.ACH_TOTAL_KILL, AchKillCount);
	}

	public T GetValueCSPM<T>(string key, T defaultValue)
	{
		return PrefsWriter.GetValueCSPM<T>(key, defaultValue);
	}

	public void SetValueCSPM<T>(string key, T value)
	{
		PrefsWriter.SetValueCSPM<T>(key, value);
	}

	public void SetValueCS<T>(string key, T value)
	{
		PrefsWriter.SetValueCS<T>(key, value);
	}
}
