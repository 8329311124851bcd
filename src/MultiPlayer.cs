using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// What the two multiplayer families share (on the LAN: MultiPlayerVersus; online: MultiPlayerGC).
/// Two players: this copy's, and the other copy's, whose character follows that copy and touches
/// nothing here (its copy decides what happens to it). A round starts on both copies; muffins are
/// counted per player and the one with more wins the round; the match is won at
/// matchesNeededToWin rounds (then rematch, new stage or quit). The server spawns the enemies and
/// the other copy follows them. When the other copy leaves, this one goes solo. How a message
/// reaches the other copy is the family's (Tell).
/// </summary>
public abstract class MultiPlayer : GamePlayHandler
{
	const int MATCHES_NEEDED_TO_WIN = 3;
	const int XP_PER_MUFFIN = 20;
	const float GOD_MODE_TIME = 2f;
	protected const float SYNC_TIME = 0.1f;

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
	protected PlayerController RemotePlayerController { get; private set; }
	// The other player's NetworkPlayerSync (the family's kind).
	protected NetworkPlayerSync remoteSync;
	// 0 on the server, 1 on the client.
	protected int localID;
	protected bool solo;

	bool deathScreenShown;
	EnemyModel[] enemies;
	bool[] enemyShown, enemyKilled;

	/// <summary>
	/// Sends the message to the other copy (the family's ...RPC or ...GC of that name).
	/// </summary>
	protected abstract void Tell(string message, params object[] args);

	protected virtual void Awake()
	{
		playerControllers = new List<PlayerController>();
		loadedPlayers = new List<PlayerController>();
		muffinsPerPlayer = new Dictionary<PlayerController, int>();
		versusWins = new Dictionary<PlayerController, int>();
		playerRadarDots = new List<GameObject>();
		matchesNeededToWin = MATCHES_NEEDED_TO_WIN;
		roundNumber = 1;
		localID = Network.isServer ? 0 : 1;
		GeneralPurposeVariables.OtherPlayerDied = false;
		GeneralPurposeVariables.OtherPlayerFinishedLoading = false;
	}

	/// <summary>
	/// The level's references, as alone, and its enemies in the same order on both copies.
	/// </summary>
	protected void SetUpLevel(LevelSetUp levelSetUp)
	{
		this.levelSetUp = levelSetUp;
		gc.SetUpLevel(levelSetUp);
		inst = Instantiator.Instance;
		inst.SetUpLevel(levelSetUp);
		enemies = levelSetUp.GetComponentsInChildren<EnemyModel>(true);
		enemyShown = new bool[enemies.Length];
		enemyKilled = new bool[enemies.Length];
	}

	/// <summary>
	/// Players are named by their ID, the same on both copies, so that their messages meet.
	/// </summary>
	protected void CreatePlayer(PlayerController aPlayerController)
	{
		aPlayerController.PlayerID = localID;
		aPlayerController.name = "Player" + localID;
	}

	protected void CreateRemotePlayer()
	{
		PlayerController local = gc.playerController;
		PlayerController remote = ((GameObject)Instantiate(local.gameObject)).GetComponent<PlayerController>();
		remote.PlayerID = 1 - localID;
		remote.name = "Player" + remote.PlayerID;
		remote.IsRemote = true;
		remote.collider.enabled = false;
		RemotePlayerController = remote;
		OnPlayerHasAwaken(localID == 0 ? local : remote);
		OnPlayerHasAwaken(localID == 0 ? remote : local);
		// Until the mode hands them out, the muffins of slot 0 are player 0's, slot 1 player 1's.
		for (int i = 0; i < playerControllers.Count; i++)
			inst.SetMuffinOwner(playerControllers[i], i);
	}

	public virtual void OnPlayerHasAwaken(PlayerController aPlayerController)
	{
		playerControllers.Add(aPlayerController);
		muffinsPerPlayer.Add(aPlayerController, 0);
		versusWins.Add(aPlayerController, 0);
		if (aPlayerController.IsRemote)
			playerRadarDots.Add(gc.AttachRadarDotToTransform(aPlayerController.transform, gc.playerRadarDotTransform, gc.playerRadarDot));
	}

	/// <summary>
	/// A round starts on this copy: counters at zero, both players at their spawn points, the
	/// muffins gone, the server's enemies coming, the HUD on.
	/// </summary>
	protected override void RestartLevel()
	{
		Time.timeScale = 1f;
		deathScreenShown = false;
		deadPlayers = muffinsGathered = xpGathered = 0;
		MuffinsGathered = XpGathered = MuffinsGatheredWithoutEnemyKill = 0;
		GeneralPurposeVariables.OtherPlayerDied = false;
		InitializePauseMenuController();
		gc.currCamera.ZoomOutToScreenExtents();
		gc.currCamera.TargetTransform = gc.playerController.transform;
		gc.inputController.PlayerControllerRef = gc.playerController;
		loadedPlayers = new List<PlayerController>(playerControllers);
		foreach (PlayerController pc in playerControllers)
		{
			muffinsPerPlayer[pc] = 0;
			pc.ChangeWeaponRPC(0);
			pc.ClearParticles();
			pc.ShowAndSpawn();
		}
		if (remoteSync)
			remoteSync.ResetPosition(RemotePlayerController.transform.position);
		InitializePerks();
		inst.ResetEnemySpawner = true;
		inst.DeactivateMuffins();
		if (localID == 0)
			StartSpawningEnemies();
		ShowGUI();
		ShowGamePlayGui();
		InitializeMusicManager();
		UpdateInGameMuffinCount();
	}

	public override void UpdateInGameMuffinCount()
	{
		if (playerControllers.Count < 2)
			gc.inGameMuffinCount.SetText("0\n0", true);
		else
			gc.inGameMuffinCount.SetText(muffinsPerPlayer[gc.playerController] + "\n" + muffinsPerPlayer[RemotePlayerController], true);
	}

	public virtual void ShowGUI()
	{
		gc.inGameMuffinIconBlue.SetActive(true);
	}

	// The HUD, without the notifications of the dead.
	protected void ShowGamePlayGui()
	{
		gc.ShowGamePlayGUI(true);
		gc.textMultiplayerNotifications.gameObject.SetActive(false);
	}

	protected void InitializeMusicManager()
	{
		gc.musicManager.StartMusic();
	}

	protected void InitializePauseMenuController()
	{
		gc.pauseMenuController.HidePerkSelectionMenu();
		gc.pauseMenuController.pauseCamera.enabled = false;
		gc.currCamera.ExitPauseMenu(true);
	}

	protected void DeactivatePlayers()
	{
		foreach (PlayerController pc in playerControllers)
			pc.Deactivate();
	}

	[RPC]
	protected void DeactivatePlayerRPC(int aPlayerID)
	{
		playerControllers[aPlayerID].Deactivate();
	}

	/// <summary>
	/// A player's death (once a round): the round ends when nobody is left.
	/// </summary>
	[RPC]
	protected virtual void PlayerDiedRPC(int aPlayerID)
	{
		PlayerController pc = playerControllers[aPlayerID];
		if (!loadedPlayers.Remove(pc))
			return;
		if (pc.IsLocal)
		{
			gc.StopCoroutine("DisplayPerkButtonWhenSlowdownIsAvailableAgain");
			MuffinsGatheredWithoutEnemyKill = 0;
			StartCoroutine("SendAchievements");
		}
		deadPlayers++;
		pc.Deactivate();
		pc.DetonateEggsAndMines();
		if (loadedPlayers.Count == 0)
		{
			ShowDeathScreen();
			return;
		}
		gc.textMultiplayerNotifications.gameObject.SetActive(true);
		if (pc.IsRemote)
		{
			GeneralPurposeVariables.OtherPlayerDied = true;
			gc.textMultiplayerNotifications.SetText(Language.Instance.GetText("OPPONENT_DIED"), true);
		}
		else
		{
			gc.currCamera.TargetTransform = RemotePlayerController.transform;
			RestoreTextMultiplayerText();
		}
	}

	protected virtual void RestoreTextMultiplayerText()
	{
		gc.textMultiplayerNotifications.SetText(Language.Instance.GetText("WAITING_FOR_OPPONENT_TO_FINISH_ROUND"), true);
	}

	/// <summary>
	/// The end of the round on this copy (once, however many times the copies ask): its score, the
	/// death screen and the high score.
	/// </summary>
	protected virtual void ShowDeathScreen()
	{
		if (deathScreenShown)
			return;
		deathScreenShown = true;
		roundNumber++;
		MuffinsGathered = muffinsGathered;
		XpGathered = xpGathered;
		bool newHighScore = PrepareToEnterDeathScreen();
		ComputeScore();
		ShowPerkSelectionMenu();
		ShowHighScoreIfNecessary(newHighScore);
	}

	protected virtual bool PrepareToEnterDeathScreen()
	{
		return gc.pauseMenuController.MuffinCountSet(muffinsGathered);
	}

	/// <summary>
	/// More muffins win the round (the same on a draw: nobody); at matchesNeededToWin rounds the
	/// match is won: rematch, new stage or quit, and the count starts again.
	/// </summary>
	protected virtual void ComputeScore()
	{
		Instantiator.Instance.ResetEnemySpawner = true;
		int mine = muffinsPerPlayer[gc.playerController], theirs = muffinsPerPlayer[RemotePlayerController];
		maxCollectedMuffins = Mathf.Max(mine, theirs);
		gc.popUpSystem.AddSimpleMessage(Language.Instance.GetText(mine == theirs ? "DRAW" : mine > theirs ? "YOU_WIN" : "YOU_LOSE"), OnGoingSoloDismiss, gc.popUpSystem.popupSimple, false);
		gc.popUpSystem.ShowAllMessages();
		if (mine != theirs)
		{
			PlayerController winner = mine > theirs ? gc.playerController : RemotePlayerController;
			if (++versusWins[winner] >= matchesNeededToWin)
			{
				gc.popUpSystem.AddPopupWithButtonsMessage(Language.Instance.GetText(winner.IsLocal ? "YOU_WIN" : "YOU_LOSE"), new EventHandler[] { OnRematchClicked, OnNewStageClicked, OnbuttonQuitYesPressed }, gc.popUpSystem.popupWithThreeButtons, gc.soundPop);
				gc.popUpSystem.ShowAllMessages();
				foreach (PlayerController pc in playerControllers)
					versusWins[pc] = 0;
				roundNumber = 1;
			}
		}
		foreach (PlayerController pc in playerControllers)
			muffinsPerPlayer[pc] = 0;
	}

	protected virtual void ShowHighScoreIfNecessary(bool newHighScore)
	{
		if (!newHighScore)
			return;
		int score = prefsKeeper.LevelHighScore;
		gc.popUpSystem.AddHighScoreMessage(DifficultyManager.StarsToShowBasedOnLevelHighscore(gc.LEVEL_ACTUALLY_LOADED - 2, score), score, Language.Instance.GetText("LEVEL_NAME_" + (gc.LEVEL_ACTUALLY_LOADED - 2)) + ":", score.ToString(), OnPopUpHideOnClickClicked, gc.popUpSystem.popupHighScore, gc.popUpSystem.soundAchivement);
		gc.popUpSystem.ShowAllMessages();
	}

	public virtual bool IsPlayerInSuddenDeathZone()
	{
		return false;
	}

	protected void OnGoingSoloDismiss(object sender, EventArgs ea)
	{
		gc.popUpSystem.HidePopUpMessage();
	}

	protected void OnRematchClicked(object sender, EventArgs ea)
	{
		gc.popUpSystem.HidePopUpMessage();
		OnButtonRestartPressed();
	}

	/// <summary>
	/// Both players go back to the level select, still connected.
	/// </summary>
	protected void OnNewStageClicked(object sender, EventArgs ea)
	{
		gc.popUpSystem.HidePopUpMessage();
		Tell("NewStage");
		NewStageRPC();
	}

	[RPC]
	protected void NewStageRPC()
	{
		OnButtonBackToMenuPressed();
	}

	public override void OnbuttonQuitYesPressed(object sender, EventArgs ea)
	{
		solo = true;
		MultiPlayerVersus.Disconnect();
		base.OnbuttonQuitYesPressed(sender, ea);
	}

	public override void OnButtonForceDisconnectInLoadingScreedPressed(object sender, EventArgs ea)
	{
		OnbuttonQuitYesPressed(sender, ea);
	}

	void OnPlayerDisconnected(NetworkPlayer player)
	{
		GoSolo(Language.Instance.GetText("OTHER_PLAYER_HAS_DISCONNECTED"));
	}

	void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		GoSolo(Language.Instance.GetText("OTHER_PLAYER_HAS_DISCONNECTED"));
	}

	/// <summary>
	/// The other copy left: its player goes and this one plays on alone (the next restart is
	/// back in the menu).
	/// </summary>
	protected virtual void GoSolo(string aMessage)
	{
		if (solo || !RemotePlayerController)
			return;
		solo = true;
		GeneralPurposeVariables.OtherPlayerDied = true;
		loadedPlayers.Remove(RemotePlayerController);
		RemotePlayerController.Deactivate();
		gc.popUpSystem.AddSimpleMessage(aMessage, OnGoingSoloDismiss, gc.popUpSystem.popupSimple, false);
		gc.popUpSystem.ShowAllMessages();
	}

	/// <summary>
	/// A muffin touched by this copy's player: it is gathered and the next one comes at another
	/// spawn point, on both copies.
	/// </summary>
	public override void OnPlayerTouchedMuffin(PlayerController aPC, MuffinScript aMuffin)
	{
		if (aPC.IsRemote || !aPC.Alive)
			return;
		aMuffin.gameObject.SetActive(false);
		MuffinSpawnPoint sp = aMuffin.SpawnPoint ? aMuffin.SpawnPoint.GetNextSpawnPointDifferentFromOtherMuffinPosition(aMuffin.SpawnPoint) : inst.muffinSpawnPositions.GetNextRandomObject();
		Vector3 p = sp.transform.position;
		object[] args = { 0, inst.normalMuffins.GetPooledObject(false).PoolIndex, p.x, p.y, p.z, aMuffin.PoolIndex, aPC.PlayerID, (int)GetNewRandomCharacterType(aPC), inst.muffinSpawnPositions.Items.IndexOf(sp) };
		Tell("PlayerTouchedMuffin", args);
		PlayerTouchedMuffinRPC((int)args[0], (int)args[1], p.x, p.y, p.z, aMuffin.PoolIndex, aPC.PlayerID, (int)args[7], (int)args[8]);
	}

	[RPC]
	protected void PlayerTouchedMuffinRPC(int muffinType, int muffinIndex, float x, float y, float z, int muffinToDeactivate, int aPlayerID, int newCharacter, int spawnPointIndex)
	{
		PlayerController pc = playerControllers[aPlayerID];
		pc.ChangeWeaponRPC(newCharacter);
		if (pc.IsLocal)
		{
			if (FirstMuffin())
				AchievementManager.AchFirstMuffinVersusCheck();
			muffinsGathered++;
			xpGathered += XP_PER_MUFFIN;
			Instantiator.Instance.SpawnScoreText(pc.transform.position, 1);
			CheckIfUnlockOccured();
		}
		LocalPlayerWithIDCollectedMuffin(muffinType, muffinIndex, x, y, z, muffinToDeactivate, aPlayerID);
		inst.muffinPools[muffinType][muffinIndex].SpawnPoint = inst.muffinSpawnPositions[spawnPointIndex];
		UpdateInGameMuffinCount();
	}

	protected virtual void LocalPlayerWithIDCollectedMuffin(int muffinType, int muffinIndex, float x, float y, float z, int muffinToDeactivate, int aPlayerID)
	{
		muffinsPerPlayer[playerControllers[aPlayerID]]++;
		inst.DeactivateMuffin(muffinToDeactivate);
		inst.SpawnMuffin(muffinType, muffinIndex, x, y, z);
	}

	[RPC]
	public virtual void SpawnMuffinRPC(int muffinType, int muffinIndex, float x, float y, float z, int spawnPointIndex)
	{
		inst.SpawnMuffin(muffinType, muffinIndex, x, y, z, spawnPointIndex);
	}

	// The first muffin of a round, at a random spawn point: its type, pool index, position and point.
	protected object[] FirstMuffinArgs()
	{
		MuffinSpawnPoint sp = inst.muffinSpawnPositions.GetNextRandomObject();
		Vector3 p = sp.transform.position;
		return new object[] { 0, inst.normalMuffins.GetPooledObject(false).PoolIndex, p.x, p.y, p.z, inst.muffinSpawnPositions.Items.IndexOf(sp) };
	}

	protected virtual void AttachMuffinRadarDots()
	{
		foreach (MuffinScript muffin in inst.normalMuffins.Items)
			gc.AttachRadarDotToTransform(muffin.transform, gc.muffinRadarDotTransform, gc.muffinRadarDotRed);
	}

	protected bool FirstMuffin()
	{
		return muffinsGathered == 0;
	}

	/// <summary>
	/// Another of the characters unlocked on this device (the Knight always is).
	/// </summary>
	protected PlayerType.CharacterType GetNewRandomCharacterType(PlayerController aPC)
	{
		List<PlayerType.CharacterType> unlocked = new List<PlayerType.CharacterType>();
		for (int i = 0; i < aPC.characters.Length; i++)
			if (aPC.characters[i] != aPC.CurrentPlayerType && (i == 0 || PrefsWriter.GetValueCSPM<bool>(Prefs.CHARACTER_UNLOCKED + GConst.CHARACTER_NAMES[i], false)))
				unlocked.Add(aPC.characters[i].PlayerCharacterType);
		return unlocked.Count == 0 ? aPC.CurrentPlayerType.PlayerCharacterType : unlocked[UnityEngine.Random.Range(0, unlocked.Count)];
	}

	/// <summary>
	/// The muffins of this run unlock the next level once they reach its count.
	/// </summary>
	protected void CheckIfUnlockOccured()
	{
		int next = gc.LEVEL_ACTUALLY_LOADED - 1;
		if (gc.LEVEL_ACTUALLY_LOADED >= 7 || prefsKeeper.GetLevelUnlock("LevelUnlocked" + next) || muffinsGathered < DifficultyManager.MuffinsRequierdToUnlockLevel(next))
			return;
		prefsKeeper.SetLevelUnlock("LevelUnlocked" + next, true);
		gc.popUpSystem.AddLevelUnlockedMessage(gc.levelThumbsMaterials[next].mainTexture, next, Language.Instance.GetText("LEVEL_UNLOCKED"), OnPopUpHideOnClickClicked, gc.popUpSystem.popupLevelUnlocked, gc.popUpSystem.soundUnlock);
		gc.popUpSystem.ShowAllMessages();
	}

	/// <summary>
	/// A revived player can't be killed for a while.
	/// </summary>
	protected void GodModeTimerRPC(int playerID)
	{
		if (playerControllers[playerID].IsLocal)
			StartCoroutine(GodMode(playerControllers[playerID]));
	}

	IEnumerator GodMode(PlayerController pc)
	{
		pc.collider.enabled = false;
		yield return new WaitForSeconds(GOD_MODE_TIME);
		pc.collider.enabled = true;
	}

	/// <summary>
	/// A revived player of the other copy falls to the ground here, then follows its copy again.
	/// </summary>
	protected IEnumerator WaitToTouchGround(PlayerController aPlayerController)
	{
		float y;
		do
		{
			y = aPlayerController.XForm.position.y;
			yield return new WaitForSeconds(SYNC_TIME);
		}
		while (aPlayerController.XForm.position.y < y - 0.01f);
		remoteSync.SyncPosition = true;
	}

	protected IEnumerator SendAchievements()
	{
		yield return new WaitForSeconds(1f);
		AchievementManager.SendCachedAchivements();
	}

	protected void StartSpawningEnemies()
	{
		inst.StartSpawningEnemies();
		StopCoroutine("SyncEnemies");
		StartCoroutine("SyncEnemies");
	}

	protected void DeactivateEnemies()
	{
		foreach (EnemyModel enemy in enemies)
			enemy.gameObject.SetActive(false);
	}

	/// <summary>
	/// The server tells the other copy which of its enemies are out, and where.
	/// </summary>
	IEnumerator SyncEnemies()
	{
		while (true)
		{
			string state = "";
			for (int i = 0; i < enemies.Length; i++)
				if (enemies[i].gameObject.activeSelf)
					state += i + ":" + enemies[i].Position.x.ToString(CultureInfo.InvariantCulture) + ":" + enemies[i].Position.y.ToString(CultureInfo.InvariantCulture) + ":" + enemies[i].MovementDirectionSign + ";";
			Tell("SetEnemies", state);
			yield return new WaitForSeconds(SYNC_TIME);
		}
	}

	/// <summary>
	/// The server's enemies: those out come out here (where an enemy's NetworkEnemySync is off,
	/// they are put where the server's are), the others go. One that this copy's player killed is
	/// reported to the server and stays dead.
	/// </summary>
	[RPC]
	protected void SetEnemiesRPC(string state)
	{
		bool[] listed = new bool[enemies.Length];
		foreach (string entry in state.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] fields = entry.Split(':');
			int i = int.Parse(fields[0]);
			EnemyModel enemy = enemies[i];
			listed[i] = true;
			if (enemyKilled[i])
				continue;
			if (enemyShown[i] && !enemy.gameObject.activeSelf)
			{
				enemyKilled[i] = true;
				Tell("EnemyKilled", i);
				continue;
			}
			Vector3 p = new Vector3(float.Parse(fields[1], CultureInfo.InvariantCulture), float.Parse(fields[2], CultureInfo.InvariantCulture));
			if (!enemy.gameObject.activeSelf)
				enemy.Spawn(p, false);
			enemyShown[i] = true;
			NetworkEnemySync sync = enemy.GetComponent<NetworkEnemySync>();
			if (!sync || !sync.enabled)
			{
				enemy.Position = p;
				enemy.ChangeDirectionLocal(int.Parse(fields[3]));
			}
		}
		for (int i = 0; i < enemies.Length; i++)
			if (!listed[i])
			{
				enemyShown[i] = enemyKilled[i] = false;
				enemies[i].gameObject.SetActive(false);
			}
	}

	[RPC]
	protected void EnemyKilledRPC(int index)
	{
		enemies[index].gameObject.SetActive(false);
	}
}
