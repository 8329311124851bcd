using UnityEngine;
using System;

/// <summary>
/// A pop-up window that asks: its positive and negative buttons run the actions set for them.
/// </summary>
public class PopUpWithConfirmButtons : PopUpWindow
{
	public Button positiveButton;
	public Button negativeButton;

	EventHandler positiveAction;
	EventHandler negativeAction;

	public void SetPostitiveButtonAction(EventHandler action)
	{
		SetAction(positiveButton, ref positiveAction, action);
	}

	public void SetNegativeButtonAction(EventHandler action)
	{
		SetAction(negativeButton, ref negativeAction, action);
	}
}
