using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopUpWithConfirmButtons : PopUpWindow
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public void SetPostitiveButtonAction(EventHandler action) { SKELETON(); }
	public void SetNegativeButtonAction(EventHandler action) { SKELETON(); }
}
