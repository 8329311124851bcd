using UnityEngine;

/// <summary>
/// A boss who shows up once enough muffins were picked; weapons wear him down (OnHit), and his
/// death is saved for good (PrefsKeeper.DiabloDead).
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class Diablo : MonoBehaviour
{
	public int appearAtMuffins = 20;
	public float health = 2000f;

	int muffinsPicked;

	void Awake()
	{
		renderer.enabled = false;
	}

	public void OneMuffinWasPicked()
	{
		muffinsPicked++;
		if (muffinsPicked >= appearAtMuffins)
			renderer.enabled = true;
	}

	void OnHit(WeaponTable.AttackInfo info)
	{
		if (!renderer.enabled)
			return;
		health -= info.damage;
		if (health > 0f)
			return;
		gameObject.SetActive(false);
		PrefsWriter.SetValue<bool>(Prefs.DIABLO_DEAD, true);
	}
}
