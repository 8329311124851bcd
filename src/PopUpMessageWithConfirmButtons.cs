using System;

/// <summary>
/// A pop-up message that asks: shown in a PopUpWithConfirmButtons, whose positive and negative
/// buttons run the two actions.
/// </summary>
public class PopUpMessageWithConfirmButtons : PopUpMessage
{
	public EventHandler onPositiveButtonPressed;
	public EventHandler onNegativeButtonPressed;

	public override void Show()
	{
		base.Show();
		PopUpWithConfirmButtons window = (PopUpWithConfirmButtons)popUpWindow;
		window.SetPostitiveButtonAction(onPositiveButtonPressed);
		window.SetNegativeButtonAction(onNegativeButtonPressed);
	}
}
