using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CharacterCard : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public static CharacterCard theMenuThatIsZooming;
	public int muffinsRequiredToUnlock;
	public PlayerType.CharacterType playerType;
	public TextMesh textLevelZoomedIn;
	public void QuickZoomOut() { SKELETON(); }
}
