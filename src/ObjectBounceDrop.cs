using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ObjectBounceDrop : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public void Bounce(Vector3 force) { SKELETON(); }
}
