using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MuffinSpawnPoint : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public MuffinSpawnPoint[] nextMuffinSpawnPoints;
	public float spawnPointRadius;
	public MuffinSpawnPoint GetNextSpawnPointDifferentFromOtherMuffinPosition(MuffinSpawnPoint other) { SKELETON(); return default(MuffinSpawnPoint); }
}
