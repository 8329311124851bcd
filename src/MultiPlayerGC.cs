using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Two players online (the server is player 0): every message goes through the peer message
/// bridge (TestGCWithRPC) to the other copy's GamePlayController object, as bytes of
/// comma-separated values. Each step of a round waits for the other copy's word and its answer
/// (the handshake flags); the answer's delay gives the lag that spawns are held back by.
/// </summary>
public class MultiPlayerGC : MultiPlayer
{
	const float RESEND_TIME = 0.5f;

	public static MultiPlayerGC Instance;
	protected bool isOnlineMultiplayerServer;
	protected bool otherPlayerHasLoaded;
	protected bool otherPlayerHasLoadedAck;
	protected bool resetToInitialStateAckGC;
	protected bool canPressTapToStart;
	protected bool readyToRestartForRemotePlayer;
	protected bool readyToRestartForRemotePlayerAck;
	protected NetworkPlayerSyncGC networkPlayerSyncGCForRemotePlayer { get { return (NetworkPlayerSyncGC)remoteSync; } }
	protected NetworkLag networkLag = new NetworkLag();
	bool readyToRestart;

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
		isOnlineMultiplayerServer = localID == 0;
	}

	protected override void Tell(string message, params object[] args)
	{
		TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes(message + "GC", StringUtils.GetBytesFromParams(args));
	}

	static string[] Params(byte[] bytes)
	{
		return StringUtils.GetStringParamsFromBytes(bytes);
	}

	public override void OnLevelSetupReady(LevelSetUp levelSetUp)
	{
		SetUpLevel(levelSetUp);
		StartCoroutine(InitialWaitForPlayersToInitialize());
	}

	protected virtual IEnumerator InitialWaitForPlayersToInitialize()
	{
		if (gc.LoadingScreenObject)
		{
			gc.LoadingScreenObject.ShowWaitingForOtherPlayers();
			gc.LoadingScreenObject.StartCoroutine("ShowForceDisconnect");
		}
		yield return StartCoroutine(WaitToLoadLevel());
		CreatePlayer(gc.playerController);
		CreateRemotePlayer();
		gc.SetPrefsForLocalUnlockedCharacters();
		InitializePlayerIndependentStuff();
		resetToInitialStateAckGC = true;
		yield return StartCoroutine(WaitToLoadPlayersCoroutine());
		SetCharacterProperties();
		SortPlayers();
		SetPlayersAura();
		InitializePerks();
		if (gc.LoadingScreenObject)
			gc.LoadingScreenObject.LevelWasLoaded(true);
		else
			ReadyToStartLevel();
	}

	/// <summary>
	/// Tells the other copy that this one is in, again until it answers.
	/// </summary>
	protected IEnumerator WaitToLoadLevel()
	{
		otherPlayerHasLoadedAck = false;
		while (!otherPlayerHasLoadedAck)
		{
			networkLag.Sent();
			Tell("OtherPlayerHasLoaded");
			for (float t = 0f; t < RESEND_TIME && !otherPlayerHasLoadedAck; t += Time.deltaTime)
				yield return null;
		}
	}

	public void OtherPlayerHasLoadedGC(byte[] bytes)
	{
		otherPlayerHasLoaded = true;
		Tell("OtherPlayerHasLoadedAck");
	}

	public void OtherPlayerHasLoadedAckGC(byte[] bytes)
	{
		otherPlayerHasLoadedAck = true;
		networkLag.Answered();
	}

	protected void InitializePlayerIndependentStuff()
	{
		remoteSync = RemotePlayerController.gameObject.AddComponent<NetworkPlayerSyncGC>();
		remoteSync.enabled = false;
		AttachMuffinRadarDots();
		ShowGUI();
	}

	protected void SetCharacterProperties()
	{
		foreach (PlayerController pc in playerControllers)
			pc.ChangeWeaponRPC(0);
	}

	protected void SortPlayers()
	{
		playerControllers.Sort((a, b) => a.PlayerID - b.PlayerID);
	}

	// Each player in its colour: red for the server's, blue for the client's.
	protected void SetPlayersAura()
	{
		foreach (PlayerController pc in playerControllers)
			foreach (Renderer r in pc.GetComponentsInChildren<Renderer>(true))
				r.material.color = pc.PlayerID == 0 ? Color.red : Color.blue;
	}

	protected IEnumerator ShowRoundNumber()
	{
		gc.textMultiplayerNotifications.gameObject.SetActive(true);
		gc.textMultiplayerNotifications.SetText(Language.Instance.GetText("ROUND") + " " + roundNumber, true);
		yield return new WaitForSeconds(1f);
		gc.textMultiplayerNotifications.gameObject.SetActive(false);
	}

	/// <summary>
	/// Both copies in (the other's word and its answer to ours): muffins, the other player's
	/// position, this player's sent, the server's enemies.
	/// </summary>
	protected virtual IEnumerator WaitToLoadPlayersCoroutine()
	{
		yield return StartCoroutine(ShowRoundNumber());
		while (!otherPlayerHasLoaded || !otherPlayerHasLoadedAck || !resetToInitialStateAckGC)
			yield return null;
		otherPlayerHasLoaded = otherPlayerHasLoadedAck = resetToInitialStateAckGC = false;
		StartSpawningMuffins();
		if (networkPlayerSyncGCForRemotePlayer)
		{
			networkPlayerSyncGCForRemotePlayer.enabled = true;
			networkPlayerSyncGCForRemotePlayer.SyncPosition = true;
		}
		StopCoroutine("SyncPlayers");
		StartCoroutine("SyncPlayers");
		Tell("OtherPlayerReadyToSpawnEnemies");
		deadPlayers = 0;
	}

	public void OtherPlayerReadyToSpawnEnemiesGC(byte[] bytes)
	{
		if (isOnlineMultiplayerServer)
			StartSpawningEnemies();
	}

	IEnumerator SyncPlayers()
	{
		PlayerController pc = gc.playerController;
		while (true)
		{
			TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes(pc.name, "SyncPlayerGC", StringUtils.GetBytesFromParams(pc.XForm.position.x, pc.XForm.position.y, pc.HadFirstJumped ? 1 : 0), false);
			yield return new WaitForSeconds(SYNC_TIME);
		}
	}

	/// <summary>
	/// A round again: the server activates and sets up both players on both copies.
	/// </summary>
	protected virtual IEnumerator InitPlayers()
	{
		resetToInitialStateAckGC = true;
		if (isOnlineMultiplayerServer)
			foreach (PlayerController pc in playerControllers)
			{
				Tell("ActivatePlayer", pc.PlayerID);
				ActivatePlayerRPC(pc.PlayerID);
			}
		yield return StartCoroutine(WaitToActivatePlayersCoroutine());
		if (isOnlineMultiplayerServer)
			foreach (PlayerController pc in playerControllers)
			{
				Tell("InitPlayer", pc.PlayerID);
				InitPlayerRPC(pc.PlayerID);
			}
	}

	protected IEnumerator WaitToActivatePlayersCoroutine()
	{
		while (playerControllers.Exists(pc => !pc.gameObject.activeSelf))
			yield return null;
	}

	protected void ActivatePlayerRPC(int aPlayerID)
	{
		playerControllers[aPlayerID].ShowAndSpawn();
	}

	public void ActivatePlayerGC(byte[] bytes)
	{
		ActivatePlayerRPC(int.Parse(Params(bytes)[0]));
	}

	protected void InitPlayerRPC(int aPlayerID)
	{
		playerControllers[aPlayerID].ChangeWeaponRPC(0);
	}

	public void InitPlayerGC(byte[] bytes)
	{
		InitPlayerRPC(int.Parse(Params(bytes)[0]));
	}

	public void DeactivatePlayerGC(byte[] bytes)
	{
		DeactivatePlayerRPC(int.Parse(Params(bytes)[0]));
	}

	public void StartKillPlayerGC(byte[] bytes)
	{
		RemotePlayerController.StartKillPlayerRPC();
	}

	public override void OnPlayerDied(PlayerController aPC)
	{
		if (aPC.IsLocal)
			Tell("StartKillPlayer");
		PlayerDiedRPC(aPC.PlayerID);
	}

	public override void ShowPerkSelectionMenu()
	{
		canPressTapToStart = true;
		readyToRestartForRemotePlayer = readyToRestartForRemotePlayerAck = false;
		base.ShowPerkSelectionMenu();
	}

	public override void OnButtonRestartPressed()
	{
		if (!canPressTapToStart)
			return;
		canPressTapToStart = false;
		if (solo)
		{
			ApplicationTools.LoadLevelMainMenu(false);
			return;
		}
		StopCoroutine("WaitForRemotePlayerToBeReadyToRestart");
		StartCoroutine("WaitForRemotePlayerToBeReadyToRestart");
	}

	/// <summary>
	/// This player is ready: tells the other copy (again until it has answered and is ready too),
	/// then the round restarts on both.
	/// </summary>
	IEnumerator WaitForRemotePlayerToBeReadyToRestart()
	{
		readyToRestart = true;
		while (!readyToRestartForRemotePlayer || !readyToRestartForRemotePlayerAck)
		{
			Tell("ReadyToRestart");
			for (float t = 0f; t < RESEND_TIME && !(readyToRestartForRemotePlayer && readyToRestartForRemotePlayerAck); t += Time.deltaTime)
				yield return null;
		}
		readyToRestart = false;
		RestartLevel();
		yield return StartCoroutine(InitPlayers());
		yield return StartCoroutine(WaitToLoadLevel());
		yield return StartCoroutine(WaitToLoadPlayersCoroutine());
	}

	public void ReadyToRestartGC(byte[] bytes)
	{
		readyToRestartForRemotePlayer = true;
		Tell("ReadyToRestartAck", readyToRestart ? 1 : 0);
	}

	// The answer also says whether the other player was ready already.
	public void ReadyToRestartAckGC(byte[] bytes)
	{
		readyToRestartForRemotePlayerAck = true;
		readyToRestartForRemotePlayer |= Params(bytes)[0] == "1";
	}

	protected void StartSpawningMuffins()
	{
		if (isOnlineMultiplayerServer)
			StartCoroutine(SpawnMuffinCR());
	}

	/// <summary>
	/// The server's first muffin: the other copy is told first, and this one spawns it a lag later.
	/// </summary>
	protected virtual IEnumerator SpawnMuffinCR()
	{
		yield return new WaitForSeconds(0.5f);
		object[] muffinArgs = FirstMuffinArgs();
		Tell("SpawnMuffin", muffinArgs);
		yield return new WaitForSeconds(networkLag.GetOneWayLagInSeconds());
		SpawnMuffinRPC((int)muffinArgs[0], (int)muffinArgs[1], (float)muffinArgs[2], (float)muffinArgs[3], (float)muffinArgs[4], (int)muffinArgs[5]);
	}

	public void SpawnMuffinGC(byte[] bytes)
	{
		string[] p = Params(bytes);
		SpawnMuffinRPC(int.Parse(p[0]), int.Parse(p[1]), float.Parse(p[2], CultureInfo.InvariantCulture), float.Parse(p[3], CultureInfo.InvariantCulture), float.Parse(p[4], CultureInfo.InvariantCulture), int.Parse(p[5]));
	}

	public virtual void PlayerTouchedMuffinGC(byte[] bytes)
	{
		string[] p = Params(bytes);
		PlayerTouchedMuffinRPC(int.Parse(p[0]), int.Parse(p[1]), float.Parse(p[2], CultureInfo.InvariantCulture), float.Parse(p[3], CultureInfo.InvariantCulture), float.Parse(p[4], CultureInfo.InvariantCulture), int.Parse(p[5]), int.Parse(p[6]), int.Parse(p[7]), int.Parse(p[8]));
	}

	protected virtual void SetScoreRPC(int aPlayerID, int aScore)
	{
		gc.pauseMenuController.currentScore.SetText(Language.Instance.GetText("SCORE") + " " + aScore, true);
	}

	public void SetScoreGC(byte[] bytes)
	{
		string[] p = Params(bytes);
		SetScoreRPC(int.Parse(p[0]), int.Parse(p[1]));
	}

	public void SetEnemiesGC(byte[] bytes)
	{
		SetEnemiesRPC(Params(bytes)[0]);
	}

	public void EnemyKilledGC(byte[] bytes)
	{
		EnemyKilledRPC(int.Parse(Params(bytes)[0]));
	}

	public void NewStageGC(byte[] bytes)
	{
		NewStageRPC();
	}

	/// <summary>
	/// Online enemies register here; their state comes with the server's SyncEnemies, so they send
	/// nothing themselves.
	/// </summary>
	public override void OnNetworkSyncScriptAwake(NetworkEnemySyncGC sync)
	{
		sync.SendUpdates = false;
	}

	public virtual List<ObjectPool<MuffinScript>> OnPopulateMuffinsPool(ObjectPool<MuffinScript> normalMuffins, ObjectPool<MuffinScript> silverMuffins, ObjectPool<MuffinScript> goldMuffins)
	{
		return new List<ObjectPool<MuffinScript>> { normalMuffins, silverMuffins, goldMuffins };
	}

	// The Christmas level's chimney: lit while a player carries Santa's sack.
	protected void ChangeChimneyState(bool state)
	{
		levelSetUp.ChimneyON.SetActive(state);
		levelSetUp.ChimneyOFF.SetActive(!state);
	}
}
