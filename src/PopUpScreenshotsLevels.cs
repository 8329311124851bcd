using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopUpScreenshotsLevels : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public Button buttonDismissPopup;
	public Button buttonGetFullVersion;
	public Button buttonUnlockAllLevels;
	public TextMesh buyLevelsText;
}
