using UnityEngine;

/// <summary>
/// A walking enemy from one of the level's enemy pools. It walks one way, falls under gravity onto
/// the ground, kills the player at a touch and dies from weapon hits. Its speed follows the
/// difficulty (muffins gathered), the slowdown perk (GlobalSpeed) and its anger: one that fell into
/// the pit comes back angry and faster.
/// </summary>
public class EnemyModel : IndexedPoolItem
{
	public const int SMALL = 0, BIG = 1, FLYING = 2;
	const float ANGRY_SPEED = 1.5f;

	/// <summary>
	/// Scales every enemy's speed (the slowdown perk).
	/// </summary>
	public static float GlobalSpeed = 1f;

	/// <summary>
	/// SMALL, BIG or FLYING: the slot of the level's monsters that it counts in.
	/// </summary>
	public int enemyType;
	public float speed = 2f;
	public float health = 50f;
	public float gravity = 25f;

	protected bool angry;
	float hitPoints;
	float verticalSpeed;

	public bool IsDead { get; private set; }
	public Vector2 Position
	{
		get { return transform.position; }
		set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
	}
	public int MovementDirectionSign { get; set; }

	public int EnemyType()
	{
		return enemyType;
	}

	/// <summary>
	/// Out at the position, at full health, walking towards the middle of the level.
	/// </summary>
	public void Spawn(Vector3 position, bool angry)
	{
		transform.position = position;
		this.angry = angry;
		IsDead = false;
		hitPoints = health;
		verticalSpeed = 0f;
		ChangeDirectionLocal(position.x > 0f ? -1 : 1);
		gameObject.SetActive(true);
	}

	public void ChangeDirectionLocal(int direction)
	{
		MovementDirectionSign = direction;
		UpdateLocalScale();
	}

	/// <summary>
	/// Faces the way it walks.
	/// </summary>
	public void UpdateLocalScale()
	{
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Abs(scale.x) * MovementDirectionSign;
		transform.localScale = scale;
	}

	protected float CurrentSpeed
	{
		get { return speed * GlobalSpeed * (angry ? ANGRY_SPEED : 1f) * DifficultyManager.EnemySpeedMultiplier(GamePlayController.Handler.MuffinsGathered); }
	}

	void FixedUpdate()
	{
		if (!IsDead)
			Move(Time.fixedDeltaTime);
	}

	protected virtual void Move(float dt)
	{
		transform.position += Vector3.right * MovementDirectionSign * CurrentSpeed * dt;
		verticalSpeed -= gravity * dt;
		float dy = PlayerController.FallDistance(collider, verticalSpeed * dt);
		if (dy > verticalSpeed * dt)
			verticalSpeed = 0f;
		transform.position += Vector3.up * dy;
	}

	/// <summary>
	/// A weapon's hit (sent by the weapon): at no health left it dies, for the weapon's owner.
	/// </summary>
	public void OnHit(WeaponTable.AttackInfo info)
	{
		hitPoints -= info.damage;
		if (hitPoints > 0f || IsDead)
			return;
		IsDead = true;
		gameObject.SetActive(false);
		CountStat(true);
		if (info.weaponOwner)
			info.weaponOwner.CurrentPlayerType.STATS_KILL_COUNT++;
		GamePlayController.Handler.MuffinsGatheredWithoutEnemyKill = 0;
	}

	/// <summary>
	/// The loading-screen statistics of its slot: its death (angry or not), or a kill of the player.
	/// </summary>
	public void CountStat(bool died)
	{
		switch (enemyType)
		{
			case SMALL:
				if (died) { AchievementManager.STATS_DEAD_COUNT_ENEMY_SMALL++; if (angry) AchievementManager.STATS_DEAD_COUNT_ENEMY_SMALL_ANGRY++; }
				else AchievementManager.STATS_KILL_COUNT_ENEMY_SMALL++;
				break;
			case BIG:
				if (died) { AchievementManager.STATS_DEAD_COUNT_ENEMY_LARGE++; if (angry) AchievementManager.STATS_DEAD_COUNT_ENEMY_LARGE_ANGRY++; }
				else AchievementManager.STATS_KILL_COUNT_ENEMY_LARGE++;
				break;
			default:
				if (died) { AchievementManager.STATS_DEAD_COUNT_ENEMY_FLYING++; if (angry) AchievementManager.STATS_DEAD_COUNT_ENEMY_FLYING_ANGRY++; }
				else AchievementManager.STATS_KILL_COUNT_ENEMY_FlYING++;
				break;
		}
	}
}
