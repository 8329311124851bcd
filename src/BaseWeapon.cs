using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BaseWeapon : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public void SetOwner(PlayerController owner) { SKELETON(); }
}
