using UnityEngine;
using System.Collections;

/// <summary>
/// Lightning behind Dracula: its renderer flashes a few times.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class Thunderstrike : MonoBehaviour
{
	public int flashes = 3;

	public void StartLightShow()
	{
		gameObject.SetActive(true);
		StopAllCoroutines();
		StartCoroutine(LightShow());
	}

	IEnumerator LightShow()
	{
		for (int i = 0; i < flashes; i++)
		{
			renderer.enabled = true;
			yield return new WaitForSeconds(0.1f);
			renderer.enabled = false;
			yield return new WaitForSeconds(0.15f);
		}
	}
}
