using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUILayoutCreator : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public void Init() { SKELETON(); }
	public void CalculateColidersAndSaveButtonsPositions() { SKELETON(); }
	public void LoadDefaultButtonPosFromPref() { SKELETON(); }
}
