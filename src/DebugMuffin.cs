using UnityEngine;
using System.Diagnostics;

/// <summary>
/// The game's logger. Log, LogWarning and LogError always reach the console; each developer's own
/// channel is compiled in only for builds that define DEBUG_MUFFIN.
/// </summary>
public static class DebugMuffin
{
	public static void Log(object message)
	{
		UnityEngine.Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		UnityEngine.Debug.LogWarning(message);
	}

	public static void LogError(object message, params object[] args)
	{
		UnityEngine.Debug.LogError(args.Length > 0 ? string.Format(message.ToString(), args) : message);
	}

	[Conditional("DEBUG_MUFFIN")]
	public static void LogAndrei(object message)
	{
		UnityEngine.Debug.Log(message);
	}

	[Conditional("DEBUG_MUFFIN")]
	public static void LogBari(object message)
	{
		UnityEngine.Debug.Log(message);
	}

	[Conditional("DEBUG_MUFFIN")]
	public static void LogSelneren(object message)
	{
		UnityEngine.Debug.Log(message);
	}

	[Conditional("DEBUG_MUFFIN")]
	public static void LogRenrania(object message)
	{
		UnityEngine.Debug.Log(message);
	}

	public static bool StatsDebugEnabled()
	{
		return false;
	}
}
