using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class VoiceManager
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public static bool VfxOn;
	public static void PlayLadyTaunt(AudioSource source, AudioClip clip) { SKELETON(); }
	public static void PlayLadyVoice(AudioSource source, AudioClip clip) { SKELETON(); }
}
