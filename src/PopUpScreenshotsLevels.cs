using UnityEngine;

/// <summary>
/// The demo's buy pop-up (screenshots of the locked levels or characters): its buttons and the
/// price text, wired by whoever shows it.
/// </summary>
public class PopUpScreenshotsLevels : MonoBehaviour
{
	public Button buttonDismissPopup;
	public Button buttonGetFullVersion;
	public Button buttonUnlockAllLevels;
	public TextMesh buyLevelsText;
}
