using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopUpStatusWindow : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public void SetMessage(string message) { SKELETON(); }
	public void SetActive(bool active) { SKELETON(); }
	public void SetForceDisconnectButtonAction(EventHandler action) { SKELETON(); }
}
