using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The hero. The input (InputController) sets movementVector, jumpStartButton and ShootButton;
/// each fixed step the hero walks, jumps off the ground, falls under gravity onto the ground below
/// (solid colliders on the ground layer, landed on from above) and uses its character's weapon
/// (the Bull charges instead). An enemy's touch kills it and the handler takes over.
/// </summary>
public class PlayerController : MonoBehaviour
{
	public const int GROUND_LAYER = 8;
	const float RELOAD_TIME = 0.3f;
	const float CHARGE_TIME = 0.5f;
	const float CHARGE_DAMAGE = 100f;

	public float speed = 6f;
	public float jumpSpeed = 14f;
	public float gravity = 25f;
	public Transform weaponsPool;
	public GameObject speedTrail;
	public GameObject santaSack;
	public AudioClip transformSound;
	public PlayerType[] characters;
	public bool jumpStartButton;
	public Vector2 movementVector;

	ObjectPool<BaseWeapon> weapons;
	float verticalSpeed;
	bool grounded;
	float reloadTimer;
	int facing = 1;

	public int PlayerID { get; set; }
	public bool IsRemote { get; set; }
	public bool IsLocal { get { return !IsRemote; } }
	public bool Alive { get; set; }
	public bool HadFirstJumped { get; set; }
	public Transform XForm { get { return transform; } }
	public AudioSource AudioSource { get { return audio; } }
	public PlayerType CurrentPlayerType { get; private set; }
	public int PrestigeModeLevel { get { return GamePlayController.Instance.PrefKeeper.PlayerMode; } }
	public bool BullCharging { get; private set; }
	public bool ShootButton { get; set; }
	public NetworkView NView { get { return networkView; } }
	public bool[] ActivePerk { get; set; }

	void Awake()
	{
		weapons = new ObjectPool<BaseWeapon>(weaponsPool, this);
		if (characters.Length > 0)
			ChangeWeaponRPC(0);
	}

	void FixedUpdate()
	{
		if (!Alive)
			return;
		float dt = Time.fixedDeltaTime;
		if (movementVector.x != 0f)
			facing = movementVector.x > 0f ? 1 : -1;
		transform.position += Vector3.right * movementVector.x * speed * dt;

		if (jumpStartButton && grounded)
		{
			jumpStartButton = false;
			verticalSpeed = jumpSpeed;
			HadFirstJumped = true;
		}
		verticalSpeed -= gravity * dt;
		float dy = verticalSpeed * dt;
		float move = dy < 0f ? FallDistance(collider, dy) : dy;
		grounded = move > dy;
		if (grounded)
			verticalSpeed = 0f;
		transform.position += Vector3.up * move;

		reloadTimer -= dt;
		if (ShootButton && reloadTimer <= 0f && !BullCharging)
			Shoot();
	}

	/// <summary>
	/// How far a body moving down by dy (negative) goes: dy, or less when the top of a ground
	/// collider lies in the way below its feet.
	/// </summary>
	public static float FallDistance(Collider body, float dy)
	{
		Bounds b = body.bounds;
		foreach (Collider ground in FindObjectsOfType(typeof(Collider)))
		{
			if (ground.gameObject.layer != GROUND_LAYER || ground.isTrigger || !ground.enabled)
				continue;
			Bounds g = ground.bounds;
			float gap = g.max.y - b.min.y;
			if (b.max.x > g.min.x && b.min.x < g.max.x && gap <= 0.001f && gap > dy)
				dy = gap;
		}
		return dy;
	}

	void Shoot()
	{
		reloadTimer = RELOAD_TIME;
		if (CurrentPlayerType is Bull)
		{
			StartCoroutine(Charge());
			return;
		}
		BaseWeapon weapon = weapons.GetPooledObject(false);
		if (weapon)
			weapon.Fire(transform.position + Vector3.right * facing * 0.5f, facing);
	}

	IEnumerator Charge()
	{
		BullCharging = true;
		movementVector.x = 2f * facing;
		yield return new WaitForSeconds(CHARGE_TIME);
		movementVector.x = 0f;
		BullCharging = false;
	}

	void OnTriggerEnter(Collider col)
	{
		EnemyModel enemy = col.GetComponent<EnemyModel>();
		if (!Alive || !enemy || enemy.IsDead)
			return;
		if (BullCharging)
		{
			enemy.OnHit(new WeaponTable.AttackInfo(CHARGE_DAMAGE, this, facing, CurrentPlayerType.PlayerCharacterType));
			return;
		}
		enemy.CountStat(false);
		StartKillPlayerRPC();
	}

	[RPC]
	public void StartKillPlayerRPC()
	{
		if (!Alive)
			return;
		Alive = false;
		StopAllCoroutines();
		BullCharging = false;
		ShootButton = false;
		movementVector = Vector2.zero;
		verticalSpeed = 0f;
		GamePlayController.Handler.OnPlayerDied(this);
	}

	/// <summary>
	/// Back at the player's spawn point, standing on it, alive and not yet jumped.
	/// </summary>
	public void ShowAndSpawn()
	{
		gameObject.SetActive(true);
		Vector3 spawn = GamePlayController.Instance.playerSpawnPositions[PlayerID].position;
		SetPosition(spawn + Vector3.up * (transform.position.y - collider.bounds.min.y));
		movementVector = Vector2.zero;
		jumpStartButton = false;
		HadFirstJumped = false;
		Alive = true;
	}

	public void SetPosition(Vector3 position)
	{
		transform.position = position;
		verticalSpeed = 0f;
	}

	public void ActivateGO()
	{
		gameObject.SetActive(true);
	}

	public void Deactivate()
	{
		Alive = false;
		gameObject.SetActive(false);
	}

	public void DetonateEggsAndMines()
	{
		foreach (BaseWeapon weapon in weapons.Items)
			if (weapon.gameObject.activeSelf)
				weapon.Explode();
	}

	public void ClearParticles()
	{
		foreach (ParticleEmitter emitter in GetComponentsInChildren<ParticleEmitter>())
			emitter.ClearParticles();
	}

	public void ShowSantaSack(bool show)
	{
		santaSack.SetActive(show);
	}

	/// <summary>
	/// Turns the hero into another character (an index of characters), with its weapon.
	/// </summary>
	[RPC]
	public void ChangeWeaponRPC(int character)
	{
		CurrentPlayerType = characters[character];
		foreach (PlayerType pt in characters)
			pt.gameObject.SetActive(pt == CurrentPlayerType);
	}

	public void SetPlayerSpeedTrailEnabled(bool enabled)
	{
		speedTrail.SetActive(enabled);
	}
}
