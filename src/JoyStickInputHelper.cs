using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Gameplay input from the keyboard and pads through the Input Manager's named buttons and axes.
/// </summary>
public static class JoyStickInputHelper
{
	// NVIDIA SHIELD is known by the device's model; no Samsung or iOS pad is reported on this device.
	public static bool IsSHIELD = SystemInfo.deviceModel.Contains("SHIELD");
	public static bool SamsungController;
	public static bool IOSControllerConnected;
	public static bool jumpPressed;
	public static bool leftMove;
	public static bool rightMove;
	public static bool perkPressed;
	public static bool shootPressed;

	// Only on the frame the key goes down, so holding it pauses (or resumes) once.
	public static bool GamePlayPausePressed()
	{
		return Input.GetKeyDown(KeyCode.Escape);
	}

	public static void UpdateGamePlayInput()
	{
		float x = Input.GetAxisRaw("AxisX");
		// Stick values beyond 0.9 count as a press, as in InputController.ReadMacKeysInput.
		leftMove = Input.GetButton("Left") || x < -0.9f;
		rightMove = Input.GetButton("Right") || x > 0.9f;
		shootPressed = Input.GetButton("Attack");
		jumpPressed = Input.GetButton("Jump") || (Input.GetAxisRaw("AxisY") < -0.9f && InputPoller.jumpWithJoystickUp);
		perkPressed = Input.GetButtonDown("Slowdown Perk");
	}
}
