using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Puts the pooled things of the gameplay out: muffins at the level's muffin spawn points, enemies
/// in formations from the level's enemy spawn points (how many and how often as DifficultyManager
/// says), hordes of bats, and the floating texts.
/// </summary>
public class Instantiator : MonoBehaviour
{
	const int FORMATION_SIZE = 2;
	const float TIME_BETWEEN_FORMATION_ENEMIES = 0.5f;
	const int HORDE_SIZE = 2;
	const float TIME_BETWEEN_HORDE_WAVES = 1.5f;
	const float FLOATING_TEXT_TIME = 1f;

	public static Instantiator Instance { get; private set; }
	public Transform normalMuffinsPool;
	public Transform silverMuffinsPool;
	public Transform goldMuffinsPool;
	public Transform floatingTextsPool;
	public ObjectPool<MuffinScript> normalMuffins;
	public List<ObjectPool<MuffinScript>> muffinPools;
	public ObjectPool<MuffinSpawnPoint> muffinSpawnPositions;

	ObjectPool<EnemyModel>[] enemyPools;
	ObjectPool<Transform> enemySpawnPositions;
	ObjectPool<TextMesh> floatingTexts;
	int maxEnemies;
	int formations;

	void Awake()
	{
		Instance = this;
		normalMuffins = new ObjectPool<MuffinScript>(normalMuffinsPool);
		ObjectPool<MuffinScript> silverMuffins = new ObjectPool<MuffinScript>(silverMuffinsPool);
		ObjectPool<MuffinScript> goldMuffins = new ObjectPool<MuffinScript>(goldMuffinsPool);
		muffinPools = new List<ObjectPool<MuffinScript>> { normalMuffins, silverMuffins, goldMuffins };
		if (GamePlayController.Handler is MultiPlayerGC)
			muffinPools = ((MultiPlayerGC)GamePlayController.Handler).OnPopulateMuffinsPool(normalMuffins, silverMuffins, goldMuffins);
		floatingTexts = new ObjectPool<TextMesh>(floatingTextsPool);
	}

	/// <summary>
	/// Takes the level's spawn points and enemy pools.
	/// </summary>
	public void SetUpLevel(LevelSetUp level)
	{
		muffinSpawnPositions = new ObjectPool<MuffinSpawnPoint>(level.muffinSpawnPointsPool);
		enemySpawnPositions = new ObjectPool<Transform>(level.enemySpawnPositionsPool);
		enemyPools = new ObjectPool<EnemyModel>[] { new ObjectPool<EnemyModel>(level.smallEnemiesPool), new ObjectPool<EnemyModel>(level.bigEnemiesPool), new ObjectPool<EnemyModel>(level.flyingEnemiesPool) };
		maxEnemies = level.maxEnemiesAtATime;
	}

	public void SpawnFloatingText(Vector3 position, string text)
	{
		TextMesh mesh = floatingTexts.GetPooledObject(false);
		if (!mesh)
			return;
		mesh.transform.position = position;
		mesh.text = text;
		mesh.gameObject.SetActive(true);
		StartCoroutine(Float(mesh));
	}

	IEnumerator Float(TextMesh mesh)
	{
		for (float t = 0f; t < FLOATING_TEXT_TIME; t += Time.deltaTime)
		{
			mesh.transform.position += Vector3.up * Time.deltaTime;
			yield return null;
		}
		mesh.gameObject.SetActive(false);
	}

	public void SpawnScoreText(Vector3 position, int score)
	{
		SpawnFloatingText(position, "+" + score);
	}

	public void DeactivateMuffin(int index)
	{
		muffinPools[0][index].gameObject.SetActive(false);
	}

	public void DeactivateMuffins()
	{
		foreach (ObjectPool<MuffinScript> pool in muffinPools)
			pool.DeactivateChildren();
	}

	public void SpawnMuffin(int muffinType, int muffinIndex, float x, float y, float z)
	{
		MuffinScript muffin = muffinPools[muffinType][muffinIndex];
		muffin.transform.position = new Vector3(x, y, z);
		muffin.gameObject.SetActive(true);
	}

	public void SpawnMuffin(int muffinType, int muffinIndex, float x, float y, float z, int spawnPointIndex)
	{
		muffinPools[muffinType][muffinIndex].SpawnPoint = muffinSpawnPositions[spawnPointIndex];
		SpawnMuffin(muffinType, muffinIndex, x, y, z);
	}

	/// <summary>
	/// A normal muffin at one of the spawn points that follow the last one (any, at first).
	/// </summary>
	public void SpawnNextMuffin(MuffinSpawnPoint last)
	{
		MuffinSpawnPoint point = last ? last.GetNextSpawnPointDifferentFromOtherMuffinPosition(last) : muffinSpawnPositions.GetNextRandomObject();
		MuffinScript muffin = normalMuffins.GetPooledObject(false);
		Vector3 p = point.transform.position;
		SpawnMuffin(0, muffin.PoolIndex, p.x, p.y, p.z, muffinSpawnPositions.Items.IndexOf(point));
	}

	// The player's muffin that is out, else one of the player's (a gathered one is gone).
	public MuffinScript GetMuffinForPlayerController(PlayerController pc)
	{
		MuffinScript owned = null;
		foreach (ObjectPool<MuffinScript> pool in muffinPools)
			foreach (MuffinScript muffin in pool.Items)
				if (muffin.Owner == pc && (muffin.gameObject.activeSelf || !owned))
					owned = muffin;
		return owned;
	}

	public int GetMuffinTypeForPlayerController(PlayerController pc)
	{
		return muffinPools.FindIndex(pool => pool.Items.Exists(muffin => muffin.Owner == pc));
	}

	public void SetMuffinColor(Color color, int muffinSlot)
	{
		foreach (MuffinScript muffin in muffinPools[muffinSlot].Items)
			muffin.renderer.material.color = color;
	}

	public void SetMuffinOwner(PlayerController owner, int muffinSlot)
	{
		foreach (MuffinScript muffin in muffinPools[muffinSlot].Items)
			muffin.Owner = owner;
	}

	/// <summary>
	/// Set: the formations and hordes stop and every enemy goes.
	/// </summary>
	public bool ResetEnemySpawner
	{
		set
		{
			if (!value)
				return;
			StopCoroutine("SpawnEnemies");
			StopCoroutine("SpawnFlyingHorde");
			foreach (ObjectPool<EnemyModel> pool in enemyPools)
				pool.DeactivateChildren();
		}
	}

	public void StartSpawningEnemies()
	{
		StopCoroutine("SpawnEnemies");
		StartCoroutine("SpawnEnemies");
	}

	public Vector3 NextEnemySpawnPosition()
	{
		return enemySpawnPositions.GetNextObject().position;
	}

	int ActiveEnemies()
	{
		int count = 0;
		foreach (ObjectPool<EnemyModel> pool in enemyPools)
			count += pool.Items.FindAll(e => e.gameObject.activeSelf).Count;
		return count;
	}

	void SpawnEnemy(ObjectPool<EnemyModel> pool)
	{
		EnemyModel enemy = pool.GetPooledObject(false);
		if (enemy)
			enemy.Spawn(NextEnemySpawnPosition(), false);
	}

	/// <summary>
	/// Formations while there is room on screen for the difficulty reached; small enemies, and from
	/// higher difficulties every second one big and every third one bats (Dracula's, when the level
	/// has him).
	/// </summary>
	IEnumerator SpawnEnemies()
	{
		formations = 0;
		yield return new WaitForSeconds(DifficultyManager.FORMATION_INITIAL_TIMEOUT);
		while (true)
		{
			int muffins = GamePlayController.Handler.MuffinsGathered;
			int difficulty = DifficultyManager.GetCurrentDifficulty(muffins);
			int max = Mathf.Min(GConst.MAX_ENEMIES_ON_SCREEN_PER_DIFFICULTY[difficulty], maxEnemies);
			if (ActiveEnemies() < max)
			{
				formations++;
				if (difficulty >= 3 && formations % 3 == 0 && enemyPools[EnemyModel.FLYING].Items.Count > 0)
				{
					if (GamePlayController.Instance.Dracula)
						GamePlayController.Instance.Dracula.ShowDracula();
					else
						StartCoroutine("SpawnFlyingHorde", 0);
				}
				else
				{
					ObjectPool<EnemyModel> pool = enemyPools[difficulty >= 2 && formations % 2 == 0 && enemyPools[EnemyModel.BIG].Items.Count > 0 ? EnemyModel.BIG : EnemyModel.SMALL];
					for (int i = 0; i < FORMATION_SIZE && ActiveEnemies() < max; i++)
					{
						SpawnEnemy(pool);
						yield return new WaitForSeconds(TIME_BETWEEN_FORMATION_ENEMIES);
					}
				}
			}
			yield return new WaitForSeconds(DifficultyManager.TimeBetweenFormations(max, difficulty, FORMATION_SIZE, TIME_BETWEEN_FORMATION_ENEMIES) + DifficultyManager.HandicapTimeBetweenFormations(muffins));
		}
	}

	/// <summary>
	/// A wave of bats now, and wavesAfterThis more waves after it.
	/// </summary>
	IEnumerator SpawnFlyingHorde(int wavesAfterThis)
	{
		for (int wave = 0; wave <= wavesAfterThis; wave++)
		{
			if (wave > 0)
				yield return new WaitForSeconds(TIME_BETWEEN_HORDE_WAVES);
			for (int i = 0; i < HORDE_SIZE; i++)
				SpawnEnemy(enemyPools[EnemyModel.FLYING]);
		}
	}
}
