using UnityEngine;

/// <summary>
/// Progress through the game in a player mode of the current character slot: the share of the
/// levels after the first, up to the beanstalk, that are unlocked, in percent. 100 means the game
/// is beaten.
/// </summary>
public static class PlayerModeTools
{
	public static int GetGameModeProgress()
	{
		return GetGameModeProgress(PrefsWriter.GetValueCS<int>(Prefs.PLAYER_MODE, 0));
	}

	public static int GetGameModeProgress(int id)
	{
		int levels = Prefs.LEVELS_COUNT - 2;
		int unlocked = 0;
		for (int i = 1; i <= levels; i++)
		{
			if (PrefsWriter.GetValueCSPM<bool>(Prefs.LEVEL_UNLOCKED + i, false, -1, id))
			{
				unlocked++;
			}
		}
		return unlocked * 100 / levels;
	}
}
