using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EnemyModel : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public bool IsDead { get; set; }
	public int PoolIndex { get; set; }
	public Vector2 Position { get; set; }
	public int MovementDirectionSign { get; set; }
	public int EnemyType() { SKELETON(); return default(int); }
	public void ChangeDirectionLocal(int direction) { SKELETON(); }
	public void UpdateLocalScale() { SKELETON(); }
}
