using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Instantiator : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public static Instantiator Instance { get; set; }
	public ObjectPool<MuffinScript> normalMuffins;
	public List<ObjectPool<MuffinScript>> muffinPools;
	public ObjectPool<MuffinSpawnPoint> muffinSpawnPositions;
	public void SpawnFloatingText(Vector3 position, string text) { SKELETON(); }
	public void SpawnScoreText(Vector3 position, int score) { SKELETON(); }
	public void DeactivateMuffin(int index) { SKELETON(); }
	public void SpawnMuffin(int muffinType, int muffinIndex, float x, float y, float z) { SKELETON(); }
	public void SpawnMuffin(int muffinType, int muffinIndex, float x, float y, float z, int spawnPointIndex) { SKELETON(); }
	public MuffinScript GetMuffinForPlayerController(PlayerController pc) { SKELETON(); return default(MuffinScript); }
	public int GetMuffinTypeForPlayerController(PlayerController pc) { SKELETON(); return default(int); }
	public bool ResetEnemySpawner { get; set; }
	public void SetMuffinColor(Color color, int muffinSlot) { SKELETON(); }
	public void SetMuffinOwner(PlayerController owner, int muffinSlot) { SKELETON(); }
}
