using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public static bool MusicOn;
	public void StartMusic() { SKELETON(); }
	public void StopMusic() { SKELETON(); }
	public void FadePitch(float pitch, float time) { SKELETON(); }
}
