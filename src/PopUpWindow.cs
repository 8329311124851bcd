using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopUpWindow : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public void SetTitle(string title) { SKELETON(); }
	public void SetMessage(string message) { SKELETON(); }
	public void SetBackGroundButtonAction(EventHandler action) { SKELETON(); }
}
