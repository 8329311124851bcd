using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class IceCube : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public void ForceBreake() { SKELETON(); }
}
