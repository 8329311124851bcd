using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkLag
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public float GetOneWayLagInSeconds() { SKELETON(); return default(float); }
}
