using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The Moga pad's buttons and stick directions as MogaController.UpdateInput last read them; a
/// value type, so InputPoller keeps the previous state by copying it.
/// </summary>
public struct MogaButtonState
{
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
