using UnityEngine;

/// <summary>
/// The game's saved values over PlayerPrefs (bools kept as 0/1). Global keys are stored as given;
/// ...CS keys belong to a character slot ("KeySlot_1"), ...CSPM keys to a slot and a player mode
/// ("KeySlot_1_Mode_2"). The slot is the global "CharacterSlot" and the mode the slot's
/// "PlayerMode" unless a call names them.
/// </summary>
public static class PrefsWriter
{
	/// <summary>
	/// The players of a network game by connection order; 0 is the server.
	/// </summary>
	public static HostInfo[] networkPlayersInfo = new HostInfo[4];

	public static PlayMode PlayMode
	{
		get { return (PlayMode)GetValue<int>("PlayMode", (int)PlayMode.NotSet); }
		set { SetValue<int>("PlayMode", (int)value); }
	}

	public static T GetValue<T>(string key, T defaultValue)
	{
		object value;
		if (typeof(T) == typeof(bool))
			value = PlayerPrefs.GetInt(key, (bool)(object)defaultValue ? 1 : 0) != 0;
		else if (typeof(T) == typeof(int))
			value = PlayerPrefs.GetInt(key, (int)(object)defaultValue);
		else if (typeof(T) == typeof(float))
			value = PlayerPrefs.GetFloat(key, (float)(object)defaultValue);
		else
			value = PlayerPrefs.GetString(key, (string)(object)defaultValue);
		return (T)value;
	}

	public static void SetValue<T>(string key, T value)
	{
		object v = value;
		if (v is bool)
			PlayerPrefs.SetInt(key, (bool)v ? 1 : 0);
		else if (v is int)
			PlayerPrefs.SetInt(key, (int)v);
		else if (v is float)
			PlayerPrefs.SetFloat(key, (float)v);
		else
			PlayerPrefs.SetString(key, (string)v);
	}

	static string KeyCS(string key, int characterSlot)
	{
		return key + "Slot_" + (characterSlot < 0 ? GetValue<int>(Prefs.CHARACTER_SLOT, 0) : characterSlot);
	}

	static string KeyCSPM(string key, int characterSlot, int playerMode)
	{
		string slotKey = KeyCS(key, characterSlot);
		if (playerMode < 0)
			playerMode = GetValue<int>(KeyCS(Prefs.PLAYER_MODE, characterSlot), 0);
		return slotKey + "_Mode_" + playerMode;
	}

	public static T GetValueCS<T>(string key, T defaultValue = default(T))
	{
		return GetValue<T>(KeyCS(key, -1), defaultValue);
	}

	public static void SetValueCS<T>(string key, T value)
	{
		SetValue<T>(KeyCS(key, -1), value);
	}

	public static T GetValueCSPM<T>(string key, T defaultValue, int characterSlot = -1, int playerMode = -1)
	{
		return GetValue<T>(KeyCSPM(key, characterSlot, playerMode), defaultValue);
	}

	public static void SetValueCSPM<T>(string key, T value, int characterSlot = -1, int playerMode = -1)
	{
		SetValue<T>(KeyCSPM(key, characterSlot, playerMode), value);
	}

	public static void SetPlayerIDAndName(int index, string name, bool prestigeMode, int multiplayerVersion)
	{
		HostInfo info = new HostInfo(name, prestigeMode);
		info.multiplayerVersionNumber = multiplayerVersion;
		networkPlayersInfo[index] = info;
	}

	/// <summary>
	/// Four dot-separated numbers from 0 to 255.
	/// </summary>
	public static bool IsValidIP(string ip)
	{
		string[] parts = (ip ?? string.Empty).Split('.');
		byte part;
		if (parts.Length != 4)
			return false;
		foreach (string p in parts)
		{
			if (!byte.TryParse(p, System.Globalization.NumberStyles.None, null, out part))
				return false;
		}
		return true;
	}
}
