using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One player alone on a level, scored by muffins: the death screen saves the high score, the
/// slowdown perk slows the enemies for a while, the first level is a tutorial for a new player,
/// and passing the level's high score during a run shows the double rainbow.
/// </summary>
public class SinglePlayer : GamePlayHandler
{
	const PerkType SLOWDOWN_PERK = PerkType.Perk1;
	const float SLOWDOWN_SPEED = 0.5f;
	const float SLOWDOWN_TIME = 5f;

	public bool AnimateLevelSelectButton;
	protected bool inSlowDownByPerk;
	bool highScorePassed;

	/// <summary>
	/// The first level, until the player has unlocked another one.
	/// </summary>
	public bool TutorialMode
	{
		get { return gc.LEVEL_ACTUALLY_LOADED == 2 && PrefsWriter.GetValueCS<bool>("noob at device", true); }
	}

	void Start()
	{
		gc.inputController.onPerkButtonPressed += OnPerkButtonPressed;
	}

	void OnDestroy()
	{
		if (gc)
			gc.inputController.onPerkButtonPressed -= OnPerkButtonPressed;
	}

	protected override void RestartLevel()
	{
		base.RestartLevel();
		highScorePassed = false;
		gc.inputController.SetPerkButtonActive(gc.playerController.ActivePerk[(int)SLOWDOWN_PERK]);
		AchievementManager.PlayerUsedLoadingTipsUpdate(gc.playerController.CurrentPlayerType);
		CheckAndShowTutorialMessage(0);
	}

	public override void OnPlayerTouchedMuffin(PlayerController aPC, MuffinScript aMuffin)
	{
		base.OnPlayerTouchedMuffin(aPC, aMuffin);
		ChangeCharacter(aPC);
		if (!highScorePassed && prefsKeeper.LevelHighScore > 0 && MuffinsGathered > prefsKeeper.LevelHighScore)
		{
			highScorePassed = true;
			levelSetUp.doubleRainbow.Animate();
		}
	}

	/// <summary>
	/// Each muffin turns the hero into another of the unlocked characters (the Knight always is).
	/// </summary>
	void ChangeCharacter(PlayerController pc)
	{
		List<int> unlocked = new List<int>();
		for (int i = 0; i < pc.characters.Length; i++)
			if (pc.characters[i] != pc.CurrentPlayerType && (i == 0 || PrefsWriter.GetValueCSPM<bool>(Prefs.CHARACTER_UNLOCKED + GConst.CHARACTER_NAMES[i], false)))
				unlocked.Add(i);
		if (unlocked.Count == 0)
			return;
		PlayerType next = pc.characters[unlocked[UnityEngine.Random.Range(0, unlocked.Count)]];
		if (next is Bull)
			((Bull)next).PreviousPlayerCharacterType = pc.CurrentPlayerType.PlayerCharacterType;
		pc.ChangeWeaponRPC(Array.IndexOf(pc.characters, next));
		AchievementManager.PlayerUsedLoadingTipsUpdate(next);
	}

	public override void OnPlayerDied(PlayerController aPC)
	{
		gc.StopCoroutine("DisplayPerkButtonWhenSlowdownIsAvailableAgain");
		StopCoroutine("ChangeGameSpeedCR");
		if (inSlowDownByPerk)
			EndSlowDown();
		Instantiator.Instance.ResetEnemySpawner = true;

		DifficultyManager.LastRunMuffinsCollected = MuffinsGathered;
		bool newHighScore = gc.pauseMenuController.MuffinCountSet(MuffinsGathered);
		MuffinsGatheredWithoutEnemyKill = 0;
		AchievementManager.EnemyLoadingTipsUpdate();
		AchievementManager.PlayerDeadLoadingTipsUpdate(aPC.CurrentPlayerType);
		AchievementManager.PlayerKillLoadingTipsUpdate(aPC.CurrentPlayerType);
		AchievementsCheck();
		StartCoroutine("SendAchievements");

		ShowPerkSelectionMenu();

		if (newHighScore)
		{
			int indexCurrentLevel = gc.LEVEL_ACTUALLY_LOADED - 2;
			int score = prefsKeeper.LevelHighScore;
			int stars = DifficultyManager.StarsToShowBasedOnLevelHighscore(indexCurrentLevel, score);
			gc.popUpSystem.AddHighScoreMessage(stars, score, Language.LevelNumberLanguageOrder(Language.Instance.GetText("LEVEL_NAME_" + indexCurrentLevel), " ", Language.Instance.GetText("SCENE")) + ":", score.ToString(), OnPopUpHideOnClickClicked, gc.popUpSystem.popupHighScore, gc.popUpSystem.soundAchivement);
			gc.popUpSystem.ShowAllMessages();
		}
	}

	/// <summary>
	/// The run's achievements: kills by character and by monster, and the muffins gathered in all.
	/// The monsters' death counts (already in the loading-screen statistics) start again at zero.
	/// </summary>
	protected void AchievementsCheck()
	{
		AchievementManager.UpdateCharacterStats(gc.playerController);
		AchievementManager.AchKillSpecificEnemy();
		AchievementManager.STATS_DEAD_COUNT_ENEMY_SMALL = AchievementManager.STATS_DEAD_COUNT_ENEMY_LARGE = AchievementManager.STATS_DEAD_COUNT_ENEMY_FLYING = 0;
		AchievementManager.AchTotalMuffinsCollected(prefsKeeper.MuffinCount);
	}

	IEnumerator SendAchievements()
	{
		yield return new WaitForSeconds(1f);
		AchievementManager.SendCachedAchivements();
	}

	void OnPerkButtonPressed(object sender, EventArgs ea)
	{
		if (!inSlowDownByPerk && gc.playerController.Alive && gc.playerController.ActivePerk[(int)SLOWDOWN_PERK])
		{
			StopCoroutine("ChangeGameSpeedCR");
			StartCoroutine("ChangeGameSpeedCR");
		}
	}

	/// <summary>
	/// The slowdown perk: enemies and music slow down for a while, then the perk button comes back
	/// once it is available again.
	/// </summary>
	IEnumerator ChangeGameSpeedCR()
	{
		inSlowDownByPerk = true;
		gc.inputController.SetPerkButtonActive(false);
		gc.SetGlobalEnemyAnimationSpeed(SLOWDOWN_SPEED, inSlowDownByPerk);
		gc.musicManager.FadePitch(SLOWDOWN_SPEED, 0.5f);
		gc.playerController.SetPlayerSpeedTrailEnabled(true);
		yield return new WaitForSeconds(SLOWDOWN_TIME);
		EndSlowDown();
		gc.StartCoroutine("DisplayPerkButtonWhenSlowdownIsAvailableAgain");
	}

	void EndSlowDown()
	{
		gc.SetGlobalEnemyAnimationSpeed(1f, inSlowDownByPerk);
		gc.musicManager.FadePitch(1f, .1f);
		gc.playerController.SetPlayerSpeedTrailEnabled(false);
		inSlowDownByPerk = false;
	}

	public void CheckAndShowTutorialMessage(int index)
	{
		if (TutorialMode && gc.TutorialGUIManager)
			gc.TutorialGUIManager.ShowMessage(index);
	}

	/// <summary>
	/// The tutorial's level unlocked pop-up: straight to the forest, the second level.
	/// </summary>
	public void OnVisitLevelForestClicked(object sender, EventArgs ea)
	{
		gc.popUpSystem.HidePopUpMessage();
		PrefsWriter.SetValue<int>(Prefs.LEVEL_TO_LOAD, 3);
		ApplicationTools.LoadLevelGamePlay();
	}

	/// <summary>
	/// At some player levels the player is asked to rate the game.
	/// </summary>
	public void ShowRateTheGamePopup()
	{
		gc.popUpSystem.AddPopupWithButtonsMessage(Language.Instance.GetText("RATE_THE_GAME"), new EventHandler[] { OnRateClicked, OnPopUpHideOnClickClicked }, gc.popUpSystem.popupWithThreeButtons, null);
	}

	void OnRateClicked(object sender, EventArgs ea)
	{
		gc.popUpSystem.HidePopUpMessage();
		ConditionalCompile.GoToGameRatingPage();
	}
}
