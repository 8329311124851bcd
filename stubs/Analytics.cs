// Stand-in for the analytics service that the game reports to: each event and page view is logged
// on one line; nothing is sent.
using UnityEngine;

public static class Analytics
{
	public static void logEvent(string category, string action, string label)
	{
		Debug.Log("Analytics: event " + category + " / " + action + " / " + label);
	}

	public static void logEvent(string category, string action, string label, string label2, string label3, int value)
	{
		Debug.Log("Analytics: event " + category + " / " + action + " / " + label + " / " + label2 + " / " + label3 + " = " + value);
	}

	public static void logPageView(string page, string value)
	{
		Debug.Log("Analytics: page " + page + " " + value);
	}
}
