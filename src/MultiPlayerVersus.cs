using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MultiPlayerVersus : GamePlayHandler
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	protected float heightReached;
	protected Instantiator inst;
	protected NetworkView NView { get; set; }
	protected List<PlayerController> playerControllers;
	protected List<PlayerController> loadedPlayers;
	protected int deadPlayers;
	protected int muffinsGathered;
	protected int xpGathered;
	protected Dictionary<PlayerController, int> muffinsPerPlayer;
	protected Dictionary<PlayerController, int> versusWins;
	protected int matchesNeededToWin;
	protected int maxCollectedMuffins;
	protected int roundNumber;
	protected List<GameObject> playerRadarDots;
	protected PlayerController RemotePlayerController { get; set; }
	protected NetworkPlayer OtherNetworkPlayer { get; set; }
	protected NetworkPlayerSync remoteNetworkPlayerSync;
	// Leaves the network game (the main menu's way out of a LAN game).
	public static void Disconnect() { Network.Disconnect(); }
	protected virtual void Awake() { SKELETON(); }
	public virtual void ShowGUI() { SKELETON(); }
	protected virtual void ShowDeathScreen() { SKELETON(); }
	protected virtual void ComputeScore() { SKELETON(); }
	protected virtual void LocalPlayerWithIDCollectedMuffin(int muffinType, int muffinIndex, float x, float y, float z, int muffinToDeactivate, int aPlayerID) { SKELETON(); }
	protected virtual void ShowHighScoreIfNecessary(bool newHighScore) { SKELETON(); }
	protected virtual bool PrepareToEnterDeathScreen() { SKELETON(); return default(bool); }
	public virtual bool IsPlayerInSuddenDeathZone() { SKELETON(); return default(bool); }
	public virtual void OnPlayerHasAwaken(PlayerController aPlayerController) { SKELETON(); }
	public virtual void SpawnMuffinRPC(int muffinType, int muffinIndex, float x, float y, float z, int spawnPointIndex) { SKELETON(); }
	public override void OnPlayerTouchedMuffin(PlayerController aPC, MuffinScript aMuffin) { SKELETON(); }
	protected virtual void AttachMuffinRadarDots() { SKELETON(); }
	protected virtual void RestoreTextMultiplayerText() { SKELETON(); }
	protected virtual void GoSolo(string aMessage) { SKELETON(); }
	protected virtual void PlayerDiedRPC(int aPlayerID) { SKELETON(); }
	protected virtual IEnumerator SpawnFirstMuffin() { SKELETON(); return default(IEnumerator); }
	protected void OnGoingSoloDismiss(object sender, EventArgs ea) { SKELETON(); }
	protected void OnRematchClicked(object sender, EventArgs ea) { SKELETON(); }
	protected void OnNewStageClicked(object sender, EventArgs ea) { SKELETON(); }
	protected void DeactivatePlayerRPC(int aPlayerID) { SKELETON(); }
	protected void CheckIfUnlockOccured() { SKELETON(); }
	protected void DeactivateEnemies() { SKELETON(); }
	protected void DeactivatePlayers() { SKELETON(); }
	protected bool FirstMuffin() { SKELETON(); return default(bool); }
	protected PlayerType.CharacterType GetNewRandomCharacterType(PlayerController aPC) { SKELETON(); return default(PlayerType.CharacterType); }
	protected void GodModeTimerRPC(int playerID) { SKELETON(); }
	protected void InitializeMusicManager() { SKELETON(); }
	protected void InitializePauseMenuController() { SKELETON(); }
	protected void ShowGamePlayGui() { SKELETON(); }
	protected void StartSpawningEnemies() { SKELETON(); }
	protected IEnumerator WaitToTouchGround(PlayerController aPlayerController) { SKELETON(); return default(IEnumerator); }
}
