using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TouchGUI
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public int fingerId;
	public Vector2 position;
	public Vector2 deltaPosition;
	public TouchPhase phase;
}
