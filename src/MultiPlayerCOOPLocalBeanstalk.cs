/*
 * Runs a two-player co-op climbing mode over Unity's legacy networking, on top of the versus
 * beanstalk mode. Each player owns one colored muffin: touching your own muffin changes your
 * character and queues a respawn, and touching a dead teammate's muffin also revives them. Shared
 * events travel as RPCs sent to every peer, and each handler gates local-only effects (camera, XP,
 * sounds, menus) on IsRemote. Score is the highest climb any player reaches: SetHeights and the
 * death RPC feed heightReachedPerPlayer and maxHeightReached, which ShowPerkSelectionMenu saves as
 * a per-level high score. Muffin respawns are held back and applied in pairs through
 * firstMuffinToSpawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiPlayerCOOPLocalBeanstalk : MultiPlayerVersusBeanstalk
{
	/// <summary>
	/// A respawn waiting for its partner: the muffin type, the spawn point, and that point's index
	/// in inst.muffinSpawnPositions.Items, which is the form the RPCs pass.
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
	
	/// <summary>
	/// Best score for this level as stored in prefs or just set, filled by ShowPerkSelectionMenu
	/// and shown by SetScoreRPC.
	/// </summary>
	private int maxScore;
	
	/// <summary>
	/// Lazily filled cache behind LocalPlayerController.
	/// </summary>
	private PlayerController localPlayerController;
	
	/// <summary>
	/// Null while no respawn is pending. Set by the first of two pickups and cleared by the second
	/// in LocalPlayerWithIDCollectedMuffin. Also cleared by RestartLevel.
	/// </summary>
	private MuffinToSPawn firstMuffinToSpawn;

	[RPC]
	public override void SpawnMuffinRPC(int muffinType, int muffinIndex, float x, float y, float z, int spawnPointIndex)
	{
		// Spawns straight through the instantiator on every peer that receives the RPC.
		inst.SpawnMuffin(muffinType, muffinIndex, x, y, z, spawnPointIndex);
	}
	
	[RPC]
	protected override void PlayerDiedBSRPC(int aPlayerID, float heightReached)
	{
		PlayerController playerController = playerControllers[aPlayerID];
		// Flags that this death was handled here, so a later PlayerDiedRPC for the same player
		// skips the duplicate work.
		newDiedMethodCalled[playerController] = true;
		if (!playerController.IsRemote)
		{
			gc.StopCoroutine("DisplayPerkButtonWhenSlowdownIsAvailableAgain");
			MuffinsGatheredWithoutEnemyKill = 0;
			StartCoroutine("SendAchievements");
		}
		loadedPlayers.Remove(playerController);
		// Only raises stored heights, so a reported height below the tracked one changes nothing.
		if(heightReachedPerPlayer[playerController] < heightReached)
		{
			heightReachedPerPlayer[playerController] = heightReached;
			if(maxHeightReached < heightReached)
			{
				maxHeightReached = heightReached;
			}
		}
		// deadPlayers is read before the increment below, so 0 means this is the first death and
		// the teammate can still revive. Above 0 means both are down, so the death screen shows.
		if (deadPlayers > 0)
		{
			ShowDeathScreen();
		}
		else
		{
			gc.textMultiplayerNotifications.gameObject.SetActive(true);
			if (playerController.IsRemote)
			{
				GeneralPurposeVariables.OtherPlayerDied = true;
				gc.textMultiplayerNotifications.SetText(Language.Instance.GetText("TEAMMATE_DIED")+"\n"+Language.Instance.GetText("PICK_UP_HIS_MUFFIN_TO_REVIVE_HIM"));
			}
			else
			{
				// The dead local player's camera follows the surviving teammate while waiting.
				gc.currCamera.TargetTransform = RemotePlayerController.transform;
				gc.textMultiplayerNotifications.SetText(Language.Instance.GetText("WAITING_FOR_TEAMATE_TO_REVIVE"));
			}
		}
		deadPlayers++;
		playerController.Deactivate();
		playerController.DetonateEggsAndMines();
	}

	[RPC]
	protected override void PlayerDiedRPC(int aPlayerID)
	{
		PlayerController playerController = playerControllers[aPlayerID];
		// Alive is cleared on every call. The death handling below only runs if PlayerDiedBSRPC
		// has not already flagged this player.
		playerController.Alive = false;
		if (!newDiedMethodCalled[playerController])
		{
			if (!playerController.IsRemote)
			{
				gc.StopCoroutine("DisplayPerkButtonWhenSlowdownIsAvailableAgain");
				MuffinsGatheredWithoutEnemyKill = 0;
				StartCoroutine("SendAchievements");
			}
			loadedPlayers.Remove(playerController);
			if (deadPlayers > 0)
			{
				ShowDeathScreen();
			}
			else
			{
				gc.textMultiplayerNotifications.gameObject.SetActive(true);
				if (playerController.IsRemote)
				{
					GeneralPurposeVariables.OtherPlayerDied = true;
					gc.textMultiplayerNotifications.SetText(Language.Instance.GetText("TEAMMATE_DIED")+"\n"+Language.Instance.GetText("PICK_UP_HIS_MUFFIN_TO_REVIVE_HIM"));
				}
				else
				{
					gc.currCamera.TargetTransform = RemotePlayerController.transform;
					gc.textMultiplayerNotifications.SetText(Language.Instance.GetText("WAITING_FOR_TEAMATE_TO_REVIVE"));
				}
			}
			deadPlayers++;
			playerController.Deactivate();
			playerController.DetonateEggsAndMines();
		}
	}

	[RPC]
	protected void PlayerTouchedMuffinRPC(int pID, int mID, float x, float y, float z, int newMID, int newCharacter, int spawnPointIndex)
	{
		// pID is the owner of the touched muffin, which in a revive is the dead teammate, not the
		// toucher.
		PlayerController playerController = playerControllers[pID];
		MuffinScript muffin = inst.GetMuffinForPlayerController(playerController);
		if (gc.Diablo)
		{
			gc.Diablo.OneMuffinWasPicked();
		}
		AudioUtils.PlaySoundClip(playerController.AudioSource, playerController.transformSound);
		// A Bull keeps its form and only records the character to switch to later, with a floating
		// name shown locally. Other characters change weapon at once.
		if(playerController.CurrentPlayerType.PlayerCharacterType == PlayerType.CharacterType.Bull)
		{
			((Bull)playerController.CurrentPlayerType).PreviousPlayerCharacterType = (PlayerType.CharacterType)newCharacter;
			if(!playerController.IsRemote)
				Instantiator.Instance.SpawnFloatingText(muffin.transform.position+Vector3.up*2, Language.Instance.GetText("CHARACTER_NAME_"+newCharacter));
		}
		else 
		{
			playerController.ChangeWeaponRPC(newCharacter);
		}
		if (!playerController.IsRemote && playerController.characters[newCharacter].soundAppear != null)
		{
			VoiceManager.PlayLadyTaunt(playerController.AudioSource, playerController.characters[newCharacter].soundAppear);
		}
		// Rewards go only to the peer that owns this player: 30 score text, 30 XP and one muffin
		// counted.
		if (!playerController.IsRemote)
		{
			Instantiator.Instance.SpawnScoreText(muffin.transform.position, 30);
			if (FirstMuffin())
			{
				AchievementManager.AchFirstMuffinVersusCheck();
			}
			xpGathered += 30;
			muffinsGathered++;
			gc.inGameMuffinIcon.PunchScale(Vector3.one * 0.06f, 1f);
		}
		// Feeds the paired-respawn logic with the new pool index and the spawn point index chosen
		// by the sender.
		LocalPlayerWithIDCollectedMuffin(inst.GetMuffinTypeForPlayerController(playerController), newMID, x, y, z, muffin.PoolIndex, playerController.PlayerID, spawnPointIndex);
		if (!playerController.IsRemote)
			CheckIfUnlockOccured();
	}

	[RPC]
	private void ReviveDeadPlayerRPC(Vector3 spawnPoint)
	{
		// Undoes the count from the death RPCs and turns group 30 network traffic back on, which
		// ReadyToStartLevel switched off.
		deadPlayers--;
		Network.SetReceivingEnabled(OtherNetworkPlayer, 30, true);
		Network.SetSendingEnabled(30, true);
		// The first controller not Alive. If none is found, player 0 is used.
		PlayerController playerController = GetDeadPlayerController();
		int playerID = playerController.PlayerID;
		playerControllers[playerID].SetPosition(spawnPoint);
		playerControllers[playerID].ActivateGO();
		if (!playerController.IsRemote)
		{
			InitializeMusicManager();
			InitializePauseMenuController();
			InitializePerks();
			gc.currCamera.TargetTransform = gc.playerController.transform;
		}
		// For the remote player, position sync pauses until WaitToTouchGround sees it land, and
		// the teammate-died notice is hidden.
		if (playerController.IsRemote)
		{
			GeneralPurposeVariables.OtherPlayerDied = false;
			remoteNetworkPlayerSync.SyncPosition = false;
			StartCoroutine(WaitToTouchGround(playerController));
			gc.textMultiplayerNotifications.gameObject.SetActive(false);
		}
		playerController.ClearParticles();
		playerController.ShowAndSpawn();
		if (!playerController.IsRemote)
		{
			ShowGamePlayGui();
		}
		// Every revived player starts a god-mode timer, on both peers.
		GodModeTimerRPC(playerID);
	}
	
	[RPC]
	private void ConfigureMuffinsRPC()
	{
		// Pool 0 belongs to player 0 and pool 1 to player 1. The colors are swapped between server
		// and client, matching the red and blue radar dots in AttachMuffinRadarDots.
		inst.SetMuffinOwner(playerControllers[0], 0);
		inst.SetMuffinOwner(playerControllers[1], 1);
		if(Network.isServer)
		{
			inst.SetMuffinColor(Color.red, 0);
			inst.SetMuffinColor(Color.blue, 1);
		}
		else
		{
			inst.SetMuffinColor(Color.blue, 0);
			inst.SetMuffinColor(Color.red, 1);
		}
	}

	[RPC]
	protected void SetScoreRPC(int aPlayerID, float aScore)
	{
		// Shows the received aScore beside this peer's own maxScore.
		gc.pauseMenuController.currentScore.SetText(Language.Instance.GetText("SCORE")+" "+aScore.ToString("0.0")+"   "+Language.Instance.GetText("HIGH_SCORE")+" "+maxScore.ToString("0.0"));
	}

	public override void OnPlayerTouchedMuffin(PlayerController aPC, MuffinScript aMuffin)
	{
		// Only the peer controlling the touching player reacts. It hides the muffin at once, picks
		// the next spawn point and character, then broadcasts the result.
		if (!aPC.IsRemote)
		{
			if (aMuffin.Owner == aPC)
			{
				aMuffin.gameObject.SetActive(false);
				MuffinSpawnPoint newMuffinSpawnPoint = GetValidMuffinSpawnPosition(aMuffin, true);
				int randomCharacter = (int)GetNewRandomCharacterType(aPC);
				// The spawn point is sent as its list index and the new muffin as its pool index,
				// so each peer can look up the same objects.
				NView.RPC("PlayerTouchedMuffinRPC", RPCMode.All, aPC.PlayerID, aMuffin.PoolIndex, 0f, 0f, 0f, inst.muffinPools[0].GetNextObject().PoolIndex, randomCharacter, inst.muffinSpawnPositions.Items.IndexOf(newMuffinSpawnPoint));
			}
			else
			{
				// A teammate's muffin counts only while its owner is dead. The pickup is credited
				// to the owner, and the revive happens one unit above the muffin, except on the
				// Christmas level.
				if (!aMuffin.Owner.Alive)
				{
					aMuffin.gameObject.SetActive(false);
					MuffinSpawnPoint newMuffinSpawnPoint = GetValidMuffinSpawnPosition(aMuffin, false);
					int randomCharacter =(int)GetNewRandomCharacterType(aPC);
					Vector3 revivePosition = aMuffin.transform.position + Vector3.up;
					NView.RPC("PlayerTouchedMuffinRPC", RPCMode.All, aMuffin.Owner.PlayerID, aMuffin.PoolIndex, 0f, 0f, 0f, inst.muffinPools[0].GetNextObject().PoolIndex, randomCharacter, inst.muffinSpawnPositions.Items.IndexOf(newMuffinSpawnPoint));
					if(!gc.ChristmasLevelLoaded)
						NView.RPC("ReviveDeadPlayerRPC", RPCMode.All, revivePosition);
				}
			}
		}
	}

	public override void OnButtonRestartPressed()
	{
		deadPlayers = 0;
		// The RPCs can throw once the network view is gone. In that case the local reset below
		// still runs.
		try
		{
			if(Network.isServer)
			{
				NView.RPC("SetScoreRPC", RPCMode.Others, 0, maxHeightReached);
			}
			NView.RPC("ThisPlayerIsReadyToRestartRPC", RPCMode.All, gc.playerController.PlayerID);
		}
		catch (System.Exception)
		{
			DebugMuffin.LogWarning ("Network view has already beed destroyed. Could not rematch. I'm goin solo...");
		}
		foreach (PlayerController playerController in playerControllers)
		{
			heightReachedPerPlayer[playerController] = 0f;
		}

		gc.pauseMenuController.buttonLevelUpCharacters.gameObject.SetActive(false);
		gc.pauseMenuController.buttonLevelSelect.gameObject.SetActive(false);
		gc.pauseMenuController.notificationBadge.gameObject.SetActive(false);
	}

	public override void OnPlayerHasAwaken(PlayerController aPlayerController)
	{
		// Each new player must be added to all three dictionaries before any RPC indexes them.
		// Only remote players get a radar dot.
		playerControllers.Add(aPlayerController);
		if (aPlayerController.IsRemote)
		{
			playerRadarDots.Add(gc.AttachRadarDotToTransform(aPlayerController.transform, gc.playerRadarDotTransform, gc.playerRadarDot));
		}
		heightReachedPerPlayer.Add(aPlayerController, 0f);
		muffinsPerPlayer.Add(aPlayerController, 0);
		newDiedMethodCalled.Add(aPlayerController, false);
	}

	public override void ShowPerkSelectionMenu()
	{
		gc.currCamera.EnterPauseMenu(true);
		gc.pauseMenuController.pauseCamera.enabled = true;
		gc.pauseMenuController.XpSet(xpGathered);
		gc.ShowGamePlayGUI(false);
		InitializeMusicManager();
		gc.pauseMenuController.ShowPerkSelectionMenu();
		// The saved score is an int per level, compared against the float height. For example,
		// saved 120 and height 134.6 stores 135 and sets maxScore to 135, while saved 120 and
		// height 119.8 keeps 120.
		string preferenceToUse = "LocalCoopScore"+GamePlayController.Instance.LEVEL_ACTUALLY_LOADED;
		int savedScore = PrefsWriter.GetValue(preferenceToUse, 0);
		if (savedScore < maxHeightReached)
		{
			int roundedHeight = Mathf.RoundToInt(maxHeightReached);
			PrefsWriter.SetValue(preferenceToUse, roundedHeight);
			maxScore = roundedHeight;
		}
		else
		{
			maxScore = savedScore;
		}
		gc.ResetToInitialPlayerSpawnPosition();
		gc.pauseMenuController.scorePlayerRed.transform.parent.gameObject.SetActive(false);
		// The current score shows the unrounded height to one decimal, and the high score shows
		// maxScore.
		gc.pauseMenuController.currentScore.SetText(Language.Instance.GetText("SCORE")+" "+maxHeightReached.ToString("0.0")+"   "+Language.Instance.GetText("HIGH_SCORE")+" "+maxScore.ToString("0.0"));
		gc.pauseMenuController.playerLevelText.transform.localPosition = gc.pauseMenuController.playerLevelTextPositionInMultiplayer.localPosition;
	}

	private PlayerController LocalPlayerController
	{
		get 
		{
			if (localPlayerController == null)
			{
				foreach (PlayerController playerController in playerControllers)
				{
					if (!playerController.IsRemote)
					{
						localPlayerController = playerController;
					}
				}
			}
			return localPlayerController;
		}
	}
	
	public override void ReadyToStartLevel()
	{
		if (gc.TutorialGUIManager)
		{
			gc.TutorialGUIManager.DeactivateAndDestroy();
		}
		// Group 30 traffic stays off until ReviveDeadPlayerRPC enables it again.
		Network.SetReceivingEnabled(OtherNetworkPlayer, 30, false);
		Network.SetSendingEnabled(30, false);
		if (Network.isServer)
		{
			DeactivatePlayers();
			StartSpawningEnemies();
			DeactivateEnemies();
		}
		ConfigureMuffins();
		// The high-score flag is computed before ShowPerkSelectionMenu writes the new saved score.
		bool newMaxScoreFound = PrepareToEnterDeathScreen();
		ShowPerkSelectionMenu();
		ShowHighScoreIfNecessary(newMaxScoreFound);
		GeneralPurposeVariables.CanReceiveCloudUpdates = true;
	}

	protected override bool PrepareToEnterDeathScreen()
	{
		gc.pauseMenuController.MuffinCountSet(muffinsGathered);
		return IsAnewHighScore(maxHeightReached);
	}

	protected override IEnumerator SpawnFirstMuffin()
	{
		if(Network.isServer)
		{
			yield return new WaitForSeconds(0.5f);
			MuffinSpawnPoint sp = GetFirstTimeValidMuffinSpawnPosition();
			Vector3 v = GetSpawnPoint(sp);
			NView.RPC("SpawnMuffinRPC", RPCMode.All, 0, inst.muffinPools[0].GetNextObject().PoolIndex, v.x, v.y, v.z, inst.muffinSpawnPositions.Items.IndexOf(sp));
			sp = sp.nextMuffinSpawnPoints[0];
			v = GetSpawnPoint(sp);
			NView.RPC("SpawnMuffinRPC", RPCMode.All, 1, inst.muffinPools[1].GetNextObject().PoolIndex, v.x, v.y, v.z, inst.muffinSpawnPositions.Items.IndexOf(sp));
		}
	}
	
	private Vector3 GetSpawnPoint(MuffinSpawnPoint sp)
	{
		Vector3 v = UnityEngine.Random.onUnitSphere * sp.spawnPointRadius;
		return sp.transform.position + new Vector3(v.x, v.y, 0);
	}

	protected override void AttachMuffinRadarDots()
	{
		// The server colors pool 0 red and the client colors pool 1 red, matching the muffin
		// colors set in ConfigureMuffinsRPC.
		if(Network.isServer)
		{
			foreach(MuffinScript muffin in inst.muffinPools[0].Items)
			{
				gc.AttachRadarDotToTransform(muffin.transform, gc.muffinRadarDotTransform, gc.muffinRadarDotRed);
			}
			foreach(MuffinScript muffin in inst.muffinPools[1].Items)
			{
				gc.AttachRadarDotToTransform(muffin.transform, gc.muffinRadarDotTransform, gc.muffinRadarDotBlue);
			}
		}
		else
		{
			foreach (MuffinScript muffin in inst.muffinPools[1].Items)
			{
				gc.AttachRadarDotToTransform(muffin.transform, gc.muffinRadarDotTransform, gc.muffinRadarDotRed);
			}
			foreach (MuffinScript muffin in inst.muffinPools[0].Items)
			{
				gc.AttachRadarDotToTransform(muffin.transform, gc.muffinRadarDotTransform, gc.muffinRadarDotBlue);
			}
		}
	}

	protected override void RestoreTextMultiplayerText()
	{
		gc.textMultiplayerNotifications.SetText(Language.Instance.GetText("WAITING_FOR_TEAMATE_TO_REVIVE"));
	}

	protected override void RestartLevel()
	{
		// Returns the camera to the local player, which a death may have pointed at the teammate,
		// and drops any pending respawn pair.
		gc.currCamera.TargetTransform = gc.playerController.transform;
		firstMuffinToSpawn = null;
		base.RestartLevel();
	}

	protected override IEnumerator ModuleSpawner()
	{
		// Two modules are placed up front, then every peer is told to start gameplay.
		SpawnLevelModule();
		SpawnLevelModule();
		NView.RPC("InitGameplayRPC", RPCMode.All);
		while(gameObject.activeInHierarchy)
		{
			if(playerControllers.Count == 2)
			{
				bool needToSpawnModuleP1 = false;
				bool needToSpawnModuleP2 = false;
				bool needToSpawnModuleM1 = false;
				bool needToSpawnModuleM2 = false;
				
				PlayerController pc = playerControllers[0];
				// Thresholds come from the previous module. With y = 100 and height = 40, players
				// must pass 120 and muffins must pass 100.
				float currentModuleYPositionMuffin = gc.LevelModuleController.prevModule.transform.position.y;
				float currentModuleYPositionPlayer = currentModuleYPositionMuffin+gc.LevelModuleController.prevModule.height/2.0f;
				// A player who has not made a first jump blocks spawning.
				if(pc.HadFirstJumped)
				{
					if(pc.XForm.position.y > currentModuleYPositionPlayer)
					{
						needToSpawnModuleP1 = true;
					}
				}
				MuffinScript muffin = inst.GetMuffinForPlayerController(pc);
				if(!muffin.gameObject.activeInHierarchy)
					needToSpawnModuleM1 = true;
				else if(muffin.transform.position.y > currentModuleYPositionMuffin)
				{
					needToSpawnModuleM1 = true;
				}
				
				pc = playerControllers[1];
				if(pc.HadFirstJumped)
				{
					if(pc.XForm.position.y > currentModuleYPositionPlayer)
					{
						needToSpawnModuleP2 = true;
					}
				}
				muffin = inst.GetMuffinForPlayerController(pc);
				if(!muffin.gameObject.activeInHierarchy)
					needToSpawnModuleM2 = true;
				else if(muffin.transform.position.y > currentModuleYPositionMuffin)
				{
					needToSpawnModuleM2 = true;
				}
				
				// A new module spawns only when both players and both muffins qualify. A muffin
				// qualifies when it is inactive or above the threshold.
				if(needToSpawnModuleP1 && needToSpawnModuleP2 && needToSpawnModuleM1 && needToSpawnModuleM2)
				{
					SpawnLevelModule();
				}
			}
			yield return null;
		}
	}

	public override void ShowGUI()
	{
		Transform parent = gc.playerLivesUI[0].transform.parent;
		parent.localPosition = gc.initialPlayerLivesParentPosition;
		// Picks the muffin icon material by level type. The blue icon stays hidden.
		if (gc.ChristmasLevelLoaded)
		{
			gc.inGameMuffinIcon.renderer.material = gc.muffinIconMaterials[3];
			gc.highscoreMuffinIcon.renderer.material = gc.muffinIconMaterials[3];
		}
		else if (gc.BeanStalkLevelLoaded)
		{
			gc.inGameMuffinIcon.renderer.material = gc.muffinIconMaterials[6];
			gc.highscoreMuffinIcon.renderer.material = gc.muffinIconMaterials[6];
		}
		else
		{
			gc.inGameMuffinIcon.renderer.material = gc.muffinIconMaterials[0];
			gc.highscoreMuffinIcon.renderer.material = gc.muffinIconMaterials[0];
		}
		gc.inGameMuffinIconBlue.SetActive(false);
	}

	public override void OnChangePlayerSpawnPosition(int i, Vector3 position)
	{
		GamePlayController.Instance.playerSpawnPositions.Items[i].transform.position = position;
	}

	public override void OnChangeMUffinSpawnPosition(int index, LevelModuleController instance, LevelModule nextModule, LevelModule currentModule)
	{
		// Copies the spawn point position from currentModule at the same index.
		instance.muffinSpawnPoints[index].transform.position = currentModule.muffinSpawnPoints[index].transform.position;
	}

	protected override void ComputeScore()
	{
		// Only flags the enemy spawner reset and zeroes per-player muffin counts. No score is
		// computed here.
		Instantiator.Instance.ResetEnemySpawner = true;
		foreach (PlayerController playerController in playerControllers)
		{
			muffinsPerPlayer[playerController] = 0;
		}
	}

	public override void UpdateInGameMuffinCount()
	{
		// Shows the team's max height, not a muffin count, and shows 0.0 m until both players
		// exist.
		if(playerControllers.Count < 2)
		{
			gc.inGameMuffinCount.SetText("0.0 m");	
		}
		else
		{
			gc.inGameMuffinCount.SetText(maxHeightReached.ToString("0.0")+" m");
		}
	}

	protected void LocalPlayerWithIDCollectedMuffin(int muffinType, int muffinIndex, float x, float y, float z, int muffinToDeactivate, int aPlayerID, int spawnPointIndex)
	{
		PlayerController playerController = playerControllers[aPlayerID];
		muffinsPerPlayer[playerController]++;
		// First pickup of a pair: hides item 0 of that type's pool and remembers where to respawn.
		// Second pickup: spawns both remembered muffins, each using muffinIndex within its own
		// type's pool, then clears the pending pair.
		if (firstMuffinToSpawn == null)
		{
			MuffinScript muffinScriptToDeactivate = inst.muffinPools[muffinType][0];
			muffinScriptToDeactivate.gameObject.SetActive(false);
			firstMuffinToSpawn = new MuffinToSPawn(muffinType, inst.muffinSpawnPositions.Items[spawnPointIndex], spawnPointIndex);
		}
		else if (firstMuffinToSpawn != null)
		{
			MuffinSpawnPoint secondSpawnPoint = inst.muffinSpawnPositions.Items[spawnPointIndex];
			Vector3 firstPosition = firstMuffinToSpawn.spawnPoint.transform.position;
			Vector3 secondPosition = secondSpawnPoint.transform.position;
			inst.SpawnMuffin(firstMuffinToSpawn.muffinType,muffinIndex, firstPosition.x, firstPosition.y, firstPosition.z, firstMuffinToSpawn.index);
			inst.SpawnMuffin(muffinType,muffinIndex, secondPosition.x, secondPosition.y, secondPosition.z, spawnPointIndex);
			firstMuffinToSpawn = null;
		}
		UpdateInGameMuffinCount();
	}

	protected override IEnumerator SetHeights()
	{
		// Waits until both players exist. While neither has jumped, per-player heights are held at
		// 0.
		while (playerControllers.Count < 2)
		{
			yield return null;
		}
		while (!gc.playerController.HadFirstJumped && !RemotePlayerController.HadFirstJumped)
		{
			foreach (PlayerController playerController in playerControllers)
			{
				heightReachedPerPlayer[playerController] = 0f;
				DebugMuffin.LogSelneren ("Resetting height");
			}
			yield return null;
		}
		UpdateInGameMuffinCount();
		while (gameObject.activeInHierarchy)
		{
			foreach (PlayerController playerController in playerControllers)
			{
				if (playerController.HadFirstJumped)
				{
					// Height is measured from initialHeight. Only players who have jumped are
					// tracked, and each keeps its own best while maxHeightReached keeps the team
					// best.
					float height = playerController.XForm.position.y - initialHeight;
					if (height > heightReachedPerPlayer[playerController])
					{
						heightReachedPerPlayer[playerController] = height;
						if (maxHeightReached < height)
						{
							maxHeightReached = height;
						}
					}
				}
			}
			UpdateInGameMuffinCount();
			yield return null;
		}
	}

	protected override void GoSolo(string aMessage)
	{
		// Both muffins turn yellow. The server hides the first muffin of pool 1 and the client
		// hides the first of pool 0.
		inst.SetMuffinColor(Color.yellow, 0);
		inst.SetMuffinColor(Color.yellow, 1);
		if(Network.isServer)
		{
			inst.muffinPools[1][0].gameObject.SetActive(false);
		}
		else
		{
			inst.muffinPools[0][0].gameObject.SetActive(false);
		}
		base.GoSolo(aMessage);
	}

	public MuffinSpawnPoint GetValidMuffinSpawnPosition(MuffinScript muffin, bool pickedUpItsOwn)
	{
		// With a respawn pending, the next point avoids that pending point. Otherwise it avoids
		// the other muffin: the remote player's muffin after an own pickup, or the local player's
		// muffin after a revive pickup.
		if (firstMuffinToSpawn != null)
		{
			return muffin.SpawnPoint.GetNextSpawnPointDifferentFromOtherMuffinPosition(firstMuffinToSpawn.spawnPoint);
		}
		else
		{
			MuffinSpawnPoint sp;
			if (pickedUpItsOwn)
			{
				sp = inst.GetMuffinForPlayerController(RemotePlayerController).SpawnPoint;
			}
			else
			{
				sp = inst.GetMuffinForPlayerController(LocalPlayerController).SpawnPoint;
			}
			return muffin.SpawnPoint.GetNextSpawnPointDifferentFromOtherMuffinPosition(
				sp);
		}
	}

	
	public MuffinSpawnPoint GetFirstTimeValidMuffinSpawnPosition()
	{
		// The first muffin always starts at list entry 0.
		return inst.muffinSpawnPositions.Items[0];
	}
	
	private PlayerController GetDeadPlayerController()
	{
		foreach (PlayerController playerController in playerControllers)
		{
			if (!playerController.Alive)
			{
				return playerController;
			}
		}
		return playerControllers[0];
	}

	private void ConfigureMuffins()
	{
		// Only the server broadcasts, so ConfigureMuffinsRPC runs once on each peer.
		if(Network.isServer)
		{
			NView.RPC("ConfigureMuffinsRPC", RPCMode.All);
		}
	}
}
