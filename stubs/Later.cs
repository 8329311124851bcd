// Not an SDK: the SDK stand-ins answer through here, at the start of the next frame, as a platform
// SDK answers a call asynchronously (its reply reaches the game on a later frame).
using System;
using System.Collections.Generic;
using UnityEngine;

static class Later
{
	static List<Action> queue = new List<Action>();

	static Later()
	{
		Engine.FrameHooks += Run;
		Engine.ResetHooks += () => queue.Clear();
	}

	public static void Do(Action answer)
	{
		queue.Add(answer);
	}

	static void Run()
	{
		List<Action> due = queue;
		queue = new List<Action>();
		foreach (Action answer in due)
		{
			try
			{
				answer();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
