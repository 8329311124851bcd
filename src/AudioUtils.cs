using UnityEngine;

/// <summary>
/// Sound effects, played only while the sound option (SfxOn) is on.
/// </summary>
public static class AudioUtils
{
	public static bool SfxOn = true;

	/// <summary>
	/// Plays the clip once at a point in the world, from an object of its own that goes when the
	/// clip ends.
	/// </summary>
	public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
	{
		if (!SfxOn || !clip)
			return;
		GameObject go = new GameObject("One shot audio");
		go.transform.position = position;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.Play();
		Object.Destroy(go, clip.length);
	}

	/// <summary>
	/// Loops the clip on the source, unless the source already plays it.
	/// </summary>
	public static void PlayLoopingSound(AudioSource source, AudioClip clip)
	{
		if (!SfxOn || !source || (source.clip == clip && source.isPlaying))
			return;
		source.clip = clip;
		source.loop = true;
		source.Play();
	}

	public static void StopLoopingSound(AudioSource source, AudioClip clip)
	{
		if (source && source.clip == clip)
			source.Stop();
	}

	public static void PlaySoundClip(AudioSource source, AudioClip clip)
	{
		if (SfxOn && source && clip)
			source.PlayOneShot(clip);
	}
}
