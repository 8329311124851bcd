using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkPlayerSyncGC : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public bool SyncPosition;
	public void ResetPosition(Vector3 position) { SKELETON(); }
}
