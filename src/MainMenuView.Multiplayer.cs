using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

using System.Security;

public partial class MainMenuView : MonoBehaviour, OuyaSDK.IGetProductsListener, OuyaSDK.IPurchaseListener {
	
	#region CONNECT_AND_SEARCH_FOR_SERVERS
	
	#region INCOMING_CONNECTIONS
	
	private void OnPlayerConnected( NetworkPlayer player ) {
		if( Network.isServer ) {
            if(Network.connections.Length > maxNetworkPlayers) {
                netView.RPC( "DisconnectFromServerRPC", player );
            }
            else {
                if(Network.connections.Length == maxNetworkPlayers) {
                    lanBroadcastService.StopBroadCasting();
                    textServerIP.gameObject.SetActive(false);
                }
                SendLevelStatusesToPeer();
                string serverName = ConditionalCompile.DeviceName + "^" + 8;
                netView.RPC( "SendServerDataToClientRPC", player, serverName, Network.connections.Length, Network.player.ipAddress, PrefsWriter.GetValue<bool>( "PrestigeMode", false ) );
                netView.RPC("ScrollListIndexChangedRPC", RPCMode.Others, levelSelectScrollListWL.ScrollPosition);
            }
		}
	}
	
	private void OnServerFound(string serverIP, string message) {
		
		if(!IsWellFormedHostMessage(message)) {
			return;
		}
		
		bool found = false;
		for( int i = 0; i < hostInfoMessagesReceived.Count; ++i ) {
			if(hostInfoMessagesReceived[i].serverIP.Equals(serverIP)) {
				found = true;
				hostInfoMessagesReceived[i] = GetHostInfo(message,serverIP);
				break;
			}
		}
		
		
		if(!found) {
			hostInfoMessagesReceived.Add( GetHostInfo(message,serverIP) );
		}
		
	}
	
	[RPC] public void DisconnectFromServerRPC() {
		if( Network.peerType != NetworkPeerType.Disconnected ) {
            MultiplayerDisconnect();
            OnDisconnectedFromServerTooManyPlayers(this, null);
        }
        else {
            DebugMuffin.LogError("should not receive this RPC unless one is connected... wtf ?");
		}
	}
    public void OnPopUpRestoreTransactionsHideClicked(object sender, System.EventArgs args) {
        ShowMainMenu(true, false);
        popUpWindow.gameObject.SetActive(false);
    }
    private void ShowMultiplayerIncompatibleVersions(bool serverShouldUpgrade, string deviceName) {
        popUpWindow.SetBackGroundButtonAction(OnPopUpHideClicked );
        popUpWindow.SetTitle(Language.Instance.GetText("INCOMPATIBLE_MULTIPLAYER_VERSION"));
        if(serverShouldUpgrade) {
            popUpWindow.SetMessage(Language.Instance.GetText("SERVER") + deviceName + Language.Instance.GetText("SHOULD_UPGRADE_TO_LATEST_VERSION"));
        } else {
            popUpWindow.SetMessage(Language.Instance.GetText("CLIENT") + deviceName + Language.Instance.GetText("SHOULD_UPGRADE_TO_LATEST_VERSION"));
        }
        popUpWindow.gameObject.SetActive(true); 
    }

    [RPC] public void SendServerDataToClientRPC( string serverName, int aConnectionOrderIndex, string serverIP, bool aPrestigeMode ) {
        string deviceName;
        int multiplayerVersion;
        ExtractNameAndVersionNumber(serverName, out deviceName, out multiplayerVersion); 
        PrefsWriter.SetPlayerIDAndName( 0, deviceName, aPrestigeMode, multiplayerVersion ); 
        serverConnectedToInfo.serverName = serverName;
        PrefsWriter.SetValue<int>( "ConnectionIndex", aConnectionOrderIndex );
        serverConnectedToInfo.notSet = false;
        
        PrefsWriter.SetValue<string>("PR_LastUsedIp", serverIP );
        SendLevelStatusesToPeer();
        netView.RPC( "TellEveryonePlayerInfoRPC", RPCMode.All, 
                    aConnectionOrderIndex, 
                    ConditionalCompile.DeviceName + "^" + 8, PrefsWriter.GetValue<bool>( "PrestigeMode", false ) );
        
    }

    private void SendLevelStatusesToPeerGC(string s) {
        TestGCWithRPC.Instance.SendMessageToAllPeersWithString("UpdateRemoteLevelStatusGC", s, false);
    }

    private string GetLevelStatuses() {
        System.Text.StringBuilder levelString = new System.Text.StringBuilder(string.Empty);
        for(int i = 0; i < 9; ++i) {
            levelString.Append((PrefsWriter.GetValueCSPM<bool>("LevelUnlocked" + i, false) &&  (!GConst.DemoModeLevels || i < 4)) ? 1 : 0);
            levelString.Append(",");
        }
        if(levelString.Length > 1) levelString.Remove(levelString.Length - 1, 1);
        return levelString.ToString();
    }

    public void UpdateRemoteLevelStatusGC(string data) {
        string[] stringParams = StringUtils.GetStringParamsFromString(data);
        for(int i = 0; i < stringParams.Length; ++i) {
            UpdateRemoteLevelStatusRPC("LevelUnlocked" + i, int.Parse(stringParams[i]));
        }
        levelsReceivedFromPeer = true;
        TestGCWithRPC.Instance.SendMessageToAllPeersWithString("UpdateRemoteLevelStatusAckGC", string.Empty, false);
    }

    public void UpdateRemoteLevelStatusAckGC(string data) {
        levelsReceivedFromPeerAck = true;
    }

    private void SendLevelStatusesToPeer() {
        if(Network.isServer) {
            for(int i = 0; i < 9; ++i) {
                netView.RPC("UpdateRemoteLevelStatusRPC", RPCMode.Others, "LevelUnlocked" + i, (PrefsWriter.GetValueCSPM<bool>("LevelUnlocked" + i, false) &&  (!GConst.DemoModeLevels || i < 4)) ? 1 : 0);
            }
        }
        else {
            for(int i = 0; i < 9; ++i) {
                netView.RPC("UpdateRemoteLevelStatusRPC", RPCMode.Server, "LevelUnlocked" + i, (PrefsWriter.GetValueCSPM<bool>("LevelUnlocked" + i, false) &&  (!GConst.DemoModeLevels || i < 4)) ? 1 : 0);
            }
        }
    }
    
    [RPC] public void UpdateRemoteLevelStatusRPC(string level, int value) {
        RemotePrefs.UpdateLevelStatus(level, value);
    }
    
    private void ExtractNameAndVersionNumber(string originalString, out string deviceName, out int multiplayerVersionNumber) {
        multiplayerVersionNumber = -1;
        char[] delimitationKeyWord = new char[]{ '^' };
        string[] arrayResults = originalString.Split(delimitationKeyWord);
        deviceName = arrayResults[0];
        if(arrayResults.Length > 1) {
            multiplayerVersionNumber = int.Parse(arrayResults[1]);
        }
    }

    [RPC] private void TellEveryonePlayerInfoRPC( int aIndex, string aName, bool aPrestigeMode ) {
        string deviceName;
        int multiplayerVersion;
        ExtractNameAndVersionNumber(aName, out deviceName, out multiplayerVersion);
        textMeshMultiplayerStatus.SetText( deviceName + "\n" + Language.Instance.GetText( "CONNECTED" ), true );

        if(multiplayerVersion != 8) {
            ShowMultiplayerIncompatibleVersions(false, deviceName);
            MultiplayerDisconnect();
        }
        else {
            PrefsWriter.SetPlayerIDAndName( aIndex, deviceName, aPrestigeMode, multiplayerVersion );   
            if(Network.isServer)
                RefreshSliderElements(levelSelectScrollListWL, false);
        }
	}
	#endregion
	
	#region SERVER_SETUP_AND_CLIENT_LOADING
	private void MultiplayerDisconnect() {
		MultiPlayerVersus.Disconnect();
	}
	
	public void LoadLevelAllPlayersGC(string data) {
		string[] stringParams = StringUtils.GetStringParamsFromString(data);
		LoadLevelAllPlayersRPC(stringParams[0], int.Parse(stringParams[1]));
	}
	
	[RPC] public void LoadLevelAllPlayersRPC( string aLevel, int aLevelAdditive ) {
		PrefsWriter.SetValue<int>( "LevelToLoad", aLevelAdditive );
		ShowLoadingScreen( aLevelAdditive ); 
		Application.LoadLevel( aLevel );
	}
	
	public IEnumerator CreateServer() {
		MultiplayerDisconnect();
		serverInitialized = false;
         
        float serverCreationTimer = 0;
        
		Network.InitializeSecurity();
		Network.InitializeServer( 32, LISTEN_PORT, false );
        while( !serverInitialized ) {
            serverCreationTimer += Time.deltaTime;
            if(serverCreationTimer > 4f) break;
            yield return null;
        }
        
        if(serverCreationTimer > 4f) {
            MultiplayerDisconnect();
            OnFailedToCreateServer(this, null);
            yield break;
        }
        
        lanBroadcastService.strToSend = ConditionalCompile.DeviceName + "~" + maxLevelUnlocked + "~" + 8;
        lanBroadcastService.StartAnnounceBroadCasting();

        OnServerCreated(true, null);
	}
	#endregion

	#region HOST_CONNECTIONS

    public IEnumerator PollHostList( ObjectPool<HostButton> aHostArray, TextMesh aStatusTextMesh ) {

		#if !ANDROID_AMAZON_APP_STORE
        NotificationServices.UnregisterForAllNotifications();
        #endif
		
        while( true ) {
            yield return StartCoroutine(WaitMsOrUntilStopCommand(HOST_LIST_REFRESH_RATE * 1000));
            if(!mustPollHostList) break;

            List<HostInfo> outDatedInfoMsgReceived = new List<HostInfo>();
            List<HostInfo> recentInfoMsgReceived = new List<HostInfo>();
            for( int i = 0; i < hostInfoMessagesReceived.Count; ++i ) {
                TimeSpan timeSpanSinceReceived = DateTime.Now - hostInfoMessagesReceived[i].messageReceivedTime;
                if(timeSpanSinceReceived.TotalMilliseconds > HOST_LIST_REFRESH_RATE * 1000) {
                    outDatedInfoMsgReceived.Add( hostInfoMessagesReceived[i] );
                }
                else recentInfoMsgReceived.Add(hostInfoMessagesReceived[i]);
            }

            hostInfoMessagesReceived = recentInfoMsgReceived;

            aHostArray.DeactivateChildren();
            if( hostInfoMessagesReceived.Count == 0 ) {
                aStatusTextMesh.SetText( Language.Instance.GetText( "SEARCHING_FOR_ONLINE_MATCHES" ) + "\n" + Language.Instance.GetText( "SEARCH_TIP" ), true );
            }
            else {
                aStatusTextMesh.SetText( Language.Instance.GetText( "TAP_ON_A_HOST_NAME_TO_JOIN" ), true );
            }
            for( int i = 0; i < hostInfoMessagesReceived.Count; ++i ) {
                string message = hostInfoMessagesReceived[ i ].serverName;
                HostButton aHostButton = aHostArray.GetPooledObject(true);
                aHostButton.SetMessage( message );
                aHostButton.Clear();
                aHostButton.serverIP = hostInfoMessagesReceived[ i ].serverIP;
                aHostButton.SetMaxLevelUnlockedName( hostInfoMessagesReceived[ i ].maxLevelUnlockedName );
                aHostButton.SetActive( true );
            }

            yield return null;
        }
    }
	
	public IEnumerator WaitForServerData() {
		if(waitingUntilClientReceivesServerPlayerType) {
			yield break;
		}
		waitingUntilClientReceivesServerPlayerType = true;
        float connectionTimedOutTimer = 0; 
		while( serverConnectedToInfo.notSet ) {
            connectionTimedOutTimer += Time.deltaTime;
            if(connectionTimedOutTimer > CONNECTION_TIMEOUT_LIMIT) { MultiplayerDisconnect(); break;}
			yield return null;
		}
        
        if(connectionTimedOutTimer < CONNECTION_TIMEOUT_LIMIT) {
            OnSuccessfullyConnectedToServer();
        }
        else {
            OnConnectionToServerTimedOut(this, null);
        }
			
		waitingUntilClientReceivesServerPlayerType = false;
		
    }

    private bool IsWellFormedHostMessage(string inputString) {
        if(inputString == null) return false;
        string[] arrayResults = inputString.Split(new char[]{'~'});
        int levelIndex;
        if(arrayResults.Length < 2 || !int.TryParse(arrayResults[1], out levelIndex)) return false;
        if(levelIndex < 0 || levelIndex >= GConst.LEVEL_NAMES.Length) return false;
        int versionNumber;
        if(arrayResults.Length > 2 && !int.TryParse(arrayResults[2], out versionNumber)) return false;
        return true;
    }

    private HostInfo GetHostInfo(string inputString, string serverIP) {
        char[] delimitationKeyWord = new char[]{'~'};
        string[] arrayResults = inputString.Split(delimitationKeyWord);
        HostInfo hostInfo = new HostInfo(string.Empty, false);
        hostInfo.serverName = arrayResults[0]; 
        hostInfo.maxLevelUnlockedName = GConst.LEVEL_NAMES[int.Parse(arrayResults[1])];
        if(arrayResults.Length > 2) {
            hostInfo.multiplayerVersionNumber = int.Parse(arrayResults[2]);
        }
        hostInfo.serverIP = serverIP;
        hostInfo.messageReceivedTime = DateTime.Now;
        return hostInfo;
    }

	public void StartLookingForServers( ObjectPool<HostButton> aHostArray, TextMesh aStatusTextMesh ) {
       	hostInfoMessagesReceived.Clear();
        lanBroadcastService.StartSearchBroadCasting(OnServerFound);
		mustPollHostList = true;
        StartCoroutine( DisplayHosts( aStatusTextMesh, aHostArray ) );
    }
	
	public void StopLookingForServers() {
		mustPollHostList = false;
    }
	
	public void ConnectToIP( string aIP ) {
		serverConnectedToInfo.notSet = true;
		Network.Connect( aIP, LISTEN_PORT );
		StartCoroutine( WaitForServerData() );
	}
	#endregion
	
	#region LEVEL_LOADING
	public void LoadLevelAllPlayers( string aLevel, int aLevelAdditive ) {
		netView.RPC( "LoadLevelAllPlayersRPC", RPCMode.All, aLevel, aLevelAdditive );
	}
	#endregion
	#endregion 
	
	#region MULTIPLAYER_REGION
    public virtual void OnPopUpHideClicked(object sender, System.EventArgs args) {
        popUpWindow.gameObject.SetActive(false);
        
        if(buttonBackLevelSelectWL.gameObject.activeInHierarchy) {
            lanBroadcastService.StopBroadCasting();
            ShowLevelSelectMenuWL(false, false);
            ShowLocalMultiplayerMenu(true);
        }
    }
	
	public bool IsOnlineMultiPlayerServer {
		get { return isOnlineServer; }
		set { isOnlineServer = value; }
	}
	
	public bool InitiatedOnlineMultiplayer {
		get { return initiatedOnlineMultiplayer; }
		set { initiatedOnlineMultiplayer = value; }
	}
	
	private void OnRetrieveMathesBestScoresFinished(List<GameCenterScore> scores) {
		DebugMuffin.Log("OnRetrieveMathesBestScoresFinished");
	}
	
	private void OnRetrieveMatchesBestScoresFailed(string error) {
		DebugMuffin.Log("OnRetrieveMatchesBestScoresFailed");
	}
	private void OnPlayerDisconnectedGC(string data) {
		if(buttonBackLevelSelectGC.gameObject.activeInHierarchy) {
			textMeshServerInfoGC.SetText("OTHER_PLAYER_HAS_DISCONNECTED", true);
			buttonPlayLevelSelectGC.gameObject.SetActive(false);	
		
			ResetOnlineMultiplayerVariables();
		}
		else {
			ShowLevelSelectMenu(false);
			ShowLevelSelectMenuWL(false, true);
            HideStatusMessage();
			ResetOnlineMultiplayerVariables();
			ShowMainMenu(true, false);
		}
	}

	private void OnPlayerConnectionFailed(string error) {
		
	}
	
	[RPC] public void OnPlayerConnectedGC(string data) {
		DebugMuffin.LogRenrania("OnPlayerConnectedGC");
		if(!isGCInterface)
            StartMatch();
		isGCInterface = false;
	}
	
	private IEnumerator DecideWhoIsServer() {
		while(otherDevicePerformance == -1 || !sentDevicePerformance) {
			yield return new WaitForSeconds(HOST_LIST_REFRESH_RATE);
			TestGCWithRPC.Instance.SendMessageToAllPeersWithString("SendDevicePerformanceGC", ((int) ConditionalCompile.DevicePerformanceRank).ToString(), true);
		}
        TestGCWithRPC.Instance.SendMessageToAllPeersWithString("DecideWhoIsServerGC", connectionTime.ToString(System.Globalization.CultureInfo.InvariantCulture), true);
        while(!serverDecided) {
            yield return new WaitForSeconds(HOST_LIST_REFRESH_RATE);
            TestGCWithRPC.Instance.SendMessageToAllPeersWithString("DecideWhoIsServerGC", connectionTime.ToString(System.Globalization.CultureInfo.InvariantCulture), true);
        }
		StopCoroutine("PrepareToEnterLevelSelectGC");
		StartCoroutine("PrepareToEnterLevelSelectGC");
	}
	
	public void SendDevicePerformanceGC(string date) {
		otherDevicePerformance = int.Parse(date);
		
		TestGCWithRPC.Instance.SendMessageToAllPeersWithString("SentDevicePerformanceGC", string.Empty, true);
	}
	
	public void SentDevicePerformanceGC(string date) {
		sentDevicePerformance = true;
	}
	
	public void DecideWhoIsServerGC(string date) {
		double otherConnectionTime = double.Parse(date, System.Globalization.CultureInfo.InvariantCulture);
		if((int) ConditionalCompile.DevicePerformanceRank > otherDevicePerformance) {
			IsOnlineMultiPlayerServer = false;
		}
        else if((int) ConditionalCompile.DevicePerformanceRank == otherDevicePerformance && connectionTime > otherConnectionTime) {
            IsOnlineMultiPlayerServer = false;
        }
        
        TestGCWithRPC.Instance.SendMessageToAllPeersWithString("DecidedWhoIsServerGC", connectionTime.ToString(System.Globalization.CultureInfo.InvariantCulture), true);
	}
    
    public void DecidedWhoIsServerGC(string s) {
        serverDecided = true;
    }
	
	/// <summary>
    /// This function is called when the match is created (for the joiner)
    /// </summary>
	public void GetOthersPlayModeGC(string s) {
		DebugMuffin.LogRenrania("GetOthersPlayModeGC");
		TestGCWithRPC.Instance.SendMessageToAllPeersWithString("SendPlayModeGC", ((int) PrefsWriter.PlayMode).ToString(), true);
	}
	
    /// <summary>
    /// This function is called when the match is created (for the inviter)
    /// </summary>
	public void SendPlayModeGC(string s) {
		DebugMuffin.LogRenrania("SendPlayModeGC " + (PlayMode) int.Parse(s));
        PrefsWriter.PlayMode = (PlayMode) int.Parse(s);
	}
	
	private void OnMatchmakerFoundMatch(int count) {
		DebugMuffin.LogRenrania("OnMatchmakerFoundMatch");
		isGCInterface = true;

		if(invitedToPlay) {
			TestGCWithRPC.Instance.SendMessageToAllPeersWithString("GetOthersPlayModeGC", string.Empty, true);
			invitedToPlay = false;
		}
		if(isProgrammaticRequest) {
			PrefsWriter.PlayMode = PlayMode.MultiplayerCOOPOnline;
		}
        StartMatch();
	}
	
	private void HideAllMenus() {
		ShowOnlineModeMenu(false);
		ShowLocalMultiplayerMenu(false);
		ShowLevelSelectMenu(false);
		ShowWifiLobby(false);
		ShowOptionsMenu(false);
		ShowLevelSelectMenuWL(false, true);
		ShowLevelSelectMenuGC(false, true);
		buttonBackAwesomeGames.transform.parent.gameObject.SetActive(false);
		buttonBackCharacterSlots.transform.parent.gameObject.SetActive(false);
		buttonBackPlayerModes.transform.parent.gameObject.SetActive(false);
		buttonBluetoothHelpBack.transform.parent.gameObject.SetActive(false);
		ShowCreditsMenu(false);
		ShowMultiplayerHelpMenu(false);
		ShowCostumizeButtonsPositionsMenu(false);
		ShowMainMenu(false, false);
	}
	
	private void StartMatch() {
		if(isProgrammaticRequest) {
			PrefsWriter.PlayMode = PlayMode.MultiplayerCOOPOnline;
		}
		
		HideAllMenus();
		
		iTween.StopByName(knightRed, "knightRedTween");
        knightRed.MoveTo( knightRedPosOutside.position, 0.5f, 0, EaseType.easeOutExpo,"knightRedTween" );
		iTween.StopByName(knightRed, "knightRedScaleTween");
        knightRed.ScaleTo( knightRedPosOutside.lossyScale, 0.5f, 0, EaseType.easeOutExpo,"knightRedScaleTween" );
		
		iTween.StopByName(muffinLarge, "muffinLargeTween");
        muffinLarge.MoveTo( muffinPosOutside.position, 0.5f, 0, EaseType.easeOutExpo,"muffinLargeTween" );
		
		iTween.StopByName(knightBlue, "knightBlueTween");
        knightBlue.MoveTo( knightBluePosOutside.position, 0.5f, 0, EaseType.easeOutExpo,"knightBlueTween" );
		
		ShowStatusMessage("Establishing Connection...");
		StopCoroutine("PrepareToEnterLevelSelectGC");
		showLevelSeclect = false;
		showLevelSeclectAck = false;
        otherEnteredMainMenu = false;
        otherEnteredMainMenuAck = false;
        levelsReceivedFromPeer = false;
		levelsReceivedFromPeerAck = false;
        serverDecided = false;
        otherDevicePerformance = -1;
        sentDevicePerformance = false;
        connectionTime = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds;
		IsOnlineMultiPlayerServer = true;
		StartCoroutine(DecideWhoIsServer());
	}
	
    public void EnteredMainMenuGC(string s) {
        otherEnteredMainMenu = true;
        TestGCWithRPC.Instance.SendMessageToAllPeersWithString("EnteredMainMenuAckGC", string.Empty, false);
    }
	
    public void EnteredMainMenuAckGC(string s) {
        otherEnteredMainMenuAck = true;
    }
	
	private IEnumerator PrepareToEnterLevelSelectGC() {
        yield return StartCoroutine(WaitToEnterInMainMenuCR());
		popupStatusMessage.SetMessage(Language.Instance.GetText("GATHERING_REMOTE_PLAYER_DATA"));
		SendPlayerNameToOpponent();

		yield return StartCoroutine(WaitToReceiveLevelsCR());
		popupStatusMessage.SetMessage(Language.Instance.GetText("GATHERING_UNLOCKED_LEVELS"));
		yield return StartCoroutine(WaitToShowLevelSelect());
        HideStatusMessage();
		ShowLevelSelectMenuGC(true, false);
	}
	
	private IEnumerator WaitToShowLevelSelect() {
		while(!(showLevelSeclect && showLevelSeclectAck)) {
			yield return new WaitForSeconds(0.2f);
			TestGCWithRPC.Instance.SendMessageToAllPeersWithString("ShowLevelSelectGC", string.Empty, false);
		}
	}
	
	public void ShowLevelSelectGC(string s) {
		showLevelSeclect = true;
		TestGCWithRPC.Instance.SendMessageToAllPeersWithString("ShowLevelSelectAckGC", string.Empty, false);
	}
	
	public void ShowLevelSelectAckGC(string s) {
		showLevelSeclectAck = true;
	}
	
	public void OnButtonForceDisconnectPressed(object sender, EventArgs ea) {
		
	}
	
	private void ShowStatusMessage(string message) {
		popupStatusMessage.SetMessage(message);
		popupStatusMessage.SetForceDisconnectButtonAction( OnButtonForceDisconnectPressed );
		popupStatusMessage.SetActive(true);
	}
	
	public void HideStatusMessage() {
		popupStatusMessage.SetActive(false);
	}
	
	private void SendPlayerNameToOpponent() {
		
	}
	
	public void ReceiveOpponentNameGC(string data) {
		GeneralPurposeVariables.GCOpponentName = data;
	}
	
	private IEnumerator WaitToReceiveLevelsCR() {
		string allLevelsUnlocked = GetLevelStatuses();
		while(!levelsReceivedFromPeer || !levelsReceivedFromPeerAck) {
			yield return new WaitForSeconds(0.2f);
			SendLevelStatusesToPeerGC(allLevelsUnlocked);
		}
	}
    
    private IEnumerator WaitToEnterInMainMenuCR() {
		while(!otherEnteredMainMenu || !otherEnteredMainMenuAck) {
			yield return new WaitForSeconds(0.2f);
            TestGCWithRPC.Instance.SendMessageToAllPeersWithString("EnteredMainMenuGC", string.Empty, false);
		}
	}
	
	public void ResetOnlineMultiplayerVariables() {
		receivedScrollPos = 0.0f;
		invitedToPlay = false;
		initiatedOnlineMultiplayer = false;
		IsOnlineMultiPlayerServer = false;
		isOnlineServer = false;
		isGCInterface = false;
        findMatchPressed = false;
	}
	
	private void OnMatchmakerCancelled() {
		DebugMuffin.LogRenrania("OnMatchmakerCancelled");
		ResetOnlineMultiplayerVariables();
		ShowOnlineModeMenu(true);
	}
	
	private void OnInviteRequestWasReceived() {
		DebugMuffin.LogRenrania("OnInviteRequestWasReceived");
		invitedToPlay = true;
	}
	
	private void OnFriendRequestControllerFinished() {
	}
	
	private void OnFindMatchFinished(int count) {
		DebugMuffin.LogRenrania("OnFindMatchFinished");
		ResetOnlineMultiplayerVariables();
	}
	
	private void OnFindMatchFailed(string error) {
		DebugMuffin.LogRenrania("OnFindMatchFailed");
		ResetOnlineMultiplayerVariables();
	}
	
	private void OnFindActivityForGroupFinished(int count) {
	}
	
	private void OnFindActivityForGroupFailed(string error) {
	}
	
	private void OnFindActivityFinished(int count) {
	}
	
	private void OnFindActivityFailed(string error) {
	}
	#endregion
	
	public void OnDestroy() {
        if(GConst.DemoBuild && !GConst.Use3rdPartyAppStores) {
            PlayHaven.PlayHavenManager.instance.OnBadgeUpdate -= OnPlayHavenBadgeUpdate;
        }
        if(!GConst.ChineseOnlyBuild && !GConst.UseAmazonIAP && !GConst.OuyaBuild) {
            GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSuccessfullAndroid;
            GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailedAndroid;
            GoogleIABManager.queryInventorySucceededEvent -= OnQueryProductsSuccessfull;
            GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumeSuccessfull;
            GoogleIABManager.billingSupportedEvent -= OnGoogleBillingSupported;
        }
        if(GConst.UseAmazonIAP) {
            AmazonIAPManager.purchaseFailedEvent -= OnPurchaseFailed;
            AmazonIAPManager.purchaseSuccessfulEvent -= OnPurchaseSuccessfullAmazon;
            AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= OnRestoreTransactionFailed;
            AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= OnUpdatePurchseSuccessful;
        }
        else if(GConst.OuyaBuild) {
            OuyaSDK.unregisterGetProductsListener( this );
            OuyaSDK.unregisterPurchaseListener( this );
        }
		
		lanBroadcastService.StopBroadCasting();
		lanBroadcastService.StopAllCoroutines();
		
		if(buttonLocalVersus) buttonLocalVersus.clicked -= OnButtonLocalVersusClicked;
		if(buttonLocalCoop) buttonLocalCoop.clicked -= OnButtonLocalCoopClicked;
		if(buttonBackLocalModeMenu) buttonBackLocalModeMenu.clicked -= OnButtonBackLocalModeMenuClicked;
		if(buttonOnlineVersus) buttonOnlineVersus.clicked -= OnButtonOnlineVersusClicked;
		if(buttonOnlineCoop) buttonOnlineCoop.clicked -= OnButtonOnlineCoopClicked;
		if(buttonBackOnlineModeMenu) buttonBackOnlineModeMenu.clicked -= OnButtonBackOnlineModeMenuClicked;
	}
	
	private void OnButtonBackOnlineModeMenuClicked(object sender, System.EventArgs e) {
		ShowOnlineModeMenu(false);
		ShowMainMenu(true, false);
	}
	
	private void OnButtonOnlineCoopClicked(object sender, System.EventArgs e) {
		CancelProgrammaticRequest();
		PrefsWriter.PlayMode = PlayMode.MultiplayerCOOPOnline;
		OnButtonOnlineMultiplayerClicked(null, null);
	}
	
	private void OnButtonOnlineVersusClicked(object sender, System.EventArgs e) {
		CancelProgrammaticRequest();
		PrefsWriter.PlayMode = PlayMode.MultiplayerVSOnline;
		OnButtonOnlineMultiplayerClicked(null, null);
	}
	
	private void OnButtonBackLocalModeMenuClicked(object sender, System.EventArgs e) {
		ShowLocalModeMenu(false);
		ShowMainMenu(true, false);
	}
	
	private void OnButtonLocalCoopClicked(object sender, System.EventArgs e) {
		PrefsWriter.PlayMode = PlayMode.MultiplayerCOOPLocal;
		OnButtonLocalMultiplayerClicked(sender, e);	
	}
	
	private void OnButtonLocalVersusClicked(object sender, System.EventArgs e) {
		PrefsWriter.PlayMode = PlayMode.MultiplayerVSLocal;
		OnButtonLocalMultiplayerClicked(sender, e);	
	}
	
	private void OnButtonMoreGamesChinaMobilePressed(object sender,  EventArgs eventArgs) {
		CmBillingAndroid.Instance.MoreGames();
	}

    public void OuyaGetProductsOnSuccess( List<OuyaSDK.Product> products ) {
        if(ouyaRequestType == OuyaRequestType.BUY_POINTS) {
            ouyaProductsToBuy = new List<OuyaSDK.Product>(products);
            purchaseStatusMessage.SetText(string.Empty, true);
            ShowBuyPointsMenuOuya(true, products);
        }
        else {
            foreach (OuyaSDK.Product product in products)
            {
                if(product.identifier.Equals("com.zenvavo.muffinknightfree.alllevels")) {
                    moreLevelsOuyaProduct = product;
                    break;
                }
            }
            PopulateDemoPopUpPricesOuya(products);
        }
    }
    public void OuyaGetProductsOnFailure( int errorCode, string errorMessage ) {
        StopCoroutine("PurchaseWaitingTimer");
        purchaseStatusMessage.SetText("Initializing purchase failed! " + errorMessage, true);
        buttonPurchaseFinish.gameObject.SetActive(true);
    }
    public void OuyaGetProductsOnCancel() {
        StopCoroutine("PurchaseWaitingTimer");
        purchaseStatusMessage.SetText("Initializing purchase cancelled! ", true);
        buttonPurchaseFinish.gameObject.SetActive(true);
    }

    public void OuyaPurchaseOnSuccess( OuyaSDK.Product product ) {
        Analytics.logPageView("PURCHASE", product.identifier);
        StopCoroutine("PurchaseWaitingTimer");
        if(product.identifier.Equals("com.zenvavo.muffinknightfree.alllevels"))
        {
            // Display successfull transaction
            purchaseStatusMessage.SetText("YOU_PURCHASED_MORE_LEVELS", true);
            PrefsWriter.SetValue<bool>("DEMO_MODE_LVLS", false);
            if(!popUpWindow.gameObject.activeInHierarchy && purchaseStatusMessage.gameObject.activeInHierarchy) buttonPurchaseFinish.gameObject.SetActive(true);
        }
        else if(product.identifier.Equals("com.zenvavo.muffinknightfree.allcharacters")) {
            // Display successfull transaction
            purchaseStatusMessage.SetText("YOU_PURCHASED_OTHER_CHARACTERS", true);
            PrefsWriter.SetValue<bool>("DEMO_MODE_CHARACTERS", false);
            if(!popUpWindow.gameObject.activeInHierarchy && purchaseStatusMessage.gameObject.activeInHierarchy) buttonPurchaseFinish.gameObject.SetActive(true);
        }
        else {
                // Display successfull transaction
            ShowTransactionStatusOuya(product.identifier, true);
        }
    }
}
