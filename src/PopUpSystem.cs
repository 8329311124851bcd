using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopUpSystem : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public GameObject tutorialGranny;
	public PopUpWindow popupSimple;
	public PopUpWindow popupHighScore;
	public PopUpWindow popupLevelUnlocked;
	public PopUpWindow popupWithThreeButtons;
	public PopUpWindow popupWithThumbAndConfirmButtons;
	public AudioClip soundAchivement;
	public AudioClip soundUnlock;
	public void AddSimpleMessage(string message, EventHandler onDismiss, PopUpWindow window, bool showFairy) { SKELETON(); }
	public void AddHighScoreMessage(int stars, int score, string title, string scoreText, EventHandler onDismiss, PopUpWindow window, AudioClip sound) { SKELETON(); }
	public void AddPopupWithButtonsMessage(string message, EventHandler[] buttonActions, PopUpWindow window, AudioClip sound) { SKELETON(); }
	public void AddLevelUnlockWithButtonsMessage(Texture thumb, int level, string title, string message, EventHandler onPositive, EventHandler onNegative, PopUpWindow window, AudioClip sound) { SKELETON(); }
	public void AddLevelUnlockedMessage(Texture thumb, int level, string message, EventHandler onDismiss, PopUpWindow window, AudioClip sound) { SKELETON(); }
	public void AddAchivementMessage(string message) { SKELETON(); }
	public void ShowAllMessages() { SKELETON(); }
	public void ShowAllAchievementMessages() { SKELETON(); }
	public void HidePopUpMessage() { SKELETON(); }
}
