using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TutorialGUIManager : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public void DeactivateAndDestroy() { SKELETON(); }
	public void ForceHideTutorial() { SKELETON(); }
}
