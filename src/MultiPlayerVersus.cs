using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Two players on the LAN (the server is player 0): messages are RPCs on the GamePlayController's
/// NetworkView, each player's character follows its copy (NetworkPlayerSync) and the server's
/// enemies stream their state (NetworkEnemySync). The level's tap prompt waits for both copies to
/// have loaded; a round starts when both players are ready (the tap, then the restart button).
/// </summary>
public class MultiPlayerVersus : MultiPlayer
{
	readonly bool[] readyToRestart = new bool[2];

	protected NetworkView NView { get { return networkView; } }
	protected NetworkPlayer OtherNetworkPlayer { get { return Network.connections.Length > 0 ? Network.connections[0] : Network.player; } }
	protected NetworkPlayerSync remoteNetworkPlayerSync { get { return remoteSync; } }

	// Leaves the network game (the main menu's way out of a LAN game).
	public static void Disconnect() { Network.Disconnect(); }

	protected override void Tell(string message, params object[] args)
	{
		NView.RPC(message + "RPC", RPCMode.Others, args);
	}

	public override void OnLevelSetupReady(LevelSetUp levelSetUp)
	{
		SetUpLevel(levelSetUp);
		CreatePlayer(gc.playerController);
		CreateRemotePlayer();
		gc.playerController.gameObject.AddComponent<NetworkPlayerSync>();
		remoteSync = RemotePlayerController.gameObject.AddComponent<NetworkPlayerSync>();
		AttachMuffinRadarDots();
		StartCoroutine(WaitForOtherPlayerToLoad());
	}

	IEnumerator WaitForOtherPlayerToLoad()
	{
		NView.RPC("PlayerFinishedLoadingRPC", RPCMode.Others);
		while (!GeneralPurposeVariables.OtherPlayerFinishedLoading)
			yield return null;
		gc.LoadingScreenObject.LevelWasLoaded(false);
	}

	// The copy that loaded first missed the other's word, so the first word heard is answered.
	[RPC]
	void PlayerFinishedLoadingRPC()
	{
		if (GeneralPurposeVariables.OtherPlayerFinishedLoading)
			return;
		GeneralPurposeVariables.OtherPlayerFinishedLoading = true;
		NView.RPC("PlayerFinishedLoadingRPC", RPCMode.Others);
	}

	public override void ReadyToStartLevel()
	{
		OnButtonRestartPressed();
	}

	public override void OnButtonRestartPressed()
	{
		if (solo)
			ApplicationTools.LoadLevelMainMenu(false);
		else
			NView.RPC("ThisPlayerIsReadyToRestartRPC", RPCMode.All, gc.playerController.PlayerID);
	}

	/// <summary>
	/// Once both players are ready, each copy restarts (on the beanstalk the server leads it).
	/// </summary>
	[RPC]
	void ThisPlayerIsReadyToRestartRPC(int aPlayerID)
	{
		readyToRestart[aPlayerID] = true;
		if (!readyToRestart[0] || !readyToRestart[1])
			return;
		readyToRestart[0] = readyToRestart[1] = false;
		RestartLevel();
	}

	/// <summary>
	/// The server has reset the beanstalk's sections: this copy's go back too.
	/// </summary>
	[RPC]
	void ResetToInitialStateRPC()
	{
		gc.LevelModuleController.ResetToInitialState();
	}

	protected override void RestartLevel()
	{
		base.RestartLevel();
		StartCoroutine(SpawnFirstMuffin());
	}

	protected virtual IEnumerator SpawnFirstMuffin()
	{
		if (!Network.isServer)
			yield break;
		yield return new WaitForSeconds(0.5f);
		NView.RPC("SpawnMuffinRPC", RPCMode.All, FirstMuffinArgs());
	}

	public override void OnPlayerDied(PlayerController aPC)
	{
		if (aPC.IsLocal)
			NView.RPC("PlayerDiedRPC", RPCMode.All, aPC.PlayerID);
	}

	/// <summary>
	/// The server sends its enemies' state; the client's follow it.
	/// </summary>
	public override void OnNetworkSyncScriptAwake(NetworkEnemySync sync)
	{
		sync.enabled = !Network.isServer;
	}
}
