using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class InputGUI
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public static List<TouchGUI> touches;
}
