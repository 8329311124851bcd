using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The gameplay's pop-ups, queued: the handlers and menus add messages, ShowAllMessages shows the
/// first, and each one hidden (HidePopUpMessage, which the dismiss actions call) brings the next.
/// Achievement messages have a queue of their own, each shown for a while on its own window.
/// </summary>
public class PopUpSystem : MonoBehaviour
{
	const float ACHIEVEMENT_TIME = 2f;

	public GameObject tutorialGranny;
	public PopUpWindow popupSimple;
	public PopUpWindow popupHighScore;
	public PopUpWindow popupLevelUnlocked;
	public PopUpWindow popupWithThreeButtons;
	public PopUpWindow popupWithThumbAndConfirmButtons;
	public PopUpWindow popupAchievement;
	public AudioClip soundAchivement;
	public AudioClip soundUnlock;

	List<PopUpMessage> messages = new List<PopUpMessage>();
	List<string> achievementMessages = new List<string>();
	PopUpMessage current;
	bool showingAchievements;

	PopUpMessage Add(PopUpMessage message, string title, string text, EventHandler onDismiss, PopUpWindow window, AudioClip sound)
	{
		message.title = title;
		message.description = text;
		message.onBackgroundButtonPressed = onDismiss;
		message.popUpWindow = window;
		message.soundAppear = sound;
		messages.Add(message);
		return message;
	}

	public void AddSimpleMessage(string message, EventHandler onDismiss, PopUpWindow window, bool showFairy)
	{
		Add(new PopUpMessage(), null, message, onDismiss, window, null).showFairy = showFairy;
	}

	public void AddHighScoreMessage(int stars, int score, string title, string scoreText, EventHandler onDismiss, PopUpWindow window, AudioClip sound)
	{
		Add(new PopUpMessage(), title, scoreText, onDismiss, window, sound).onMessageShow = delegate
		{
			LevelStars levelStars = window.GetComponentInChildren<LevelStars>();
			if (levelStars)
				levelStars.SetStarsCount(stars);
		};
	}

	/// <summary>
	/// The first two actions go on the window's confirm buttons, the last one on its background.
	/// </summary>
	public void AddPopupWithButtonsMessage(string message, EventHandler[] buttonActions, PopUpWindow window, AudioClip sound)
	{
		PopUpMessageWithConfirmButtons popUp = new PopUpMessageWithConfirmButtons();
		popUp.onPositiveButtonPressed = buttonActions[0];
		popUp.onNegativeButtonPressed = buttonActions[1];
		Add(popUp, null, message, buttonActions[buttonActions.Length - 1], window, sound);
	}

	public void AddLevelUnlockWithButtonsMessage(Texture thumb, int level, string title, string message, EventHandler onPositive, EventHandler onNegative, PopUpWindow window, AudioClip sound)
	{
		PopUpMessageWithConfirmButtons popUp = new PopUpMessageWithConfirmButtons();
		popUp.onPositiveButtonPressed = onPositive;
		popUp.onNegativeButtonPressed = onNegative;
		Add(popUp, title, message, onNegative, window, sound).onMessageShow = delegate { ShowThumb(window, thumb); };
	}

	public void AddLevelUnlockedMessage(Texture thumb, int level, string message, EventHandler onDismiss, PopUpWindow window, AudioClip sound)
	{
		Add(new PopUpMessage(), null, message, onDismiss, window, sound).onMessageShow = delegate { ShowThumb(window, thumb); };
	}

	static void ShowThumb(PopUpWindow window, Texture thumb)
	{
		Renderer thumbRenderer = window.GetComponentInChildren<Renderer>();
		if (thumbRenderer)
			thumbRenderer.material.mainTexture = thumb;
	}

	public void AddAchivementMessage(string message)
	{
		achievementMessages.Add(message);
	}

	public void ShowAllMessages()
	{
		if (current == null)
			ShowNext();
	}

	void ShowNext()
	{
		current = null;
		if (messages.Count == 0)
			return;
		current = messages[0];
		messages.RemoveAt(0);
		tutorialGranny.SetActive(current.showFairy);
		current.Show();
	}

	public void HidePopUpMessage()
	{
		if (current != null)
			current.Hide();
		tutorialGranny.SetActive(false);
		ShowNext();
	}

	// A call while messages are showing leaves the new ones to that run (restarting it would leave
	// the shown one up).
	public void ShowAllAchievementMessages()
	{
		if (!showingAchievements)
			StartCoroutine(ShowAchievements());
	}

	IEnumerator ShowAchievements()
	{
		showingAchievements = true;
		while (achievementMessages.Count > 0)
		{
			popupAchievement.SetMessage(achievementMessages[0]);
			achievementMessages.RemoveAt(0);
			popupAchievement.gameObject.SetActive(true);
			AudioUtils.PlayClipAtPoint(soundAchivement, popupAchievement.transform.position);
			yield return new WaitForSeconds(ACHIEVEMENT_TIME);
			popupAchievement.gameObject.SetActive(false);
		}
		showingAchievements = false;
	}
}
