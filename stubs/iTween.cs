// Stand-in for iTween (Pixelplacement's tweening library) with the game's own additions: named
// shakes with an on-complete message (iTween), and the named MoveTo/ScaleTo/MoveBy and PunchScale
// extensions (iTweenExtensions, EaseType). Each tween is an iTween component on its target, run by a
// coroutine over game time (or real time when asked) after its delay; a new tween of the same kind
// on an object replaces the running one, StopByName stops tweens by name, and a finished tween
// sends its onComplete message to its onComplete target.
using System.Collections;
using UnityEngine;

// The easings the game asks for.
public enum EaseType
{
	easeOutExpo
}

public class iTween : MonoBehaviour
{
	internal enum Kind { Move, MoveBy, Scale, Punch, ShakeRotation, ShakePosition }

	Kind kind;
	Vector3 amount, from;
	float time, delay, elapsed;
	bool realTime, begun;
	string tweenName, onComplete;
	GameObject onCompleteTarget;

	internal static void Launch(GameObject target, Kind kind, Vector3 amount, float time, float delay, string name,
		bool realTime = false, string onComplete = null, GameObject onCompleteTarget = null)
	{
		// Its fields are set before it wakes, as a scene's component is.
		Engine.Suspend();
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.amount = amount;
		t.time = time;
		t.delay = delay;
		t.tweenName = name;
		t.realTime = realTime;
		t.onComplete = onComplete;
		t.onCompleteTarget = onCompleteTarget;
		Engine.Resume();
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			if (t.tweenName == name)
				t.Stop();
	}

	public static void ShakeRotation(GameObject target, Vector3 amount, float time, string name, bool ignoreTimeScale, string onComplete, GameObject onCompleteTarget)
	{
		ShakeRotation(target, amount, time, 0f, name, ignoreTimeScale, onComplete, onCompleteTarget);
	}

	public static void ShakeRotation(GameObject target, Vector3 amount, float time, float delay, string name, bool ignoreTimeScale, string onComplete, GameObject onCompleteTarget)
	{
		Launch(target, Kind.ShakeRotation, amount, time, delay, name, ignoreTimeScale, onComplete, onCompleteTarget);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time, string name, bool ignoreTimeScale, string onComplete, GameObject onCompleteTarget)
	{
		Launch(target, Kind.ShakePosition, amount, time, 0f, name, ignoreTimeScale, onComplete, onCompleteTarget);
	}

	void Stop()
	{
		StopAllCoroutines();
		Destroy(this);
	}

	// Runs from where it was: the engine stops coroutines while the object is inactive.
	void OnEnable()
	{
		StartCoroutine(Run());
	}

	IEnumerator Run()
	{
		float last = Now();
		while (true)
		{
			if (!begun && elapsed >= delay)
				Begin();
			if (begun)
			{
				float p = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
				Apply(p);
				if (p >= 1f)
					break;
			}
			yield return null;
			elapsed += Now() - last;
			last = Now();
		}
		Destroy(this);
		if (onComplete != null)
			(onCompleteTarget ? onCompleteTarget : gameObject).SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
	}

	float Now()
	{
		return realTime ? Time.realtimeSinceStartup : Time.time;
	}

	void Begin()
	{
		begun = true;
		Transform t = transform;
		if (kind == Kind.MoveBy)
		{
			kind = Kind.Move;
			amount = t.position + t.rotation * amount;
		}
		from = kind == Kind.Move ? t.position : kind == Kind.ShakeRotation ? t.localEulerAngles
			: kind == Kind.ShakePosition ? t.localPosition : t.localScale;
		foreach (iTween other in GetComponents<iTween>())
			if (other != this && other.begun && other.kind == kind)
			{
				// A punch or shake that cuts in keeps the rest state of the one it replaces.
				if (kind >= Kind.Punch)
					from = other.from;
				other.Stop();
			}
	}

	void Apply(float p)
	{
		Transform t = transform;
		// Moves and scales ease out exponentially: the one easing asked for, and iTween's default.
		if (kind == Kind.Move)
			t.position = Mathfx.EaseOutExpo(from, amount, p);
		else if (kind == Kind.Scale)
			t.localScale = Mathfx.EaseOutExpo(from, amount, p);
		else if (kind == Kind.Punch)
			t.localScale = from + amount * (Mathf.Sin(p * 6f * Mathf.PI) * (1f - p));
		else
		{
			// A random offset within the amount, dying down to rest at the end.
			Vector3 shake = new Vector3(Random.Range(-amount.x, amount.x), Random.Range(-amount.y, amount.y), Random.Range(-amount.z, amount.z)) * (1f - p);
			if (kind == Kind.ShakeRotation)
				t.localEulerAngles = from + shake;
			else
				t.localPosition = from + shake;
		}
	}
}

public static class iTweenExtensions
{
	public static void MoveTo(this GameObject go, Vector3 position, float time, float delay, EaseType easeType, string name)
	{
		iTween.Launch(go, iTween.Kind.Move, position, time, delay, name);
	}

	public static void ScaleTo(this GameObject go, Vector3 scale, float time, float delay, EaseType easeType, string name)
	{
		iTween.Launch(go, iTween.Kind.Scale, scale, time, delay, name);
	}

	// By the amount along the object's own axes.
	public static void MoveBy(this GameObject go, Vector3 amount, float time, float delay, string name)
	{
		iTween.Launch(go, iTween.Kind.MoveBy, amount, time, delay, name);
	}

	// The scale swings out by the amount and back, dying down to where it was.
	public static void PunchScale(this GameObject go, Vector3 amount, float time)
	{
		PunchScale(go, amount, time, 0f);
	}

	public static void PunchScale(this GameObject go, Vector3 amount, float time, float delay)
	{
		PunchScale(go, amount, time, delay, false);
	}

	public static void PunchScale(this GameObject go, Vector3 amount, float time, float delay, bool ignoreTimeScale)
	{
		iTween.Launch(go, iTween.Kind.Punch, amount, time, delay, null, ignoreTimeScale);
	}
}
