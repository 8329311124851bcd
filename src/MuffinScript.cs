using UnityEngine;

/// <summary>
/// A muffin waiting at a spawn point; a living player that touches it gathers it through the
/// handler. In co-op each muffin belongs to a player (Owner).
/// </summary>
public class MuffinScript : IndexedPoolItem
{
	public PlayerController Owner { get; set; }
	public MuffinSpawnPoint SpawnPoint { get; set; }

	void OnTriggerEnter(Collider col)
	{
		PlayerController pc = col.GetComponent<PlayerController>();
		if (pc && pc.Alive)
			GamePlayController.Handler.OnPlayerTouchedMuffin(pc, this);
	}
}
