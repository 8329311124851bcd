using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GamePlayHandler : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	protected GamePlayController gc;
	protected PrefsKeeper prefsKeeper;
	public virtual float HeightReached { get; set; }
	public int MuffinsGathered { get; set; }
	public int XpGathered { get; set; }
	public int MuffinsGatheredWithoutEnemyKill { get; set; }
	public virtual void SpawnLevelModule() { SKELETON(); }
	public virtual void UpdateInGameMuffinCount() { SKELETON(); }
	public virtual void OnPlayerDied(PlayerController aPC) { SKELETON(); }
	protected virtual void RestartLevel() { SKELETON(); }
	public virtual void OnPlayerFallThroughHole(PlayerController aPlayerController, Vector3 respawnPosition) { SKELETON(); }
	public virtual void OnEnemyFallThroughHole(EnemyModel model) { SKELETON(); }
	public virtual void OnMuffinFallThroughHole(MuffinScript muffin) { SKELETON(); }
	public virtual void OnChangeMUffinSpawnPosition(int index, LevelModuleController instance, LevelModule nextModule, LevelModule currentModule) { SKELETON(); }
	public virtual void OnChangePlayerSpawnPosition(int i, Vector3 position) { SKELETON(); }
	public virtual void OnLevelSetupReady(LevelSetUp levelSetUp) { SKELETON(); }
	public virtual void OnButtonForceDisconnectInLoadingScreedPressed(object sender, EventArgs ea) { SKELETON(); }
	public virtual void ReadyToStartLevel() { SKELETON(); }
	public virtual void OnNetworkSyncScriptAwake(NetworkEnemySync sync) { SKELETON(); }
	public virtual void OnNetworkSyncScriptAwake(NetworkEnemySyncGC sync) { SKELETON(); }
	public virtual void InitializePerks() { SKELETON(); }
	public virtual void OnbuttonQuitYesPressed(object sender, EventArgs ea) { SKELETON(); }
	public virtual void ShowPerkSelectionMenu() { SKELETON(); }
	public virtual void OnCharacterUpgradeMenuPressed(PauseMenuController pauseMenu) { SKELETON(); }
	public virtual void OnButtonRestartPressed() { SKELETON(); }
	public virtual void OnWritePerksToPrefs(string key, int value) { SKELETON(); }
	public virtual void OnButtonBackToMenuPressed() { SKELETON(); }
	public virtual void OnButtonBackToMenuFromGCPressed() { SKELETON(); }
	public virtual void OnUpdateRemoteLevelStatus(string levelName, int status) { SKELETON(); }
	public virtual void ResetPlayerPoints() { SKELETON(); }
	public virtual string CurrentPrestigeModeTitle() { SKELETON(); return default(string); }
	public virtual void OnFinishedUpdatingXPBar(PauseMenuController pauseMenu, int playerLevel) { SKELETON(); }
	protected void OnPopUpHideOnClickClicked(object sender, EventArgs ea) { SKELETON(); }
}
