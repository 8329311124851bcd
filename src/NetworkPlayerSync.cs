using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkPlayerSync : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public bool SyncPosition;
}
