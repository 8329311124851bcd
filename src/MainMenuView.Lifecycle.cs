using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static OuyaSDK;

public partial class MainMenuView : MonoBehaviour, IGetProductsListener, IPurchaseListener {
	
	#region Awake
	
	/// <summary>
	/// Raises the awake event.
	/// </summary>
	void Awake() {
		
		Language.Instance.onFinishedUpdatingTexts += OnFinishedUpdatingTexts;
		GeneralPurposeVariables.CanReceiveCloudUpdates = false;
		GeneralPurposeVariables.ReceivedUpdatesFromICloud = false;
		GConst.AddLanguageListeners(this);
		
		FacebookConnector.Instance.init();

		//only some external builds should have force unlock level button, ouya builds do not.
		if(GConst.Use3rdPartyAppStores && !GConst.UseAmazonIAP && !GConst.UseChineseLmMob && !GConst.OuyaBuild)
		{
			if(buttonForceUnlockLevel)
				Destroy(buttonForceUnlockLevel.gameObject);
			
			if(buttonBuyMorePoints)
				Destroy(buttonBuyMorePoints.gameObject);
		}
		
		if(!GConst.UseTheAppsInKoreanBuild)
		{
			if(buttonTheApps)
			{
				Destroy(buttonTheApps.gameObject);	
			}
		}
		
		if(!GConst.KoreanOnlyBuild)
		{
			if(buttonOptionsTopLeft)
				Destroy(buttonOptionsTopLeft.gameObject);
		}
		else
		{
			if(GConst.DemoBuild)
			{
				Destroy(buttonOptions.gameObject);
				buttonQuit.transform.Translate(0,100,0);
			}
			else
			{
				Destroy(buttonOptionsTopLeft.gameObject);
			}
		}
		
		
		otherEnteredMainMenu = false;
		Application.targetFrameRate = 60;
		friendsScores = new Dictionary<int, Dictionary<string, int>>();

		characterSlots = new ObjectPool<Button>(characterSlotsPool);
		
		hostArray = new ObjectPool<HostButton>(hostButtonsPool);
		
		ConditionalCompile.CheckSecurity();

		Time.timeScale = 1;
		//collect references to checkmarks.
		GetCheckMarkReferences();
		
		ConditionalCompile.SetScreenOrientation(false);
		
		#region ObjectPool Button additions
		
		foreach(Button button in characterSlots.Items)
		{
			button.clicked += OnCharacterSlotPressed;
		}
		
		playerModes = new ObjectPool<Button>(playerModesPool);
		
		foreach(Button button in playerModes.Items)
		{
			button.clicked += OnPlayerModePressed;
		}
		
		#endregion
		
		buttonBuyPoints5.clicked += OnButtonBuyPoints5Pressed;
		buttonBuyPoints15.clicked += OnButtonBuyPoints15Pressed;
		buttonBuyPoints25.clicked += OnButtonBuyPoints25Pressed;
		buttonBuyPoints50.clicked += OnButtonBuyPoints50Pressed;
		buttonBuyPoints100.clicked += OnButtonBuyPoints100Pressed;
		
		if(buttonForceUnlockLevel)
			buttonForceUnlockLevel.clicked += OnButtonForceUnlockPressed;
		
		if(buttonMoreGamesChinaMobile)
		{
			buttonMoreGamesChinaMobile.clicked += OnButtonMoreGamesChinaMobilePressed;
		}
		
		if(buttonBuyMorePoints)
		{
			buttonBuyMorePoints.clicked += OnButtonBuyPointsPressed;
		}
		
		if(! GConst.ChinaMobile)
		{
			AudioUtils.SfxOn 		= PrefsWriter.GetValue<bool>("SoundOn", true);
			MusicManager.MusicOn 	= PrefsWriter.GetValue<bool>("MusicOn", true);
			VoiceManager.VfxOn 	    = PrefsWriter.GetValue<bool>("VoiceFxOn", true);
		}
		else
		{
			CmBillingAndroid.Instance.InitializeApp(GAME_NAME, "Publisher","");
			bool music_playing = CmBillingAndroid.Instance.IsMusicEnabled();
			AudioUtils.SfxOn = music_playing;
			MusicManager.MusicOn = music_playing;
			VoiceManager.VfxOn = music_playing;
			
			//sync to prefswriter
			PrefsWriter.SetValue<bool>("SoundOn", music_playing);
			PrefsWriter.SetValue<bool>("MusicOn", music_playing);
			PrefsWriter.SetValue<bool>("VoiceFxOn", music_playing);
		}
		
		MusicManager.MusicOn = PrefsWriter.GetValue<bool>("MusicOn", true);
		VoiceManager.VfxOn = PrefsWriter.GetValue<bool>("VoiceFxOn", true);
		if(buttonBluetoothToggle) SetCheckMarkEnabled(checkmarkBluetoothArcade, PrefsWriter.GetValue<bool>("BluetoothArcadeOn", false));
		
		Achievements.SocialNetworkInitialize();
		
		GeneralPurposeVariables.OtherPlayerFinishedLoading = false;
		
		#region singleplayer additions
		
		buttonSinglePlayer.clicked += OnButtonSinglePlayerClicked;
		
		#endregion multiplayer additions
		
		buttonMultiplayer.clicked += ShowMultiplayerLocalModeMenu;
			
		#region animation additions
		
		if(logoPositionAndroid)
		{
			logoMuffinKnight.position = logoPositionAndroid.position;
			logoMuffinKnight.localScale = logoPositionAndroid.localScale;
		}
		
		#endregion animation additions
		
		#region purchase additions
		
		if(buttonPurchaseFinish)
		{
			buttonPurchaseFinish.clicked += OnButtonPurchaseFinishClicked;
		}
		
		if(buttonBackFromBuyPointsMenu)
		{
			buttonBackFromBuyPointsMenu.clicked += OnButtonBackFromBuyPointsMenuPressed;
		}
		
		#endregion purchase additions
		
		#region Language Picker Additions
		
		//add listeners to  languages
		foreach(LanguageButton b in languageButtons)
		{
			b.clicked += OnButtonLanguageClicked;
		}
		
		if(buttonBackLanguages)
		{
			buttonBackLanguages.clicked += OnButtonLanguageClicked;			
		}
		
		if(buttonLanguage)
		{
			buttonLanguage.clicked += OnButtonLanguagePickerPressed;			
		}
		#endregion Language Picker Additions
		

		
		buttonOptionsTopRight.clicked += OnButtonOptionsClicked;
		buttonOptions.clicked += OnButtonOptionsClicked;
		
		if(buttonOptionsLowerRight)
		{
			buttonOptionsLowerRight.clicked += OnButtonOptionsClicked;
		}
		
		if(buttonOptionsTopLeft)
		{
			buttonOptionsTopLeft.clicked += OnButtonOptionsClicked;	
		}
		
		if(buttonMultiplayer)
		{
			buttonMultiplayer.clicked += OnButtonMultiplayerClicked;
		}
		
		if(buttonMultiplayerLocal)
		{
			buttonMultiplayerLocal.clicked += ShowMultiplayerLocalModeMenu;
		}
		
		if(buttonMultiplayerOnline)
		{
			buttonMultiplayerOnline.clicked += ShowMultiplayerOnlineModeMenu;
		}
		
		if(buttonLocalVersus)
		{
			buttonLocalVersus.clicked += OnButtonLocalVersusClicked;
		}
		
		if(buttonLocalCoop)	
		{
			buttonLocalCoop.clicked += OnButtonLocalCoopClicked;
		}
		
		if(buttonBackLocalModeMenu)
		{
			buttonBackLocalModeMenu.clicked += OnButtonBackLocalModeMenuClicked;
		}
		
		if(buttonOnlineVersus)
		{
			buttonOnlineVersus.clicked += OnButtonOnlineVersusClicked;
		}
		
		if(buttonOnlineCoop)
		{
			buttonOnlineCoop.clicked += OnButtonOnlineCoopClicked;
		}
		
		if(buttonBackOnlineModeMenu)
		{
			buttonBackOnlineModeMenu.clicked += OnButtonBackOnlineModeMenuClicked;
		}
		
		if(buttonOtherPlayerLevel)
		{
			buttonOtherPlayerLevel.clicked += OnButtonOtherPlayerLevelClicked;
		}
		
		//single player menu buttons
		if(buttonGameCenter)
		{
			buttonGameCenter.clicked += OnButtonGameCenterClicked;
		}
		
		if(buttonAchievements)
		{
			buttonAchievements.clicked += OnButtonAchievementsClicked;		
		}
		
		
		if(buttonLeaderboards)
		{
			buttonLeaderboards.clicked += OnButtonLeaderboardsClicked;
		}
		
		if(buttonNearMe)
		{
			buttonNearMe.clicked += OnButtonNearMeClicked;
		}
		
		if(buttonTheApps)
		{
			buttonTheApps.clicked += OnButtonTheAppsClicked;
		}
		
		buttonBackOptions.clicked += OnButtonBackOptionsClicked;
		
		//options menu buttons
		buttonMusicToggle.clicked += OnButtonMusicTogglePressed;
		
		if (buttonRestorePurchases  )
		{
			buttonRestorePurchases.clicked+=OnButtonRestorePurchasesClicked;	
		}
		
		buttonVfxToggle.clicked += OnbuttonVoiceFXTogglePressed;
		if(buttonBluetoothToggle) buttonBluetoothToggle.clicked += OnButtonBluetoothTogglePressed;
		if(buttonJoystickUpToggle) buttonJoystickUpToggle.clicked += OnButtonJoystickUpTogglePressed;
		if(buttonJoystickUpToggleMac) buttonJoystickUpToggleMac.clicked += OnButtonJoystickUpTogglePressed;
		
		
		if(buttonBluetoothHelp) buttonBluetoothHelp.clicked += OnButtonBluetoothHelpPressed;
		if(buttonBluetoothHelpBack) buttonBluetoothHelpBack.clicked += OnButtonBluetoothHelpBackPressed;
		
		
		buttonSoundToggle.clicked += OnButtonSoundTogglePressed;
		
		
		buttonCustomizeButtonPositions.clicked += OnButtonCustomizeButtonPositionsClicked;
		
		buttonCredits.clicked += OnButtonCreditsClicked;
		buttonBackCredits.clicked += OnButtonBackCreditsClicked;
		
		//share via facebook
		if(buttonFacebook)
		{
			buttonFacebook.clicked += OnButtonFacebookClicked;
		}
		
		if(buttonYouTube)
		{
			buttonYouTube.clicked += OnButtonYouTubeClicked;
		}
		
		if(buttonTwitter)
		{
			buttonTwitter.clicked += OnButtonTwitterClicked;
		}
		
		if(buttonQuit)
		{
			buttonQuit.clicked += OnButtonQuitClicked;
		}
		
		
		buttonResetButtonPositions.clicked += OnButtonResetButtonPositionsClicked;
		buttonBackButtonPositions.clicked += OnButtonBackButtonPositionsClicked;
		
		if(buttonBackMoga)
		{
			buttonBackMoga.clicked += OnMogaBackClicked;
		}		
		
		if(buttonBackMogaPro)
		{
			buttonBackMogaPro.clicked += OnMogaBackClicked;
		}
		
		#region level select additions
		
		buttonPlayLevelSelect.clicked += OnButtonPlayLevelSelectClicked;
		buttonBackLevelSelect.clicked += OnButtonBackLevelSelectClicked;
		
		if(buttonGCFindMatch)
		{
			buttonGCFindMatch.clicked += OnButtonGCFindMatchClicked;
		}
		
		buttonPlayLevelSelectWL.clicked += OnButtonPlayLevelSelectClickedWL;
		buttonBackLevelSelectWL.clicked += OnButtonBackLevelSelectClickedWL;
		
		if(buttonPlayLevelSelectGC)
		{
			buttonPlayLevelSelectGC.clicked += OnButtonPlayLevelSelectClickedGC;
		}
		if(buttonBackLevelSelectGC)
		{
			buttonBackLevelSelectGC.clicked += OnButtonBackLevelSelectClickedGC;
		}
		
		#endregion level select additions
		
		#region multiplayer additions
		
		buttonCreateWifiServer.clicked += OnButtonCreateClicked;
		buttonBackLocalMultiplayer.clicked += OnButtonBackLocalMultiplayerClicked;
		buttonJoin.clicked += OnButtonJoinClicked;
		
		buttonBackMultiplayerHelp.clicked += OnButtonBackMultiplayerHelpClicked;
		butonAboutMultiplyer.clicked += OnButtonAboutMultiplyerClicked;
		
		buttonBackLobby.clicked += OnButtonBackLobbyClicked;
		
		
		buttonManualConnect.clicked += OnButtonManualConnectClicked;
		buttonManualConnectEstablishConnection.clicked += OnButtonManualConnectEstablishConnectionClicked;
		textFieldIp.Text = PrefsWriter.GetValue<string>("PR_LastUsedIp",Network.player.ipAddress);
		
		#endregion multiplayer additions
		
		#region awesome games additions
		
		buttonAwesomeGames.clicked += OnButtonAwesomeGamesClicked;
		buttonBackAwesomeGames.clicked += OnButtonBackAwesomeGamesClicked;
		
		if(buttonPredators)
		{
			buttonPredators.clicked += OnButtonAwesomeGamesPredatorsClicked;
		}
		
		if(buttonAVP)
		{
			buttonAVP.clicked += OnButtonAwesomeGamesAVPClicked;
		}
		
		buttonGB.clicked += OnButtonAwesomeGamesGBClicked;
		
		if(buttonPocketRPG)
		{
			buttonPocketRPG.clicked += OnButtonAwesomeGamesPocketRPGClicked;
		}
		
		if(buttonMoreGames)
		{
			buttonMoreGames.clicked += OnButtonMoreGamesClicked;
		}
		
		#endregion awesome games additions
		
		#region character select additions
		
		buttonBackCharacterSlots.clicked += OnButtonBackCharacterSlotsPressed;
		buttonBackPlayerModes.clicked += OnButtonBackPlayerModesPressed;
		
		buttonCharacterSlots.clicked += OnButtonCharacterSlotsPressed;
		
		levelSelectScrollList.selectedItemChanged += OnLevelScrollistSelectedItemChanged;
		levelSelectScrollListWL.selectedItemChanged += OnLevelScrollistSelectedItemChangedWL;
		
		if(levelSelectScrollListGC)
		{
			levelSelectScrollListGC.selectedItemChanged += OnLevelScrollistSelectedItemChangedGC;
		}
		
		
		foreach(Button b in characterSlots.Items)
		{
			b.clicked += OnCharacterSlotPressed;
			SetCharacterSlotText(b);
		}

		
		foreach(HostButton b in hostArray.Items)
		{
			b.clicked += OnButtonHostClicked;
		}
		
		#endregion character select additions
		
		//Level button purchasing lock check
		for(int i = 9; i >= 0; i--)
		{
			if(IsLevelUnlocked(i, true))
			{
				maxLevelUnlocked = i;
				break;//exit the loop and set a max level based on the number
			}
		}

		buttonPurchaseFullVersionKorean.clicked += delegate(System.Object sender, EventArgs ea) {
			Application.OpenURL ("market://details?id=com.zenvavo.muffinknight");
		};
		
		//if it is a korean build, show the rating sign
		if(GConst.KoreanOnlyBuild)
		{
			GameObject rating = (GameObject)Instantiate(koreanRatingSignPrefab);
			rating.transform.parent = buttonSinglePlayer.transform.parent.parent;	
		}
		
		GConst.HandleRestorePurchasesAndFullVersionButtonKorean(this);
	}
	
	#endregion Awake	
	
	private void OnApplicationPause(bool pauseStatus)
	{
	}

	private void ShowMultiplayerOnlineModeMenu(System.Object sender, System.EventArgs e)
	{
		ShowMainMenu(false, false);
		TweenMultiplayer();
		ShowOnlineModeMenu(true);
	}

	private void ShowMultiplayerLocalModeMenu(System.Object sender, System.EventArgs e)
	{
		ShowMainMenu(false, false);
		TweenMultiplayer();
		if(GConst.UseCoopMultiplayer)
		{
			ShowLocalModeMenu(true);
		}
		else
		{
			PrefsWriter.PlayMode = PlayMode.MultiplayerVSLocal;
			OnButtonLocalMultiplayerClicked(sender, e);
		}
	}
	
	private string GetPlayerMode(int prestigeMode)
	{
		switch(prestigeMode)
		{
			case 0:
				return Language.Instance.GetText("CHARACTER_NAME_0");
			case 1:
				return Language.Instance.GetText("PRINCE");
			case 2:
				return Language.Instance.GetText("KING");
			case 3:
				return Language.Instance.GetText("DARK_LORD");
			case 4:
				return Language.Instance.GetText("EMPEROR");
		}
		return Language.Instance.GetText("CHARACTER_NAME_0");
	}
	
	#region Purchase Region
	
	private void OnButtonBackFromBuyPointsMenuPressed(object sender, EventArgs ea)
	{
		ShowBuyPointsMenu(false, null, null);
		ShowLevelSelectMenu(true);
	}
	
	
	private void OnButtonOtherPlayerLevelClicked(object sender, System.EventArgs e)
	{
		StopCoroutine("ScrollListCR");
		StartCoroutine("ScrollListCR", receivedScrollPos);
	}	
	
	private void OnButtonPurchaseFinishClicked(object sender, System.EventArgs e)
	{
		StopCoroutine("PurchaseWaitingTimer");
		ShowWaitingForTransaction(false);
		ShowBuyPointsMenu(false, null, null);
		ShowMainMenu(true, false);
	}	
	
	public void DisconnectFromGameGC(string s)
	{
		loadingScreen.gameObject.SetActive(false);
		popUpWindow.SetBackGroundButtonAction(OnLoadMainMenu);
		popUpWindow.SetTitle("");
		popUpWindow.SetMessage(Language.Instance.GetText("OTHER_PLAYER_HAS_DISCONNECTED"));
		popUpWindow.gameObject.SetActive(true);
		ResetOnlineMultiplayerVariables();
	}
	
	public void OnLoadMainMenu(System.Object sender, System.EventArgs args)
	{
		Destroy(loadingScreen.gameObject);
		ApplicationTools.LoadLevelMainMenu(false);
	}
	
	private IEnumerator ScrollListCR(float position)
	{
		float scrollTime = 0.5f;
		while(scrollTime >= 0)
		{
			if(buttonBackLevelSelectGC.gameObject.activeInHierarchy)
			{
				levelSelectScrollListGC.ScrollPosition = Mathf.Lerp(levelSelectScrollListGC.ScrollPosition, position, Time.deltaTime * 15);
				scrollTime -= Time.deltaTime;
			}
			yield return null;
		}
	}
	
	#endregion Purchase Region

	private void OnApplicationQuit()
	{
	}
	
	
	public virtual IEnumerator SendPlayerPrefs()
	{
		iCloudPrefsManager.SetPlayerPrefs();
		
		yield return null;
	}
	
	
	public void OnPhoneSlidClose (object sender, EventArgs ea)
	{
		Button.focusedButton.Selected = false;
	}
	
	public void OnPhoneSlidOpen (object sender, EventArgs ea)
	{
		Button.focusedButton.Selected = true;
	}
	
	/// <summary>
	/// Sees if we have the assets we need to load the levels.
	/// If not, loads the asset loading scene which will
	/// take us to the selected level when done.
	/// </summary>
	private bool CacheLevelsAssetBundles()
	{
		LoadAssetBundles.Download = WWW.LoadFromCacheOrDownload("http://www.zenvavo.com/assetbundles/MKCompiledScenes_u_3_5_3.unity3d", 13);
		// A cached bundle still loads in the background: until it is done, the loader waits for it.
		if(!Caching.IsVersionCached("http://www.zenvavo.com/assetbundles/MKCompiledScenes_u_3_5_3.unity3d", 13) || !LoadAssetBundles.Download.isDone)
		{
			if(assetLoader)
			{
				GameObject.Instantiate(assetLoader);
				return true;
			}
			else
			{
				DebugMuffin.LogError("asset loader reference missing in main menu");
			}
		}
		else
		{
			if(LoadAssetBundles.Download.error != null)
			{
				print(LoadAssetBundles.Download.error);
				return false;
			}
			else
			{
				AssetBundle bundle = LoadAssetBundles.Download.assetBundle;
				
				return true;
			}
		}
		return false;
	}
	
	
	private void ShowLoadBundledLevelsError()
	{
		popUpWindow.SetTitle("Error downloading extra scenes");
		popUpWindow.SetMessage("Please check internet connection");
		popUpWindow.SetBackGroundButtonAction(OnPopUpHideClicked);
		popUpWindow.gameObject.SetActive(true);
		
	}
	
	/// <summary>
	/// Gets links to all the checkmarks on a series of menus, so that we can
	/// turn them enabled or disabled easily
	/// </summary>
	private void GetCheckMarkReferences()
	{
		checkmarkSoundFx			= buttonSoundToggle.transform.GetChild(0).GetComponent<MeshRenderer>();
		checkmarkMusic				= buttonMusicToggle.transform.GetChild(0).GetComponent<MeshRenderer>();
		checkmarkVoiceFx			= buttonVfxToggle.transform.GetChild(0).GetComponent<MeshRenderer>();
		if(buttonJoystickUpToggle) checkmarkJoystickUp		= buttonJoystickUpToggle.transform.GetChild(0).GetComponent<MeshRenderer>();
		if(buttonJoystickUpToggleMac) checkmarkJoystickUpMac	= buttonJoystickUpToggleMac.transform.GetChild(0).GetComponent<MeshRenderer>();
		if(buttonBluetoothToggle) checkmarkBluetoothArcade	= buttonBluetoothToggle.transform.GetChild(0).GetComponent<MeshRenderer>();
	}
	
	private void Start()
	{
		PolliCloud();
		
		if(GConst.DemoBuild && (! GConst.Use3rdPartyAppStores))
		{
			PlayHaven.PlayHavenManager.instance.BadgeRequest("more_games_only");
			PlayHaven.PlayHavenManager.instance.OnBadgeUpdate += OnPlayHavenBadgeUpdate;
			if(PlayHaven.PlayHavenManager.instance.Badge != string.Empty)
			{
				notificationTextPlayHaven.text = PlayHaven.PlayHavenManager.instance.Badge;
				notificationBadgePlayHaven.gameObject.SetActive(true);
				DebugMuffin.LogSelneren("Badge: " + notificationTextPlayHaven.text);
			}
			else
			{
				PlayHaven.PlayHavenManager.instance.ClearBadge();
				notificationBadgePlayHaven.SetActive(false);

			}
		}
		else if(buttonMoreGames)
		{
			Destroy(buttonMoreGames.gameObject);
		}
		
		if(GConst.UseNearMe)
		{
			NearMeHandler.Instance.Initialize();	
		}
		//synchronize itunes cloud
	   	iCloudPrefsManager.Synchronize();
		
		StopCoroutine("SendPlayerPrefs");
		StartCoroutine("SendPlayerPrefs");
		
		slidingMenuExtrasInitialPosition = slidingMenuExtras.transform.position;
		
		InputPoller.jumpWithJoystickUp = PrefsWriter.GetValue<bool>("JoystickUpJumps",false);
		if(buttonJoystickUpToggle) SetCheckMarkEnabled(checkmarkJoystickUp, PrefsWriter.GetValue<bool>("JoystickUpJumps",false));
		if(buttonJoystickUpToggleMac) SetCheckMarkEnabled(checkmarkJoystickUpMac, PrefsWriter.GetValue<bool>("JoystickUpJumps",false));
		
		SetCheckMarkEnabled(checkmarkSoundFx, PrefsWriter.GetValue<bool>("SoundOn", true));
		SetCheckMarkEnabled(checkmarkMusic, PrefsWriter.GetValue<bool>("MusicOn", true));
		SetCheckMarkEnabled(checkmarkVoiceFx, PrefsWriter.GetValue<bool>("VoiceFxOn", true));
		
		textUnlockAllLevelsPrice = Language.Instance.GetText("UNLOCK");
		
		if(ConditionalCompile.IS_PLAYSTATION_PHONE)
		{
			StartCoroutine(ConditionalCompile.CheckForPhoneSlidedStatus(OnPhoneSlidOpen, OnPhoneSlidClose, this));
		}	
		
		if(!GConst.ChineseOnlyBuild && !GConst.Use3rdPartyAppStores && !GConst.UseAmazonIAP && !GConst.OuyaBuild)
		{
			InitMarketWithProducts();
			GoogleIABManager.purchaseSucceededEvent += OnPurchaseSuccessfullAndroid;
			GoogleIABManager.billingSupportedEvent += OnGoogleBillingSupported;
			GoogleIABManager.purchaseFailedEvent += OnPurchaseFailedAndroid;
			GoogleIABManager.queryInventorySucceededEvent += OnQueryProductsSuccessfull;
			GoogleIABManager.consumePurchaseSucceededEvent += OnConsumeSuccessfull;
		}
		else if(GConst.UseAmazonIAP)
		{
			InitMarketWithProducts();
			
			#if UNITY_ANDROID && !UNITY_EDITOR
			AmazonIAPManager.purchaseFailedEvent += OnPurchaseFailed;
			AmazonIAPManager.purchaseSuccessfulEvent += OnPurchaseSuccessfullAmazon;
			AmazonIAPManager.purchaseUpdatesRequestFailedEvent += OnRestoreTransactionFailed;
			AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += OnUpdatePurchseSuccessful;
			#endif
		}
		
		musicManager.StartMusic();
		
		
		#region Server Client Init
		
		lanBroadcastService = GetComponent<LanBroadcastService>();
		
		netView = networkView;
		if(netView != null)
		{
			netView.group = 5;	
		}
		hostInfoMessagesReceived = new List<HostInfo>();
		
		if(GeneralPurposeVariables.skipToLevelSelectMenuInMainMenu)
		{
			GeneralPurposeVariables.skipToLevelSelectMenuInMainMenu = false;
			ShowMainMenu(false,false);
			
			iTweenExtensions.MoveTo(knightRed, knightRedPosOutside.position, 0.5f, 0f, EaseType.easeOutExpo, "knightRedTween");
			iTweenExtensions.MoveTo(muffinLarge, muffinPosOutside.position, 0.5f, 0f, EaseType.easeOutExpo, "muffinLargeTween");
			iTween.StopByName(knightRed, "knightRedScaleTween");
			iTweenExtensions.ScaleTo(knightRed, knightRedPosOutside.lossyScale, 0.5f, 0f, EaseType.easeOutExpo, "knightRedScaleTween");
			
			if(PrefsWriter.PlayMode == PlayMode.MultiplayerVSOnline || PrefsWriter.PlayMode == PlayMode.MultiplayerCOOPOnline)
			{
				if(GeneralPurposeVariables.GcIsInvited)
				{
					invitedToPlay = true;
					StartMatch();
					GeneralPurposeVariables.GcIsInvited = false;
				}
				else
				{
					IsOnlineMultiPlayerServer = PrefsWriter.GetValue<bool>("OnlineMultiplayerServer", true);
					ShowLevelSelectMenuGC(true, false);
				}
			}
			else if(Network.peerType != NetworkPeerType.Disconnected)
			{
				if(Network.isServer) OnServerCreated(false, null);
				else
				{
					OnSuccessfullyConnectedToServer();
				}
			}
			else
			{
				PrefsWriter.PlayMode = PlayMode.SinglePlayer;
				ShowLevelSelectMenu(true);	
			}
		}
		else if(GeneralPurposeVariables.skipToPrestigeModeSelectInMainMenu)
		{
			GeneralPurposeVariables.skipToPrestigeModeSelectInMainMenu = false;
			ShowMainMenu(false,false);
			iTweenExtensions.MoveTo(knightRed, knightRedPosOutside.position, 0.5f, 0f, EaseType.easeOutExpo, "knightRedTween");
			iTweenExtensions.MoveTo(muffinLarge, muffinPosOutside.position, 0.5f, 0f, EaseType.easeOutExpo, "muffinLargeTween");
			iTween.StopByName(knightRed, "knightRedScaleTween");
			iTweenExtensions.ScaleTo(knightRed, knightRedPosOutside.lossyScale, 0.5f, 0f, EaseType.easeOutExpo, "knightRedScaleTween");
			
			PrefsWriter.PlayMode = PlayMode.SinglePlayer;
			ShowPlayerModes(true);
		}
		else
		{
			if(PrefsWriter.GetValue<bool>("FIRST_TIME_RUNNING_GAME", true))
			{
				PrefsWriter.SetValue<bool>("FIRST_TIME_RUNNING_GAME", false);
				SkipToPlaying();
			}
			else
			{
				ShowMainMenu(true, true);
			}
		}
		
		popupQuit.SetPostitiveButtonAction(OnQuitConfirmed);
		popupQuit.SetNegativeButtonAction(OnQuitDismiss);
		popupQuit.SetBackGroundButtonAction(OnQuitDismiss);
		
		#endregion Client Server Init
	}
}
