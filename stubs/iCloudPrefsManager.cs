// Stand-in for the game's iCloud sync of its prefs: there is no iCloud account here, so the
// requests are logged and nothing is sent or received.
using UnityEngine;

public static class iCloudPrefsManager
{
	public static void SetPlayerPrefs()
	{
		Debug.Log("iCloud: prefs not sent (not signed in)");
	}

	public static void Synchronize()
	{
		Debug.Log("iCloud: synchronize (not signed in)");
	}
}
