using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class JoyStickInputHelper
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public static bool IsSHIELD;
	public static bool SamsungController;
	public static bool IOSControllerConnected;
	public static bool jumpPressed;
	public static bool leftMove;
	public static bool rightMove;
	public static bool perkPressed;
	public static bool shootPressed;
	public static bool GamePlayPausePressed() { SKELETON(); return default(bool); }
	public static void UpdateGamePlayInput() { SKELETON(); }
}
