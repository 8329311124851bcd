// Stand-in for Mathfx, the interpolation helpers of the Unify Community wiki, with the game's
// exponential ease-out.
using UnityEngine;

public class Mathfx
{
	// From start to end as value goes from 0 to 1: fast at first, slowing down towards the end.
	public static float EaseOutExpo(float start, float end, float value)
	{
		return start + (end - start) * EaseOutExpo(value);
	}

	public static Vector3 EaseOutExpo(Vector3 start, Vector3 end, float value)
	{
		return start + (end - start) * EaseOutExpo(value);
	}

	static float EaseOutExpo(float value)
	{
		value = Mathf.Clamp01(value);
		return value >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * value);
	}
}
