/*
 * Runs a two-player networked height race, where each peer tracks the best height of itself and
 * its opponent, and the round ends once a dead player has been outclimbed. On the server,
 * ModuleSpawner spawns platforms and broadcasts InitGameplayRPC, which resets the round and
 * restarts the SetHeights coroutine. SetHeights polls positions every frame, and the RPC handlers
 * merge heights reported by the other peer. Deaths travel through PlayerDiedBSRPC and
 * PlayerDiedRPC, which decide whether to end the round or keep the survivor climbing. ComputeScore
 * then awards the round to whoever holds maxHeightReached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiPlayerVersusBeanstalk : MultiPlayerVersus
{
	protected const float initialHeight = 0.5915878f;

	private const float DIST_THRESHOLD = 3f;

	private const float DIST_THRESHOLD_SQR = 450f;

	/// <summary>
	/// Highest height reached by either player this round, and the bar a surviving player must pass
	/// to end the round after the other has died.
	/// </summary>
	protected float maxHeightReached;

	protected Dictionary<PlayerController, float> heightReachedPerPlayer = new Dictionary<PlayerController, float>();

	/// <summary>
	/// Marks players whose death was already handled by PlayerDiedBSRPC, so PlayerDiedRPC skips
	/// them and each death is processed once.
	/// </summary>
	protected Dictionary<PlayerController, bool> newDiedMethodCalled = new Dictionary<PlayerController, bool>();

	protected override void Awake()
	{
		base.Awake();
		heightReachedPerPlayer = new Dictionary<PlayerController, float>();
	}

	public override void OnPlayerHasAwaken(PlayerController pc)
	{
		base.OnPlayerHasAwaken(pc);
		// Dictionary.Add throws if the same controller wakes twice, so each player must be
		// reported once per instance.
		heightReachedPerPlayer.Add(pc, 0f);
		newDiedMethodCalled.Add(pc, false);
	}

	public override void OnPlayerFallThroughHole(PlayerController aPlayerController, Vector3 respawnPosition)
	{
		AchievementManager.AchFeltInFireCheck(1);
		aPlayerController.NView.RPC("StartKillPlayerRPC", RPCMode.All);
	}

	/// <summary>
	/// Runs per frame for the whole round: it waits for two players, keeps heights at zero until
	/// someone jumps, then keeps per-player and overall maxima and ends the round when a survivor
	/// passes a dead opponent.
	/// </summary>
	protected virtual IEnumerator SetHeights()
	{
		while (playerControllers.Count < 2)
		{
			yield return null;
		}
		// Heights are forced to zero while neither player has jumped, so movement before the first
		// jump never counts.
		while (!gc.playerController.HadFirstJumped && !RemotePlayerController.HadFirstJumped)
		{
			foreach (PlayerController pc in playerControllers)
			{
				heightReachedPerPlayer[pc] = 0f;
				DebugMuffin.LogBari("Resetting height");
			}
			yield return null;
		}
		UpdateInGameMuffinCount();
		while (base.gameObject.activeInHierarchy)
		{
			foreach (PlayerController pc in playerControllers)
			{
				if (!pc.HadFirstJumped)
				{
					continue;
				}
				// Height is measured from a fixed base offset. For example, a player at y
				// 10.5915878 scores 10.0.
				float height = pc.XForm.position.y - initialHeight;
				if (!(height > heightReachedPerPlayer[pc]))
				{
					continue;
				}
				heightReachedPerPlayer[pc] = height;
				if (!(maxHeightReached < height))
				{
					continue;
				}
				maxHeightReached = height;
				// A death has already happened, and this player just passed the overall max, so
				// the survivor has outclimbed the dead player. For example, remote dies at 12.0
				// and local reaches 12.3: local's height is sent, local is deactivated and the
				// death screen opens.
				if (deadPlayers > 0)
				{
					if (!pc.IsRemote)
					{
						if (Network.isServer)
						{
							NView.RPC("SetRemoteHeightRPC", RPCMode.Others, heightReachedPerPlayer[pc]);
						}
						else
						{
							NView.RPC("SetRemoteHeightRPC", RPCMode.Server, heightReachedPerPlayer[pc]);
						}
					}
					NView.RPC("DeactivatePlayerRPC", RPCMode.All, pc.PlayerID);
					ShowDeathScreen();
				}
			}
			if (IsPlayerInSuddenDeathZone())
			{
				gc.LevelModuleController.StartSuddenDeathAlert();
			}
			else
			{
				gc.LevelModuleController.StopSuddenDeathAlert();
			}
			UpdateInGameMuffinCount();
			yield return null;
		}
	}

	/// <summary>
	/// Only the server picks modules. It sends the index returned by its own SpawnModule call, so
	/// clients spawn the same module.
	/// </summary>
	public override void SpawnLevelModule()
	{
		if (Network.isServer)
		{
			int moduleIndex = gc.LevelModuleController.SpawnModule(-1);
			NView.RPC("SpawnPlatformRPC", RPCMode.Others, moduleIndex);
		}
	}

	[RPC]
	public void SpawnPlatformRPC(int moduleIndex)
	{
		gc.LevelModuleController.SpawnModule(moduleIndex);
	}

	/// <summary>
	/// Receives the opponent's height, mirroring the survivor branch in SetHeights: if the new
	/// value raises the overall max after a death, this peer also opens the death screen.
	/// </summary>
	[RPC]
	public void SetRemoteHeightRPC(float height)
	{
		heightReachedPerPlayer[RemotePlayerController] = height;
		UpdateInGameMuffinCount();
		if (maxHeightReached < height)
		{
			maxHeightReached = height;
			if (deadPlayers > 0)
			{
				ShowDeathScreen();
			}
		}
	}

	protected override void ShowDeathScreen()
	{
		gc.currCamera.EnterPauseMenu(true);
		gc.currCamera.TargetTransform = gc.playerController.transform;
		// Sends the local height to the other side so both peers show the same final heights. The
		// server sends to every other peer, and a client sends to the server.
		if (Network.isServer)
		{
			NView.RPC("EnterDeathScreenWithHeightSync", RPCMode.Others, heightReachedPerPlayer[gc.playerController]);
		}
		else
		{
			NView.RPC("EnterDeathScreenWithHeightSync", RPCMode.Server, heightReachedPerPlayer[gc.playerController]);
		}
		base.ShowDeathScreen();
	}

	[RPC]
	public void EnterDeathScreenWithHeightSync(float height)
	{
		if (heightReachedPerPlayer[RemotePlayerController] < height)
		{
			heightReachedPerPlayer[RemotePlayerController] = height;
			if (maxHeightReached < height)
			{
				maxHeightReached = height;
			}
		}
		base.ShowDeathScreen();
	}

	public override void OnPlayerDied(PlayerController aPC)
	{
		// Only the peer that owns the dead player sends the RPCs, and RPCMode.All also runs them
		// locally. PlayerDiedBSRPC goes first and sets the flag that makes PlayerDiedRPC return
		// early.
		if (!aPC.IsRemote)
		{
			NView.RPC("PlayerDiedBSRPC", RPCMode.All, aPC.PlayerID, heightReachedPerPlayer[aPC]);
			NView.RPC("PlayerDiedRPC", RPCMode.All, aPC.PlayerID);
		}
		if (Network.isServer)
		{
			Instantiator.Instance.ResetEnemySpawner = true;
		}
	}

	[RPC]
	protected virtual void PlayerDiedBSRPC(int aPlayerID, float heightReached)
	{
		PlayerController playerController = playerControllers[aPlayerID];
		newDiedMethodCalled[playerController] = true;
		if (!playerController.IsRemote)
		{
			gc.StopCoroutine("DisplayPerkButtonWhenSlowdownIsAvailableAgain");
			MuffinsGatheredWithoutEnemyKill = 0;
			StartCoroutine("SendAchievements");
		}
		loadedPlayers.Remove(playerController);
		if (heightReachedPerPlayer[playerController] < heightReached)
		{
			heightReachedPerPlayer[playerController] = heightReached;
			if (maxHeightReached < heightReached)
			{
				maxHeightReached = heightReached;
			}
		}
		// The dead player is below the max, so the opponent already climbed higher and the round
		// ends for everyone. For example, dying at 8.0 when the max is 10.0 deactivates both
		// players.
		if (heightReachedPerPlayer[playerController] < maxHeightReached)
		{
			foreach (PlayerController player in playerControllers)
			{
				DeactivatePlayerRPC(player.PlayerID);
				player.DetonateEggsAndMines();
				DebugMuffin.LogBari("deactivating: " + player.name);
			}
			ShowDeathScreen();
		}
		else if (deadPlayers > 0)
		{
			ShowDeathScreen();
		}
		else
		{
			gc.textMultiplayerNotifications.gameObject.SetActive(true);
			if (playerController.IsRemote)
			{
				GeneralPurposeVariables.OtherPlayerDied = true;
				gc.textMultiplayerNotifications.SetText(Language.Instance.GetText("OPPONENT_DIED") + "\n" + Language.Instance.GetText("GO_HIGHER_THAN_YOUR_OPPONENT"), forceNoUnicodeBypass: true);
			}
			else
			{
				gc.currCamera.TargetTransform = RemotePlayerController.transform;
				gc.textMultiplayerNotifications.SetText(Language.Instance.GetText("WAITING_FOR_OPPONENT_TO_FINISH_ROUND"), forceNoUnicodeBypass: true);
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
		if (newDiedMethodCalled[playerController])
		{
			return;
		}
		if (!playerController.IsRemote)
		{
			gc.StopCoroutine("DisplayPerkButtonWhenSlowdownIsAvailableAgain");
			MuffinsGatheredWithoutEnemyKill = 0;
			StartCoroutine("SendAchievements");
		}
		loadedPlayers.Remove(playerController);
		if (heightReachedPerPlayer[playerController] < maxHeightReached)
		{
			foreach (PlayerController player in playerControllers)
			{
				DeactivatePlayerRPC(player.PlayerID);
				player.DetonateEggsAndMines();
				DebugMuffin.LogBari("deactivating: " + player.name);
			}
			ShowDeathScreen();
		}
		else if (deadPlayers > 0)
		{
			ShowDeathScreen();
		}
		else
		{
			gc.textMultiplayerNotifications.gameObject.SetActive(true);
			if (playerController.IsRemote)
			{
				GeneralPurposeVariables.OtherPlayerDied = true;
				gc.textMultiplayerNotifications.SetText(Language.Instance.GetText("OPPONENT_DIED") + "\n" + Language.Instance.GetText("GO_HIGHER_THAN_YOUR_OPPONENT"), forceNoUnicodeBypass: true);
			}
			else
			{
				gc.currCamera.TargetTransform = RemotePlayerController.transform;
				gc.textMultiplayerNotifications.SetText(Language.Instance.GetText("WAITING_FOR_OPPONENT_TO_FINISH_ROUND"), forceNoUnicodeBypass: true);
			}
		}
		deadPlayers++;
		playerController.Deactivate();
		playerController.DetonateEggsAndMines();
	}

	/// <summary>
	/// Writes the local height on the first line and the opponent's on the second, each with one
	/// decimal, for example "12.3 m\n7.0 m". It shows zeros until both controllers exist.
	/// </summary>
	public override void UpdateInGameMuffinCount()
	{
		if (playerControllers.Count < 2)
		{
			gc.inGameMuffinCount.SetText("0 m\n0 m", forceNoUnicodeBypass: true);
		}
		else
		{
			gc.inGameMuffinCount.SetText(heightReachedPerPlayer[gc.playerController].ToString("0.0") + " m\n" + heightReachedPerPlayer[RemotePlayerController].ToString("0.0") + " m", forceNoUnicodeBypass: true);
		}
	}

	protected override void ComputeScore()
	{
		bool isDraw = false;
		// Heights are compared exactly. Only identical values count as a draw, and a draw awards
		// no win.
		if (heightReachedPerPlayer[gc.playerController] == heightReachedPerPlayer[RemotePlayerController])
		{
			gc.popUpSystem.AddSimpleMessage(Language.Instance.GetText("DRAW"), OnGoingSoloDismiss, gc.popUpSystem.popupSimple, false);
			gc.popUpSystem.ShowAllMessages();
			isDraw = true;
		}
		else if (heightReachedPerPlayer[gc.playerController] > heightReachedPerPlayer[RemotePlayerController])
		{
			gc.popUpSystem.AddSimpleMessage(Language.Instance.GetText("YOU_WIN_THIS_BEANSTALK_ROUND"), OnGoingSoloDismiss, gc.popUpSystem.popupSimple, false);
			gc.popUpSystem.ShowAllMessages();
		}
		else
		{
			gc.popUpSystem.AddSimpleMessage(Language.Instance.GetText("YOU_LOST_THIS_BEANSTALK_ROUND"), OnGoingSoloDismiss, gc.popUpSystem.popupSimple, false);
			gc.popUpSystem.ShowAllMessages();
		}
		Instantiator.Instance.ResetEnemySpawner = true;
		foreach (PlayerController playerController in playerControllers)
		{
			// The round goes to the player whose height equals maxHeightReached. Reaching
			// matchesNeededToWin shows the final popup and resets every player's wins and the
			// round number.
			if (!isDraw && heightReachedPerPlayer[playerController] == maxHeightReached)
			{
				versusWins[playerController]++;
				if (versusWins[playerController] >= matchesNeededToWin)
				{
					string messageTxt = ((!playerController.IsRemote) ? Language.Instance.GetText("YOU_WIN") : Language.Instance.GetText("YOU_LOSE"));
					gc.popUpSystem.AddPopupWithButtonsMessage(messageTxt, new EventHandler[3] { OnRematchClicked, OnNewStageClicked, OnbuttonQuitYesPressed }, gc.popUpSystem.popupWithThreeButtons, gc.soundPop);
					gc.popUpSystem.ShowAllMessages();
					foreach (PlayerController player in playerControllers)
					{
						versusWins[player] = 0;
					}
					roundNumber = 1;
				}
			}
			muffinsPerPlayer[playerController] = 0;
			// Heights and muffin counts are cleared after scoring, so the next round starts from
			// zero.
			heightReachedPerPlayer[playerController] = 0f;
		}
	}

	/// <summary>
	/// Ignores the position arguments and the collecting player. It deactivates the given muffin
	/// and spawns the next one from the type and index.
	/// </summary>
	protected override void LocalPlayerWithIDCollectedMuffin(int muffinType, int muffinIndex, float x, float y, float z, int muffinToDeactivate, int aPlayerID)
	{
		inst.DeactivateMuffin(muffinToDeactivate);
		inst.SpawnMuffin(muffinType, muffinIndex, x, y, z);
	}

	protected override void RestartLevel()
	{
		// Only the server resets the level. It resets its own module controller, tells the others
		// to do the same and restarts ModuleSpawner, which then starts gameplay on all peers.
		if (Network.isServer)
		{
			global::LevelModuleController.Instance.ResetToInitialState();
			NView.RPC("ResetToInitialStateRPC", RPCMode.Others);
			// StopCoroutine with a string only stops coroutines started by name, so ModuleSpawner
			// must be started by name, as it is here.
			StopCoroutine("ModuleSpawner");
			StartCoroutine("ModuleSpawner");
		}
	}

	[RPC]
	public void InitGameplayRPC()
	{
		base.RestartLevel();
		maxHeightReached = 0f;
		heightReached = 0f;
		maxCollectedMuffins = 0;
		foreach (PlayerController playerController in playerControllers)
		{
			heightReachedPerPlayer[playerController] = 0f;
			muffinsPerPlayer[playerController] = 0;
			newDiedMethodCalled[playerController] = false;
		}
		UpdateInGameMuffinCount();
		StopCoroutine("SetHeights");
		StartCoroutine("SetHeights");
	}

	protected virtual IEnumerator ModuleSpawner()
	{
		// Two modules are spawned before gameplay starts, so there is ground ahead of the players
		// at the start.
		SpawnLevelModule();
		SpawnLevelModule();
		NView.RPC("InitGameplayRPC", RPCMode.All);
		while (base.gameObject.activeInHierarchy)
		{
			foreach (PlayerController pc in playerControllers)
			{
				// A module is spawned for each jumping player above the spawn height but below the
				// active muffin, so two players can cause two spawns in one frame.
				if (pc.HadFirstJumped && pc.XForm.position.y > gc.LevelModuleController.SpawnHeight && pc.XForm.position.y < GetActiveMuffinPos().y)
				{
					SpawnLevelModule();
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Returns the position of the first active normal muffin. When none is active it returns
	/// Vector3.zero, so ModuleSpawner then compares player heights against y 0.
	/// </summary>
	protected virtual Vector3 GetActiveMuffinPos()
	{
		foreach (MuffinScript item in Instantiator.Instance.normalMuffins.Items)
		{
			if (item.gameObject.activeInHierarchy)
			{
				return item.transform.position;
			}
		}
		return Vector3.zero;
	}

	protected override void ShowHighScoreIfNecessary(bool newHighScore)
	{
		if (newHighScore)
		{
			int levelNum = GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 2;
			int finalHighScore = prefsKeeper.LevelHighScore;
			int numStarsToShow = DifficultyManager.StarsToShowBasedOnLevelHighscore(levelNum, finalHighScore);
			// The int high score is formatted with one decimal, so a score of 15 shows as "15.0".
			gc.popUpSystem.AddHighScoreMessage(numStarsToShow, finalHighScore, Language.Instance.GetText("LEVEL_NAME_" + (gc.LEVEL_ACTUALLY_LOADED - 2)) + " " + Language.Instance.GetText("LEVEL") + ":", finalHighScore.ToString("0.0"), OnPopUpHideOnClickClicked, GamePlayController.Instance.popUpSystem.popupHighScore, gc.popUpSystem.soundAchivement);
			gc.popUpSystem.ShowAllMessages();
		}
	}

	protected override bool PrepareToEnterDeathScreen()
	{
		gc.pauseMenuController.MuffinCountSet(muffinsGathered);
		return IsAnewHighScore(heightReachedPerPlayer[gc.playerController]);
	}

	protected bool IsAnewHighScore(float height)
	{
		string highScoreKey = "LevelHighScore_" + (GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 2);
		float highScore = prefsKeeper.LevelHighScore;
		// The float height is compared with the stored int, and the floored value is saved. For
		// example, 15.7 beats a record of 12 and stores 15.
		if (height > highScore)
		{
			highScore = height;
			int flooredHeight = Mathf.FloorToInt(height);
			// Leaderboard results are posted in every mode except local co-op, but the record is
			// saved in all modes.
			if (PrefsWriter.PlayMode != PlayMode.MultiplayerCOOPLocal)
			{
				Achievements.PostLeaderboardResult(Achievements.Leaderboard.TotalMuffinsOnLevelBeanstalk, flooredHeight, false);
			}
			prefsKeeper.SetValueCSPM(highScoreKey, flooredHeight);
			prefsKeeper.LevelHighScore = flooredHeight;
			return true;
		}
		return false;
	}

	public override bool IsPlayerInSuddenDeathZone()
	{
		// Sudden death applies only while the local player is alive and the opponent has not died.
		// It is raised when the opponent is above the current module, the local player is below
		// the previous module, and more than two platforms exist.
		if (gc.playerController.Alive && !GeneralPurposeVariables.OtherPlayerDied)
		{
			LevelModule prevModule = gc.LevelModuleController.prevModule;
			LevelModule currentModule = gc.LevelModuleController.currentModule;
			if (RemotePlayerController.transform.position.y > currentModule.transform.position.y && gc.playerController.XForm.position.y < prevModule.transform.position.y && gc.LevelModuleController.PlatformCount > 2)
			{
				return true;
			}
			return false;
		}
		return false;
	}
}
