using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Bull : PlayerType
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public PlayerType.CharacterType PreviousPlayerCharacterType;
}
