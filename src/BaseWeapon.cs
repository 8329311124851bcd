using UnityEngine;

/// <summary>
/// A shot from the player's weapon pool: it flies straight until its range is spent or it hits an
/// enemy (layer 9), which gets an OnHit message with the attack. Falling into the pit explodes it.
/// </summary>
public class BaseWeapon : MonoBehaviour
{
	const int ENEMY_LAYER = 9;

	public float speed = WeaponTable.SPEED_BOOMERANG;
	public float damage = WeaponTable.DAMAGE_KATANA;
	public float range = 12f;

	PlayerController owner;
	Vector3 direction;
	float travelled;

	public void SetOwner(PlayerController owner)
	{
		this.owner = owner;
	}

	public void Fire(Vector3 position, float directionSign)
	{
		transform.position = position;
		direction = Vector3.right * directionSign;
		travelled = 0f;
		gameObject.SetActive(true);
	}

	void FixedUpdate()
	{
		float step = speed * Time.fixedDeltaTime;
		transform.position += direction * step;
		travelled += step;
		if (travelled > range)
			gameObject.SetActive(false);
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer != ENEMY_LAYER || !gameObject.activeSelf)
			return;
		col.SendMessage("OnHit", new WeaponTable.AttackInfo(damage, owner, direction.x, owner.CurrentPlayerType.PlayerCharacterType), SendMessageOptions.DontRequireReceiver);
		gameObject.SetActive(false);
	}

	public void Explode()
	{
		gameObject.SetActive(false);
	}
}
