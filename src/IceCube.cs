using UnityEngine;

/// <summary>
/// An ice block; broken (for example in the pit) it bursts into its fragments and is gone.
/// </summary>
public class IceCube : MonoBehaviour
{
	public FragmentsBouncer fragments;

	public void ForceBreake()
	{
		fragments.transform.parent = transform.parent;
		fragments.gameObject.SetActive(true);
		fragments.ExplodeFragments(Vector3.zero);
		gameObject.SetActive(false);
	}
}
