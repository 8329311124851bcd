using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public struct MogaButtonState
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public bool buttonA;
	public bool buttonB;
	public bool buttonSelect;
	public bool buttonStart;
	public bool buttonPerk;
	public bool leftJoystick;
	public bool rightJoystick;
	public bool upJoystick;
	public bool downJoystick;
}
