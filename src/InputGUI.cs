using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The game's own view of the touches: this frame's touches, or the mouse as touch 0 while it is
/// pressed or on the frame it is released.
/// </summary>
public static class InputGUI
{
	public static List<TouchGUI> touches
	{
		get
		{
			List<TouchGUI> current = new List<TouchGUI>();
			for (int i = 0; i < ConditionalCompile.InputTouchCount(); i++)
				current.Add(ConditionalCompile.GetTouch(i));
			return current;
		}
	}
}
