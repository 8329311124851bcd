using UnityEngine;
using System;

/// <summary>
/// A pop-up with a title and a message; a tap on its background button runs the action last set.
/// Whoever shows it (SetActive) hides it again, mostly from that action.
/// </summary>
public class PopUpWindow : MonoBehaviour
{
	public TextMesh titleText;
	public TextMesh messageText;
	public Button backgroundButton;

	EventHandler backgroundAction;

	public void SetTitle(string title)
	{
		titleText.SetText(title);
	}

	public void SetMessage(string message)
	{
		messageText.SetText(message);
	}

	public void SetBackGroundButtonAction(EventHandler action)
	{
		SetAction(backgroundButton, ref backgroundAction, action);
	}

	// The button runs the new action in place of the one it ran before.
	protected static void SetAction(Button button, ref EventHandler current, EventHandler action)
	{
		button.clicked -= current;
		current = action;
		button.clicked += action;
	}
}
