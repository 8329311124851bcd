using UnityEngine;
using System;

/// <summary>
/// A status message shown while something runs (a multiplayer hand-shake), with a button that
/// breaks the connection off.
/// </summary>
public class PopUpStatusWindow : MonoBehaviour
{
	public TextMesh messageText;
	public Button forceDisconnectButton;

	EventHandler forceDisconnectAction;

	public void SetMessage(string message)
	{
		messageText.SetText(message);
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	public void SetForceDisconnectButtonAction(EventHandler action)
	{
		forceDisconnectButton.clicked -= forceDisconnectAction;
		forceDisconnectAction = action;
		forceDisconnectButton.clicked += action;
	}
}
