using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class Achievements
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public static void PostLeaderboardResult(Leaderboard leaderboard, int value, bool coop) { SKELETON(); }
	public static string LeaderboardIDForLevel(int level, bool coop) { SKELETON(); return default(string); }
	public static void PostAchievement(string id, float percent, int counter) { SKELETON(); }
	public static void SocialNetworkInitialize() { SKELETON(); }
	public static void SocialNetworkRefreshAchievements() { SKELETON(); }
	public static void SocialNetworkShowAchievements() { SKELETON(); }
	public static void SocialNetworkShowLeaderboards() { SKELETON(); }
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
}
