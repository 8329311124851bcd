using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A place where a muffin appears; the next muffin comes at one of nextMuffinSpawnPoints.
/// </summary>
public class MuffinSpawnPoint : MonoBehaviour
{
	public MuffinSpawnPoint[] nextMuffinSpawnPoints;
	public float spawnPointRadius = 1f;

	/// <summary>
	/// One of the next spawn points at random, not the other muffin's; this one when there is none.
	/// </summary>
	public MuffinSpawnPoint GetNextSpawnPointDifferentFromOtherMuffinPosition(MuffinSpawnPoint other)
	{
		List<MuffinSpawnPoint> choices = new List<MuffinSpawnPoint>(nextMuffinSpawnPoints);
		choices.Remove(other);
		return choices.Count > 0 ? choices[Random.Range(0, choices.Count)] : this;
	}
}
