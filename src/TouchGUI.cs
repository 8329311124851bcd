using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One touch (or the mouse as a touch), as ConditionalCompile.GetTouch reads it.
/// </summary>
public class TouchGUI
{
	public int fingerId;
	public Vector2 position;
	public Vector2 deltaPosition;
	public TouchPhase phase;
}
