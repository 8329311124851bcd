/*
 * Hides every star when the item wakes, so stars start hidden.
 */
using UnityEngine;

public class LevelScrollListitem : ScrollListItem
{
	public MeshRenderer[] starMeshes;

	void Awake ()
	{
		foreach (MeshRenderer starMesh in starMeshes) {
			starMesh.gameObject.SetActive (false);	
		}
	}
}
