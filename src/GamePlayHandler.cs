using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The rules of one play mode, on the GamePlayController object: GamePlayController picks the
/// handler for the play mode and the level. This base plays one local player: the level hands
/// itself over, the loading screen waits for a tap, then the run starts; muffins are counted, what
/// falls into a pit is dealt with, and the death/perk screen and menus come back here.
/// </summary>
public class GamePlayHandler : MonoBehaviour
{
	const int XP_PER_MUFFIN = 20;

	protected GamePlayController gc { get { return GamePlayController.Instance; } }
	protected PrefsKeeper prefsKeeper { get { return gc.PrefKeeper; } }
	protected LevelSetUp levelSetUp;

	public virtual float HeightReached { get; set; }
	public int MuffinsGathered { get; set; }
	public int XpGathered { get; set; }
	public int MuffinsGatheredWithoutEnemyKill { get; set; }

	public virtual void SpawnLevelModule()
	{
		gc.LevelModuleController.SpawnModule(-1);
	}

	public virtual void UpdateInGameMuffinCount()
	{
		gc.inGameMuffinCount.SetText(MuffinsGathered.ToString(), true);
	}

	public virtual void OnPlayerDied(PlayerController aPC)
	{
		Instantiator.Instance.ResetEnemySpawner = true;
		ShowPerkSelectionMenu();
	}

	/// <summary>
	/// A fresh run: counters at zero, the level's sections back at the start, the player at the
	/// first spawn point, one muffin out and the enemy formations starting.
	/// </summary>
	protected virtual void RestartLevel()
	{
		Time.timeScale = 1f;
		MuffinsGathered = 0;
		XpGathered = 0;
		MuffinsGatheredWithoutEnemyKill = 0;
		if (gc.LevelModuleController)
			gc.LevelModuleController.ResetToInitialState();
		// The camera takes the level's limits and zooms to the zoom saved for the level.
		gc.currCamera.ZoomOutToScreenExtents();

		PlayerController pc = gc.playerController;
		foreach (PlayerType pt in pc.characters)
			pt.STATS_KILL_COUNT = 0;
		pc.ChangeWeaponRPC(0);
		InitializePerks();
		gc.inputController.PlayerControllerRef = pc;
		pc.ShowAndSpawn();

		Instantiator inst = Instantiator.Instance;
		inst.ResetEnemySpawner = true;
		inst.DeactivateMuffins();
		inst.SpawnNextMuffin(null);
		inst.StartSpawningEnemies();
		gc.SetGlobalEnemyAnimationSpeed(1f, false);
		gc.musicManager.StartMusic();
		gc.ShowGamePlayGUI(true);
		UpdateInGameMuffinCount();
	}

	/// <summary>
	/// Falling into the pit is the end of the run.
	/// </summary>
	public virtual void OnPlayerFallThroughHole(PlayerController aPlayerController, Vector3 respawnPosition)
	{
		AchievementManager.AchFeltInFireCheck(1);
		aPlayerController.StartKillPlayerRPC();
	}

	/// <summary>
	/// An enemy that falls into the pit comes back from an enemy spawn point, angry.
	/// </summary>
	public virtual void OnEnemyFallThroughHole(EnemyModel model)
	{
		model.Spawn(Instantiator.Instance.NextEnemySpawnPosition(), true);
	}

	public virtual void OnMuffinFallThroughHole(MuffinScript muffin)
	{
		muffin.gameObject.SetActive(false);
		Instantiator.Instance.SpawnNextMuffin(muffin.SpawnPoint);
	}

	/// <summary>
	/// The muffin spawn points climb with the sections: each goes to its place in the new section.
	/// </summary>
	public virtual void OnChangeMUffinSpawnPosition(int index, LevelModuleController instance, LevelModule nextModule, LevelModule currentModule)
	{
		instance.muffinSpawnPoints[index].transform.position = nextModule.muffinSpawnPoints[index].transform.position;
	}

	/// <summary>
	/// One local player never respawns during a run, so the spawn points stay at the start.
	/// </summary>
	public virtual void OnChangePlayerSpawnPosition(int i, Vector3 position)
	{
	}

	public virtual void OnLevelSetupReady(LevelSetUp levelSetUp)
	{
		this.levelSetUp = levelSetUp;
		gc.SetUpLevel(levelSetUp);
		Instantiator.Instance.SetUpLevel(levelSetUp);
		gc.LoadingScreenObject.LevelWasLoaded(false);
	}

	public virtual void OnButtonForceDisconnectInLoadingScreedPressed(object sender, EventArgs ea)
	{
		OnButtonBackToMenuPressed();
	}

	public virtual void ReadyToStartLevel()
	{
		RestartLevel();
	}

	/// <summary>
	/// Enemy positions are only synced over a network; alone there is nothing to send.
	/// </summary>
	public virtual void OnNetworkSyncScriptAwake(NetworkEnemySync sync)
	{
		sync.enabled = false;
	}

	public virtual void OnNetworkSyncScriptAwake(NetworkEnemySyncGC sync)
	{
		sync.enabled = false;
	}

	/// <summary>
	/// The perks chosen on the death screen, from the prefs (PERK_0 is "no perk").
	/// </summary>
	public virtual void InitializePerks()
	{
		bool[] perks = new bool[Enum.GetValues(typeof(PerkType)).Length];
		for (int i = 0; i < perks.Length; i++)
			perks[i] = PrefsWriter.GetValueCSPM<int>(Prefs.PERK + "_" + i, 0) == 1;
		gc.playerController.ActivePerk = perks;
	}

	/// <summary>
	/// Quit confirmed: the progress that the pause menu saved goes to disk, then back to the menu.
	/// </summary>
	public virtual void OnbuttonQuitYesPressed(object sender, EventArgs ea)
	{
		PlayerPrefs.Save();
		Time.timeScale = 1f;
		ApplicationTools.LoadLevelMainMenu(false);
	}

	/// <summary>
	/// The death screen: the camera zooms out, the XP of the run goes onto the bar, the perks show.
	/// </summary>
	public virtual void ShowPerkSelectionMenu()
	{
		gc.currCamera.EnterPauseMenu(true);
		gc.pauseMenuController.pauseCamera.enabled = true;
		gc.pauseMenuController.XpSet(XpGathered);
		gc.ShowGamePlayGUI(false);
		gc.pauseMenuController.ShowPerkSelectionMenu();
	}

	public virtual void OnCharacterUpgradeMenuPressed(PauseMenuController pauseMenu)
	{
		pauseMenu.HidePerkSelectionMenu();
		pauseMenu.ShowCharacterUpgradeMenu(true);
	}

	public virtual void OnButtonRestartPressed()
	{
		gc.pauseMenuController.WritePerksToPrefs();
		gc.pauseMenuController.HidePerkSelectionMenu();
		gc.pauseMenuController.pauseCamera.enabled = false;
		gc.currCamera.ExitPauseMenu(true);
		RestartLevel();
	}

	public virtual void OnWritePerksToPrefs(string key, int value)
	{
		PrefsWriter.SetValueCSPM<int>(key, value);
	}

	/// <summary>
	/// The death screen's level select button: back to the menu, at the level select.
	/// </summary>
	public virtual void OnButtonBackToMenuPressed()
	{
		Time.timeScale = 1f;
		ApplicationTools.LoadLevelMainMenu(true);
	}

	public virtual void OnButtonBackToMenuFromGCPressed()
	{
		OnButtonBackToMenuPressed();
	}

	public virtual void OnUpdateRemoteLevelStatus(string levelName, int status)
	{
		RemotePrefs.UpdateLevelStatus(levelName, status);
	}

	/// <summary>
	/// Once the run's muffins and XP are saved they are spent, so that saving again (on quit)
	/// counts nothing twice.
	/// </summary>
	public virtual void ResetPlayerPoints()
	{
		MuffinsGathered = 0;
		XpGathered = 0;
	}

	public virtual string CurrentPrestigeModeTitle()
	{
		string[] titles = { "CHARACTER_NAME_0", "PRINCE", "KING", "DARK_LORD", "EMPEROR" };
		return Language.Instance.GetText(titles[Mathf.Clamp(prefsKeeper.PlayerMode, 0, titles.Length - 1)]);
	}

	/// <summary>
	/// After the bar's animations it shows the saved XP of the level reached.
	/// </summary>
	public virtual void OnFinishedUpdatingXPBar(PauseMenuController pauseMenu, int playerLevel)
	{
		pauseMenu.XpProgressBar.SetValues(0f, DifficultyManager.PlayerLevelUpAt(playerLevel), prefsKeeper.XP);
		pauseMenu.RefreshPointsText();
	}

	/// <summary>
	/// A muffin touched by a living player is gathered; the next one comes at another spawn point.
	/// </summary>
	public virtual void OnPlayerTouchedMuffin(PlayerController aPC, MuffinScript aMuffin)
	{
		if (!aPC.Alive)
			return;
		aMuffin.gameObject.SetActive(false);
		MuffinsGathered++;
		XpGathered += XP_PER_MUFFIN;
		MuffinsGatheredWithoutEnemyKill++;
		AchievementManager.AchMuffinsWihoutKillsCheck(MuffinsGatheredWithoutEnemyKill);
		Instantiator.Instance.SpawnScoreText(aMuffin.transform.position, 1);
		if (gc.Diablo)
			gc.Diablo.OneMuffinWasPicked();
		Instantiator.Instance.SpawnNextMuffin(aMuffin.SpawnPoint);
		UpdateInGameMuffinCount();
	}

	protected void OnPopUpHideOnClickClicked(object sender, EventArgs ea)
	{
		gc.popUpSystem.HidePopUpMessage();
	}
}
