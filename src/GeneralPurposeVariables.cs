/*
 * Static fields set in one scene and read in a later one; statics belong to no scene, so these
 * values outlive each scene load.
 */
using UnityEngine;

/// <summary>
/// State carried from one scene to the next.
/// </summary>
public static class GeneralPurposeVariables
{
	public static bool CanReceiveCloudUpdates;
	public static bool ReceivedUpdatesFromICloud;
	public static string GCOpponentName = string.Empty;
	public static bool GcIsInvited;
	public static bool OtherPlayerDied;
	public static bool OtherPlayerFinishedLoading;
	/// <summary>
	/// Both arrays start empty rather than null, so Length and loops work before any list is
	/// stored.
	/// </summary>
	public static string[] beanstalkFriendNames = new string[0];
	public static int[] beanstalkFriendScores = new int[0];
	public static bool skipToLevelSelectMenuInMainMenu;
	public static bool skipToPrestigeModeSelectInMainMenu;
}
