using UnityEngine;
using System.Collections;

/// <summary>
/// The XP bar: bar's x scale shows where the current value stands between min (empty) and max
/// (bar's scale in the scene). SetBarToValueFade fills it to a value at RelativeSpeed (the XP
/// gathered) per fadeTime seconds, in real time, so it runs with the game paused too.
/// </summary>
public class ProgressBarXP : MonoBehaviour
{
	public Transform bar;
	public float fadeTime = 1.5f;
	// True while the bar fills.
	public bool changing;

	float min;
	float max = 1f;
	float current;
	Vector3 fullScale;

	public float RelativeSpeed { get; set; }

	public void SetValues(float min, float max, float current)
	{
		this.min = min;
		this.max = max;
		this.current = current;
		Show();
	}

	IEnumerator SetBarToValueFade(float value)
	{
		changing = true;
		float last = Time.realtimeSinceStartup;
		while (current != value)
		{
			yield return null;
			float now = Time.realtimeSinceStartup;
			current = Mathf.MoveTowards(current, value, (now - last) * Mathf.Max(RelativeSpeed, 1f) / fadeTime);
			last = now;
			Show();
		}
		changing = false;
	}

	void Show()
	{
		if (fullScale == Vector3.zero)
			fullScale = bar.localScale;
		Vector3 scale = fullScale;
		scale.x *= max > min ? Mathf.Clamp01((current - min) / (max - min)) : 1f;
		bar.localScale = scale;
	}
}
