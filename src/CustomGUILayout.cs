using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CustomGUILayout : MainGUILayout
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public void ReadPostionFromPrefs() { SKELETON(); }
}
