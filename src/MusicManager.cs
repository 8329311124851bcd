using UnityEngine;
using System.Collections;

/// <summary>
/// The scene's music on its AudioSource, played only while the music option (MusicOn) is on. The
/// gameplay music fades in and out, is turned down while the game is paused, and its pitch follows
/// the game's speed (FadePitch).
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour
{
	public static bool MusicOn = true;

	public AudioClip music;
	public float volume = 1f;
	// The share of the volume left while paused.
	public float pauseVolume = 0.3f;
	public float fadeTime = 1f;

	public void StartMusic()
	{
		if (!MusicOn)
			return;
		if (music)
			audio.clip = music;
		audio.loop = true;
		audio.volume = volume;
		audio.Play();
	}

	public void StopMusic()
	{
		audio.Stop();
	}

	/// <summary>
	/// Fades the gameplay music out (to a stop), or in from silence.
	/// </summary>
	IEnumerator FadeGameplayMusic(bool fadeOut)
	{
		if (!fadeOut)
		{
			StartMusic();
			if (!audio.isPlaying)
				yield break;
		}
		yield return StartCoroutine(FadeVolume(audio.volume, fadeOut ? 0f : volume));
		if (fadeOut)
			StopMusic();
	}

	/// <summary>
	/// Turns the music down while paused, and back up on resume.
	/// </summary>
	IEnumerator FadePauseMusic(bool paused)
	{
		yield return StartCoroutine(FadeVolume(audio.volume, paused ? volume * pauseVolume : volume));
	}

	// Fades run on real time, so they go on while the game is paused (timeScale 0).
	IEnumerator FadeVolume(float from, float to)
	{
		float start = Time.realtimeSinceStartup;
		for (float t = 0f; t < fadeTime; t = Time.realtimeSinceStartup - start)
		{
			audio.volume = Mathf.Lerp(from, to, t / fadeTime);
			yield return null;
		}
		audio.volume = to;
	}

	float targetPitch, pitchTime;

	public void FadePitch(float pitch, float time)
	{
		targetPitch = pitch;
		pitchTime = time;
		StopCoroutine("FadePitchCR");
		StartCoroutine("FadePitchCR");
	}

	IEnumerator FadePitchCR()
	{
		float from = audio.pitch, start = Time.realtimeSinceStartup;
		for (float t = 0f; t < pitchTime; t = Time.realtimeSinceStartup - start)
		{
			audio.pitch = Mathf.Lerp(from, targetPitch, t / pitchTime);
			yield return null;
		}
		audio.pitch = targetPitch;
	}
}
