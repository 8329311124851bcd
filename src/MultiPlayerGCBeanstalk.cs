/*
 * Runs a two-player online round in which players climb and the one who reaches the greater height
 * wins the round. Each client keeps a height for every player, updated each frame by SetHeights
 * and by messages from the peer; the server spawns level modules and sends their indexes so the
 * peer spawns the same modules. Each round starts with a handshake: the server resets modules and
 * sends ResetToInitialStateGC, the peer rebuilds and sends an acknowledgement, and
 * WaitToLoadPlayersCoroutine waits on these flags and the load flags before starting the spawner,
 * height and sync coroutines. On a death, PlayerDiedBSRPC compares heights to either end the round
 * at once or let the survivor climb until it passes the dead player's height. ComputeScore then
 * credits the round winner and resets the match once a player reaches matchesNeededToWin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class MultiPlayerGCBeanstalk : MultiPlayerGC {

	/// <summary>
	/// Subtracted from each player's y position in SetHeights, so heights are measured from this
	/// baseline.
	/// </summary>
	protected const float initialHeight = 0.5915878f;
	/// <summary>
	/// Highest height any player has reached this round; it decides who is lowest on a death and
	/// ends the round once a survivor passes it. RestartLevel sets it back to 0.
	/// </summary>
	protected float maxHeightReached=0;
	/// <summary>
	/// Entries are added in OnPlayerHasAwaken; indexing with a controller that was never added
	/// throws KeyNotFoundException.
	/// </summary>
	protected Dictionary<PlayerController, float> heightReachedPerPlayer = new Dictionary<PlayerController, float>();
	/// <summary>
	/// True while the local player has died first and is watching the opponent;
	/// ForceEnterDeathScreenGC acts only while it is set.
	/// </summary>
	protected bool waitingForOtherToFinish;

	/// <summary>
	/// Set on the server after it broadcasts the module reset, and on a peer when
	/// ResetToInitialStateRPC runs; cleared by WaitToLoadPlayersCoroutine once the handshake
	/// completes.
	/// </summary>
	private bool resetToInitialState = false;

	protected override void Awake ()
	{
		base.Awake ();
		// Starts with no player entries; OnPlayerHasAwaken uses Add, which throws if the same
		// controller is added twice.
		heightReachedPerPlayer = new Dictionary<PlayerController, float>();
	}

	/// <summary>
	/// The height is parsed with the invariant culture, so a decimal point is read the same way on
	/// every device locale.
	/// </summary>
	public void SetRemoteHeightGC(byte[] bytes) {
		string[] strHeight = StringUtils.GetStringParamsFromBytes(bytes);
		SetRemoteHeightRPC(float.Parse(strHeight[0], CultureInfo.InvariantCulture));
	}
	
	public override void SpawnLevelModule() {
		// Spawns locally, then sends the module index so the peer spawns the same module through
		// SpawnPlatformGC.
		int idx = gc.LevelModuleController.SpawnModule();
		TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes("SpawnPlatformGC", StringUtils.GetBytesFromString(idx.ToString()), true);
		
	}

	public override void OnPlayerHasAwaken (PlayerController aPlayerController)
	{
		base.OnPlayerHasAwaken (aPlayerController);
		heightReachedPerPlayer.Add(aPlayerController, 0f);
	}

	/// <summary>
	/// Stores the peer's reported height for the remote player. If that height beats the max while
	/// a player is already dead, the remote survivor has passed the dead local player, so the round
	/// ends here.
	/// </summary>
	[RPC]
	public virtual void SetRemoteHeightRPC(float height) {
		heightReachedPerPlayer[RemotePlayerController] = height;
		UpdateInGameMuffinCount();
		if(maxHeightReached < height) {
			maxHeightReached = height;
			if(deadPlayers > 0) {
				DeactivatePlayerRPC(RemotePlayerController.PlayerID);
				RemotePlayerController.DetonateEggsAndMines();
				ShowDeathScreen();
			}
		}
	}

	/// <summary>
	/// Only the local player's death is broadcast; the remote death arrives through PlayerDiedBSGC,
	/// so each client handles each death once.
	/// </summary>
	public override void OnPlayerDied (PlayerController aPC)
	{

		if(aPC.IsLocal) {
			TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes("PlayerDiedBSGC", StringUtils.GetBytesFromParams(aPC.PlayerID, heightReachedPerPlayer[aPC]));

			PlayerDiedBSRPC(aPC.PlayerID, heightReachedPerPlayer[aPC]);
		}

}
	
	public void PlayerDiedBSGC( byte[] bytes ) {
		string[] playerID_height =  StringUtils.GetStringParamsFromBytes(bytes);
		// Parameters are read as player ID then height, the order they are packed in OnPlayerDied.
		PlayerDiedBSRPC(int.Parse(playerID_height[0]),float.Parse(playerID_height[1], CultureInfo.InvariantCulture) );
	}
	
	/// <summary>
	/// Example: the local player dies at 12 while the remote player is at 15, so max is 15 and 12
	/// &lt; 15 ends the round for both. If the local player dies at 15 with the remote at 12, it is
	/// not lowest and no one is dead yet, so it waits while the remote keeps climbing.
	/// </summary>
	[RPC]
	protected virtual void PlayerDiedBSRPC(int aPlayerID, float heightReached)
	{
		DebugMuffin.LogSelneren("Players Dead: " + deadPlayers + " maxheight: " + maxHeightReached);
		PlayerController pc = playerControllers[aPlayerID];

		if(pc.IsLocal) {
			// Only the client whose own player died stops syncing and the perk coroutine and sends
			// achievements.
			StopCoroutine("SyncPlayers");
			gc.StopCoroutine("DisplayPerkButtonWhenSlowdownIsAvailableAgain");
			//submit achivements
			MuffinsGatheredWithoutEnemyKill= 0;
			StartCoroutine(SendAchievements());
		}
		loadedPlayers.Remove(pc);
		
		// A reported height can only raise the stored one, never lower it.
		if(heightReachedPerPlayer[pc] < heightReached) {
			heightReachedPerPlayer[pc] = heightReached;
			
			//update max only if the player is highter than the max
			if(maxHeightReached < heightReached) {
				maxHeightReached = heightReached;
			}
		}

		//this player has the lowest height
		if(heightReachedPerPlayer[pc] < maxHeightReached)
		{
			// Reached when this player is strictly below the max, i.e. the other player is higher,
			// so every player is deactivated and the round ends at once.
			foreach(PlayerController p in playerControllers) {
				DeactivatePlayerRPC(p.PlayerID);
				p.DetonateEggsAndMines();
			}
			ShowDeathScreen();
		} else if(deadPlayers > 0) {//the other one is already dead
			ShowDeathScreen();
		} else {
			// First death and not lowest (a tie lands here too): the round continues for the
			// survivor.
			gc.textMultiplayerNotifications.gameObject.SetActive(true);
			if(!pc.IsLocal) {
				//other player died
				GeneralPurposeVariables.OtherPlayerDied = true;
				// OtherPlayerDied turns off the sudden-death check in IsPlayerInSuddenDeathZone.
				gc.textMultiplayerNotifications.SetText(Language.Instance.GetText("OPPONENT_DIED") + "\n" + Language.Instance.GetText("GO_HIGHER_THAN_YOUR_OPPONENT"));
			}
			else {
				//waiting for the player to finish
				gc.currCamera.TargetTransform = RemotePlayerController.transform;
				// Lets the peer's ForceEnterDeathScreenGC message end this client's round later.
				waitingForOtherToFinish = true;
				gc.textMultiplayerNotifications.SetText("WAITING_FOR_OPPONENT_TO_FINISH_ROUND");
			}
		}
		
		// Incremented after the branches so the checks above see the count from before this death.
		deadPlayers++;
		DebugMuffin.LogSelneren("Player Died!");
		pc.Deactivate();
		pc.DetonateEggsAndMines();
	}
	
	protected override void ShowDeathScreen() {
		// The round ends here, so a later message from the peer does not end it again.
		waitingForOtherToFinish = false;
		gc.currCamera.EnterPauseMenu(true);
		gc.currCamera.TargetTransform = gc.playerController.transform;
		base.ShowDeathScreen();
		// Asks the peer to end its round too; the peer acts on it only while it is waiting.
		TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes("ForceEnterDeathScreenGC", new byte[1]);
	}

	/// <summary>
	/// Shows the death screen without sending ForceEnterDeathScreenGC again, so the two clients do
	/// not keep sending it back and forth.
	/// </summary>
	protected void ShowDeathScreenForRemotePlayer()
	{
		base.ShowDeathScreen();
	}

	
	/// <summary>
	/// Sent by a peer that ended its round. While waiting here, the remote player is still alive on
	/// this client, so it is removed, deactivated and counted as dead before the death screen
	/// opens.
	/// </summary>
	public void ForceEnterDeathScreenGC(byte[] bytes) {
		if(waitingForOtherToFinish) {
			waitingForOtherToFinish = false;
			PlayerController pc = RemotePlayerController;
			loadedPlayers.Remove(pc);
			
			DeactivatePlayerRPC(pc.PlayerID);
			
			foreach(PlayerController p in playerControllers) {
				p.DetonateEggsAndMines();
			}
			ShowDeathScreenForRemotePlayer();
			
			deadPlayers++;
			pc.Deactivate();
		}
	}
	
	public override void UpdateInGameMuffinCount() {
		// With fewer than two controllers both rows show zero instead of reading the two entries.
		if(playerControllers.Count < 2) {
			gc.inGameMuffinCount.SetText("0 m\n0 m");
		} else {
			// The local height is shown first, then the remote one, each to one decimal: 3.46
			// shows as "3.5 m".
			gc.inGameMuffinCount.SetText(heightReachedPerPlayer[gc.playerController].ToString("0.0") + " m\n" + heightReachedPerPlayer[RemotePlayerController].ToString("0.0") + " m"); 
		}
	}

	/// <summary>
	/// Equal heights count as a draw and credit no one. Otherwise the player whose height equals
	/// maxHeightReached gets the round. Example: with matchesNeededToWin of 2, a player's second
	/// round win opens the final popup and sets both win counts to 0 and roundNumber to 1.
	/// </summary>
	protected override void ComputeScore()
	{
		bool isDraw = false;
		if(heightReachedPerPlayer[gc.playerController] == heightReachedPerPlayer[RemotePlayerController]) {
			gc.popUpSystem.AddSimpleMessage(Language.Instance.GetText( "DRAW" ), OnGoingSoloDismiss, gc.popUpSystem.popupSimple, false );
			gc.popUpSystem.ShowAllMessages();
			isDraw = true;
		} else if(heightReachedPerPlayer[gc.playerController] > heightReachedPerPlayer[RemotePlayerController]) {
			gc.popUpSystem.AddSimpleMessage( Language.Instance.GetText( "YOU_WIN_THIS_BEANSTALK_ROUND" ), OnGoingSoloDismiss, gc.popUpSystem.popupSimple, false );
			gc.popUpSystem.ShowAllMessages();
		} else {
			gc.popUpSystem.AddSimpleMessage( Language.Instance.GetText("YOU_LOST_THIS_BEANSTALK_ROUND"), OnGoingSoloDismiss, gc.popUpSystem.popupSimple, false );
			gc.popUpSystem.ShowAllMessages();
		}

		Instantiator.Instance.ResetEnemySpawner = true;
		foreach(PlayerController pc in playerControllers) {
			// The draw check matters because on a tie both heights equal the max and both players
			// would be credited.
			if(!isDraw && heightReachedPerPlayer[pc] == maxHeightReached) {
				versusWins[pc]++;

				
				if(versusWins[pc] >= matchesNeededToWin) {
					string messageText;
					if(pc.IsLocal) {
						messageText = Language.Instance.GetText("YOU_WIN");
						AchievementManager.AchConsecutiveVersusCheck(1);
						int versuswons = AchievementManager.AchTotalVersusCheck(1);
						Achievements.PostLeaderboardResult(Achievements.Leaderboard.TotalOnlineVersusWins, versuswons, false);
					} else {
						messageText = Language.Instance.GetText("YOU_LOSE");
						AchievementManager.AchConsecutiveVersusCheckReset();
					}
					gc.popUpSystem.AddPopupWithButtonsMessage( messageText, new System.EventHandler[] { OnRematchClicked, OnNewStageClicked, OnbuttonQuitYesPressed }, gc.popUpSystem.popupWithThreeButtons, gc.soundPop );
					gc.popUpSystem.ShowAllMessages();
					
					foreach(PlayerController p in playerControllers) {
						versusWins[p]=0;
					}
					roundNumber = 1;
				}
			}
		}
	}

	/// <summary>
	/// Only swaps the muffin objects; no per-player muffin count changes here.
	/// </summary>
	protected override void LocalPlayerWithIDCollectedMuffin (int muffinType, int muffinIndex, float x, float y, float z, int muffinToDeactivate, int aPlayerID)
	{
		inst.DeactivateMuffin( muffinToDeactivate );
		inst.SpawnMuffin(muffinType, muffinIndex, x, y, z ); // spawns a random muffin on the index
	}
	
	/// <summary>
	/// Clears every height and muffin count and stops waiting, so the next round starts from zero
	/// with the camera on the local player.
	/// </summary>
	protected override void RestartLevel() {
		base.RestartLevel();
		heightReached = 0;
		maxHeightReached = 0;
		maxCollectedMuffins = 0;
		foreach(PlayerController pc in playerControllers) {
			heightReachedPerPlayer[pc] = 0;
			muffinsPerPlayer[pc] = 0;
		}

		UpdateInGameMuffinCount();
		waitingForOtherToFinish = false;
		gc.currCamera.TargetTransform = gc.playerController.transform;
	}

	protected override IEnumerator InitPlayers() {
		// Server only: resets modules, spawns two and sends their indexes, then sends its own
		// acknowledgement to the peer.
		if (isOnlineMultiplayerServer) {
			LevelModuleController.Instance.ResetToInitialState();
			int m1 = gc.LevelModuleController.SpawnModule();
			int m2 = gc.LevelModuleController.SpawnModule();

			TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes(
				"ResetToInitialStateGC", StringUtils.GetBytesFromParams(m1, m2)
			);
		
			TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes("ResetToInitialStateAckGC", new byte[1]);
			resetToInitialState = true;
		}
		// Both sides block here until both reset flags are set.
		yield return StartCoroutine(SpawnTimeOut());
		foreach (PlayerController pc in playerControllers) {
			if (networkPlayerSyncGCForRemotePlayer && !pc.IsLocal) {
				// Moves the remote player's synced position to the spawn point for its player ID.
				networkPlayerSyncGCForRemotePlayer.ResetPosition(gc.playerSpawnPositions[pc.PlayerID].position);
			}
		}
		// Server only: every player is activated on both clients before any is initialized.
		if (isOnlineMultiplayerServer) {
			foreach (PlayerController pc in playerControllers) {
				TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes(
					"ActivatePlayerGC", StringUtils.GetBytesFromString(pc.PlayerID.ToString())
				);
				ActivatePlayerRPC(pc.PlayerID);
			}
			yield return StartCoroutine(WaitToActivatePlayersCoroutine());
			foreach (PlayerController pc in playerControllers) {
				TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes(
					"InitPlayerGC", StringUtils.GetBytesFromString(pc.PlayerID.ToString())
				);
				InitPlayerRPC(pc.PlayerID);
			}
		} else {
			yield return StartCoroutine(WaitToActivatePlayersCoroutine());
		}
	}

	/// <summary>
	/// Checks once per frame, with no time limit, until both reset flags are set.
	/// </summary>
	private IEnumerator SpawnTimeOut() {
		while(!resetToInitialStateAckGC || !resetToInitialState) {
			DebugMuffin.LogSelneren("Waiting for modules");
			yield return null;
		}
	}

	/// <summary>
	/// Waits for the two load flags and the two reset flags, then clears all four so the next
	/// round's handshake starts again from false.
	/// </summary>
	protected override IEnumerator WaitToLoadPlayersCoroutine() {
		yield return StartCoroutine(ShowRoundNumber());
		while(!otherPlayerHasLoaded || !otherPlayerHasLoadedAck || !resetToInitialState || !resetToInitialStateAckGC) {
			yield return null;
		}
		
		otherPlayerHasLoaded = false;
		otherPlayerHasLoadedAck = false;
		resetToInitialStateAckGC = false;
		resetToInitialState = false;

		StartSpawningMuffins();

		if(networkPlayerSyncGCForRemotePlayer) {
			networkPlayerSyncGCForRemotePlayer.enabled = true;
			networkPlayerSyncGCForRemotePlayer.SyncPosition = true;
		}



		//this object has to be a sub object of the server
		if(isOnlineMultiplayerServer) {
			// Only the server spawns modules; the peer follows through SpawnPlatformGC. Stopping
			// before starting prevents two copies from running.
			StopCoroutine("ModuleSpawner");
			StartCoroutine("ModuleSpawner");
		}

		StopCoroutine("SetHeights");
		StartCoroutine("SetHeights");
		StopCoroutine("SyncPlayers");
		StartCoroutine("SyncPlayers");
		
		TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes("OtherPlayerReadyToSpawnEnemiesGC", new byte[1]);
		// Zeroed at round start so deaths from the last round do not count.
		deadPlayers = 0;


	}
	
	/// <summary>
	/// On first load both reset flags are set here, so the first WaitToLoadPlayersCoroutine waits
	/// only on the load flags.
	/// </summary>
	protected override IEnumerator InitialWaitForPlayersToInitialize()
	{
        if (gc.LoadingScreenObject)
		    gc.LoadingScreenObject.ShowWaitingForOtherPlayers();
        if (gc.LoadingScreenObject)
		    gc.LoadingScreenObject.StartCoroutine("ShowForceDisconnect");

		yield return StartCoroutine( WaitToLoadLevel() );
		
		CreatePlayer( gc.playerController );
		
		CreateRemotePlayer();
		
		gc.SetPrefsForLocalUnlockedCharacters();
		
		InitializePlayerIndependentStuff();
		
		resetToInitialState = true;
		resetToInitialStateAckGC = true;
		
		yield return StartCoroutine(WaitToLoadPlayersCoroutine());

		
		SetCharacterProperties();
		SortPlayers();
		SetPlayersAura();
		InitializePerks();
		
		// Without a loading screen the level starts directly.
		if( gc.LoadingScreenObject )
			gc.LoadingScreenObject.LevelWasLoaded(true);
		else
		{
			DebugMuffin.LogWarning("no loading screen found");
			ReadyToStartLevel();
		}
	}

	/// <summary>
	/// Each frame, each player that has jumped and sits above SpawnHeight and below the first
	/// active muffin triggers a module spawn; with no active muffin that bound is 0. Two qualifying
	/// players spawn two modules in one frame.
	/// </summary>
	protected virtual IEnumerator ModuleSpawner() {
		while(gameObject.activeInHierarchy) {
			foreach(PlayerController pc in playerControllers) {
				if(pc.HadFirstJumped) {
					if(pc.XForm.position.y > gc.LevelModuleController.SpawnHeight
					   && pc.XForm.position.y < GetActiveMuffinPos().y) {
						SpawnLevelModule();
					}
				}
			}
			yield return null;
		}
	}

	protected virtual IEnumerator SetHeights() {
		//check when players are synched
		while(playerControllers.Count < 2) {
			yield return null;
		}
		// Heights stay at 0 while neither player has jumped yet.
		while(!GamePlayController.Instance.playerController.HadFirstJumped && !RemotePlayerController.HadFirstJumped) {
			foreach(PlayerController pc in playerControllers) {
				heightReachedPerPlayer[pc] = 0;
			}
			yield return null;
		}


		foreach(PlayerController pc in playerControllers) {
			heightReachedPerPlayer[pc] = 0;
			DebugMuffin.LogSelneren("Resetting height");
		}
		UpdateInGameMuffinCount();
		while(gameObject.activeInHierarchy) {
			foreach(PlayerController pc in playerControllers) {
				if(pc.HadFirstJumped) {
					// Example: a y of 10.5915878 gives a height of 10.
					float height = pc.XForm.position.y - initialHeight;
					
					if(height > heightReachedPerPlayer[pc]) {
						
						heightReachedPerPlayer[pc] = height;
						
						//update max only if the player is highter than the max
						if(maxHeightReached < height) {
							maxHeightReached = height;
							// After a death, a survivor that passes the max ends the round. Only
							// the client that owns this player sends its final height, and the
							// deactivation is applied locally and sent to the peer.
							if(deadPlayers > 0) {
								if(pc.IsLocal) {
									TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes("SetRemoteHeightGC", StringUtils.GetBytesFromParams(heightReachedPerPlayer[pc]));
									DebugMuffin.LogSelneren("Deactivating player because it reached higher than the other dead player");
								}
								//more than a player has died, so this one the last remaining, but i didnt call the function, deactivate it
								DeactivatePlayerRPC(pc.PlayerID);
								TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes("DeactivatePlayerGC", StringUtils.GetBytesFromString(pc.PlayerID.ToString()));
								ShowDeathScreen();
							}
						}
					}
				}
			}

			// Checked every frame, so the alert stops as soon as the condition no longer holds.
			if( IsPlayerInSuddenDeathZone() ) {
				gc.LevelModuleController.StartSuddenDeathAlert();
			} else {
				gc.LevelModuleController.StopSuddenDeathAlert();
			}
			
			UpdateInGameMuffinCount();
			yield return null;
		}
		
	}

	/// <summary>
	/// Only the local player's fall is handled: the kill is sent to the peer, then started locally.
	/// </summary>
	public override void OnPlayerFallThroughHole(PlayerController aPlayerController, Vector3 respawnPosition)
	{
		if(aPlayerController.IsLocal) {
			AchievementManager.AchFeltInFireCheck(1);

			TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes( "StartKillPlayerGC", new byte[1]);
			
			aPlayerController.StartKillPlayerRPC();
		}
	}
	
	
	
	
	/// <summary>
	/// Returns the position of the first active normal muffin, or Vector3.zero if none is active.
	/// </summary>
	private Vector3 GetActiveMuffinPos() {
		foreach( MuffinScript item in Instantiator.Instance.normalMuffins.Items )
		{
			if( item.gameObject.activeInHierarchy )
			{
				return item.transform.position;
			}
		}
		return Vector3.zero;	
	}



	public void ResetToInitialStateAckGC(byte[] bytes) {
		resetToInitialStateAckGC = true;
	}
	
	/// <summary>
	/// Reads the two module indexes in the order InitPlayers packed them.
	/// </summary>
	public void ResetToInitialStateGC(byte[] bytes) {
		string[] strIndexes =  StringUtils.GetStringParamsFromBytes(bytes);
		int m1 = int.Parse(strIndexes[0]);
		int m2 = int.Parse(strIndexes[1]);
		ResetToInitialStateRPC(m1,m2);
	}
	
	public void SpawnPlatformGC(byte[] bytes) {
		string[] strIndex =  StringUtils.GetStringParamsFromBytes(bytes);
		SpawnPlatformRPC(int.Parse(strIndex[0]));
	}

	/// <summary>
	/// Peer side: rebuilds the same two modules, then acknowledges so the server's SpawnTimeOut can
	/// finish.
	/// </summary>
	[RPC]
	private void ResetToInitialStateRPC(int m1, int m2)
	{
		resetToInitialState = true;
		gc.LevelModuleController.ResetToInitialState();
		
		gc.LevelModuleController.SpawnModule(m1);
		gc.LevelModuleController.SpawnModule(m2);
		TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes("ResetToInitialStateAckGC", new byte[1]);
	}
	
	[RPC]
	public void SpawnPlatformRPC(int moduleIndex)
	{
		DebugMuffin.LogSelneren("Msg received to spawn platform: " + moduleIndex);
		gc.LevelModuleController.SpawnModule(moduleIndex);
	}
	
	
	protected override void ShowHighScoreIfNecessary(bool newHighScore ) //this is the "just" text for notifying the player, not the profile
	{
		if( newHighScore )
		{			
			int userLevelHighScoreInt = prefsKeeper.LevelHighScore;
			// The same LEVEL_ACTUALLY_LOADED - 2 index is used for the level name here and for the
			// preference key in IsAnewHighScore.
			int countStarsNewHighScore = DifficultyManager.StarsToShowBasedOnLevelHighscore(GamePlayController.Instance.LEVEL_ACTUALLY_LOADED-2, userLevelHighScoreInt);

			gc.popUpSystem.AddHighScoreMessage( 
			                                   countStarsNewHighScore, userLevelHighScoreInt,
			                                  Language.Instance.GetText( "LEVEL_NAME_" + (gc.LEVEL_ACTUALLY_LOADED-2) ) + " " + Language.Instance.GetText( "LEVEL" )+ ":",
			                                  userLevelHighScoreInt.ToString("0.0"),OnPopUpHideOnClickClicked,
			                                  GamePlayController.Instance.popUpSystem.popupHighScore, gc.popUpSystem.soundAchivement);
			gc.popUpSystem.ShowAllMessages();	
		}
	}

	/// <summary>
	/// Sets the muffin count on the pause menu, then reports whether the local height is a new high
	/// score.
	/// </summary>
	protected override bool PrepareToEnterDeathScreen()
	{
		gc.pauseMenuController.MuffinCountSet( muffinsGathered );

		return IsAnewHighScore(heightReachedPerPlayer[gc.playerController]);
	}

	/// <summary>
	/// The height is floored before it is stored and posted: 12.7 against a stored 12 returns true
	/// and stores 12. The last leaderboard argument is true only in online coop mode.
	/// </summary>
	protected bool IsAnewHighScore( float height ) //returns if there was a new high score
	{
		string aKeyString = "LevelHighScore_" + ( GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 2);
		
		float highScoreBefore = prefsKeeper.LevelHighScore;
		
		if( height > highScoreBefore )
		{
			highScoreBefore = height;
			int newIntpref = Mathf.FloorToInt(height); //little improvement, to show the same number
			Achievements.PostLeaderboardResult(Achievements.Leaderboard.TotalMuffinsOnLevelBeanstalk, newIntpref, PrefsWriter.PlayMode == PlayMode.MultiplayerCOOPOnline);
			
			prefsKeeper.SetValueCSPM<int>(aKeyString, newIntpref);
			prefsKeeper.LevelHighScore = newIntpref; //also update preferences class
			
			
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// True only while the local player is alive, the other player has not died, the remote player
	/// is above the current module, the local player is below the previous module, and there are
	/// more than two platforms.
	/// </summary>
	public override bool IsPlayerInSuddenDeathZone()
	{

		if(gc.playerController.Alive && !GeneralPurposeVariables.OtherPlayerDied) {
			LevelModule prev = gc.LevelModuleController.prevModule;
			LevelModule curr = gc.LevelModuleController.currentModule;
			if(RemotePlayerController.transform.position.y > curr.transform.position.y) {
				if(gc.playerController.XForm.position.y < prev.transform.position.y && gc.LevelModuleController.PlatformCount > 2) {
					return true;
				}
			}
		}
		return false;
	}

}
