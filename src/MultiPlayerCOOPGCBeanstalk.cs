/*
 * Runs the two-player cooperative mode of a climbing level, where each player owns one muffin and
 * the shared score is the greatest height either player has climbed. Incoming network messages
 * arrive as byte arrays in the methods ending in GC; these parse string parameters and call the
 * matching RPC method. Local actions broadcast through
 * TestGCWithRPC.SendMessageToAllPeersWithBytes and then call the same RPC directly, so every peer
 * runs the same state change. Touching your own muffin swaps your character and respawns muffins,
 * and touching a dead teammate's muffin revives them. Muffin respawns are paired through
 * firstMuffinToSpawn: the first pickup waits until a second pickup arrives, and then the server
 * spawns both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

internal class MultiPlayerCOOPGCBeanstalk : MultiPlayerGCBeanstalk
{
	/// <summary>
	/// High score shown next to the current score; set in ShowPerkSelectionMenu from the stored
	/// per-level value or the rounded current height, and read by SetScoreRPC.
	/// </summary>
	private int maxScore;
	/// <summary>
	/// Cache behind the LocalPlayerController property, filled lazily by scanning
	/// playerControllers.
	/// </summary>
	private PlayerController localPlayerController;
	/// <summary>
	/// First pickup still waiting for its partner pickup; null means nothing is pending. Cleared by
	/// RestartLevel, by SpawnNextMuffin once both muffins are spawned, and by a client on the
	/// second pickup.
	/// </summary>
	private MultiPlayerCOOPGCBeanstalk.MuffinToSPawn firstMuffinToSpawn;

	public MultiPlayerCOOPGCBeanstalk()
	{
	}

	protected override void Awake()
	{
		// Base setup runs first, then this co-op controller replaces the shared static so code
		// reaching MultiPlayerGC.Instance talks to it.
		base.Awake();
		MultiPlayerGC.Instance = this;
	}

	public void ReviveDeadPlayerGC(byte[] bytes)
	{
		// The bytes carry x, y and z as strings, in the order sent by OnPlayerTouchedMuffin;
		// invariant culture keeps the decimal point readable on peers with any locale.
		string[] stringParamsFromBytes = StringUtils.GetStringParamsFromBytes(bytes);
		this.ReviveDeadPlayerRPC(float.Parse(stringParamsFromBytes[0], CultureInfo.InvariantCulture), float.Parse(stringParamsFromBytes[1], CultureInfo.InvariantCulture), float.Parse(stringParamsFromBytes[2], CultureInfo.InvariantCulture));
	}

	public void ConfigureMuffinsGC(byte[] bytes)
	{
		// The payload is ignored; the message only triggers the owner and color setup.
		this.ConfigureMuffinsRPC();
	}

	public override void PlayerTouchedMuffinGC(byte[] bytes)
	{
		// Eight parameters in the order PlayerTouchedMuffin sends them: player ID, muffin pool
		// index, x, y, z, new muffin index, new character, spawn point index. The integers are
		// parsed with the current culture.
		string[] stringParamsFromBytes = StringUtils.GetStringParamsFromBytes(bytes);
		this.PlayerTouchedMuffinRPC(int.Parse(stringParamsFromBytes[0]), int.Parse(stringParamsFromBytes[1]), float.Parse(stringParamsFromBytes[2], CultureInfo.InvariantCulture), float.Parse(stringParamsFromBytes[3], CultureInfo.InvariantCulture), float.Parse(stringParamsFromBytes[4], CultureInfo.InvariantCulture), int.Parse(stringParamsFromBytes[5]), int.Parse(stringParamsFromBytes[6]), int.Parse(stringParamsFromBytes[7]));
	}

	[RPC]
	public override void SpawnMuffinRPC(int muffinType, int muffinIndex, float x, float y, float z, int spawnPointIndex)
	{
		this.inst.SpawnMuffin(muffinType, muffinIndex, x, y, z, spawnPointIndex);
	}

	[RPC]
	protected override void PlayerDiedBSRPC(int aPlayerID, float heightReached)
	{
		PlayerController playerController = this.playerControllers[aPlayerID];
		playerController.Alive = false;
		// Only the dying peer stops its own player sync and perk-button coroutine, resets its
		// no-kill muffin streak and sends achievements.
		if (playerController.IsLocal)
		{
			base.StopCoroutine("SyncPlayers");
			this.gc.StopCoroutine("DisplayPerkButtonWhenSlowdownIsAvailableAgain");
			this.MuffinsGatheredWithoutEnemyKill = 0;
			base.StartCoroutine("SendAchievements");
		}
		// Indexing heightReachedPerPlayer throws for a controller that was never registered
		// through OnPlayerHasAwaken.
		this.loadedPlayers.Remove(playerController);
		if (this.heightReachedPerPlayer[playerController] < heightReached)
		{
			this.heightReachedPerPlayer[playerController] = heightReached;
			if (this.maxHeightReached < heightReached)
			{
				this.maxHeightReached = heightReached;
			}
		}
		// deadPlayers still holds the count from before this death. A count of 1 means both
		// players are now dead, so the death screen opens. On the first death the survivor is told
		// to pick up the teammate's muffin, and the dead local player's camera follows the
		// teammate.
		if (this.deadPlayers > 0)
		{
			this.ShowDeathScreen();
		}
		else
		{
			this.gc.textMultiplayerNotifications.gameObject.SetActive(true);
			if (!playerController.IsLocal)
			{
				GeneralPurposeVariables.OtherPlayerDied = true;
				this.gc.textMultiplayerNotifications.SetText(Language.Instance.GetText("TEAMMATE_DIED") + "\n" + Language.Instance.GetText("PICK_UP_HIS_MUFFIN_TO_REVIVE_HIM"), true);
			}
			else
			{
				this.gc.currCamera.TargetTransform = this.RemotePlayerController.transform;
				this.waitingForOtherToFinish = true;
				this.gc.textMultiplayerNotifications.SetText(Language.Instance.GetText("WAITING_FOR_TEAMATE_TO_REVIVE"), true);
			}
		}
		// The increment comes after the check above, so the check sees the earlier count.
		this.deadPlayers++;
		playerController.Deactivate();
		playerController.DetonateEggsAndMines();
	}

	[RPC]
	protected void PlayerTouchedMuffinRPC(int pID, int mID, float x, float y, float z, int newMID, int newCharacter, int spawnPointIndex)
	{
		PlayerController playerController = this.playerControllers[pID];
		// The player's own muffin is looked up before LocalPlayerWithIDCollectedMuffin hides it,
		// so its position is still valid for the floating and score texts.
		MuffinScript muffinForPlayerController = this.inst.GetMuffinForPlayerController(playerController);
		if (this.gc.Diablo)
		{
			this.gc.Diablo.OneMuffinWasPicked();
		}
		if (this.gc.ChristmasLevelLoaded)
		{
			playerController.ShowSantaSack(false);
			this.ChangeChimneyState(false);
		}
		AudioUtils.PlaySoundClip(playerController.AudioSource, playerController.transformSound);
		// A Bull keeps its form and stores the new character as the one to return to; other
		// characters switch weapon at once. The name text is shown only on the picking peer.
		if (playerController.CurrentPlayerType.PlayerCharacterType == PlayerType.CharacterType.Bull)
		{
			((Bull)playerController.CurrentPlayerType).PreviousPlayerCharacterType = (PlayerType.CharacterType)newCharacter;
			if (playerController.IsLocal)
			{
				Instantiator.Instance.SpawnFloatingText(muffinForPlayerController.transform.position + Vector3.up * 2f, Language.Instance.GetText("CHARACTER_NAME_" + newCharacter));
			}
		}
		else
		{
			playerController.ChangeWeaponRPC(newCharacter);
		}
		// Voice, score text, the 30 XP, the muffin count and the icon punch apply only on the peer
		// whose player picked up the muffin; remote pickups change nothing here.
		if (playerController.IsLocal)
		{
			if (playerController.characters[newCharacter].soundAppear)
			{
				VoiceManager.PlayLadyTaunt(playerController.AudioSource, playerController.characters[newCharacter].soundAppear);
			}
			Instantiator.Instance.SpawnScoreText(muffinForPlayerController.transform.position, 30);
			if (this.FirstMuffin())
			{
				AchievementManager.AchFirstMuffinVersusCheck();
			}
			this.xpGathered += 30;
			this.muffinsGathered++;
			this.gc.inGameMuffinIcon.PunchScale(Vector3.one * 0.06f, 1f, 0f, true);
		}
		// The muffin type comes from the player's own muffin, and its pool index is passed as the
		// muffin to deactivate.
		this.LocalPlayerWithIDCollectedMuffin(this.inst.GetMuffinTypeForPlayerController(playerController), newMID, x, y, z, muffinForPlayerController.PoolIndex, playerController.PlayerID, spawnPointIndex);
		if (playerController.IsLocal)
		{
			// Unlocks are checked after xpGathered and muffinsGathered have been updated above.
			this.CheckIfUnlockOccured();
		}
	}

	[RPC]
	private void ReviveDeadPlayerRPC(float x, float y, float z)
	{
		// The decrement comes first, and GetDeadPlayerController then returns the first controller
		// whose Alive flag is false, or controller 0 if none is dead.
		this.deadPlayers--;
		PlayerController deadPlayerController = this.GetDeadPlayerController();
		int playerID = deadPlayerController.PlayerID;
		this.playerControllers[playerID].SetPosition(new Vector3(x, y, z));
		this.playerControllers[playerID].ActivateGO();
		// On the revived peer, music and the pause menu are rebuilt, the back-to-menu button is
		// hidden, and the camera returns to its own player after following the teammate.
		if (deadPlayerController.IsLocal)
		{
			this.InitializeMusicManager();
			this.InitializePauseMenuController();
			this.gc.pauseMenuController.buttonBackToMainMenuFromMultiplayerGC.gameObject.SetActive(false);
			this.gc.currCamera.TargetTransform = this.gc.playerController.transform;
		}
		if (!deadPlayerController.IsLocal)
		{
			GeneralPurposeVariables.OtherPlayerDied = false;
			// For a remote revive, position sync for the remote player is turned off before
			// WaitToTouchGround starts for that controller.
			if (this.networkPlayerSyncGCForRemotePlayer)
			{
				this.networkPlayerSyncGCForRemotePlayer.SyncPosition = false;
			}
			base.StartCoroutine(this.WaitToTouchGround(deadPlayerController));
			this.gc.textMultiplayerNotifications.gameObject.SetActive(false);
		}
		deadPlayerController.ClearParticles();
		deadPlayerController.ShowAndSpawn();
		if (deadPlayerController.IsLocal)
		{
			this.ShowGamePlayGui();
			// Stopping by name before starting keeps a single SyncPlayers coroutine running;
			// PlayerDiedBSRPC stopped it when the local player died.
			base.StopCoroutine("SyncPlayers");
			base.StartCoroutine("SyncPlayers");
		}
		this.GodModeTimerRPC(playerID);
	}

	[RPC]
	private void ConfigureMuffinsRPC()
	{
		// Controller 0 owns muffin 0 and controller 1 owns muffin 1, so both controllers must
		// already be registered.
		this.inst.SetMuffinOwner(this.playerControllers[0], 0);
		this.inst.SetMuffinOwner(this.playerControllers[1], 1);
		// Colors are swapped between server and client: muffin 0 is red on the server and blue on
		// the client. AttachMuffinRadarDots uses the same swap.
		if (this.isOnlineMultiplayerServer)
		{
			this.inst.SetMuffinColor(Color.red, 0);
			this.inst.SetMuffinColor(Color.blue, 1);
		}
		else
		{
			this.inst.SetMuffinColor(Color.blue, 0);
			this.inst.SetMuffinColor(Color.red, 1);
		}
	}

	[RPC]
	protected override void SetScoreRPC(int aPlayerID, int aScore)
	{
		// aScore is an integer, so the format always ends in .0; for example, 12 is shown as
		// "12.0".
		this.gc.pauseMenuController.currentScore.SetText(Language.Instance.GetText("SCORE") + " " + aScore.ToString("0.0") + "   " + Language.Instance.GetText("HIGH_SCORE") + " " + this.maxScore.ToString("0.0"), true);
	}

	[RPC]
	public override void SetRemoteHeightRPC(float height)
	{
		// The remote entry is overwritten even when the new value is lower, while maxHeightReached
		// only ever grows.
		this.heightReachedPerPlayer[this.RemotePlayerController] = height;
		this.UpdateInGameMuffinCount();
		if (this.maxHeightReached < height)
		{
			this.maxHeightReached = height;
		}
	}

	public override void OnPlayerTouchedMuffin(PlayerController aPC, MuffinScript aMuffin)
	{
		// Only touches by the local player are handled; each peer reports its own player's
		// touches.
		if (aPC.IsLocal)
		{
			// Touching your own muffin is a normal pickup. A teammate's muffin counts only while
			// its owner is dead, which revives the owner one unit above the muffin. Touching a
			// living teammate's muffin does nothing.
			if (aMuffin.Owner == aPC)
			{
				this.PlayerTouchedMuffin(aMuffin, aPC, true);
			}
			else if (!aMuffin.Owner.Alive)
			{
				// The pickup is credited to the dead owner, so the character swap and muffin count
				// apply to the revived player.
				this.PlayerTouchedMuffin(aMuffin, aMuffin.Owner, false);
				Vector3 revivePosition = aMuffin.transform.position + Vector3.up;
				TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes("ReviveDeadPlayerGC", StringUtils.GetBytesFromParams(new object[]
				{
					revivePosition.x,
					revivePosition.y,
					revivePosition.z
				}), true);
				this.ReviveDeadPlayerRPC(revivePosition.x, revivePosition.y, revivePosition.z);
			}
		}
	}

	public override void OnButtonRestartPressed()
	{
		// canPressTapToStart is set again only in ShowPerkSelectionMenu, so repeated presses
		// before that are ignored.
		if (!this.canPressTapToStart)
		{
			return;
		}
		this.canPressTapToStart = false;
		this.deadPlayers = 0;
		if (this.isOnlineMultiplayerServer)
		{
			int aScore = 0;
			// Only the server broadcasts the zero score, sent with player ID 0.
			TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes("SetScoreGC", StringUtils.GetBytesFromParams(new object[]
			{
				0,
				aScore
			}), true);
		}
		base.StopCoroutine("WaitForRemotePlayerToBeReadyToRestart");
		base.StartCoroutine("WaitForRemotePlayerToBeReadyToRestart");
		foreach (PlayerController playerController in this.playerControllers)
		{
			this.muffinsPerPlayer[playerController] = 0;
		}
	}

	public override void OnPlayerHasAwaken(PlayerController aPlayerController)
	{
		// RPCs index this list by player ID, so the order of registration decides which controller
		// an incoming ID reaches. Registering the same controller twice makes the Dictionary.Add
		// calls below throw.
		this.playerControllers.Add(aPlayerController);
		if (!aPlayerController.IsLocal)
		{
			// Radar dots are attached only for the remote player.
			this.playerRadarDots.Add(this.gc.AttachRadarDotToTransform(aPlayerController.transform, this.gc.playerRadarDotTransform, this.gc.playerRadarDot));
		}
		this.heightReachedPerPlayer.Add(aPlayerController, 0f);
		this.muffinsPerPlayer.Add(aPlayerController, 0);
	}

	public override void ShowPerkSelectionMenu()
	{
		this.canPressTapToStart = true;
		// Clears the restart handshake flags used while waiting for the remote player to be ready.
		this.readyToRestartForRemotePlayer = false;
		this.readyToRestartForRemotePlayerAck = false;
		this.gc.currCamera.EnterPauseMenu(true);
		this.gc.pauseMenuController.pauseCamera.enabled = true;
		this.gc.pauseMenuController.XpSet(this.xpGathered);
		this.gc.ShowGamePlayGUI(false);
		this.InitializeMusicManager();
		this.gc.pauseMenuController.ShowPerkSelectionMenu();
		// The high score is stored per level. For example, a stored value of 40 and a height of
		// 42.6 save 43 and show 43; a height of 41.7 against a stored 42 leaves 42.
		string key = "OnlineCoopScore" + GamePlayController.Instance.LEVEL_ACTUALLY_LOADED;
		int value = PrefsWriter.GetValue<int>(key, 0);
		if (value < this.maxHeightReached)
		{
			int roundedHeight = Mathf.RoundToInt(this.maxHeightReached);
			PrefsWriter.SetValue<int>(key, roundedHeight);
			this.maxScore = roundedHeight;
		}
		else
		{
			this.maxScore = value;
		}
		this.gc.ResetToInitialPlayerSpawnPosition();
		// Hides the red player's score group; co-op shows a single shared score line instead.
		this.gc.pauseMenuController.scorePlayerRed.transform.parent.gameObject.SetActive(false);
		this.gc.pauseMenuController.currentScore.SetText(Language.Instance.GetText("SCORE") + " " + this.maxHeightReached.ToString("0.0") + "   " + Language.Instance.GetText("HIGH_SCORE") + " " + this.maxScore.ToString("0.0"), true);
		this.gc.pauseMenuController.playerLevelText.transform.localPosition = this.gc.pauseMenuController.playerLevelTextPositionInMultiplayer.localPosition;
	}

	private PlayerController LocalPlayerController
	{
		get
		{
			if (this.localPlayerController == null)
			{
				// Every local controller found overwrites the cache, so the last one wins. With
				// none found the cache stays null and the scan runs again on the next call.
				foreach (PlayerController playerController in this.playerControllers)
				{
					if (playerController.IsLocal)
					{
						this.localPlayerController = playerController;
					}
				}
			}
			return this.localPlayerController;
		}
	}

	public override void ShowGUI()
	{
		Transform parent = this.gc.playerLivesUI[0].transform.parent;
		parent.localPosition = this.gc.initialPlayerLivesParentPosition;
		// Picks the muffin icon material by level: index 3 for Christmas, 6 for the beanstalk
		// level and 0 otherwise. The blue icon is hidden because one counter shows the shared
		// height.
		if (this.gc.ChristmasLevelLoaded)
		{
			this.gc.inGameMuffinIcon.renderer.material = this.gc.muffinIconMaterials[3];
		}
		else if (this.gc.BeanStalkLevelLoaded)
		{
			this.gc.inGameMuffinIcon.renderer.material = this.gc.muffinIconMaterials[6];
		}
		else
		{
			this.gc.inGameMuffinIcon.renderer.material = this.gc.muffinIconMaterials[0];
		}
		this.gc.inGameMuffinIconBlue.SetActive(false);
	}

	public override void ReadyToStartLevel()
	{
		if (this.gc.TutorialGUIManager)
		{
			this.gc.TutorialGUIManager.DeactivateAndDestroy();
		}
		this.DeactivatePlayers();
		// Only the server spawns enemies and later starts SyncEnemies.
		if (this.isOnlineMultiplayerServer)
		{
			this.StartSpawningEnemies();
		}
		this.DeactivateEnemies();
		this.ConfigureMuffins();
		// Whether this is a new high score is decided before ShowPerkSelectionMenu, which may
		// overwrite the stored per-level high score.
		bool aNewHighScore = this.PrepareToEnterDeathScreen();
		this.ShowPerkSelectionMenu();
		this.ShowHighScoreIfNecessary(aNewHighScore);
		if (this.isOnlineMultiplayerServer)
		{
			base.StopCoroutine("SyncEnemies");
			base.StartCoroutine("SyncEnemies");
		}
		GeneralPurposeVariables.CanReceiveCloudUpdates = true;
	}

	protected override bool PrepareToEnterDeathScreen()
	{
		// The muffin count is shown in the menu, but the high score is judged on the maximum
		// height reached.
		this.gc.pauseMenuController.MuffinCountSet(this.muffinsGathered);
		return this.IsAnewHighScore(this.maxHeightReached);
	}

	protected override IEnumerator SpawnMuffinCR()
	{
		// Waits half a second, then places type 0 at spawn point 0 and type 1 at that point's
		// first follower. The random offsets are computed once here and sent, so all peers use the
		// same positions.
		yield return new WaitForSeconds(0.5f);
		MuffinSpawnPoint sp = this.GetFirstTimeValidMuffinSpawnPosition();
		int spawnIndexlocal = this.inst.muffinSpawnPositions.Items.IndexOf(sp);
		Vector3 vLocal = this.GetSpawnPoint(sp);
		sp = sp.nextMuffinSpawnPoints[0];
		int spawnIndexRemote = this.inst.muffinSpawnPositions.Items.IndexOf(sp);
		Vector3 vRemote = this.GetSpawnPoint(sp);
		int muffinIndexLocal = this.inst.muffinPools[0].GetNextObject().PoolIndex;
		int muffinIndexRemote = this.inst.muffinPools[1].GetNextObject().PoolIndex;
		TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes("SpawnMuffinGC", StringUtils.GetBytesFromParams(new object[]
		{
			0,
			muffinIndexLocal,
			vLocal.x,
			vLocal.y,
			vLocal.z,
			spawnIndexlocal
		}), true);
		TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes("SpawnMuffinGC", StringUtils.GetBytesFromParams(new object[]
		{
			1,
			muffinIndexRemote,
			vRemote.x,
			vRemote.y,
			vRemote.z,
			spawnIndexRemote
		}), true);
		// Local spawning waits one network one-way delay after the broadcast, so the local and
		// remote spawns happen at about the same time.
		yield return new WaitForSeconds(this.networkLag.GetOneWayLagInSeconds());
		this.SpawnMuffinRPC(0, muffinIndexLocal, vLocal.x, vLocal.y, vLocal.z, spawnIndexlocal);
		this.SpawnMuffinRPC(1, muffinIndexRemote, vRemote.x, vRemote.y, vRemote.z, spawnIndexRemote);
		yield break;
	}

	protected override void AttachMuffinRadarDots()
	{
		// Pool colors follow the same server and client swap as ConfigureMuffinsRPC, so radar dots
		// match the muffin colors.
		if (this.isOnlineMultiplayerServer)
		{
			foreach (MuffinScript muffin in this.inst.muffinPools[0].Items)
			{
				this.gc.AttachRadarDotToTransform(muffin.transform, this.gc.muffinRadarDotTransform, this.gc.muffinRadarDotRed);
			}
			foreach (MuffinScript muffin in this.inst.muffinPools[1].Items)
			{
				this.gc.AttachRadarDotToTransform(muffin.transform, this.gc.muffinRadarDotTransform, this.gc.muffinRadarDotBlue);
			}
		}
		else
		{
			foreach (MuffinScript muffin in this.inst.muffinPools[1].Items)
			{
				this.gc.AttachRadarDotToTransform(muffin.transform, this.gc.muffinRadarDotTransform, this.gc.muffinRadarDotRed);
			}
			foreach (MuffinScript muffin in this.inst.muffinPools[0].Items)
			{
				this.gc.AttachRadarDotToTransform(muffin.transform, this.gc.muffinRadarDotTransform, this.gc.muffinRadarDotBlue);
			}
		}
	}

	protected override void RestoreTextMultiplayerText()
	{
		// Restores the text telling the dead local player to wait for the teammate.
		this.gc.textMultiplayerNotifications.SetText(Language.Instance.GetText("WAITING_FOR_TEAMATE_TO_REVIVE"), true);
	}

	protected override void RestartLevel()
	{
		// Drops any pending pickup so a new round does not pair with a stale one, and points the
		// camera back at the local player in case it was following the teammate.
		this.firstMuffinToSpawn = null;
		this.gc.currCamera.TargetTransform = this.gc.playerController.transform;
		base.RestartLevel();
	}

	protected override IEnumerator ModuleSpawner()
	{
		while (base.gameObject.activeInHierarchy)
		{
			// Waits until both players are registered. Each frame a new module is spawned only
			// when all four conditions hold at once.
			if (this.playerControllers.Count == 2)
			{
				bool needToSpawnModuleP1 = false;
				bool needToSpawnModuleP2 = false;
				bool needToSpawnModuleM1 = false;
				bool needToSpawnModuleM2 = false;
				PlayerController playerController = this.playerControllers[0];
				float currentModuleYPositionMuffin = this.gc.LevelModuleController.prevModule.transform.position.y;
				// Muffins must pass the previous module's y position, and players must pass its
				// midpoint. For example, a module at y 100 with height 40 needs players above 120
				// and muffins above 100.
				float currentModuleYPositionPlayer = currentModuleYPositionMuffin + this.gc.LevelModuleController.prevModule.height / 2f;
				if (playerController.HadFirstJumped && playerController.XForm.position.y > currentModuleYPositionPlayer)
				{
					needToSpawnModuleP1 = true;
				}
				MuffinScript muffin = this.inst.GetMuffinForPlayerController(playerController);
				// An inactive muffin counts as having passed the threshold.
				if (!muffin.gameObject.activeInHierarchy)
				{
					needToSpawnModuleM1 = true;
				}
				else if (muffin.transform.position.y > currentModuleYPositionMuffin)
				{
					needToSpawnModuleM1 = true;
				}
				playerController = this.playerControllers[1];
				if (playerController.HadFirstJumped && playerController.XForm.position.y > currentModuleYPositionPlayer)
				{
					needToSpawnModuleP2 = true;
				}
				muffin = this.inst.GetMuffinForPlayerController(playerController);
				if (!muffin.gameObject.activeInHierarchy)
				{
					needToSpawnModuleM2 = true;
				}
				else if (muffin.transform.position.y > currentModuleYPositionMuffin)
				{
					needToSpawnModuleM2 = true;
				}
				if (needToSpawnModuleP1 && needToSpawnModuleP2 && needToSpawnModuleM1 && needToSpawnModuleM2)
				{
					this.SpawnLevelModule();
				}
			}
			yield return null;
		}
		yield break;
	}

	protected override IEnumerator SetHeights()
	{
		// Waits for both controllers, then holds every height at 0 until either player has made a
		// first jump; the loop exits as soon as one of them has.
		while (this.playerControllers.Count < 2)
		{
			yield return null;
		}
		while (!GamePlayController.Instance.playerController.HadFirstJumped && !this.RemotePlayerController.HadFirstJumped)
		{
			foreach (PlayerController playerController in this.playerControllers)
			{
				this.heightReachedPerPlayer[playerController] = 0f;
			}
			yield return null;
		}
		foreach (PlayerController playerController in this.playerControllers)
		{
			// Resets once more after the first jump so pre-jump movement never counts.
			this.heightReachedPerPlayer[playerController] = 0f;
			DebugMuffin.LogBari("Resetting height");
		}
		this.UpdateInGameMuffinCount();
		while (base.gameObject.activeInHierarchy)
		{
			foreach (PlayerController playerController in this.playerControllers)
			{
				if (playerController.HadFirstJumped)
				{
					// Height is measured from initialHeight and only ever rises. For example, an
					// initialHeight of 2 and a position of 15.5 give 13.5.
					float height = playerController.XForm.position.y - initialHeight;
					if (height > this.heightReachedPerPlayer[playerController])
					{
						this.heightReachedPerPlayer[playerController] = height;
						if (this.maxHeightReached < height)
						{
							this.maxHeightReached = height;
						}
					}
				}
			}
			this.UpdateInGameMuffinCount();
			yield return null;
		}
		yield break;
	}

	public override void OnChangePlayerSpawnPosition(int i, Vector3 position)
	{
		GamePlayController.Instance.playerSpawnPositions.Items[i].transform.position = position;
	}

	public override void OnChangeMUffinSpawnPosition(int index, LevelModuleController instance, LevelModule nextModule, LevelModule currentModule)
	{
		// Copies the current module's spawn point at the same index into the controller's spawn
		// point.
		instance.muffinSpawnPoints[index].transform.position = currentModule.muffinSpawnPoints[index].transform.position;
	}

	protected void PlayerTouchedMuffin(MuffinScript aMuffin, PlayerController aPC, bool pickUpItsOwn)
	{
		// The muffin is hidden at once, and the respawn point is chosen before any pending pair
		// changes.
		aMuffin.gameObject.SetActive(false);
		MuffinSpawnPoint validMuffinSpawnPosition = this.GetValidMuffinSpawnPosition(aMuffin, pickUpItsOwn);
		int newCharacter = (int)this.GetNewRandomCharacterType(aPC);
		// The next object of pool 0 is reserved as the new muffin index and sent to all peers, so
		// every peer uses the same index.
		int newMID = this.inst.muffinPools[0].GetNextObject().PoolIndex;
		int spawnPointIndex = this.inst.muffinSpawnPositions.Items.IndexOf(validMuffinSpawnPosition);
		// Coordinates are sent as zero. aPC is the dead owner during a revive, so the owner's ID
		// is sent.
		TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes("PlayerTouchedMuffinGC", StringUtils.GetBytesFromParams(new object[]
		{
			aPC.PlayerID,
			aMuffin.PoolIndex,
			0f,
			0f,
			0f,
			newMID,
			newCharacter,
			spawnPointIndex
		}), true);
		this.PlayerTouchedMuffinRPC(aPC.PlayerID, aMuffin.PoolIndex, 0f, 0f, 0f, newMID, newCharacter, spawnPointIndex);
	}

	protected void LocalPlayerWithIDCollectedMuffin(int muffinType, int muffinIndex, float x, float y, float z, int muffinToDeactivate, int aPlayerID, int spawnPointIndex)
	{
		// Hides the first muffin of the given type's pool, which is the one assigned in
		// ConfigureMuffinsRPC.
		MuffinScript muffinScript = this.inst.muffinPools[muffinType][0];
		muffinScript.gameObject.SetActive(false);
		// The first pickup is only stored. On the second pickup the server spawns both muffins,
		// and a client just clears the pending value because the server's SpawnMuffinGC messages
		// place its muffins.
		if (this.firstMuffinToSpawn == null)
		{
			this.firstMuffinToSpawn = new MultiPlayerCOOPGCBeanstalk.MuffinToSPawn(muffinType, this.inst.muffinSpawnPositions.Items[spawnPointIndex], spawnPointIndex);
		}
		else if (this.isOnlineMultiplayerServer)
		{
			base.StartCoroutine(this.SpawnNextMuffin(muffinType, muffinIndex, spawnPointIndex));
		}
		else
		{
			this.firstMuffinToSpawn = null;
		}
		PlayerController playerController = this.playerControllers[aPlayerID];
		this.muffinsPerPlayer[playerController]++;
		this.UpdateInGameMuffinCount();
	}

	protected IEnumerator SpawnNextMuffin(int muffinType, int muffinIndex, int spawnPointIndex)
	{
		MuffinSpawnPoint msp = this.inst.muffinSpawnPositions.Items[spawnPointIndex];
		Vector3 firstMuffinPos = this.firstMuffinToSpawn.spawnPoint.transform.position;
		Vector3 secondMuffinPos = msp.transform.position;
		// If both pickups chose the same spawn point, the second muffin moves to that point's
		// first follower.
		if (msp == this.firstMuffinToSpawn.spawnPoint)
		{
			msp = this.firstMuffinToSpawn.spawnPoint.nextMuffinSpawnPoints[0];
			secondMuffinPos = msp.transform.position;
		}
		TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes("SpawnMuffinGC", StringUtils.GetBytesFromParams(new object[]
		{
			this.firstMuffinToSpawn.muffinType,
			muffinIndex,
			firstMuffinPos.x,
			firstMuffinPos.y,
			firstMuffinPos.z,
			this.firstMuffinToSpawn.index
		}), true);
		TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes("SpawnMuffinGC", StringUtils.GetBytesFromParams(new object[]
		{
			muffinType,
			muffinIndex,
			secondMuffinPos.x,
			secondMuffinPos.y,
			secondMuffinPos.z,
			spawnPointIndex
		}), true);
		// Waits one network one-way delay, as SpawnMuffinCR does, before spawning locally and
		// clearing the pending pickup.
		yield return new WaitForSeconds(this.networkLag.GetOneWayLagInSeconds());
		this.inst.SpawnMuffin(this.firstMuffinToSpawn.muffinType, muffinIndex, firstMuffinPos.x, firstMuffinPos.y, firstMuffinPos.z, this.firstMuffinToSpawn.index);
		this.inst.SpawnMuffin(muffinType, muffinIndex, secondMuffinPos.x, secondMuffinPos.y, secondMuffinPos.z, spawnPointIndex);
		this.firstMuffinToSpawn = null;
		yield break;
	}

	protected override void ComputeScore()
	{
		// Asks for the enemy spawner to be reset and zeroes the per-player muffin counts; the
		// co-op score itself is height.
		Instantiator.Instance.ResetEnemySpawner = true;
		foreach (PlayerController playerController in this.playerControllers)
		{
			this.muffinsPerPlayer[playerController] = 0;
		}
	}

	public override void UpdateInGameMuffinCount()
	{
		// Shows "0.0 m" until both players are registered, and then the shared maximum height to
		// one decimal; for example, 13.46 is shown as "13.5 m".
		if (this.playerControllers.Count < 2)
		{
			this.gc.inGameMuffinCount.SetText("0.0 m", true);
		}
		else
		{
			this.gc.inGameMuffinCount.SetText(this.maxHeightReached.ToString("0.0") + " m", true);
		}
	}

	private void ConfigureMuffins()
	{
		// Local-only call of the same setup that ConfigureMuffinsGC triggers from the network.
		this.ConfigureMuffinsRPC();
	}

	protected override void GoSolo(string aMessage)
	{
		// Both muffins turn yellow. The server hides the first muffin of pool 1 and the client
		// hides the first muffin of pool 0 before the base method runs.
		this.inst.SetMuffinColor(Color.yellow, 0);
		this.inst.SetMuffinColor(Color.yellow, 1);
		if (this.isOnlineMultiplayerServer)
		{
			DebugMuffin.LogAndrei("Go Solo Server");
			this.inst.muffinPools[1][0].gameObject.SetActive(false);
		}
		else
		{
			DebugMuffin.LogAndrei("Go Solo Client");
			this.inst.muffinPools[0][0].gameObject.SetActive(false);
		}
		base.GoSolo(aMessage);
	}

	public MuffinSpawnPoint GetValidMuffinSpawnPosition(MuffinScript muffin, bool pickedUpItsOwn)
	{
		// While a pickup is pending, the new point must differ from the pending point. Otherwise
		// it must differ from the other muffin's point: the remote player's muffin after an own
		// pickup, or the local player's muffin after a revive.
		if (this.firstMuffinToSpawn != null)
		{
			return muffin.SpawnPoint.GetNextSpawnPointDifferentFromOtherMuffinPosition(this.firstMuffinToSpawn.spawnPoint);
		}
		MuffinSpawnPoint aSpawnPosition;
		if (pickedUpItsOwn)
		{
			aSpawnPosition = this.inst.GetMuffinForPlayerController(this.RemotePlayerController).SpawnPoint;
		}
		else
		{
			aSpawnPosition = this.inst.GetMuffinForPlayerController(this.LocalPlayerController).SpawnPoint;
		}
		return muffin.SpawnPoint.GetNextSpawnPointDifferentFromOtherMuffinPosition(aSpawnPosition);
	}

	private PlayerController GetDeadPlayerController()
	{
		// Returns the first dead controller in list order, or controller 0 if every controller is
		// alive.
		foreach (PlayerController playerController in this.playerControllers)
		{
			if (!playerController.Alive)
			{
				return playerController;
			}
		}
		return this.playerControllers[0];
	}

	public override List<ObjectPool<MuffinScript>> OnPopulateMuffinsPool(ObjectPool<MuffinScript> normalMuffins, ObjectPool<MuffinScript> silverMuffins, ObjectPool<MuffinScript> goldMuffins)
	{
		// The returned list holds silver at position 0, gold at position 1 and normal at position
		// 2.
		List<ObjectPool<MuffinScript>> list = new List<ObjectPool<MuffinScript>>();
		list.Add(silverMuffins);
		list.Add(goldMuffins);
		list.Add(normalMuffins);
		return list;
	}

	private Vector3 GetSpawnPoint(MuffinSpawnPoint sp)
	{
		// Scales a random direction by the spawn radius and drops the z component, so the muffin
		// stays in the spawn point's plane within that radius; for example, a radius of 2 and a
		// direction of (0.6, 0, 0.8) give an offset of (1.2, 0, 0).
		Vector3 offset = UnityEngine.Random.onUnitSphere * sp.spawnPointRadius;
		return sp.transform.position + new Vector3(offset.x, offset.y, 0f);
	}

	public MuffinSpawnPoint GetFirstTimeValidMuffinSpawnPosition()
	{
		// The first spawn of a round always uses spawn point 0.
		return this.inst.muffinSpawnPositions.Items[0];
	}

	/// <summary>
	/// Holds the pending pickup: its muffin type, its spawn point and that point's index in
	/// muffinSpawnPositions.
	/// </summary>
	private class MuffinToSPawn
	{
		public int muffinType;
		public MuffinSpawnPoint spawnPoint;
		public int index;

		public MuffinToSPawn(int muffinType, MuffinSpawnPoint spawnPoint, int index)
		{
			this.muffinType = muffinType;
			this.spawnPoint = spawnPoint;
			this.index = index;
		}
	}
}
