// Stand-in for the game's connection to the LmMob offer wall on Android: the request is logged and
// no offer wall is shown.
using UnityEngine;

public class LmMobAndroidConnector
{
	static readonly LmMobAndroidConnector instance = new LmMobAndroidConnector();

	public static LmMobAndroidConnector Instance
	{
		get { return instance; }
	}

	public void ShowOfferWall()
	{
		Debug.Log("LmMob: offer wall asked; none shown");
	}
}
