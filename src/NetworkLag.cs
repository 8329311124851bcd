using UnityEngine;

/// <summary>
/// How long a message takes to reach the other copy: half the time the last answered message
/// took to be answered.
/// </summary>
public class NetworkLag
{
	float sentAt;
	float oneWayLag;

	public void Sent()
	{
		sentAt = Time.realtimeSinceStartup;
	}

	public void Answered()
	{
		oneWayLag = (Time.realtimeSinceStartup - sentAt) / 2f;
	}

	public float GetOneWayLagInSeconds()
	{
		return oneWayLag;
	}
}
