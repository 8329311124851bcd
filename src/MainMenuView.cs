/*
 * Main-menu controller for the scene, holding inspector-assigned references to buttons, pop-ups,
 * text meshes, pools and placement transforms, plus flags and constants for purchases and
 * networked matches. Its per-frame Update only reapplies screen orientation and refreshes
 * controller state. The Instance and DraggButtons properties look objects up in the scene on first
 * use and cache the result, and the Chinese logo is instantiated from its prefab only when first
 * requested. Choosing a language loads it, relabels the language button from the new language's
 * text table, closes the language panel and returns to the options menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MainMenuView : MonoBehaviour, OuyaSDK.IGetProductsListener, OuyaSDK.IPurchaseListener
{
		public LoadAssetBundles assetLoader;
		
		public GUITexture mouseCursorPrefab;
		public GameObject koreanRatingSignPrefab;
		public LoadingScreen loadingScreen, loadingScreenFriends;
		
		public GameObject knightRed,knightBlue,muffinLarge;
		public PopUpWithConfirmButtons popupWithDescriptionAndConfirmButtons;
		
		
		public Transform loadingScreenPos,loadingScreenPosOpenfeint;
		public Transform knightRedPosMainEnd,knightRedPosMainEndOpenfeint, knightRedPosOutside, knightRedPosMulti, knightRedPosMultiOpenfeint;
		public Transform knightBluePosOutside, knightBluePosMulti, knightBluePosMultiOpenfeint;
		public GameObject iCloudSyncIcon;

		public Transform logoMuffinKnight;
		public GameObject logoMuffinKnightChinesePrefab;
		/// <summary>
		/// Backing field for LogoMuffinKnightChinese; it stays unset until that property first
		/// creates it from the prefab.
		/// </summary>
		GameObject logoMuffinKnightChinese;
	
		public Transform muffinPosMain,muffinPosMulti,muffinPosOutside;
	
		public SliderMenu slidingMenuMultiplayer;
		public SliderMenu slidingMenuGameCenter;
		public SliderMenu slidingMenuExtras;
		public Transform slidingMenuExtrasGFPosition;
		/// <summary>
		/// Starting position of the extras menu; not given a value anywhere in this code.
		/// </summary>
		Vector3 slidingMenuExtrasInitialPosition;



		public Button buttonSinglePlayer, buttonMultiplayer, buttonOptions ,buttonOptionsTopRight, buttonOptionsTopLeft , buttonOptionsLowerRight;
		public Button buttonAchievements,buttonLeaderboards,buttonNearMe;
		public Button buttonMoreGamesChinaMobile,buttonTheApps,buttonGetFullGame,buttonGameCenter;
		public PopUpScreenshotsLevels popupBuyAllLevelsPrefab;
		public PopUpScreenshotsLevels popupBuyAllLevelsOuyaPrefab;
		public PopUpScreenshotsLevels popupBuyAllLevelsAmazonPrefab;
		public PopUpScreenshotsLevels popupBuyFullGameWindowsPrefab;
		PopUpScreenshotsLevels popupBuyAllLevels;
		public Button buttonMultiplayerOnline;
		public Button buttonOtherPlayerLevel;
		public Button buttonMultiplayerLocal;
		public Button buttonLocalVersus;
		public Button buttonLocalCoop;
		public Button buttonBackLocalModeMenu;
		public Button buttonOnlineVersus;
		public Button buttonOnlineCoop;
		public Button buttonBackOnlineModeMenu;
	
	
		public GameObject mainMenuLowerBar;
	
	
		public Transform logoPositionAndroid;
		public Button buttonBackOptions,buttonCredits,buttonSoundToggle,buttonMusicToggle,buttonRestorePurchases, buttonPurchaseFullVersionKorean, buttonBluetoothHelp, buttonLanguage, buttonBackLanguages;
		public LanguageButton[] languageButtons;


		public GameObject notificationBadgePlayHaven;
		public TextMesh notificationTextPlayHaven;

		public Button buttonBluetoothToggle;
		public Button buttonBluetoothHelpBack;
		public Button buttonJoystickUpToggle, buttonJoystickUpToggleMac,buttonVfxToggle;
		public Button buttonCustomizeButtonPositions;
		public TextMesh textNumberPlayerSlot;
		public Button buttonCharacterSlots, buttonBackCharacterSlots, buttonBackPlayerModes, buttonBackCredits;
		public Camera buttonPostionCamera;
		public Button buttonResetButtonPositions;
		public Button buttonBackButtonPositions;
		public Button buttonBackMoga;
		public Button buttonBackMogaPro;
    public Button buttonBackLevelSelect,buttonPlayLevelSelect;
    public Button buttonGCFindMatch;
    
    public GameObject checkmarkAcceptMultiplayerMatches;
    public TextMesh textAcceptMultiplayerMatches;
    public GameObject checkmarkLoadingAnimation;

		public Button buttonBackLevelSelectWL,buttonPlayLevelSelectWL;
    
		public Button buttonPlayLevelSelectGC,buttonBackLevelSelectGC;
    
		public Button buttonJoin;
    
		public Button buttonCreateWifiServer;
    
		public Button buttonBackLocalMultiplayer;
		public Button butonAboutMultiplyer;
		public Button buttonBackMultiplayerHelp;
		public Button buttonManualConnect;
		public Button buttonManualConnectEstablishConnection;
		public TextMesh textManualConnectMessage;
		public Button buttonBackLobby;
		public Button buttonAwesomeGames;
		public TextMesh textAwesomeGames;
		public Button buttonBackAwesomeGames;
		public Button buttonPredators, buttonAVP, buttonGB, buttonPocketRPG;
		public Button buttonMoreGames, buttonYouTube, buttonFacebook, buttonTwitter;
		public Button buttonQuit;
		public Button UnauthorizedUserMsg;

		public PopUpWindow popUpWindow;
		public PopUpStatusWindow popupStatusMessage;
		public PopUpWithConfirmButtons popupSignIntoFacebook;
		public PopUpWithConfirmButtons popupQuit;
	
	
		public Transform characterSlotsPool;
		/// <summary>
		/// Pool of buttons whose parent is expected to be characterSlotsPool; playerModes below
		/// follows the same pairing with playerModesPool.
		/// </summary>
		private ObjectPool<Button> characterSlots;
		public Transform playerModesPool;
		private ObjectPool<Button> playerModes;
	
	
		public UIScrollList levelSelectScrollList; //singleplayer
    public UIScrollList levelSelectScrollListWL; //websockets
    public UIScrollList levelSelectScrollListGC; //gamecenter match
    
	
		public TextField textFieldIp;
		public MusicManager musicManager;
		public Transform hostButtonsPool;
		public ObjectPool<HostButton> hostArray;
	
	
		public TextMesh purchaseStatusMessage;
		public Button buttonPurchaseFinish;
	
	
		public TextMesh textCurrentLanguage;
		public TextMesh textMeshSearchingForServers;
		public TextMesh textMeshNetworkRelatedMessages;
		public TextMesh textMeshMultiplayerStatus;
		public TextMesh textMeshLevelName;
		public TextMesh textMeshLevelInfo;
	
		public TextMesh textMeshLevelInfoWL,textMeshLevelInfoGC;
		public TextMesh textMeshPlayerInfoGC,textMeshServerInfoGC;
	
		public TextMesh textRennetixCredits;
	
		public TextMesh textServerIP;
		public TextMesh textEnterServerIP;
	
		public TextMesh textLevelXpMultiplier;
		public AudioClip soundPop, soundUnlock, soundFairydust;
	
		public int[] levelsUnlockAMuffin;
		public int[] levelUnclockAtPlayerLevel;
		public Material[] levelMaterials;
		public Material levelLockMaterial, starFullMaterial, starEmptyMaterial;
		public TextMesh inGameMessageTextCentered;
		public TextMesh buyPointsMenuCurrentPoints;
	
		MeshRenderer checkmarkSoundFx;
		MeshRenderer checkmarkMusic;
		MeshRenderer checkmarkVoiceFx;
		MeshRenderer checkmarkJoystickUp;
		MeshRenderer checkmarkJoystickUpMac;
		MeshRenderer checkmarkBluetoothArcade;
	
		GUITexture mouseCursor;
	
	
		/// <summary>
		/// Static, so its value is shared by every MainMenuView and outlives scene reloads.
		/// </summary>
		public static bool google_billing_supported;
	
		/// <summary>
		/// -1 stands for "not yet received" until a real value replaces it.
		/// </summary>
		int otherDevicePerformance = -1;
	
		/// <summary>
		/// Nested map: an int key leads to a second map from string keys to int scores.
		/// </summary>
		Dictionary<int, Dictionary<string, int>> friendsScores;
	
		private DraggButton[] draggButtons;
    
	/// <summary>
	/// Cached result of the scene search done by Instance.
	/// </summary>
	private static MainMenuView singleInstance = null;
	/// <summary>
	/// Static list shared by all instances and kept across scene loads; it starts empty.
	/// </summary>
	public static List<string> consumingProducts = new List<string>();
    /// <summary>
    /// On first access the scene is searched with FindObjectOfType and the result cached. If no
    /// MainMenuView exists the cache stays null, so every later access searches again until one is
    /// found.
    /// </summary>
    public static MainMenuView Instance {
        get {
            if (singleInstance == null)
                singleInstance = (MainMenuView)FindObjectOfType(typeof(MainMenuView));
            return singleInstance;
        }
    }
    
    /// <summary>
    /// The DraggButton objects are gathered once. FindObjectsOfType returns an empty array rather
    /// than null when none exist, so even an empty result is cached, and buttons added to the scene
    /// later never appear in this array.
    /// </summary>
    private DraggButton[] DraggButtons {
    	get {
    		if (draggButtons == null) {
    			draggButtons = (DraggButton[])FindObjectsOfType(typeof(DraggButton));
    		}
    		return draggButtons;
    	}
    }
	
	
		bool shouldCheckIfDemo;
	
		float receivedScrollPos;
	
		/// <summary>
		/// Point amounts for the five purchasable point packs, in rising order: 5, 15, 25, 50 and
		/// 100.
		/// </summary>
		const int product1Points = 5;
		const int product2Points = 15;
		const int product3Points = 25;
		const int product4Points = 50;
		const int product5Points = 100;

		/// <summary>
		/// Network settings: LISTEN_PORT is the port number used for hosting, USE_NAT is fixed to
		/// false, and GAME_NAME is a fixed identifying string.
		/// </summary>
		const int LISTEN_PORT = 25000;
		const bool USE_NAT = false;
		const float CONNECTION_TIMEOUT_LIMIT = 4f;
		const float SERVER_SLOT_TIMEOUT_LIMIT = 0.9f;
		const float HOST_LIST_REFRESH_RATE = 0.1f;
		const string GAME_NAME = "Muffin Knight";
		
		bool showingMatchMakingLoadingAnimation;
	
		Renderer otherPlayerLevelRenderer;

		bool findMatchPressed;

		bool isProgrammaticRequest;

		public Button buttonBuyPoints5, buttonBuyPoints15, buttonBuyPoints25, buttonBuyPoints50, buttonBuyPoints100;
		public GameObject groupBuyPointsMenu;
		public Button buttonBackFromBuyPointsMenu;
		public Button buttonForceUnlockLevel;
		public Button buttonBuyMorePoints;
		public TextMesh availablePoints;

		int selectedLevel;
		List<OuyaSDK.Product> ouyaProductsToBuy;
		bool inPurchase;
		bool serverInitialized;
		LanBroadcastService lanBroadcastService;
		NetworkView netView;
		List<HostInfo> hostInfoMessagesReceived;
		HostInfo serverConnectedToInfo;
		bool mustPollHostList;
		bool waitingUntilClientReceivesServerPlayerType;
		bool levelsReceivedFromPeer;
		bool invitedToPlay;
		bool initiatedOnlineMultiplayer;
		bool serverDecided;
		double connectionTime;
		bool isOnlineServer;
		bool sentDevicePerformance;
		bool otherEnteredMainMenu;
		bool showLevelSeclect;
		bool otherEnteredMainMenuAck;
		bool levelsReceivedFromPeerAck;
		bool showLevelSeclectAck;
		bool waitingForMusicRestart;
		bool isGCInterface;
		OuyaSDK.Product moreLevelsOuyaProduct;
		/// <summary>
		/// Defaults to MORE_LEVELS until a different request type is assigned.
		/// </summary>
		OuyaRequestType ouyaRequestType = OuyaRequestType.MORE_LEVELS;

		public int maxNetworkPlayers = 1;
		public float checkmarkHideDelay = 3f;
		/// <summary>
		/// -1 means no level has been recorded as unlocked yet.
		/// </summary>
		int maxLevelUnlocked = -1;
		string textUnlockAllLevelsPrice = "Unlock";
		/// <summary>
		/// Created together with the component, so it is never null.
		/// </summary>
		PopUpMessageWithConfirmButtons popUpMessage = new PopUpMessageWithConfirmButtons();
		List<OuyaSDK.Product> ouya_products = new List<OuyaSDK.Product>();
		List<OuyaSDK.Receipt> m_receipts = new List<OuyaSDK.Receipt>();
	
		/// <summary>
		/// Runs every frame: screen orientation is reapplied and the controller state refreshed, so
		/// a change made elsewhere is reverted on the next frame.
		/// </summary>
		void Update() 
    {
        ConditionalCompile.SetScreenOrientation(true);
        InputPoller.UpdateMogaState();
    }

    /// <summary>
    /// Unity's Object truth test treats a destroyed object as false, so if the logo has been
    /// destroyed a fresh copy is made on the next access. When both the cached instance and the
    /// prefab are missing, null is returned.
    /// </summary>
    private GameObject LogoMuffinKnightChinese
    {
        get
        {
            if (logoMuffinKnightChinese)
            {
                return logoMuffinKnightChinese;
            }
            else if (logoMuffinKnightChinesePrefab)
            {
                logoMuffinKnightChinese = (GameObject)Instantiate(logoMuffinKnightChinesePrefab);
            }
            return logoMuffinKnightChinese;
        }
    }

#region Other menu funcionalities
    /// <summary>
    /// The `as` cast gives null for any sender that is not a LanguageButton. In that case no
    /// language is loaded, but the panel is still closed and the options menu shown.
    /// </summary>
    public void OnButtonLanguageClicked(object sender, EventArgs ea)
    {
        LanguageButton b = sender as LanguageButton;
                
        if( b )
        {
            Language.Instance.LoadLanguage(b.language);
            // The current language's enum name in upper case becomes the text key; for
            // SystemLanguage.English the key is "ENGLISH", looked up in the language that was just
            // loaded.
            buttonLanguage.buttonText.SetText(Language.Instance.GetText(Language.Instance.CurrentLanguage.ToString().ToUpper()), true);
        }
        
        // Deactivating the back button's parent hides the whole language panel before
        // ShowOptionsMenu(true) brings the options back.
        buttonBackLanguages.transform.parent.gameObject.SetActive(false);
        ShowOptionsMenu(true);
    }

    /// <summary>
    /// Instantiates the cursor only once; a second call finds mouseCursor already set and does
    /// nothing. Hiding the system cursor leaves the instantiated texture as the only cursor on
    /// screen.
    /// </summary>
    void InitializeMouseCursor()
    {
        if (!mouseCursor)
        {
            mouseCursor = (GUITexture)Instantiate(mouseCursorPrefab);
            Screen.showCursor = false;
        }
    }

   
    void OnFinishedUpdatingTexts(object sender, EventArgs ea)
    {
        // Unboxing cast; sender must be a boxed SystemLanguage, otherwise an InvalidCastException
        // is thrown.
        SystemLanguage previousLanguage = (SystemLanguage)sender;
        
        // True only when the language switched from something else to Chinese; the block it guards
        // is empty.
        if( previousLanguage != SystemLanguage.Chinese && Language.Instance.CurrentLanguage == SystemLanguage.Chinese)
        {
        }
    }

    /// <summary>
    /// Returns the constant -1 on every call, without any polling.
    /// </summary>
    int PolliCloud()
    {
        return -1;
    }
#endregion
}
