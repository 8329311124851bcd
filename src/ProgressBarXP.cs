using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ProgressBarXP : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public float RelativeSpeed { get; set; }
	public bool changing;
	public void SetValues(float min, float max, float current) { SKELETON(); }
}
