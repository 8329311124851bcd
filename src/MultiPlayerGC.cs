using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MultiPlayerGC : GamePlayHandler
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public static MultiPlayerGC Instance;
	protected float heightReached;
	protected Instantiator inst;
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
	protected bool isOnlineMultiplayerServer;
	protected bool otherPlayerHasLoaded;
	protected bool otherPlayerHasLoadedAck;
	protected bool resetToInitialStateAckGC;
	protected bool canPressTapToStart;
	protected bool readyToRestartForRemotePlayer;
	protected bool readyToRestartForRemotePlayerAck;
	protected NetworkPlayerSyncGC networkPlayerSyncGCForRemotePlayer;
	protected NetworkLag networkLag;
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
	protected virtual IEnumerator InitPlayers() { SKELETON(); return default(IEnumerator); }
	protected virtual IEnumerator WaitToLoadPlayersCoroutine() { SKELETON(); return default(IEnumerator); }
	protected virtual IEnumerator InitialWaitForPlayersToInitialize() { SKELETON(); return default(IEnumerator); }
	public virtual void PlayerTouchedMuffinGC(byte[] bytes) { SKELETON(); }
	protected virtual void SetScoreRPC(int aPlayerID, int aScore) { SKELETON(); }
	protected virtual IEnumerator SpawnMuffinCR() { SKELETON(); return default(IEnumerator); }
	public virtual List<ObjectPool<MuffinScript>> OnPopulateMuffinsPool(ObjectPool<MuffinScript> normalMuffins, ObjectPool<MuffinScript> silverMuffins, ObjectPool<MuffinScript> goldMuffins) { SKELETON(); return default(List<ObjectPool<MuffinScript>>); }
	protected void OnGoingSoloDismiss(object sender, EventArgs ea) { SKELETON(); }
	protected void OnRematchClicked(object sender, EventArgs ea) { SKELETON(); }
	protected void OnNewStageClicked(object sender, EventArgs ea) { SKELETON(); }
	protected void DeactivatePlayerRPC(int aPlayerID) { SKELETON(); }
	protected void ActivatePlayerRPC(int aPlayerID) { SKELETON(); }
	protected void InitPlayerRPC(int aPlayerID) { SKELETON(); }
	protected void CreatePlayer(PlayerController aPlayerController) { SKELETON(); }
	protected void CreateRemotePlayer() { SKELETON(); }
	protected void InitializePlayerIndependentStuff() { SKELETON(); }
	protected void SetCharacterProperties() { SKELETON(); }
	protected void SortPlayers() { SKELETON(); }
	protected void SetPlayersAura() { SKELETON(); }
	protected void StartSpawningMuffins() { SKELETON(); }
	protected IEnumerator SendAchievements() { SKELETON(); return default(IEnumerator); }
	protected IEnumerator ShowRoundNumber() { SKELETON(); return default(IEnumerator); }
	protected IEnumerator WaitToActivatePlayersCoroutine() { SKELETON(); return default(IEnumerator); }
	protected IEnumerator WaitToLoadLevel() { SKELETON(); return default(IEnumerator); }
	protected void ChangeChimneyState(bool state) { SKELETON(); }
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
