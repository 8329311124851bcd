using UnityEngine;

/// <summary>
/// The lava pit's boss: weapons wear it down (OnHit); at no health left it is gone, for an
/// achievement.
/// </summary>
public class LavaBoss : MonoBehaviour
{
	public float health = 1000f;

	void OnHit(WeaponTable.AttackInfo info)
	{
		health -= info.damage;
		if (health > 0f)
			return;
		gameObject.SetActive(false);
		AchievementManager.AchLavabossDead();
	}
}
