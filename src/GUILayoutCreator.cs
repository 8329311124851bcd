using UnityEngine;

/// <summary>
/// The on-screen button layout editor: its DraggButton children, named after the gameplay
/// controls, are dragged where the player wants them. Their places in the scene are the default
/// layout. Saving stores each one's position, scale and collider under the Prefs GUI_* keys and
/// marks the custom layout as set, which CustomGUILayout then reads.
/// </summary>
public class GUILayoutCreator : MonoBehaviour
{
	DraggButton[] buttons;
	Vector3[] defaultPositions;

	DraggButton[] Buttons
	{
		get
		{
			if (buttons == null)
			{
				buttons = GetComponentsInChildren<DraggButton>(true);
				defaultPositions = System.Array.ConvertAll(buttons, b => b.transform.localPosition);
			}
			return buttons;
		}
	}

	// Puts the controls where they were last saved (where they stand by default if never saved).
	public void Init()
	{
		for (int i = 0; i < Buttons.Length; i++)
			buttons[i].transform.localPosition = CustomGUILayout.ReadVector(Prefs.GUI_LOCALPOSITION + buttons[i].name, defaultPositions[i]);
	}

	public void LoadDefaultButtonPosFromPref()
	{
		for (int i = 0; i < Buttons.Length; i++)
			buttons[i].transform.localPosition = defaultPositions[i];
	}

	public void CalculateColidersAndSaveButtonsPositions()
	{
		foreach (DraggButton button in Buttons)
		{
			Transform t = button.transform;
			CustomGUILayout.SaveVector(Prefs.GUI_LOCALPOSITION + t.name, t.localPosition);
			CustomGUILayout.SaveVector(Prefs.GUI_LOCALSCALE + t.name, t.localScale);
			BoxCollider box = button.collider as BoxCollider;
			if (box)
			{
				CustomGUILayout.SaveVector(Prefs.GUI_COL_CENTER + t.name, box.center);
				CustomGUILayout.SaveVector(Prefs.GUI_COL_SIZE + t.name, box.size);
			}
		}
		PrefsWriter.SetValue<bool>(Prefs.GUI_CUSTOM_LAYOUT_SET, true);
		PlayerPrefs.Save();
	}
}
