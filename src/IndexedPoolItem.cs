using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class IndexedPoolItem : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public int PoolIndex { get; set; }
}
