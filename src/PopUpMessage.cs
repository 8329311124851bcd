/*
 * Holds one pop-up's content and shows it on a shared PopUpWindow. Show plays the optional sound,
 * fills the title and text, activates the window, raises onMessageShow, then attaches the
 * background-press handler.
 */
using UnityEngine;
using System;

public class PopUpMessage
{
	public bool showFairy = false;
	public string title;
    public string description;
    public AudioClip soundAppear;
    public PopUpWindow popUpWindow;
    public EventHandler onBackgroundButtonPressed;
	public EventHandler onMessageShow;

    virtual public void Show()
    {
        if (soundAppear)
        {
			// While the tutorial granny is active, the clip plays as her voice on her audio
			// source; otherwise it plays at the window's position.
			if(GamePlayController.Instance && GamePlayController.Instance.popUpSystem.tutorialGranny.activeInHierarchy)
			{
				VoiceManager.PlayLadyVoice(GamePlayController.Instance.oldLadyAudioSource, soundAppear);
			}
			else
			{
				AudioUtils.PlayClipAtPoint(soundAppear, popUpWindow.transform.position);
			}
        }

        // A null title or description leaves the window's current text unchanged.
        if (title != null)
        {
            popUpWindow.SetTitle(title);
        }

        if (description != null)
        {
            popUpWindow.SetMessage(description);
        }
        popUpWindow.gameObject.SetActive(true);

		// Raised after the window is active, with this message as sender.
		if (onMessageShow != null) {
			onMessageShow (this, null);
		}

		// A null handler is not passed on, so this call doesn't replace any action already set on
		// the window.
		if (this.onBackgroundButtonPressed != null) {
			popUpWindow.SetBackGroundButtonAction (onBackgroundButtonPressed);
		}
    }

    public void Hide()
    {
        popUpWindow.gameObject.SetActive(false);
    }
}
