using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MuffinScript : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public PlayerController Owner { get; set; }
	public int PoolIndex { get; set; }
	public MuffinSpawnPoint SpawnPoint { get; set; }
}
