using UnityEngine;

/// <summary>
/// An item that knows its place in its ObjectPool (set when the pool is made), so that the
/// other player of a network game can be told which item to use.
/// </summary>
public class IndexedPoolItem : MonoBehaviour
{
	public int PoolIndex { get; set; }
}
