using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Thunderstrike : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public void StartLightShow() { SKELETON(); }
}
