using UnityEngine;
using System.Collections;

/// <summary>
/// Made by the main menu when the levels' scenes are not in the cache yet: it waits for their
/// asset bundle (Download) to come down, then loads the gameplay at the level chosen, or tells of
/// the failure.
/// </summary>
public class LoadAssetBundles : MonoBehaviour
{
	public static WWW Download;

	IEnumerator Start()
	{
		while (!Download.isDone)
			yield return null;
		if (Download.error != null)
		{
			DebugMuffin.LogError("levels' asset bundle: " + Download.error);
			Destroy(gameObject);
		}
		else
			ApplicationTools.LoadLevelGamePlay();
	}
}
