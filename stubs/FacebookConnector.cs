// Stand-in for the game's Facebook connection: Facebook can't be reached, so the requests are logged
// and the user stays not logged in.
using UnityEngine;

public class FacebookConnector
{
	static readonly FacebookConnector instance = new FacebookConnector();

	public static FacebookConnector Instance
	{
		get { return instance; }
	}

	public bool UserLoggedIn
	{
		get { return false; }
	}

	public void init()
	{
		Debug.Log("Facebook: init");
	}

	public void LoginWithReadPermission()
	{
		Debug.Log("Facebook: login asked; not signed in");
	}
}
