using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class AudioUtils
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public static bool SfxOn;
	public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { SKELETON(); }
	public static void PlayLoopingSound(AudioSource source, AudioClip clip) { SKELETON(); }
	public static void StopLoopingSound(AudioSource source, AudioClip clip) { SKELETON(); }
	public static void PlaySoundClip(AudioSource source, AudioClip clip) { SKELETON(); }
}
