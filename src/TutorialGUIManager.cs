using UnityEngine;

/// <summary>
/// The first level's tutorial hints, shown one at a time.
/// </summary>
public class TutorialGUIManager : MonoBehaviour
{
	public GameObject[] messages;

	public void ShowMessage(int index)
	{
		ForceHideTutorial();
		if (index < messages.Length)
			messages[index].SetActive(true);
	}

	public void ForceHideTutorial()
	{
		foreach (GameObject message in messages)
			message.SetActive(false);
	}

	public void DeactivateAndDestroy()
	{
		gameObject.SetActive(false);
		Destroy(gameObject);
	}
}
