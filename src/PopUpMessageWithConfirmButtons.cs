using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopUpMessageWithConfirmButtons : PopUpMessage
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public EventHandler onPositiveButtonPressed;
	public EventHandler onNegativeButtonPressed;
}
