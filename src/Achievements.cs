using UnityEngine;
using System;

/// <summary>
/// The game's social side: achievements and leaderboards on the platform's game service (Game
/// Center, Google Play games). This build has no game service to sign into, so the player is never
/// signed in: every request is logged and goes no further.
/// </summary>
public static class Achievements
{
	public enum Leaderboard
	{
		TotalMuffins,
		TotalOnlineVersusWins,
		TotalMuffinsOnLevelForest,
		TotalMuffinsOnLevelGraveyard,
		TotalMuffinsOnLevelWindMill,
		TotalMuffinsOnLevelBridge,
		TotalMuffinsOnLevelCastle,
		TotalMuffinsOnLevelGhostTown,
		TotalMuffinsOnLevelLavaPit,
		TotalMuffinsOnLevelChristmas,
		TotalMuffinsOnLevelBeanstalk,
	}

	static void NotSignedIn(string request)
	{
		DebugMuffin.Log("Game service: " + request + "; not signed in");
	}

	/// <summary>
	/// A leaderboard's id: its name, with "Coop" after it for the co-op board.
	/// </summary>
	static string LeaderboardID(Leaderboard leaderboard, bool coop)
	{
		return leaderboard + (coop ? "Coop" : string.Empty);
	}

	public static void PostLeaderboardResult(Leaderboard leaderboard, int value, bool coop)
	{
		NotSignedIn("post " + value + " to " + LeaderboardID(leaderboard, coop));
	}

	/// <summary>
	/// The muffins leaderboard of a level, by its scene index (2 is the first level).
	/// </summary>
	public static string LeaderboardIDForLevel(int level, bool coop)
	{
		return LeaderboardID((Leaderboard)Enum.Parse(typeof(Leaderboard), "TotalMuffinsOnLevel" + GConst.LEVEL_NAMES[level - 2], true), coop);
	}

	public static void PostAchievement(string id, float percent, int counter)
	{
		NotSignedIn("post achievement " + id + " at " + percent + "%");
	}

	public static void SocialNetworkInitialize()
	{
		NotSignedIn("sign in");
	}

	public static void SocialNetworkRefreshAchievements()
	{
		NotSignedIn("refresh achievements");
	}

	public static void SocialNetworkShowAchievements()
	{
		NotSignedIn("show achievements");
	}

	public static void SocialNetworkShowLeaderboards()
	{
		NotSignedIn("show leaderboards");
	}
}
