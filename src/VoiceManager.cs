using UnityEngine;

/// <summary>
/// The old lady's voice (the tutorial granny's lines and taunts), played only while the voice
/// option (VfxOn) is on. A new line cuts off the one still being spoken; a taunt waits its turn
/// and is dropped while she speaks.
/// </summary>
public static class VoiceManager
{
	public static bool VfxOn = true;

	public static void PlayLadyTaunt(AudioSource source, AudioClip clip)
	{
		if (source && !source.isPlaying)
			PlayLadyVoice(source, clip);
	}

	public static void PlayLadyVoice(AudioSource source, AudioClip clip)
	{
		if (!VfxOn || !source || !clip)
			return;
		source.Stop();
		source.clip = clip;
		source.loop = false;
		source.Play();
	}
}
