/*
 * Runs the pause, options and after-death screens of a Unity scene. Awake wires button click
 * events to handlers, and each screen is shown or hidden by switching the parent GameObject of one
 * of its buttons. Gameplay actions such as restart, quit and perk writes go to
 * GamePlayController.Handler. At the end of a run XpSet scales the gathered XP by difficulty,
 * prestige and multiplayer multipliers and saves level, XP and level-up points through
 * UpdatePointsAndStuff. It then replays the gain on the XP bar through a chain of coroutines that
 * share displayPlayerLevel and displayXpFromPrefs. Level-up points can also be bought: Start hooks
 * up at most one store backend chosen by build flags, and the purchase callbacks add points to
 * PrefKeeper and report progress in the connection message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NORDEVEX.MetroStore;
using UnityEngine;

/// <summary>
/// Also implements the two Ouya listener interfaces. Start registers the component with OuyaSDK on
/// Ouya builds and OnDestroy unregisters it. The Ouya* methods at the end of the class receive the
/// product lists and purchase results.
/// </summary>
public class PauseMenuController : MonoBehaviour, OuyaSDK.IGetProductsListener, OuyaSDK.IPurchaseListener
{
    /// <summary>
    /// Awake turns this off, and resume turns it off again together with pauseCamera.
    /// </summary>
    public GrayscaleEffect mainCameraGrayscaleEffect;
    public Camera pauseCamera;
	public Camera scrollListCamera;
	/// <summary>
	/// Root of the after-death screen. LevelSelectAnimate and LvlUpCharactersAnimate loop only
	/// while it is active, so hiding it ends both.
	/// </summary>
	public GameObject groupAfterDeathMenu;
	public GameObject groupBuyPointsMenu;
	
	public Button buttonLevelSelect;
	public Button buttonRestart;
	public Button buttonLevelUpCharacters;
	public Transform buttonsCharactersPool;
	/// <summary>
	/// Built in Awake over buttonsCharactersPool. It is indexed by the integer value of a
	/// CharacterType taken from GConst.UNLOCK_ORDER to read each card's muffinsRequiredToUnlock, so
	/// it must exist before any unlock check runs.
	/// </summary>
	public ObjectPool<CharacterCard> characterUpgradeMenus;
	public Button buttonBackFromLvlUpCharacters;
	
	public Button buttonBuyPoints;
	
	public Button buttonResumeGame;
	public Button buttonQuitToMenu;
	public Button buttonOptions;
	public Button buttonHelp;
	public Button buttonSoundToggle;
	public Button buttonMusicToggle;
    public Button buttonVoiceFXToggle;
    public Button buttonSetGameplayButtonPositions;
    /// <summary>
    /// Carries the GUILayoutCreator that the positioning screen, the reset button and the back
    /// button fetch with GetComponent. A missing component is only logged.
    /// </summary>
    public Transform draggButtonsParent;
    
    public Button buttonOptionsBack;
    public Button buttonHelpBack;
    
    public Button buttonQuitYes;
	public Button buttonQuitNo;
	public Button buttonResetButtonPositions;
	public Button buttonBackButtonPositions;
	
	public Button buttonBackMoga;
	public Button buttonBackMogaPro;
    
    public Button buttonBluetoothToggle;
    public Button buttonBluetoothHelp;
    public Button buttonBluetoothHelpBack;
    public Button buttonMoreGames;
	/// <summary>
	/// On demo builds, Start shows this only when PlayHaven already holds a non-empty badge string.
	/// </summary>
	public GameObject badgePlayHaven;
    
    public TextMesh badgeTextPlayHaven;
    
	public Button buttonBuyPoints5;
	public Button buttonBuyPoints15;
	public Button buttonBuyPoints25;
	public Button buttonBuyPoints50;
    public Button buttonBuyPoints100;
    
    public Button buttonBuyPointsBack;
    public Button buttonBuyPointsConnectionBack;
    
    public Button buttonFinishTransaction;
    public Button buttonBackToMainMenuFromMultiplayerGC;

    public TextMesh textMeshUnlockCost;
    
    public TextMesh buyPointsMessage;
    public TextMesh buyPointsConnectionMessage;
	public TextMesh pointsText;
	public TextMesh playerLevelText;
	public TextMesh textBelowXPBar;
	public TextMesh multiplierText;
	public Transform playerLevelTextPositionInMultiplayer;
    public TextMesh scorePlayerRed;
    public TextMesh scorePlayerBlue;
    public TextMesh currentScore;
    public GameObject XpProgressBarFrame;
	
	public ProgressBarXP XpProgressBar;
	public UIScrollList perkScrollList1;
	public UIScrollList perkScrollList2;
	public GameObject scrollListItemPrefab;
	/// <summary>
	/// Passed to GConst.SetRequiredText and GConst.SetRequiredTextLarge by ShowNextUnlockGroup for
	/// the small and large after-death unlock layouts.
	/// </summary>
	public TextMesh textMeshRequiredSmall, textMeshRequiredLarge;
	/// <summary>
	/// Entry 0 belongs to the large after-death unlock group and entry 1 to the small one.
	/// ShowNextUnlockGroup activates one parent and deactivates the other, and HideNextUnlockGroup
	/// turns both off.
	/// </summary>
	public TextMesh[] nextUnlockText;
	/// <summary>
	/// Uses the same indexing as nextUnlockText: thumb 0 goes with the large layout and thumb 1
	/// with the small one.
	/// </summary>
	public Renderer[] nextUnlockThumb;
	public TextMesh pauseNextCharacterUnlockMuffinCount;
	public TextMesh pauseNextLevelUnlockMuffinCount;
	public Renderer pauseNextUnlockThumb;
	public Material thumbLockedMaterial;
	/// <summary>
	/// Shows the level-up point count. ShowPerkSelectionMenu hides it when the count is zero, and
	/// NotificationBadgeAnimation reactivates it on each level-up during the bar animation.
	/// </summary>
	public Transform notificationBadge;
    public TextMesh notificationBadgeText;
	
	/// <summary>
	/// Gives the position and scale the restart button takes when SetRestartbuttonPosition(false)
	/// moves it into the corner.
	/// </summary>
	public Transform restartButtonRightTransform;
    /// <summary>
    /// xpLoopSound loops on this object's AudioSource while a bar segment fills. xpMultiplierSound
    /// plays once at the start of each segment.
    /// </summary>
    public AudioClip xpLoopSound, xpMultiplierSound, upgradeSound, upgradeNotPossibleSound, cardFlipSound, cardFlipBackSound, buttonClickedSound;
	/// <summary>
	/// Indexed by perk number in AddPerksInList: entry 0 goes with PERK_NAME_0 and entry n with
	/// PERK_NAME_n. PerksUnlocked caps at 5, so the highest index read is 5 and six entries are
	/// needed.
	/// </summary>
	public Material[] thumbsPerks;

    public PopUpScreenshotsLevels popupBuyAllCharactersPrefab;
    public PopUpScreenshotsLevels popupBuyAllCharactersPrefabOuya;
    public PopUpScreenshotsLevels popupBuyAllCharactersAmazonPrefab;
    public PopUpScreenshotsLevels popupUnlockFullGamePrefab;
    
    /// <summary>
    /// InitializeMouseCursor clones this once and hides the system cursor. Until that happens
    /// mouseCursor stays null and SetMouseCursorActive does nothing.
    /// </summary>
    public GUITexture mouseCursorPrefab;
    private GUITexture mouseCursor;

    /// <summary>
    /// Created on first show and then kept and reactivated, so its button click handlers are
    /// subscribed only once.
    /// </summary>
    private PopUpScreenshotsLevels popupBuyAllCharacters;
    private const int product1Points = 5, product2Points = 15, product3Points = 25, product4Points = 50, product5Points = 100;
    /// <summary>
    /// Both are recorded in Awake. The first perk list's local position is put back for the
    /// two-list layout after the one-list layout moved the list to x = 0. The multiplier text's
    /// world position is put back by StopAnimateMultiplierMessage after each slide.
    /// </summary>
    private Vector3 oldPerkSelectPoz, multiplierTextPoz;
    /// <summary>
    /// displayPlayerLevel and displayXpFromPrefs hold the level and XP the bar currently shows.
    /// UpdateXPBar starts each segment from them and UpdateDisplayPointsAndStuffAfterXpBar moves
    /// them on, so each bonus segment continues where the previous one stopped.
    /// </summary>
    private int displayPlayerLevel, displayXp;
    private int displayXpFromPrefs;
    /// <summary>
    /// Holds the two selections as PerkType values. LoadSelectedPerksFromPrefs fills them from
    /// ActivePerk, and WritePerksToPrefs fills them from the list selections.
    /// </summary>
    private PerkType perkSelected1, perkSelected2;
    /// <summary>
    /// Searched by GetStoreKitProductForProdId. ShowCharacterUpgradeMenu(true) sets it to null, and
    /// a null list makes that lookup return null.
    /// </summary>
    private List<StoreKitProduct> productsToBuy;
    /// <summary>
    /// These three values capture the restart button's centred layout in Awake.
    /// SetRestartbuttonPosition(true) restores them after the corner layout has changed position,
    /// scale and collider width.
    /// </summary>
    private Vector3 restartButtonInitPos;
    private Vector3 restartButtonInitScale;
    private Vector3 restartButtonColliderSize;
    public GameObject ouyaSymbolRestartU;
    
    /// <summary>
    /// SetRestartbuttonPosition sets this to true for the corner layout and to false for the
    /// centred one. Other code reads it through the getter below.
    /// </summary>
    private bool restartButtonInRightCorner;
    public bool RestartButtonInRightCorner
    {
        get
        {
            return restartButtonInRightCorner;
        }
    }

    /// <summary>
    /// Local position of playerLevelText, captured in Awake before anything moves the text. It is
    /// exposed read-only.
    /// </summary>
    private Vector3 playerLevelTextPositionInSinglePlayer;
    public Vector3 PlayerLevelTextPositionInSinglePlayer
    {
        get
        {
            return playerLevelTextPositionInSinglePlayer;
        }
    }

    /// <summary>
    /// Tells OuyaGetProductsOnSuccess how to treat the next product list. BUY_POINTS opens the
    /// points menu; any other value looks for the all-characters product and fills in its price. It
    /// is set when a request is sent, so the most recent request decides how any reply is handled.
    /// </summary>
    private OuyaRequestType ouyaRequestType = OuyaRequestType.MORE_LEVELS;
    /// <summary>
    /// Stays null until an Ouya product list containing the all-characters product arrives. While
    /// it is null, each ShowCharacterUpgradeMenu(true) requests that product again, and the popup
    /// shows a price only once it is known.
    /// </summary>
    private OuyaSDK.Product moreCharactersOuyaProduct;

    /// <summary>
    /// Picks which of the three next-character layouts ShowNextUnlockGroup fills: small or large on
    /// the after-death screen, or the pause-menu thumb.
    /// </summary>
    enum NextCharacterUnlockThumb
    {
        afterDeathSmall,
        afterDeathLarge,
        pauseThumb,
    }

    /// <summary>
    /// Label for the popup's unlock button. Start replaces the default with the localized UNLOCK
    /// text, and the PopulateDemoPopUpPrices methods add a price once a store reports one.
    /// </summary>
    private string textUnlockAllCharactersPrice = "Unlock";

    private List<OuyaSDK.Receipt> m_receipts = new List<OuyaSDK.Receipt>();
    /// <summary>
    /// Replaced by a copy of each successful Ouya product list. GetOuyaProductForProdId searches it
    /// when an Ouya purchase is credited.
    /// </summary>
    private List<OuyaSDK.Product> ouya_products = new List<OuyaSDK.Product>();

    /// <summary>
    /// Recorded in Awake. ShowPerkSelectionMenu stops the high score tween and resets the text to
    /// this scale, in case the tween left it scaled.
    /// </summary>
    private Vector3 textBelowXPBarInitialLocalScale;
    // Use this for initialization
	void Start ()
    {        
        // The else-if chain hooks up at most one store. Google billing is used when none of the
        // Chinese, third-party, Amazon or Ouya flags is set; otherwise Amazon; otherwise Ouya. A
        // third-party build with none of these flags gets no purchase handlers.
        if(!GConst.ChineseOnlyBuild && !GConst.Use3rdPartyAppStores && !GConst.UseAmazonIAP && !GConst.OuyaBuild)
        {
            GoogleIABManager.purchaseSucceededEvent += OnPurchaseSuccessFullAndroid;
            GoogleIABManager.purchaseFailedEvent += OnPurchaseCancelledAndroid;
            GoogleIABManager.queryInventorySucceededEvent += OnProductQuerySuccessfullAndroid;
            GoogleIABManager.consumePurchaseSucceededEvent += OnConsumeProductSuccessfull;
            GoogleIABManager.billingSupportedEvent += OnGoogleBillingSupported;
        }
        else if(GConst.UseAmazonIAP)
        {
            AmazonIAPManager.purchaseSuccessfulEvent += OnPurchaseSuccessfullAmazon;
            AmazonIAPManager.purchaseFailedEvent += OnPurchaseFailed;
        }
        else if(GConst.OuyaBuild)
        {
            OuyaSDK.registerGetProductsListener(this);
            OuyaSDK.registerPurchaseListener(this);
        }

        // Default label for the all-characters button until a store price replaces it.
        textUnlockAllCharactersPrice = Language.Instance.GetText("UNLOCK");
        
        // PlayHaven is used only on demo builds outside third-party stores. Every other build
        // destroys the More Games button here.
        if (GConst.DemoBuild && !GConst.Use3rdPartyAppStores)
        {
            PlayHaven.PlayHavenManager.instance.BadgeRequest("more_games_only");
            PlayHaven.PlayHavenManager.instance.OnBadgeUpdate += OnPlayHavenBadgeUpdated;
            // A badge already held by PlayHaven shows at once. An empty badge is cleared on the
            // PlayHaven side and its object is hidden.
            if (PlayHaven.PlayHavenManager.instance.Badge != String.Empty)
            {
                //show badge
                badgePlayHaven.gameObject.SetActive(true);
                badgeTextPlayHaven.text = PlayHaven.PlayHavenManager.instance.Badge;
                DebugMuffin.LogSelneren("Badge: "+badgeTextPlayHaven.text);
            }
            else
            {
                //hide badge but clear more games button
                PlayHaven.PlayHavenManager.instance.ClearBadge();
                
                badgePlayHaven.gameObject.SetActive(false);
            }
        }
        else
            Destroy(buttonMoreGames.gameObject);
    }
 

    /// <summary>
    /// Writes the badge text into the level-up notification badge and shows it, not badgePlayHaven.
    /// requestId is ignored.
    /// </summary>
    private void OnPlayHavenBadgeUpdated(int requestId, String badge)
    {
        notificationBadgeText.text = badge;
        notificationBadge.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sets a static flag on MainMenuView. PurchaseProduct and OnButtonBuyOtherCharactersPressed
    /// call GoogleIAB only while this flag is true; otherwise they show the not-allowed message.
    /// </summary>
    private void OnGoogleBillingSupported()
    {
        MainMenuView.google_billing_supported = true;
    }

    /// <summary>
    /// Removes the handlers from the static store events and the PlayHaven event, so these events
    /// stop calling into a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        if(GConst.DemoBuild && !GConst.Use3rdPartyAppStores)
            PlayHaven.PlayHavenManager.instance.OnBadgeUpdate -= OnPlayHavenBadgeUpdated;
        
        if(!GConst.UseAmazonIAP && !GConst.Use3rdPartyAppStores && !GConst.OuyaBuild)
        {
            GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSuccessFullAndroid;
            GoogleIABManager.purchaseFailedEvent -= OnPurchaseCancelledAndroid;
            GoogleIABManager.queryInventorySucceededEvent -= OnProductQuerySuccessfullAndroid;
            GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumeProductSuccessfull;
            GoogleIABManager.billingSupportedEvent -= OnGoogleBillingSupported;
        }
        else if(GConst.UseAmazonIAP)
        {
            AmazonIAPManager.purchaseSuccessfulEvent -= OnPurchaseSuccessfullAmazon;
            AmazonIAPManager.purchaseFailedEvent -= OnPurchaseFailed;
        }
        
        if(GConst.OuyaBuild)
        {
            OuyaSDK.unregisterGetProductsListener(this);
            OuyaSDK.unregisterPurchaseListener(this);
        }
    }

    /// <summary>
    /// Acts only with button navigation. It marks the list's ScrollListNavElement as selected and
    /// refreshes its look. It then moves the highlight from the list's current SelectedItem to
    /// aItem, so at most one item per list is lit.
    /// </summary>
    private void LvlScrollListItemChanged(ScrollListItem aItem, UIScrollList aScrollList)
    {
        if (ConditionalCompile.UseButtonNavigation)
        {
            ScrollListNavElement nav = aScrollList.GetComponent<ScrollListNavElement>();

            nav.Selected = true;
            nav.UpdateAppearanceBasedOnSelected();
            if (aScrollList.SelectedItem != null)
            {
                aScrollList.SelectedItem.SetHighlightEnabled(false);
            }
            aItem.SetHighlightEnabled(true);
        }
    }

    /// <summary>
    /// Both list handlers cast sender to ScrollListItem, so selectedItemChanged must be raised with
    /// the item as its sender, or the cast throws.
    /// </summary>
    void OnPerkList1ItemChanged(System.Object sender, EventArgs ea)
    {
        LvlScrollListItemChanged((ScrollListItem)sender, perkScrollList1);
    }

    void OnPerkList2ItemChanged(System.Object sender, EventArgs ea)
    {
        LvlScrollListItemChanged((ScrollListItem)sender, perkScrollList2);
    }

    /// <summary>
    /// InitPauseMenu needs the pause camera switched on while it measures the buttons. That is why
    /// the camera and the grayscale effect are switched off only after it has run.
    /// </summary>
    void Awake()
    {
        if(GConst.Use3rdPartyAppStores)
            Destroy(buttonMoreGames.gameObject);
        
        InitPauseMenu();
        // Captures the restart button's centred layout before SetRestartbuttonPosition can move
        // it. The cast expects a BoxCollider: any other collider type gives null here, and the
        // .size access then throws.
        restartButtonInitPos = buttonRestart.transform.position;
        restartButtonInitScale = buttonRestart.transform.localScale;
        restartButtonColliderSize = (buttonRestart.collider as BoxCollider).size;

        perkScrollList1.selectedItemChanged += OnPerkList1ItemChanged;
        perkScrollList2.selectedItemChanged += OnPerkList2ItemChanged;
        
        pauseCamera.enabled = false;
        mainCameraGrayscaleEffect.enabled = false;
        
        // Must be built before MuffinCountSet, ShowNextUnlockGroup or
        // AllCharactersHaveBeenUnlocked index it.
        characterUpgradeMenus = new ObjectPool<CharacterCard>(buttonsCharactersPool);
        
        buttonRestart.clicked += OnButtonRestartPressed;
        buttonLevelSelect.clicked += OnButtonBackToMenuPressed;
        buttonBuyPointsBack.clicked += OnButtonBackFromBuyPointsMenuPressed;
        buttonBuyPointsConnectionBack.clicked += OnButtonBackFromConnectionProcessMenuPressed;
        buttonFinishTransaction.clicked += OnButtonFinishTransactionPressed;
        buttonBuyPoints5.clicked += OnButtonBuyPoints5Pressed;
        buttonBuyPoints15.clicked += OnButtonBuyPoints15Pressed;
        buttonBuyPoints25.clicked += OnButtonBuyPoints25Pressed;
        buttonBuyPoints50.clicked += OnButtonBuyPoints50Pressed;
        buttonBuyPoints100.clicked += OnButtonBuyPoints100Pressed;        
        buttonLevelUpCharacters.clicked += OnButtonLevelUpCharactersPressed;
        buttonBackFromLvlUpCharacters.clicked += OnButtonBackFromLvlUpCharactersPressed;
        
        // Chinese LmMob builds open an offer wall for points instead of the store's points menu.
        if(GConst.UseChineseLmMob)
            buttonBuyPoints.clicked += OnButtonGetMorePointsChineseLmMobPressed;
        else
            buttonBuyPoints.clicked += OnButtonBuyPointsPressed;
            
        buttonResumeGame.clicked += OnbuttonResumeGamePressed;
        buttonQuitToMenu.clicked += OnbuttonQuitToMenuPressed;
        buttonOptions.clicked += OnbuttonOptionsPressed;
        buttonHelp.clicked += OnButtonHelpPressed;
        buttonHelpBack.clicked += OnButtonHelpBackPressed;
        buttonSoundToggle.clicked += OnbuttonSoundTogglePressed;
        buttonMusicToggle.clicked += OnbuttonMusicTogglePressed;
        buttonVoiceFXToggle.clicked += OnbuttonVoiceFXTogglePressed;        
        buttonSetGameplayButtonPositions.clicked += OnbuttonSetGameplayButtonPositionsPressed;
        buttonOptionsBack.clicked += OnbuttonOptionsBackPressed;
        buttonQuitYes.clicked += OnbuttonQuitYesPressed;
        buttonQuitNo.clicked += OnbuttonQuitNoPressed;
        buttonResetButtonPositions.clicked += OnbuttonResetButtonPositionsPressed;
        buttonBackButtonPositions.clicked += OnbuttonBackButtonPositionsPressed;

        // Optional buttons are tested with Unity's object-to-bool conversion. A reference left
        // empty in a scene skips the wiring instead of throwing.
        if(buttonBackMoga)
            buttonBackMoga.clicked += OnbuttonBackMogaPressed;

        if(buttonBackMogaPro)
            buttonBackMogaPro.clicked += OnbuttonBackMogaPressed;

		if(buttonBackToMainMenuFromMultiplayerGC)
			buttonBackToMainMenuFromMultiplayerGC.clicked += OnButtonBackToMenuFromMultiGC;

		if(buttonBluetoothToggle)
            buttonBluetoothToggle.clicked += OnButtonBluetoothTogglePressed;

        if(buttonBluetoothHelp)
            buttonBluetoothHelp.clicked += OnButtonBluetoothHelpPressed;

        if(buttonBluetoothHelpBack)
            buttonBluetoothHelpBack.clicked += OnButtonBluetoothHelpBackPressed;

        if (buttonMoreGames)
            buttonMoreGames.clicked += OnButtonMoreGamesPressed;
        
        // Copies the saved audio settings into the static sound, music and voice switches. Each
        // key counts as on if it was never written.
        AudioUtils.SfxOn = PrefsWriter.GetValue("SoundOn", true);
        MusicManager.MusicOn = PrefsWriter.GetValue("MusicOn", true);
        VoiceManager.VfxOn = PrefsWriter.GetValue("VoiceFxOn", true);
        
        // Each label is the localized name, a newline, then ON or OFF; the toggle handlers rebuild
        // it the same way after flipping the pref. The Bluetooth label shows ARCADE when on and
        // defaults to off.
        buttonSoundToggle.buttonText.SetText(PrefsWriter.GetValue("SoundOn", true) ? Language.Instance.GetText("SOUND") + "\n" + Language.Instance.GetText("ON") : Language.Instance.GetText("SOUND") + "\n" + Language.Instance.GetText("OFF"));
        buttonMusicToggle.buttonText.SetText(PrefsWriter.GetValue("MusicOn", true) ? Language.Instance.GetText("MUSIC") + "\n" + Language.Instance.GetText("ON") : Language.Instance.GetText("MUSIC") + "\n" + Language.Instance.GetText("OFF"));
		buttonVoiceFXToggle.buttonText.SetText(PrefsWriter.GetValue("VoiceFxOn", true) ? Language.Instance.GetText("VOICEFX") + "\n" + Language.Instance.GetText("ON") : Language.Instance.GetText("VOICEFX") + "\n" + Language.Instance.GetText("OFF"));
		if(buttonBluetoothToggle)
            buttonBluetoothToggle.buttonText.SetText(PrefsWriter.GetValue("BluetoothArcadeOn", false) ? Language.Instance.GetText("BLUETOOTH") + "\n" + Language.Instance.GetText("ARCADE") : Language.Instance.GetText("BLUETOOTH") + "\n" + Language.Instance.GetText("OFF"));

		// These starting transforms are captured before any menu animation moves or scales the
		// objects, so later resets return to them.
		textBelowXPBarInitialLocalScale = textBelowXPBar.transform.localScale;
		oldPerkSelectPoz = perkScrollList1.transform.localPosition;
		multiplierTextPoz = multiplierText.transform.position;
        
        playerLevelTextPositionInSinglePlayer = playerLevelText.transform.localPosition;
        
        // The AudioSource plays the looping XP fill sound. Effects are bypassed, and rolloff is
        // linear over a 40-unit range.
        if(audio)
        {
            audio.bypassEffects = true;
            audio.maxDistance = 40;
            audio.rolloffMode = AudioRolloffMode.Linear;
        }
        else
            DebugMuffin.LogError("Add audioSource to PauseMenuController");
	}
    
    //read prefs and see how many perks are there
    void LoadSelectedPerksFromPrefs()
    {
        // Perks are initialized first so that ActivePerk reflects the saved choice. The first two
        // true entries from index 1 then become the selections: {_, false, true, false, true}
        // gives perkSelected1 = 2 and perkSelected2 = 4. With one true entry or none, the
        // remaining selections stay None.
        GamePlayController.Handler.InitializePerks();
        
        bool[] isPerkActiveArray = GamePlayController.Instance.playerController.ActivePerk;
		perkSelected1 = PerkType.None;
		perkSelected2 = PerkType.None;
        
        //iterate all perks and get the first 2 of them that are selected
		int i = 1; //skip none perk
		for( ; i < isPerkActiveArray.Length; i++)
		{
			if(isPerkActiveArray[i] == true)
			{
				perkSelected1 = (PerkType)i;
				break;
			}
		}
		
		// Starts after the first hit. If nothing was found, i equals Length and this loop does not
		// run.
		for(int j = i + 1; j < isPerkActiveArray.Length; j++)
		{
			if(isPerkActiveArray[j] == true)
			{
				perkSelected2 = (PerkType)j;
				break;
			}
		}
    }
    
    void SetPerkListToSelectedPerk()
    {
        // Scrolls each visible list to the stored perk. ScrollToItemNumber gets perk minus one,
        // the reverse of the Index + 1 used in WritePerksToPrefs. A None selection sets
        // ScrollPosition to 1 instead.
        LoadSelectedPerksFromPrefs();
        if(perkScrollList1.gameObject.activeInHierarchy)
        {
        switch(perkSelected1)
		{
			case PerkType.None:
                {
				perkScrollList1.ScrollPosition = 1;
			    }
				break;
			default:
                {
				perkScrollList1.ScrollToItemNumber((int)perkSelected1 - 1);
			    }
				break;
		}
        }
		
        if(perkScrollList2.gameObject.activeInHierarchy)
        {
		switch(perkSelected2)
		{
			case PerkType.None:
                {
				perkScrollList2.ScrollPosition = 1;
			    }
				break;
			default:
                {
				perkScrollList2.ScrollToItemNumber((int)perkSelected2 - 1);
			    }
				break;
		}
        }
    }

    //write prefs and player info to disk
    void OnApplicationQuit()
    {
        // Saves muffins, achievements, XP and level if the app quits during a run.
        SaveGameProgress();
    }

    /// <summary>
    /// pause menu buttons - press response
    /// </summary>
    #region pause menu
    void OnbuttonResumeGamePressed(System.Object sender, EventArgs ea)
	{
        // Perks picked in the pause menu are written before the menu hides, so the resumed run
        // uses them.
        SetMouseCursorActive(false);
		pauseCamera.enabled = false;
        mainCameraGrayscaleEffect.enabled = false;
        
        WritePerksToPrefs();
        
		ShowPauseMenu(false);
        GamePlayController.Instance.ShowGamePlayGUI(true);
        
        GamePlayController.Instance.ResumeGameFromPause();
	}
    
    void OnbuttonQuitToMenuPressed(System.Object sender, EventArgs ea)
    {
        ShowConfirmQuitMenu(true);
        ShowPauseMenu(false);
    }

    /// <summary>
    /// Each screen is toggled through the parent of one of its buttons, so that button must remain
    /// a direct child of the screen's root object.
    /// </summary>
    public void ShowConfirmQuitMenu(bool p)
    {
        buttonQuitYes.transform.parent.gameObject.SetActive(p);
    }
    
    void OnbuttonOptionsPressed(System.Object sender, EventArgs ea)
    {
        ShowOptionsMenu(true);
        ShowPauseMenu(false);
    }
	
    void OnButtonHelpPressed(System.Object sender, EventArgs ea)
    {
        ShowPauseMenu(false);
        ShowHelp(true);
    }

    void OnButtonHelpBackPressed(System.Object sender, EventArgs ea)
    {
        ShowPauseMenu(true);
        ShowHelp(false);
    }

    public void ShowHelp(bool p)
    {
        buttonHelpBack.transform.parent.gameObject.SetActive(p);
    }
    
    /// <summary>
    /// Opening the options hides the Bluetooth toggle and help buttons; closing does not show them
    /// again. Samsung builds hide the positioning button whether opening or closing.
    /// </summary>
    public void ShowOptionsMenu(bool p)
    {
        buttonOptionsBack.transform.parent.gameObject.SetActive(p);
        if(p == true)
        {
            if(buttonBluetoothToggle)
                buttonBluetoothToggle.gameObject.SetActive(false);
            if(buttonBluetoothHelp)
                buttonBluetoothHelp.gameObject.SetActive(false);
        }
        
        if(GConst.SamsungBuild)
            buttonSetGameplayButtonPositions.gameObject.SetActive(false);
    }
	
    void OnbuttonSoundTogglePressed(System.Object sender, EventArgs ea)
	{
        // Flips the pref and reads it back, so the pref is the single value behind AudioUtils and
        // the label. Turning sound off also stops the gameplay music fade and the music itself.
        PrefsWriter.SetValue("SoundOn", !PrefsWriter.GetValue("SoundOn" , true));
	    
        AudioUtils.SfxOn = PrefsWriter.GetValue("SoundOn", true);
	    buttonSoundToggle.buttonText.SetText(PrefsWriter.GetValue("SoundOn", true) ? Language.Instance.GetText("SOUND") + "\n" + Language.Instance.GetText("ON") : Language.Instance.GetText("SOUND") + "\n" + Language.Instance.GetText("OFF"));
		
		if(PrefsWriter.GetValue("SoundOn", true))
			Analytics.logEvent("SETTINGS", "SOUND", "ON");
        else
        {
            Analytics.logEvent("SETTINGS", "SOUND", "OFF");
            GamePlayController.Instance.musicManager.StopCoroutine("FadeGameplayMusic");
            GamePlayController.Instance.musicManager.StopMusic();
        }
    }

    void OnbuttonMusicTogglePressed(System.Object sender, EventArgs ea)
	{
        // Turning music on stops any running gameplay fade before starting a new one by name, so
        // two fades never overlap. Turning it off stops the pause fade and the music.
        bool enabled = !PrefsWriter.GetValue("MusicOn", true);

        PrefsWriter.SetValue("MusicOn", enabled);
        MusicManager.MusicOn = enabled;
        
        if(enabled)
        {
            Analytics.logEvent("SETTINGS", "MUSIC", "ON");
            GamePlayController.Instance.musicManager.StopCoroutine("FadeGameplayMusic");
            GamePlayController.Instance.musicManager.StartCoroutine("FadeGameplayMusic", false);
        }
        else
        {
            Analytics.logEvent("SETTINGS", "MUSIC", "OFF");
            GamePlayController.Instance.musicManager.StopCoroutine("FadePauseMusic");
            GamePlayController.Instance.musicManager.StopMusic();
        }
        buttonMusicToggle.buttonText.SetText(PrefsWriter.GetValue("MusicOn", true) ? Language.Instance.GetText("MUSIC") + "\n" + Language.Instance.GetText("ON") : Language.Instance.GetText("MUSIC") + "\n" + Language.Instance.GetText("OFF"));
    }

	void OnbuttonVoiceFXTogglePressed(System.Object sender, EventArgs ea)
	{
		// Same pattern for voice effects, without touching any music.
		bool enabled = !PrefsWriter.GetValue("VoiceFxOn", true);
        
		PrefsWriter.SetValue("VoiceFxOn", enabled);
		VoiceManager.VfxOn = enabled;

		if(enabled)
			Analytics.logEvent("SETTINGS", "VOICEFX", "ON");
		else
			Analytics.logEvent("SETTINGS", "VOICEFX", "OFF");

		buttonVoiceFXToggle.buttonText.SetText(PrefsWriter.GetValue("VoiceFxOn", true) ? Language.Instance.GetText("VOICEFX") + "\n" + Language.Instance.GetText("ON") : Language.Instance.GetText("VOICEFX") + "\n" + Language.Instance.GetText("OFF"));
	}

    void OnbuttonSetGameplayButtonPositionsPressed(System.Object sender, EventArgs ea)
	{
        // With a Moga controller connected, an info panel (Pro or standard) appears instead of the
        // positioning editor. The options menu hides in both cases, and OnbuttonBackMogaPressed
        // returns to it.
        if(MogaController.connected)
		{
			if(MogaController.Instance.Pro)
            {
                //show moga message that is positioning is disabled
                buttonBackMogaPro.transform.parent.gameObject.SetActive(true);
            }
			else
            {
                //show moga message that is positioning is disabled
                buttonBackMoga.transform.parent.gameObject.SetActive(true);
            }	
		}
		else
		{
			ShowButtonPositioningMenu(true);
		}
		
        ShowOptionsMenu(false);
    }
	
	/// <summary>
	/// Shows or hides the draggable buttons and their back button together. On show,
	/// GUILayoutCreator.Init prepares the editor.
	/// </summary>
	public void ShowButtonPositioningMenu(bool p)
    {
        draggButtonsParent.gameObject.SetActive(p);
        buttonBackButtonPositions.transform.parent.gameObject.SetActive(p);
		
        if(p == true)
        {
			GUILayoutCreator layoutManager = draggButtonsParent.GetComponent<GUILayoutCreator>();
			if(layoutManager)
			{
				layoutManager.Init();
			}
			else
			{
				DebugMuffin.LogError("GUILayoutCreator not found");
			}
        }
    }
	
    void OnbuttonOptionsBackPressed(System.Object sender, EventArgs ea)
    {
        ShowOptionsMenu(false);
        ShowPauseMenu(true);
    }
    
    /// <summary>
    /// First posts leaderboards from the stored totals, then saves cached achievements, then adds
    /// this run's muffins and XP to prefs. Each call adds the run's muffins and XP again, since
    /// MuffinCountSet and UpdatePointsAndStuff add to the stored values.
    /// </summary>
    public  void SaveGameProgress()
    {
        OnSceneExit();
        AchievementManager.SaveCachedToPrefs();
        SaveCurrentXpandHighscore();
    }
    
                    
    /// <summary>
    /// Runs before SaveCurrentXpandHighscore, so the total-muffins leaderboard gets the stored
    /// count from before this run is added. Local co-op posts no level high score.
    /// </summary>
    private void OnSceneExit()
    {
        int mc = GamePlayController.Instance.PrefKeeper.MuffinCount;
        AchievementManager.AchTotalMuffinsCollected(mc);
        
        Achievements.PostLeaderboardResult(Achievements.Leaderboard.TotalMuffins, mc, false);
        if(PrefsWriter.PlayMode != PlayMode.MultiplayerCOOPLocal)
            PostLeaderBoardHighScore(GamePlayController.Instance.PrefKeeper.LevelHighScore);
    }
    
    /// <summary>
    /// Uses the same XP rules as XpSet but plays no bar animation. Example with difficulty
    /// multiplier 1.5, prestige multiplier 1.25 and 40 XP: 40 * 1.5 = 60, prestige adds ceil(50 -
    /// 40) = 10, so 70 before any multiplayer bonus. With a multiplier of 0.5 both values are
    /// ceil(20) = 20.
    /// </summary>
    public void SaveCurrentXpandHighscore()
    {
        MuffinCountSet(GamePlayController.Handler.MuffinsGathered);
        
        int currenetPlayerLevel = GamePlayController.Instance.PrefKeeper.PlayerLevel;
        
        int gatheredXp = 0;
        int gatheredXpWithMultiplier = 0;
        //multiply xp with dificulty
        if(GConst.LEVEL_DIFFICULTY_XP_MULTIPLIER[GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 2] < 1)
        {
            gatheredXp = Mathf.CeilToInt(GamePlayController.Handler.XpGathered * GConst.LEVEL_DIFFICULTY_XP_MULTIPLIER[GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 2]);
            gatheredXpWithMultiplier = gatheredXp;
        }
        else
        {
            gatheredXp = GamePlayController.Handler.XpGathered;
            gatheredXpWithMultiplier =  Mathf.CeilToInt(gatheredXp * GConst.LEVEL_DIFFICULTY_XP_MULTIPLIER[GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 2]);
        }
        //multiply xp with prestigeMode multiplier
        if(GamePlayController.Instance.playerController.PrestigeModeLevel > 0)
        {
            // The prestige bonus is the extra above the raw XP. It is computed from the unscaled
            // XpGathered, and PrestigeModeLevel 1 reads array entry 0.
            gatheredXpWithMultiplier += Mathf.CeilToInt(GamePlayController.Handler.XpGathered * GConst.PRESTIGE_MODE_MULTIPLIER[GamePlayController.Instance.playerController.PrestigeModeLevel - 1] - GamePlayController.Handler.XpGathered);
        }
        //multiply xp with multiplayer multiplier
        if(GamePlayController.Handler is MultiPlayerGC)
        {
            // Multiplayer handlers add about 20 percent of the raw XP, rounded up.
            gatheredXpWithMultiplier += Mathf.CeilToInt(GamePlayController.Handler.XpGathered * 1.2f - GamePlayController.Handler.XpGathered);
        }
        
        int currentXP = GamePlayController.Instance.PrefKeeper.XP;
        
        // UpdatePointsAndStuff turns the stored XP plus this run's XP into level-ups and saves
        // level, XP and points.
        UpdatePointsAndStuff(currenetPlayerLevel, gatheredXpWithMultiplier + currentXP);
    }

    /// <summary>
    /// When you decide you want to get back to the main menu in PauseMenu
    /// you will have to first press 'YES' or 'NO' to confirm.
    /// </summary>
    void OnbuttonQuitYesPressed(System.Object sender, EventArgs ea)
    {
        // Saves before the handler leaves, because the save reads the handler's gathered muffins
        // and XP.
        SaveGameProgress();
        
        GamePlayController.Handler.OnbuttonQuitYesPressed(sender, ea);
    }
    
    void OnbuttonQuitNoPressed(System.Object sender, EventArgs ea)
    {
        ShowConfirmQuitMenu(false);
        ShowPauseMenu(true);
    }

    void OnbuttonResetButtonPositionsPressed(System.Object sender, EventArgs ea)
    {
		// Loads the default positions into the editor from prefs. They are saved only when the
		// back button runs CalculateColidersAndSaveButtonsPositions.
		GUILayoutCreator layoutManager = draggButtonsParent.GetComponent<GUILayoutCreator>();
		
		if(layoutManager)
		{
			layoutManager.LoadDefaultButtonPosFromPref();
		}
		else
		{
			DebugMuffin.LogError("GUILayoutCreator not found");
		}
    }
    
    void OnbuttonBackButtonPositionsPressed(System.Object sender, EventArgs ea)
    {
		GUILayoutCreator layoutManager = draggButtonsParent.GetComponent<GUILayoutCreator>();
		
		if(layoutManager)
		{
			// Saves first. Then the custom layout, entry 2 of mainGUILayouts, rereads prefs and
			// the input bounds are recomputed, so touches land on the new positions. The cast
			// throws if entry 2 is not a CustomGUILayout.
			layoutManager.CalculateColidersAndSaveButtonsPositions();
			((CustomGUILayout)GamePlayController.Instance.inputController.mainGUILayouts[2]).ReadPostionFromPrefs();
            GamePlayController.Instance.inputController.InitUIControlsBounds();
		}
		else
		{
			DebugMuffin.LogError("Layout manager not found");
		}
        ShowButtonPositioningMenu(false);
        ShowOptionsMenu(true);
    }
	
	void OnbuttonBackMogaPressed(System.Object sender, EventArgs ea)
    {
		// Shared by both Moga panels: it hides both because it cannot tell which one is open.
		buttonBackMoga.transform.parent.gameObject.SetActive(false);
        buttonBackMogaPro.transform.parent.gameObject.SetActive(false);
        ShowOptionsMenu(true);
    }
    
    #endregion
    
    #region buy more character
    void OnButtonBuyFullGamePressed(System.Object sender, EventArgs args)
    {
        // Re-enables the back button that ShowBuyMoreCharactersPopUp disabled, closes the popup
        // and opens a fixed market link for the full game.
        buttonBackFromLvlUpCharacters.enabled = true;
        ShowBuyMoreCharactersPopUp(false);
        Application.OpenURL("market://details?id=com.zenvavo.muffinknight");
        
        Analytics.logPageView("PURCHASE", "FULL_GAME");
    }
    
    void OnButtonBuyOtherCharactersPressed(System.Object sender, EventArgs args)
    {
        // BuyPointsTimer is started by name so the status handlers can stop it with
        // StopCoroutine("BuyPointsTimer"). Unity stops only string-started coroutines that way.
        buttonBackFromLvlUpCharacters.enabled = true;

        StartCoroutine("BuyPointsTimer");        
        
        ShowCharacterUpgradeMenu(false);
		ShowBuyMoreCharactersPopUp(false);
        ShowConnectionProgressMenu(true);
		        
        // The store is picked by build flags. Where payments are unavailable, the not-allowed text
        // and back button replace the wait; the timer keeps running until a handler stops it.
        if(GConst.ChinaMobile)
        {
        }
        else if(GConst.UseAmazonIAP)
        {
            if(AmazonIAPManager.IAPAvailable)
            {
                AmazonIAP.initiatePurchaseRequest("com.zenvavo.muffinknightfree.allcharacters");
            }
            else
            {
                buyPointsConnectionMessage.SetText(Language.Instance.GetText("YOU_ARE_NOT_ALLOWED_TO_MAKE_PAYMENTS"));
                buttonBuyPointsConnectionBack.gameObject.SetActive(true);
            }
        }
        else if(!GConst.OuyaBuild)
        {
            if(MainMenuView.google_billing_supported)
            {
                GoogleIAB.purchaseProduct("com.zenvavo.muffinknightfree.allcharacters");
            }
            else
            {
                buyPointsConnectionMessage.SetText(Language.Instance.GetText("YOU_ARE_NOT_ALLOWED_TO_MAKE_PAYMENTS"));
                buttonBuyPointsConnectionBack.gameObject.SetActive(true);
            }
        }
        else
        {
            if(OuyaSDK.isIAPInitComplete())
            {
                OuyaSDK.requestPurchase(new OuyaSDK.Purchasable("com.zenvavo.muffinknightfree.allcharacters"));
            }
            else
            {
                buyPointsConnectionMessage.SetText(Language.Instance.GetText("YOU_ARE_NOT_ALLOWED_TO_MAKE_PAYMENTS"));
                buttonBuyPointsConnectionBack.gameObject.SetActive(true);
            }
        }
    }
    
    void OnButtonBuyLaterPressed(System.Object sender, EventArgs args)
    {
        // Closes the popup without buying and re-enables the back button.
        buttonBackFromLvlUpCharacters.enabled = true;
        ShowBuyMoreCharactersPopUp(false);	
    }
    #endregion

	#region pause menu
    public void InitPauseMenu()
    {
		// The camera and the pause group are switched on while the four pause buttons' pixel
		// rectangles are measured and stored on each button, then switched off again.
		pauseCamera.enabled = true;
		buttonResumeGame.transform.parent.gameObject.SetActive(true);
		
		buttonQuitToMenu.ButtonPixelBoundaries = pauseCamera.ColliderRectangleBoundaries(buttonQuitToMenu.collider);
		buttonResumeGame.ButtonPixelBoundaries = pauseCamera.ColliderRectangleBoundaries(buttonResumeGame.collider);
		buttonOptions.ButtonPixelBoundaries = pauseCamera.ColliderRectangleBoundaries(buttonOptions.collider);
		buttonHelp.ButtonPixelBoundaries = pauseCamera.ColliderRectangleBoundaries(buttonHelp.collider);
			
		pauseCamera.enabled = false;
		buttonResumeGame.transform.parent.gameObject.SetActive(false);
    }
	
	public void ShowPauseMenu(bool aValue)
	{
		// Showing also hides any tutorial, writes achievements to prefs, shows the cursor,
		// refreshes unlock progress and starts the gamepad watcher. Hiding only deactivates the
		// group.
		buttonResumeGame.transform.parent.gameObject.SetActive(aValue);
		
		if(aValue)
		{
            if(GamePlayController.Instance.TutorialGUIManager)
                GamePlayController.Instance.TutorialGUIManager.ForceHideTutorial();

			GamePlayController.Instance.PrefKeeper.WriteAch2Prefs();
			SetMouseCursorActive(true);
			ShowNextUnlockProgress();
			StartCoroutine(DelayCheckStartButtonPress());
		}
	}
	
	IEnumerator DelayCheckStartButtonPress()
	{
		// Skips ten frames before polling, so the press that opened the pause menu is not read
		// again as resume. It then checks the pad every frame until the pause group is hidden.
		for(int i = 0; i < 10; i++)
		{
			yield return null;
		}
        
		while(buttonResumeGame.gameObject.activeInHierarchy)
		{
			if(JoyStickInputHelper.GamePlayPausePressed())
			{
				OnbuttonResumeGamePressed(this, EventArgs.Empty);
			}
			yield return null;
		}
	}
	
	#endregion
	
	#region buy level up points from menu
	void OnButtonBuyPointsPressed(System.Object sender, EventArgs ea)
	{
		// Closes the upgrade menu first. Amazon and phone stores need a network connection;
		// without one, the connection panel shows a network message and a back button. On Ouya,
		// the product list is requested first, and the menu opens when OuyaGetProductsOnSuccess
		// arrives.
		ShowCharacterUpgradeMenu(false);

        if(GConst.UseAmazonIAP)
        {
            if(Application.internetReachability != NetworkReachability.NotReachable)
            {
                ShowBuyPointsMenu(true, null, null);
            }
            else
            {
                buttonBuyPointsConnectionBack.gameObject.SetActive(true);
                buyPointsConnectionMessage.SetText(Language.Instance.GetText("CHECK_NETWORK_REACHABILITY"));
                ShowConnectionProgressMenu(true);
            }
        }
		else if(GConst.ChinaMobile)
		{
            ShowBuyPointsMenu(true, null, null);
		}
		else
		{
			//cell phone (wifi or 3g)
            if(Application.internetReachability != NetworkReachability.NotReachable)
            {

                if(!GConst.OuyaBuild)
                    {MainMenuView.InitMarketWithProducts(); ShowBuyPointsMenu(true, null, null);}
                else
                {
                    if(OuyaSDK.isIAPInitComplete())
                    {
                        List<OuyaSDK.Purchasable> productIds = new List<OuyaSDK.Purchasable>();
                        foreach(string ppId in OuyaGameObject.Singleton.Purchasables)
                        {
                            productIds.Add(new OuyaSDK.Purchasable(ppId));
                        }
                        OuyaSDK.requestProductList(productIds);
                        
                        // Set so the reply opens the points menu. The timer is stopped before it
                        // is started, so only one copy runs.
                        ouyaRequestType = OuyaRequestType.BUY_POINTS;
                        StopCoroutine("BuyPointAppleTimer");
                        StartCoroutine("BuyPointAppleTimer");
                        
                        ShowConnectionProgressMenu(true);
                    }
                    else
                    {
                        buttonBuyPointsConnectionBack.gameObject.SetActive(true);
                        buyPointsConnectionMessage.SetText(Language.Instance.GetText("YOU_ARE_NOT_ALLOWED_TO_MAKE_PAYMENTS"));
                    }
                }
            }
            else
            {
                buttonBuyPointsConnectionBack.gameObject.SetActive(true);
                buyPointsConnectionMessage.SetText(Language.Instance.GetText("CHECK_NETWORK_REACHABILITY"));
                ShowConnectionProgressMenu(true);
            }
        }
	}

    void OnButtonGetMorePointsChineseLmMobPressed(System.Object sender, EventArgs ea)
    {
        // With a network connection, the offer wall opens and the current menu stays. Offline, the
        // upgrade menu gives way to the network message.
        if(Application.internetReachability != NetworkReachability.NotReachable)
            LmMobAndroidConnector.Instance.ShowOfferWall();
        else
        {
            ShowCharacterUpgradeMenu(false);
            buttonBuyPointsConnectionBack.gameObject.SetActive(true);
            buyPointsConnectionMessage.SetText(Language.Instance.GetText("CHECK_NETWORK_REACHABILITY"));
            ShowConnectionProgressMenu(true);
        }
    }
    
    void OnButtonBackFromLvlUpCharactersPressed(System.Object sender, EventArgs ea)
    {
        // Zooms out any zoomed card, checks the full-house achievement over all cards, then hands
        // control back to the handler's perk selection.
        if (CharacterCard.theMenuThatIsZooming != null)
        {
            CharacterCard.theMenuThatIsZooming.QuickZoomOut();
        }

        AchievementManager.AchCheckFullHouse(characterUpgradeMenus);
        ShowCharacterUpgradeMenu(false);
        
        GamePlayController.Handler.ShowPerkSelectionMenu();
    }
    
    public void ShowCharacterUpgradeMenu(bool aValue)
	{
        // Every open or close first restores any sound held back for reactivation. Opening resets
        // the cards and clears productsToBuy. It hides the points button on third-party store
        // builds without LmMob or Ouya, and on Ouya it asks for the all-characters product while
        // its price is still unknown.
        CheckSoundReactivation();

        buttonBackFromLvlUpCharacters.transform.parent.gameObject.SetActive(aValue);
        
		if(aValue)
		{
            RefreshPointsText();
            productsToBuy = null;
            for(int i = 0; i < characterUpgradeMenus.Items.Count; i++)
            {
                // The grandparent of textLevelZoomedIn is the zoomed detail group; switching it
                // off shows every card unzoomed.
                characterUpgradeMenus[i].textLevelZoomedIn.transform.parent.parent.gameObject.SetActive(false);
            }
            
            if(GConst.Use3rdPartyAppStores && !GConst.UseChineseLmMob && !GConst.OuyaBuild && buttonBuyPoints)
                buttonBuyPoints.gameObject.SetActive(false);
            
            if(GConst.OuyaBuild && moreCharactersOuyaProduct == null)
            {
                List<OuyaSDK.Purchasable> productIds = new List<OuyaSDK.Purchasable>();
                productIds.Add(new OuyaSDK.Purchasable("com.zenvavo.muffinknightfree.allcharacters"));
                OuyaSDK.requestProductList(productIds);
                
                ouyaRequestType = OuyaRequestType.MORE_CHARACTERS;
            }
		}
	}

    void ShowConnectionProgressMenu(bool p)
    {
        buyPointsConnectionMessage.gameObject.SetActive(p);
    }

    public void ShowBuyPointsMenuOuya(bool b, List<OuyaSDK.Product> l = null)
    {
        // Labels are matched by identifier, so the sort does not decide which button gets which
        // label. Each label reads BUY, the product name and a dollar price from cents: 199 shows
        // $1.99. Products with other identifiers are skipped, and a null list leaves the labels as
        // they are.
        if(l != null)
        {
            l.Sort((p1, p2) => {double d1 = Convert.ToDouble(p1.priceInCents); double d2 = Convert.ToDouble(p2.priceInCents); return d1.CompareTo(d2);});

            for(int i = 0; i < l.Count; i++)
            {
                string mesage = Language.Instance.GetText("BUY") + " " + l[i].name + "\n$" + (l[i].getPriceInCents()/100f);
                if(l[i].identifier == "com.zenvavo.muffinknightfree.5points")
                {
                    //5
                    buttonBuyPoints5.buttonText.SetText(mesage);
                }
                else if(l[i].identifier =="com.zenvavo.muffinknightfree.15points")
                {
                    //15
                    buttonBuyPoints15.buttonText.SetText(mesage);
                }
                else if(l[i].identifier =="com.zenvavo.muffinknightfree.25points")
                {
                    //25
                    buttonBuyPoints25.buttonText.SetText(mesage);
                }
                else if(l[i].identifier =="com.zenvavo.muffinknightfree.50points")
                {
                    //50
                    buttonBuyPoints50.buttonText.SetText(mesage);
                }
                else if(l[i].identifier =="com.zenvavo.muffinknightfree.100points")
                {
                    //100
                    buttonBuyPoints100.buttonText.SetText(mesage);
                }
            }
        }        
        // The group is shown or hidden even when no list is passed.
        groupBuyPointsMenu.SetActive(b);
    }

    public void ShowBuyPointsMenu(bool b, List<StoreKitProduct> l = null, NORDEVEXListingInformation li = null)
	{
        // Sets fixed labels such as "BUY 5" over "POINTS" each time the menu opens, so it never
        // shows store prices. Hiding leaves the labels unchanged.
        if(b == true)
        {
            CheckSoundReactivation();

            buttonBuyPoints5.buttonText.SetText(Language.Instance.GetText("BUY") + " 5\n" + Language.Instance.GetText("POINTS"));
            buttonBuyPoints15.buttonText.SetText(Language.Instance.GetText("BUY") + " 15\n" + Language.Instance.GetText("POINTS"));
            buttonBuyPoints25.buttonText.SetText(Language.Instance.GetText("BUY") + " 25\n" + Language.Instance.GetText("POINTS"));
            buttonBuyPoints50.buttonText.SetText(Language.Instance.GetText("BUY") + " 50\n" + Language.Instance.GetText("POINTS"));
            buttonBuyPoints100.buttonText.SetText(Language.Instance.GetText("BUY") + " 100\n" + Language.Instance.GetText("POINTS"));
        }
		groupBuyPointsMenu.SetActive(b);
	}

	private string GetPriceAndCurrency(string price, string currencyString)
	{
        // A "$" code goes in front of the price: ("0.99", "$") gives "$0.99". Any other code
        // follows the price after a space, as the symbol CurrencyTable returns.
        if(currencyString.Equals("$"))
			return currencyString + price;
		else
			return price + " " + CurrencyTable.GetSymbolStringforCurrency(currencyString);
	}

    #region IAP
    //IOS and AMAZON
    private void OnPurchaseSuccessfullAmazon(AmazonReceipt receipt)
    {
        // The two unlock SKUs clear their demo flags. Any other SKU is wrapped in a one-key
        // dictionary as a GooglePurchase, so the Google consume handler credits the points with no
        // separate consume call.
        String productId = receipt.sku;
        
        if(productId.Equals("com.zenvavo.muffinknightfree.alllevels"))
        {
            PrefsWriter.SetValue("DEMO_MODE_LVLS", false);

            ShowTransactionStatusDemoUpgrade("Levels");
        }
        else if(productId.Equals("com.zenvavo.muffinknightfree.allcharacters"))
        {
            PrefsWriter.SetValue("DEMO_MODE_CHARACTERS", false);

            ShowTransactionStatusDemoUpgrade("Characters");
        }
        else
        {
            Dictionary<string, object> cDict = new Dictionary<string, object>();
            cDict.Add("productId", productId);
            OnConsumeProductSuccessfull(new GooglePurchase(cDict));
        }
    }

    //ANDROID
    private void OnPurchaseSuccessFullAndroid(GooglePurchase purchase)
    {
        // Unlock products clear a demo flag at once. Point packs are consumed first, and the
        // points are credited only when the consume-success event reaches
        // OnConsumeProductSuccessfull.
        if(purchase.productId.Equals("com.zenvavo.muffinknightfree.alllevels"))
        {
            PrefsWriter.SetValue("DEMO_MODE_LVLS", false);

            ShowTransactionStatusDemoUpgrade("Levels");
        }
        else if(purchase.productId.Equals("com.zenvavo.muffinknightfree.allcharacters"))
        {
            PrefsWriter.SetValue("DEMO_MODE_CHARACTERS", false);

            ShowTransactionStatusDemoUpgrade("Characters");
        }
        else
        {
            GoogleIAB.consumeProduct(purchase.productId);
        }
    }

    private void OnConsumeProductSuccessfull(GooglePurchase purchase)
    {
        string productId = purchase.productId;
        // The checks are independent, and an ID can match at most one. An unknown ID credits
        // nothing and shows nothing.
        if(productId.Equals("com.zenvavo.muffinknightfree.5points"))
        {
            ShowTransactionStatusAndroid(5, true);
        }
        
        if(productId.Equals("com.zenvavo.muffinknightfree.15points"))
        {
            ShowTransactionStatusAndroid(15, true);
        }
        
        if(productId.Equals("com.zenvavo.muffinknightfree.25points"))
        {
            ShowTransactionStatusAndroid(25, true);
        }
        
        if(productId.Equals("com.zenvavo.muffinknightfree.50points"))
        {
            ShowTransactionStatusAndroid(50, true);
            
        }
        
        if(productId.Equals("com.zenvavo.muffinknightfree.100points"))
        {
            ShowTransactionStatusAndroid(100, true);
        }
    }

    private void OnProductQuerySuccessfullAndroid(List<GooglePurchase> purchases, List<GoogleSkuInfo> inventory)
    {
        // Handles products the inventory query reports as owned. The unlock products clear their
        // demo flags again, and each other owned product is passed to purchaseProduct.
        foreach(GooglePurchase p in purchases)
        {
            if(p.productId.Equals("com.zenvavo.muffinknightfree.alllevels"))
            {
                PrefsWriter.SetValue("DEMO_MODE_LVLS", false);
            }
            else if(p.productId.Equals("com.zenvavo.muffinknightfree.allcharacters"))
            {
                PrefsWriter.SetValue("DEMO_MODE_CHARACTERS", false);
            }
            else
            {
                GoogleIAB.purchaseProduct(p.productId);
            }
        }
    }

    private void OnPurchaseCancelledAndroid(string error)
    {
        // Google purchase failures are reported as cancellations.
        OnPurchaseCancelled(error);
    }

    //Common CANCELED
    private void OnPurchaseCancelled(string error)
    {
        // Shows a fixed English message in place of the error text.
        ShowTransactionStatus("Transaction cancelled.", false);
    }

    private void OnPurchaseFailedAndroid(string product, string payload)
    {
        OnPurchaseFailed(product);
    }

    //Common FAILED
    private void OnPurchaseFailed(string error)
    {
        // Amazon builds get a fixed English text; the other stores get a localized hint to try
        // restoring.
        if(GConst.UseAmazonIAP)
        {
            ShowTransactionStatus("Purchase failed", false);
        }
        else
        {
            ShowTransactionStatus(Language.Instance.GetText("PURCHASE_FAILED_TRY_RESTORE"), false);
        }
    }

    void ShowTransactionStatusDemoUpgrade(string p)
    {
        // Serves both unlock products: it stops the timer and shows the purchased line with the
        // given name, plus the finish button.
        buyPointsConnectionMessage.gameObject.SetActive(true);
        StopCoroutine("BuyPointsTimer");
        buyPointsConnectionMessage.SetText(Language.Instance.GetText("YOU_HAVE_PURCHASED") + "\n" + p);
        buttonFinishTransaction.gameObject.SetActive(true);
    }

    IEnumerator BuyPointsTimer()
    {
        // Counts down 30 seconds of frame time. Below 15 seconds the text adds the rounded-up
        // remainder, so 14.2 shows 15. When the count runs out, the finish button appears so the
        // panel can be closed.
        buyPointsConnectionMessage.SetText("WAIT_FOR_TRANSACTION_TO_FINISH");
        
        float timer = 30;
        while(timer > 0)
        {
            timer -= Time.deltaTime;
            if(timer < 15)
                buyPointsConnectionMessage.SetText(Language.Instance.GetText("WAIT_FOR_TRANSACTION_TO_FINISH") + " : " + Mathf.CeilToInt(timer));
            
            yield return null;
        }
        buyPointsConnectionMessage.SetText(Language.Instance.GetText("PURCHASE_TAKING_TO_LONG"));
        buttonFinishTransaction.gameObject.SetActive(true);
    }
    
    IEnumerator BuyPointAppleTimer()
    {
        // Same 30-second wait, used while the Ouya product list loads. On time-out it offers the
        // back button rather than finish.
        buyPointsConnectionMessage.SetText(Language.Instance.GetText("CONNECTING_TO_SERVER"));
        
        float timer = 30;
        while(timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        buyPointsConnectionMessage.SetText(Language.Instance.GetText("CANNOT_CONNECT_TO_SERVER"));
        buttonBuyPointsConnectionBack.gameObject.SetActive(true);
    }
    
    //[pozitive message] = SKU -> receipt
    //[negative message] = err details -> [error]
    void ShowTransactionStatus(string message, bool success)
    {
        // On success, message carries a product ID, which is replaced by the text to show; on
        // failure, message is shown as given. The points go both to the stored "L.U.P." value and
        // to PrefKeeper.LevelUpPoints, so the stored and cached counts agree.
        StopCoroutine("BuyPointsTimer");
        if (success)
        {
            //get the level up points for the product
            StoreKitProduct product = GetStoreKitProductForProdId(message);
            if (product != null)
            {
                int pt = GetPointsForProduct(product);
                int lup = GamePlayController.Instance.PrefKeeper.LevelUpPoints;
                lup += pt;
                GamePlayController.Instance.PrefKeeper.SetValueCS("L.U.P.", lup);
                GamePlayController.Instance.PrefKeeper.LevelUpPoints = lup;
                RefreshPointsText();
                message = "You have received level up points: " + product.title;
                //transaction complete string
            } 
            else 
            {
                //there was no product matching the Product Identifier passed in the transaction. This is unlikely to happen.
                message = "There is no product matching that Product Identifier";
            }
        }
  
        buttonFinishTransaction.gameObject.SetActive(true);
        buyPointsConnectionMessage.SetText(message);
    }

    void ShowTransactionStatusOuya(string message, bool success)
    {
        // Same flow as ShowTransactionStatus, but it searches ouya_products, names the product by
        // its name and leaves BuyPointsTimer running.
        if (success)
        {
            //get the level up points for the product
            OuyaSDK.Product product = GetOuyaProductForProdId(message);
            if (product != null)
            {
                int pt = GetPointsForProductOuya(product);
                int lup = GamePlayController.Instance.PrefKeeper.LevelUpPoints;
                lup += pt;
                GamePlayController.Instance.PrefKeeper.SetValueCS("L.U.P.", lup);
                GamePlayController.Instance.PrefKeeper.LevelUpPoints = lup;
                RefreshPointsText();
                message = "You have received level up points: " + product.name;
                //transaction complete string
            } 
            else 
            {
                //there was no product matching the Product Identifier passed in the transaction. This is unlikely to happen.
                message = "There is no product matching that Product Identifier";
            }
        }
  
        buttonFinishTransaction.gameObject.SetActive(true);
        buyPointsConnectionMessage.SetText(message);
    }
    
    void ShowTransactionStatusAndroid(int pt, bool success)
    {
        // Example: 120 stored points plus a 15-point pack store 135 and show the localized
        // received text with 15 filled in.
        StopCoroutine("BuyPointsTimer");
        buttonFinishTransaction.gameObject.SetActive(true);
        
        if (success)
        {
            int lup = GamePlayController.Instance.PrefKeeper.LevelUpPoints;
            lup += pt;
            GamePlayController.Instance.PrefKeeper.SetValueCS("L.U.P.", lup);
            GamePlayController.Instance.PrefKeeper.LevelUpPoints = lup;
            RefreshPointsText();
            buyPointsConnectionMessage.SetText(string.Format(Language.Instance.GetText("YOU_HAVE_RECEIVED_LEVEL_UP_POINTS"), pt));
        }
        else
        {
             buyPointsConnectionMessage.SetText("PURCHASE_NOT_MADE");
        }
    }

    StoreKitProduct GetStoreKitProductForProdId(String prodId)
    {
        // Linear search by productIdentifier. It returns null for a null list or when nothing
        // matches.
        if (productsToBuy != null) 
        {
            foreach (StoreKitProduct product in productsToBuy) 
            {
  		        if (product.productIdentifier.Equals(prodId))
  		        {
                    return product;
                }
            }
            return null;
        }
        else
        {
            return null;
        }
    }

    OuyaSDK.Product GetOuyaProductForProdId(String prodId)
    {
        // Same search over the Ouya list by identifier.
        if (ouya_products != null) 
        {
            foreach (OuyaSDK.Product product in ouya_products) 
            {
  		        if (product.identifier.Equals(prodId))
  		        {
                    return product;
                }
            }
            return null;
        }
        else
        {
            return null;
        }
    }

    int GetPointsForProduct(StoreKitProduct product)
    {
        // Maps the five pack IDs to 5, 15, 25, 50 or 100. Any other ID gives 0, so crediting it
        // adds nothing.
        if(product.productIdentifier.Equals("com.zenvavo.muffinknightfree.5points"))
        {
            return 5;
        }
        
        if(product.productIdentifier.Equals("com.zenvavo.muffinknightfree.15points"))
        {
            return 15;
        }
        
        if(product.productIdentifier.Equals("com.zenvavo.muffinknightfree.25points"))
        {
            return 25;
        }
        
        if(product.productIdentifier.Equals("com.zenvavo.muffinknightfree.50points"))
        {
            return 50;
        }
        
        if(product.productIdentifier.Equals("com.zenvavo.muffinknightfree.100points"))
        {
            return 100;
        }
        
        return 0;
    }

    int GetPointsForProductOuya(OuyaSDK.Product product)
    {
        // Same mapping for Ouya products, keyed on identifier.
        if(product.identifier.Equals("com.zenvavo.muffinknightfree.5points"))
        {
            return 5;
        }
        
        if(product.identifier.Equals("com.zenvavo.muffinknightfree.15points"))
        {
            return 15;
        }

        if(product.identifier.Equals("com.zenvavo.muffinknightfree.25points"))
        {
            return 25;
        }
        
        if(product.identifier.Equals("com.zenvavo.muffinknightfree.50points"))
        {
            return 50;
        }
        
        if(product.identifier.Equals("com.zenvavo.muffinknightfree.100points"))
        {
            return 100;
        }
        
        return 0;
    }
    #endregion

    public void OnProductListRequestFailed(string message)
    {
        // Shows the failure text with a back button so the player can leave the connection panel.
        buyPointsConnectionMessage.SetText(message);
        buttonBuyPointsConnectionBack.gameObject.SetActive(true);
    }

    void OnButtonLevelUpCharactersPressed(System.Object sender, EventArgs ea)
    {
        // The handler decides what opens; this menu passes itself along.
        GamePlayController.Handler.OnCharacterUpgradeMenuPressed(this);
    }

	#endregion

    #region level up/perk selection
    void OnButtonRestartPressed(System.Object sender, EventArgs ea)
    {
        // Hides the cursor before the handler restarts the run.
        SetMouseCursorActive(false);
        GamePlayController.Handler.OnButtonRestartPressed();
    }

    public void ShowNextUnlockProgress()
    {
        // Adds this run's muffins to the stored total for the next-character preview. The level
        // row appears only when the level after the loaded one is still locked and the scene
        // number is below 7. For scene 3 it checks LevelUnlocked2 and shows this run's muffins
        // over that level's requirement.
        int totalMuffins = GamePlayController.Handler.MuffinsGathered + GamePlayController.Instance.PrefKeeper.MuffinCount;

        if(!AllCharactersHaveBeenUnlocked(totalMuffins))
        {
            pauseNextCharacterUnlockMuffinCount.transform.parent.gameObject.SetActive(true);
            ShowNextUnlockGroup(NextCharacterUnlockThumb.pauseThumb, totalMuffins);
        }
        else
        {
            pauseNextCharacterUnlockMuffinCount.transform.parent.gameObject.SetActive(false);
        }
        
        if(!GamePlayController.Instance.PrefKeeper.GetLevelUnlock("LevelUnlocked" + (GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 1)) && GamePlayController.Instance.LEVEL_ACTUALLY_LOADED < 7)
        {
        	pauseNextLevelUnlockMuffinCount.SetText(GamePlayController.Handler.MuffinsGathered + "/" + DifficultyManager.MuffinsRequierdToUnlockLevel(GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 1));
            pauseNextLevelUnlockMuffinCount.transform.parent.parent.gameObject.SetActive(true);
        }
        else
        {
            pauseNextLevelUnlockMuffinCount.transform.parent.parent.gameObject.SetActive(false);
        }
    }

    public void WritePerksToPrefs()
    {
		// All six PERK_ keys are cleared before the chosen ones are set, so a perk removed from a
		// list does not stay on.
		if(perkScrollList1.gameObject.activeInHierarchy)
		{
			//write to PlayerPrefs that all perks are deactivated
			for(int j = 0; j < 6; j++)
			{
				GamePlayController.Handler.OnWritePerksToPrefs("PERK_" + j, 0);
			}
			
            // The count is raised by one when non-zero, so every PerkType from 1 up to the unlock
            // count passes the bound. With 2 unlocked the bound is 3, so types 1 and 2 are written
            // and anything higher is not.
            int perksUnlocked = PerksUnlocked();
            if(perksUnlocked != 0)
                perksUnlocked++;
			//write to PlayerPrefs that seleted perk is activated  => usePerk in SinglePlayerGC
            if(perkScrollList1.gameObject.activeInHierarchy)
            {
    			// SelectedItem.Index + 1 turns a list position into a PerkType, so position 0 is
    			// PerkType 1. With no selection the choice is None.
    			if(perkScrollList1.SelectedItem == null || perkScrollList1.SelectedItem.Index == perkScrollList1.Count)
    			{
    				perkSelected1 = PerkType.None;
    			}
    			else
    			{
    				perkSelected1 = (PerkType)perkScrollList1.SelectedItem.Index + 1;
    			}
    			
    			if(perksUnlocked > (int)perkSelected1)
    			{
    				GamePlayController.Handler.OnWritePerksToPrefs("PERK_" + ((int)perkSelected1), 1);
    			}
            }
            if(perkScrollList2.gameObject.activeInHierarchy)
            {
    			if(perkScrollList2.SelectedItem == null || perkScrollList2.SelectedItem.Index == perkScrollList2.Count)
    			{
    				perkSelected2 = PerkType.None;
    			}
    			else
    			{
    				perkSelected2 = (PerkType)perkScrollList2.SelectedItem.Index + 1;
    			}
    			
    			if(perksUnlocked > (int)perkSelected2)
    			{
    				GamePlayController.Handler.OnWritePerksToPrefs("PERK_" + ((int)perkSelected2), 1);
    			}
            }
		}
	}

    void OnButtonBackToMenuPressed(System.Object sender, EventArgs ea)
    {
        // Posts leaderboards and saves achievements, but does not fold in the run's XP and muffins
        // as SaveGameProgress does.
        OnSceneExit();
        AchievementManager.SaveCachedToPrefs();
        GamePlayController.Handler.OnButtonBackToMenuPressed();
    }

    void OnButtonBackToMenuFromMultiGC(System.Object sender, EventArgs ea)
    {
        GamePlayController.Handler.OnButtonBackToMenuFromGCPressed();
    }

    void OnButtonBluetoothHelpBackPressed(System.Object sender, EventArgs ea)
    {
        buttonBluetoothHelpBack.transform.parent.gameObject.SetActive(false);
        ShowOptionsMenu(true);
    }

    void OnButtonMoreGamesPressed(System.Object sender, EventArgs ae)
    {
        PlayHaven.PlayHavenManager.instance.ContentRequest("more_games", true);
    }

    void OnButtonBluetoothTogglePressed(System.Object sender, EventArgs ea)
    {
        // Defaults to off when never set. The label shows ARCADE when the option is on.
        bool enabled = !PrefsWriter.GetValue("BluetoothArcadeOn", false);

        PrefsWriter.SetValue("BluetoothArcadeOn", enabled);
        buttonBluetoothToggle.buttonText.SetText(PrefsWriter.GetValue("BluetoothArcadeOn", true) ? Language.Instance.GetText("BLUETOOTH") + "\n" + Language.Instance.GetText("ARCADE") : Language.Instance.GetText("BLUETOOTH") + "\n" + Language.Instance.GetText("OFF"));
    }

    void OnButtonBluetoothHelpPressed(System.Object sender, EventArgs ea)
    {
        buttonBluetoothHelpBack.transform.parent.gameObject.SetActive(true);
        ShowOptionsMenu(false);
    }

    void OnButtonBackFromBuyPointsMenuPressed(System.Object sender, EventArgs ea)
    {
        // Reopens the upgrade menu first, then hides the points group.
        ShowCharacterUpgradeMenu(true);
        ShowBuyPointsMenu(false, null, null);
    }

    void OnButtonBackFromConnectionProcessMenuPressed(System.Object sender, EventArgs ea)
    {
        // Like the finish handler, this stops the timer, hides the panel and its button, and
        // reopens the upgrade menu.
        StopCoroutine("BuyPointsTimer");
        ShowConnectionProgressMenu(false);
        buttonBuyPointsConnectionBack.gameObject.SetActive(false);
        ShowCharacterUpgradeMenu(true);
    }

    void OnButtonFinishTransactionPressed(System.Object sender, EventArgs ea)
    {
        StopCoroutine("BuyPointsTimer");
        ShowConnectionProgressMenu(false);
        buttonFinishTransaction.gameObject.SetActive(false);
        ShowCharacterUpgradeMenu(true);
    }

    void OnButtonBuyPoints5Pressed(System.Object sender, EventArgs ea)
    {
        // Each pack button passes its own fixed product ID to PurchaseProduct.
        PurchaseProduct("com.zenvavo.muffinknightfree.5points");
    }

    void OnButtonBuyPoints15Pressed(System.Object sender, EventArgs ea)
    {
        PurchaseProduct("com.zenvavo.muffinknightfree.15points");
    }

    void OnButtonBuyPoints25Pressed(System.Object sender, EventArgs ea)
    {
        PurchaseProduct("com.zenvavo.muffinknightfree.25points");
    }

    void OnButtonBuyPoints50Pressed(System.Object sender, EventArgs ea)
    {
        PurchaseProduct("com.zenvavo.muffinknightfree.50points");
    }

    void OnButtonBuyPoints100Pressed(System.Object sender, EventArgs ea)
    {
        PurchaseProduct("com.zenvavo.muffinknightfree.100points");
    }

    void PurchaseProduct(string productId)
    {
        // Amazon comes first, then Google billing for every non-Ouya build, and Ouya requires its
        // IAP setup to be complete. On success the buy menu hides and the wait text shows. No
        // timer starts here, so the wait lasts until a store callback arrives or the player
        // leaves.
        if(GConst.UseAmazonIAP)
        {
            if(AmazonIAPManager.IAPAvailable)
            {
                AmazonIAP.initiatePurchaseRequest(productId);
                ShowBuyPointsMenu(false, null, null);
                buyPointsConnectionMessage.SetText(Language.Instance.GetText("WAIT_FOR_TRANSACTION_TO_FINISH"));
                ShowConnectionProgressMenu(true);
            }
            else
            {
                buttonBuyPointsConnectionBack.gameObject.SetActive(true);
                buyPointsConnectionMessage.SetText(Language.Instance.GetText("YOU_ARE_NOT_ALLOWED_TO_MAKE_PAYMENTS"));
                ShowBuyPointsMenu(false, null, null);
                ShowConnectionProgressMenu(true);
            }
        }
        else if(GConst.ChinaMobile)
        {
        }
        else if(!GConst.OuyaBuild)
        {
            if(MainMenuView.google_billing_supported)
            {
                GoogleIAB.purchaseProduct(productId);
                ShowBuyPointsMenu(false, null, null);
                buyPointsConnectionMessage.SetText(Language.Instance.GetText("WAIT_FOR_TRANSACTION_TO_FINISH"));
                ShowConnectionProgressMenu(true);
            }
            else
            {
                buttonBuyPointsConnectionBack.gameObject.SetActive(true);
                buyPointsConnectionMessage.SetText(Language.Instance.GetText("YOU_ARE_NOT_ALLOWED_TO_MAKE_PAYMENTS"));
                ShowBuyPointsMenu(false, null, null);
                ShowConnectionProgressMenu(true);
            }
        }
        else if(OuyaSDK.isIAPInitComplete())
        {
            Debug.Log(string.Format("Purchase Identifier: {0}", productId));
            OuyaSDK.requestPurchase(new OuyaSDK.Purchasable(productId));
            ShowBuyPointsMenuOuya(false, null);
            buyPointsConnectionMessage.SetText(Language.Instance.GetText("WAIT_FOR_TRANSACTION_TO_FINISH"));
            ShowConnectionProgressMenu(true);
        }
        else
        {
            buttonBuyPointsConnectionBack.gameObject.SetActive(true);
            buyPointsConnectionMessage.SetText(Language.Instance.GetText("YOU_ARE_NOT_ALLOWED_TO_MAKE_PAYMENTS"));
            ShowBuyPointsMenu(false, null, null);
            ShowConnectionProgressMenu(true);
        }
    }
    
    public int PerksUnlocked()
    {
        // Reads the stored PerkSlots value and clamps it to 0..5. A raw 6 still gives five perks,
        // and ShowPerkSelectionMenu reads it as two slots.
        int perkSlots = GamePlayController.Instance.PrefKeeper.GetValueCSPM(PlayerType.CharacterType.PerkSlots.ToString(), 0);
        return Mathf.Clamp(perkSlots, 0, 5);
    }

    void HideNextUnlockGroup()
    {
    	// Hides both after-death unlock layouts once every character is unlocked.
    	nextUnlockText[0].transform.parent.gameObject.SetActive(false);
    	nextUnlockText[1].transform.parent.gameObject.SetActive(false);
    }

    void ShowNextUnlockGroup(NextCharacterUnlockThumb nextCharacterUnlockThumb, int totalMuffins)
    {
        CharacterCard nextCharacterToUnlock = null;
        // Walks UNLOCK_ORDER from the end to find the last character already reachable; the next
        // one becomes the target. Callers check AllCharactersHaveBeenUnlocked first, so the match
        // is never the last entry and i + 1 stays inside the array.
        for(int i = GConst.UNLOCK_ORDER.Length - 1; i >= 0; --i)
        {
            if(totalMuffins >= characterUpgradeMenus[(int)GConst.UNLOCK_ORDER[i]].muffinsRequiredToUnlock)
            {
                // Skips a target whose enum value is beyond the pool's card count.
                if((int)GConst.UNLOCK_ORDER[i + 1] < characterUpgradeMenus.Items.Count)
                    nextCharacterToUnlock = characterUpgradeMenus[(int)GConst.UNLOCK_ORDER[i + 1]];
                break;
            }
        }
        
        // When not even the first entry is reachable, card 0 becomes the target.
        if(nextCharacterToUnlock == null)
            nextCharacterToUnlock = characterUpgradeMenus[0];
        
        // Example: the next card needs 300 and 150 have been gathered, so 150 is shown.
        int nextCharacterUnlockMuffinCount = nextCharacterToUnlock.muffinsRequiredToUnlock - totalMuffins;
        
        switch (nextCharacterUnlockThumb)
        {
            case NextCharacterUnlockThumb.afterDeathSmall:
	            nextUnlockThumb[1].material.mainTexture = ResourceLoader.LoadCharacterTexture(nextCharacterToUnlock.playerType, true);
	            nextUnlockText[1].SetText(Language.Instance.GetText("NEXT_UNLOCK") + " : ");
                GConst.SetRequiredText(textMeshRequiredSmall, textMeshUnlockCost, nextCharacterUnlockMuffinCount);
	            nextUnlockText[1].transform.parent.gameObject.SetActive(true);
	            nextUnlockText[0].transform.parent.gameObject.SetActive(false);
                break;
            case NextCharacterUnlockThumb.afterDeathLarge:
	            nextUnlockThumb[0].material.mainTexture = ResourceLoader.LoadCharacterTexture(nextCharacterToUnlock.playerType, true);
                GConst.SetRequiredTextLarge(nextUnlockText[0], textMeshRequiredLarge, nextCharacterUnlockMuffinCount);
	            nextUnlockText[0].transform.parent.gameObject.SetActive(true);
	            nextUnlockText[1].transform.parent.gameObject.SetActive(false);
                break;
           case NextCharacterUnlockThumb.pauseThumb:
	            pauseNextCharacterUnlockMuffinCount.SetText(nextCharacterUnlockMuffinCount.ToString());
	            pauseNextUnlockThumb.material.mainTexture = ResourceLoader.LoadCharacterTexture(nextCharacterToUnlock.playerType, true);
                break;
        }
    }
    
    public void HidePerkSelectionMenu()
    {
        // Restores held-back sound, hides the after-death group and the multiplayer back button,
        // stops the high score tween and silences the XP loop sound.
        CheckSoundReactivation();
        groupAfterDeathMenu.SetActive(false);
        if(buttonBackToMainMenuFromMultiplayerGC)
            buttonBackToMainMenuFromMultiplayerGC.gameObject.SetActive(false);
        iTween.StopByName(textBelowXPBar.gameObject, "HighScoreTextAnimation");
        audio.Stop();
    }

    public void SetRestartbuttonPosition(bool toCenterPosition)
    {
        // The centre layout restores the values captured in Awake and sets the start text for the
        // build's controller. The corner layout halves the collider width: a size of 4 x 1 x 1
        // becomes 2 x 1 x 1. Both recompute the button's screen rectangle afterwards.
        BoxCollider cld = buttonRestart.collider as BoxCollider;

        if(toCenterPosition)
        {
            restartButtonInRightCorner = false;
            if(GConst.OuyaBuild)
            {
                buttonRestart.buttonText.SetText("PRESS_U_TO_START");
                
                if(Language.Instance.CurrentLanguage == SystemLanguage.English)
                    ouyaSymbolRestartU.SetActive(true);
                else
                    ouyaSymbolRestartU.SetActive(false);
            }
            else if(GConst.GameStickBuild)
                buttonRestart.buttonText.SetText("PRESS_X_TO_START");
            else
                buttonRestart.buttonText.SetText("TAP_HERE_TO_START");

            cld.size = restartButtonColliderSize;
            buttonRestart.transform.position = restartButtonInitPos;
            buttonRestart.transform.localScale = restartButtonInitScale;
            buttonRestart.ComputeRectangleBoundaries();
        }
        else
        {
            restartButtonInRightCorner = true;
            buttonRestart.buttonText.SetText("TAP_HERE_TO_START_SP");

            buttonRestart.transform.position = restartButtonRightTransform.position;
            buttonRestart.transform.localScale = restartButtonRightTransform.localScale;
            Vector3 v = restartButtonColliderSize;
            v.x = v.x / 2;
            cld.size = v;
            buttonRestart.ComputeRectangleBoundaries();
        }
    }
		
    public void ShowPerkSelectionMenu()
    {
        // Writes PlayerPrefs to disk before the after-death screen appears.
        PlayerPrefs.Save();
        
        if(!GConst.GameStickBuild && !GConst.OuyaBuild)
        {
            // Outside GameStick and Ouya builds, the restart button's key list is emptied.
            buttonRestart.pollForKeys = new List<KeyCode>();
        }

        SetMouseCursorActive(true);

		CheckSoundReactivation();
        
        // PlayHaven perk_select content is requested only in single player outside the tutorial,
        // on demo or promo builds that are not sold in third-party stores.
        if(GamePlayController.Handler is SinglePlayer && !((SinglePlayer)GamePlayController.Handler).TutorialMode)
        {
            if(GConst.DemoBuild || GConst.GameFirstLaunchedPromoPeriodIOS)
            {
                if(!GConst.Use3rdPartyAppStores)
                {
                    PlayHaven.PlayHavenManager.instance.ContentRequest("perk_select");
                }
            }
        }
        
        groupAfterDeathMenu.SetActive(true);

        iTween.StopByName(textBelowXPBar.gameObject, "HighScoreTextAnimation");
        textBelowXPBar.transform.localScale = textBelowXPBarInitialLocalScale;

        SetRestartbuttonPosition(true);

		XpProgressBar.gameObject.SetActive(true);
		multiplierText.gameObject.SetActive(false);
	
		AnimateLevelSelectIfNeeded();

        int lupPoints = GamePlayController.Instance.PrefKeeper.LevelUpPoints;
        
        // A positive count updates the badge text but leaves its visibility as it was; zero hides
        // the badge.
        if(lupPoints > 0)
        {
            notificationBadgeText.SetText(lupPoints.ToString());
        }
        else
            notificationBadge.gameObject.SetActive(false);

        int totalMuffins = GamePlayController.Instance.PrefKeeper.MuffinCount;

        int perksUnlocked = PerksUnlocked();
        // Reads the raw stored value, which PerksUnlocked clamps. A value of 6 gives five perks
        // and two lists.
        bool twoPerkSlots = GamePlayController.Instance.PrefKeeper.GetValueCSPM(PlayerType.CharacterType.PerkSlots.ToString(), 0) == 6;
        
        // With no perks unlocked, both lists are hidden, and the large next-character layout shows
        // while a character is still locked.
        if(perksUnlocked == 0)
        {
            perkScrollList1.gameObject.SetActive(false);
            perkScrollList2.gameObject.SetActive(false);
            if (!AllCharactersHaveBeenUnlocked(totalMuffins))
                ShowNextUnlockGroup(NextCharacterUnlockThumb.afterDeathLarge, totalMuffins);
            else
                HideNextUnlockGroup();
            textBelowXPBar.gameObject.SetActive(false);
        }
        else
        {
            //show next thumb unlock
            if (!AllCharactersHaveBeenUnlocked(totalMuffins))
            {
                ShowNextUnlockGroup(NextCharacterUnlockThumb.afterDeathSmall, totalMuffins);
                textBelowXPBar.gameObject.SetActive(false);
            }
            else
            {
                HideNextUnlockGroup();
                textBelowXPBar.gameObject.SetActive(true);
                if(!twoPerkSlots)
                    textBelowXPBar.SetText("CHOOSE_YOUR_PERK");
                else
                    textBelowXPBar.SetText("CHOOSE_YOUR_PERKS");
            }
            
            //show 1 or 2 perks
            if(!twoPerkSlots)
            {
                // A single list is centred at x = 0; the two-list branch puts oldPerkSelectPoz
                // back.
                Vector3 poz = perkScrollList1.transform.localPosition;
                poz.x = 0;
                perkScrollList1.transform.localPosition = poz;
                
                perkScrollList1.gameObject.SetActive(true);
                perkScrollList2.gameObject.SetActive(false);

                AddPerksInList(perksUnlocked, perkScrollList1);
            }
            else
            {
                perkScrollList1.transform.localPosition = oldPerkSelectPoz;
                perkScrollList1.gameObject.SetActive(true);
                perkScrollList2.gameObject.SetActive(true);

                AddPerksInList(perksUnlocked, perkScrollList1);
                AddPerksInList(perksUnlocked, perkScrollList2);
            }
            // Runs after the lists are filled, so ScrollToItemNumber has items to scroll to.
            SetPerkListToSelectedPerk();
        }
        GamePlayController.Instance.PrefKeeper.WriteAch2Prefs();
    }

	private static void CheckSoundReactivation()
	{
		// Clears the WaitingSoundReactivation flag the first time it is seen. The next menu shown
		// restarts gameplay music and re-enables effects according to the prefs; later calls do
		// nothing until the flag is set again.
		if(GamePlayController.Instance.WaitingSoundReactivation)
		{
			GamePlayController.Instance.WaitingSoundReactivation = false;
			
			if(PrefsWriter.GetValue("MusicOn", true) == true)
			{
				GamePlayController.Instance.musicManager.StopCoroutine("FadeGameplayMusic");
                GamePlayController.Instance.musicManager.StartCoroutine("FadeGameplayMusic", false);
			}
			
			if(PrefsWriter.GetValue("SoundOn", true) == true)
				AudioUtils.SfxOn = true;
		}		
	}

    private bool AllCharactersHaveBeenUnlocked(int totalMuffins)
    {
        // The last UNLOCK_ORDER entry is treated as the final character, so reaching its
        // requirement counts as all unlocked.
        int unlocksLength = GConst.UNLOCK_ORDER.Length;
        return totalMuffins >= characterUpgradeMenus[(int)GConst.UNLOCK_ORDER[unlocksLength - 1]].muffinsRequiredToUnlock;
    }
    
    private void AnimateLevelSelectIfNeeded()
    {
        // Starts the level-select pulse only when the single player handler asks for it.
        if(GamePlayController.Instance.eventsHandler is SinglePlayer && ((SinglePlayer)GamePlayController.Instance.eventsHandler).AnimateLevelSelectButton)
            StartCoroutine("LevelSelectAnimate");
    }
    
    IEnumerator LevelSelectAnimate()
    {
        // Pulses the button once a second and ends by itself when the after-death group is hidden.
        while(groupAfterDeathMenu.activeInHierarchy)
        {
            buttonLevelSelect.gameObject.PunchScale(Vector3.one * 0.2f, 1f, 1f);
            yield return new WaitForSeconds(1f);
        }
    }

    public IEnumerator LvlUpCharactersAnimate()
    {
        // Waits a second before the first pulse, then runs like LevelSelectAnimate on the upgrade
        // button.
        yield return new WaitForSeconds(1f);
        while(groupAfterDeathMenu.activeInHierarchy)
        {
            buttonLevelUpCharacters.gameObject.PunchScale(Vector3.one * 0.2f, 1f, 1f);
            yield return new WaitForSeconds(1f);
        }
    }
    
    void AddPerksInList(int perksUnlocked, UIScrollList scrollList)
    {
		// The PERK_NAME_0 item is created only when the list is empty. Items are then added from
		// Count - 1 up to perksUnlocked - 1, so repeat calls add only newly unlocked perks. An
		// empty list with 2 unlocked gets PERK_NAME_0, PERK_NAME_1 and PERK_NAME_2; a later call
		// with 3 adds only PERK_NAME_3.
		if(perksUnlocked > 0 && scrollList.Count == 0)
		scrollList.CreateItem(scrollListItemPrefab, 0, Language.Instance.GetText("PERK_NAME_0"), thumbsPerks[0]);
			
    	for (int controlPerks = scrollList.Count - 1; controlPerks < perksUnlocked; controlPerks++)
        {
            scrollList.CreateItem(scrollListItemPrefab, controlPerks, Language.Instance.GetText("PERK_NAME_" + (controlPerks+1)), thumbsPerks[controlPerks + 1]);
        }
    }
	#endregion

    #region level up -> new level unlocked
    public bool MuffinCountSet(int muffinsGathered)
    {
        // Returns whether this run beat the stored level high score; local co-op never sets one.
        // The run's muffins are then added to the stored total, and every character whose
        // requirement the new total meets is marked unlocked. For example, 80 stored plus 30
        // gathered makes 110, which unlocks each card needing 110 or fewer.
        bool newHighScore = false;
        // The key uses the same scene-minus-two index as the per-level arrays.
        String levelHighScore = "LevelHighScore_" + (GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 2);
        int curLvlHigh = GamePlayController.Instance.PrefKeeper.LevelHighScore;
        
        if(curLvlHigh < muffinsGathered && PrefsWriter.PlayMode != PlayMode.MultiplayerCOOPLocal)
        {
            DebugMuffin.LogSelneren("New Highcore: " + muffinsGathered);
            newHighScore = true;
            GamePlayController.Instance.PrefKeeper.SetValueCSPM(levelHighScore, muffinsGathered);
            GamePlayController.Instance.PrefKeeper.LevelHighScore = muffinsGathered;
            AchievementManager.AchLevelHighscoreCheck(GamePlayController.Instance.LEVEL_ACTUALLY_LOADED, muffinsGathered);
            
            PostLeaderBoardHighScore(muffinsGathered);
        }

        int totaleMuffins = GamePlayController.Instance.PrefKeeper.MuffinCount + muffinsGathered;
        GamePlayController.Instance.PrefKeeper.SetValueCSPM("TOTAL_COUNT", totaleMuffins);
        GamePlayController.Instance.PrefKeeper.MuffinCount = totaleMuffins;
        foreach (PlayerType.CharacterType type in GConst.UNLOCK_ORDER)
            if (totaleMuffins >= characterUpgradeMenus[(int)type].muffinsRequiredToUnlock)
                GamePlayController.Instance.PrefKeeper.SetValueCSPM(Prefs.CHARACTER_UNLOCKED + type, true);

        return newHighScore;
    }
    
    void PostLeaderBoardHighScore(int muffinsGathered)
    {
        // Scene numbers 2 to 10 map to per-level leaderboards; any other scene posts nothing.
        // Online co-op results are posted with the multiplayer flag set.
        bool isOnlineMultiplayer = (PrefsWriter.PlayMode == PlayMode.MultiplayerCOOPOnline);
        switch (GamePlayController.Instance.LEVEL_ACTUALLY_LOADED)
        {
            case 2:
                //Bridge
                Achievements.PostLeaderboardResult(Achievements.Leaderboard.TotalMuffinsOnLevelBridge, muffinsGathered, isOnlineMultiplayer);
                break;
            case 3:
                //Forest
                Achievements.PostLeaderboardResult(Achievements.Leaderboard.TotalMuffinsOnLevelForest, muffinsGathered, isOnlineMultiplayer);
                break;
            case 4:
                //Graveyard
                Achievements.PostLeaderboardResult(Achievements.Leaderboard.TotalMuffinsOnLevelGraveyard, muffinsGathered, isOnlineMultiplayer);
                break;
            case 5:
                //Windmill
                Achievements.PostLeaderboardResult(Achievements.Leaderboard.TotalMuffinsOnLevelWindMill, muffinsGathered, isOnlineMultiplayer);
                break;
            case 6:
                //Castle
                Achievements.PostLeaderboardResult(Achievements.Leaderboard.TotalMuffinsOnLevelCastle, muffinsGathered, isOnlineMultiplayer);
                break;
            case 7:
                //GhostTown
                Achievements.PostLeaderboardResult(Achievements.Leaderboard.TotalMuffinsOnLevelGhostTown, muffinsGathered, isOnlineMultiplayer);
                break;
            case 9:
                //LavaPit
                Achievements.PostLeaderboardResult(Achievements.Leaderboard.TotalMuffinsOnLevelLavaPit, muffinsGathered, isOnlineMultiplayer);
                break;
            case 8:
                //Christmas
                Achievements.PostLeaderboardResult(Achievements.Leaderboard.TotalMuffinsOnLevelChristmas, muffinsGathered, isOnlineMultiplayer);
                break;
            case 10:
                //Beanstalk
                Achievements.PostLeaderboardResult(Achievements.Leaderboard.TotalMuffinsOnLevelBeanstalk, muffinsGathered, isOnlineMultiplayer);
                break;
        }
    }
    
    
    public void XpSet(int gatheredXP)
	{
		// The XP math matches SaveCurrentXpandHighscore, but here the animation gets
		// gatheredXpWithoutMultiplier and works out each bonus again on its own.
		int playerLevel = GamePlayController.Instance.PrefKeeper.PlayerLevel;
        
        int gatheredXpWithMultiplier = 0;
        int gatheredXpWithoutMultiplier = 0;
        //multiply xp with dificulty
        if(GConst.LEVEL_DIFFICULTY_XP_MULTIPLIER[GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 2] < 1)
        {
            gatheredXpWithoutMultiplier = Mathf.CeilToInt(gatheredXP * GConst.LEVEL_DIFFICULTY_XP_MULTIPLIER[GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 2]);
            gatheredXpWithMultiplier = gatheredXpWithoutMultiplier;
        }
        else
        {
            gatheredXpWithoutMultiplier = gatheredXP;
            gatheredXpWithMultiplier =  Mathf.CeilToInt(gatheredXpWithoutMultiplier * GConst.LEVEL_DIFFICULTY_XP_MULTIPLIER[GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 2]);
        }
        //multiply xp with prestigeMode multiplier
        if(GamePlayController.Instance.playerController.PrestigeModeLevel > 0)
        {
            gatheredXpWithMultiplier += Mathf.CeilToInt(gatheredXP * GConst.PRESTIGE_MODE_MULTIPLIER[GamePlayController.Instance.playerController.PrestigeModeLevel - 1] - gatheredXP);
        }
        
        //multiply xp with multiplayer multiplier
        if(GamePlayController.Handler is MultiPlayerGC)
        {
            gatheredXpWithMultiplier += Mathf.CeilToInt(gatheredXP * 1.2f - gatheredXP);
        }
        
        int currentXP = GamePlayController.Instance.PrefKeeper.XP;
        
        // Demo character builds stop at player level 20. The bar is drawn full, the label says
        // MAX, and no XP is stored.
        if(!GConst.DemoModeCharacters || playerLevel < 20)
        {
            // Progress is saved first. The animation gets the level and XP read before the save,
            // so it replays the gain starting from the old state.
            UpdatePointsAndStuff(playerLevel, gatheredXpWithMultiplier + currentXP);
			StartCoroutine(UpdateXPBarWithMultipliers(playerLevel, gatheredXpWithoutMultiplier, currentXP));
        }
        else
        {
            XpProgressBar.SetValues(0f, DifficultyManager.PlayerLevelUpAt(playerLevel), DifficultyManager.PlayerLevelUpAt(playerLevel));
            playerLevelText.SetText(Language.Instance.GetText("MAX") + " " + Language.Instance.GetText("PLAYER_LEVEL"));
        }

        // Every level from 1 that is still locked and whose player-level requirement is met gets
        // unlocked locally and remotely and queued as a popup. PlayerLevel is read after
        // UpdatePointsAndStuff, so level-ups earned this run count.
        for (int i = 1; i < GConst.LEVELS_UNLOCK_AT_PLAYERLEVEL.Length; i++)
        {
            String levelName = "LevelUnlocked" + (i);
            if (!GamePlayController.Instance.PrefKeeper.GetLevelUnlock(levelName) && GamePlayController.Instance.PrefKeeper.PlayerLevel >= DifficultyManager.PlayerLevelRequierdToUnlockLevel(i))
            {
				StartCoroutine("LevelSelectAnimate");
                GamePlayController.Instance.PrefKeeper.SetValueCSPM(levelName, true);
                GamePlayController.Instance.PrefKeeper.SetLevelUnlock(levelName, true);
                GamePlayController.Handler.OnUpdateRemoteLevelStatus(levelName, 1);
                
                // Level i's thumbnail comes from levelThumbsMaterials[i - 1], so material 0
                // belongs to LevelUnlocked1.
                Texture t = GamePlayController.Instance.levelThumbsMaterials[i - 1].GetTexture("_MainTex");
                String levelNameAndMessage = Language.Instance.GetText("LEVEL_NAME_" + i) + "\n" + Language.Instance.GetText("LEVEL_UNLOCKED");
                
                if(GamePlayController.Instance.eventsHandler is SinglePlayer)
                {
                    SinglePlayer mySinglePlayerGC = (SinglePlayer)GamePlayController.Instance.eventsHandler;
                    
                    if(!GConst.UseChineseLmMob)
                        mySinglePlayerGC.AnimateLevelSelectButton = true;
                        
                    if(mySinglePlayerGC.TutorialMode)
                    {
                        // In the tutorial, the popup offers to visit the Forest level through the
                        // single player handler, or to close it.
                        GamePlayController.Instance.popUpSystem.AddLevelUnlockWithButtonsMessage(t, i,
                            Language.Instance.GetText("TUTORIAL_FOREST_UNLOCKED_POPUP"),
                            levelNameAndMessage,
                            new EventHandler(mySinglePlayerGC.OnVisitLevelForestClicked), 
                            new EventHandler(OnPopUpHideOnClickClicked), 
                            GamePlayController.Instance.popUpSystem.popupWithThumbAndConfirmButtons,
                            GamePlayController.Instance.popUpSystem.soundUnlock);
                    }
                    else
                    {
                        GamePlayController.Instance.popUpSystem.AddLevelUnlockedMessage(t, i, 
                            levelNameAndMessage,
                            new EventHandler(OnPopUpHideOnClickClicked), 
                            GamePlayController.Instance.popUpSystem.popupLevelUnlocked,
                            GamePlayController.Instance.popUpSystem.soundUnlock);
                    }
                    // Writes false to the "noob at device" key once a level unlocks in single
                    // player.
                    GamePlayController.Instance.PrefKeeper.SetValueCS("noob at device", false);
                }
                else
                {
                    GamePlayController.Instance.popUpSystem.AddLevelUnlockedMessage(t, i, 
                        levelNameAndMessage,
                        new EventHandler(OnPopUpHideOnClickClicked), 
                        GamePlayController.Instance.popUpSystem.popupLevelUnlocked,
                        GamePlayController.Instance.popUpSystem.soundUnlock);
                }
                Analytics.logEvent("LEVEL",
                    GConst.LEVEL_NAMES[GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 2],
                    "UNLOCK",
                    "XP UNLOCK",
                    GConst.LEVEL_NAMES[i],
                    1);
            }
        }
		
		// The handler's points are reset after the XP has been saved, and all queued unlock popups
		// then appear together.
		GamePlayController.Handler.ResetPlayerPoints();
        GamePlayController.Instance.popUpSystem.ShowAllMessages();
    }

    public void OnPopUpHideOnClickClicked(System.Object sender, EventArgs args)
    {
        GamePlayController.Instance.popUpSystem.HidePopUpMessage();
    }
    
    public void OnNewCharacterUnlockedAnyButtonPressed(System.Object sender, EventArgs ea)
    {
    }
    #endregion

    #region XP Bar update
    IEnumerator UpdateXPBarWithMultipliers(int playerlevel, int xpGathered, int xpFromPrefs)
    {
        //dirty trick to wait for xp bars to be awake !!!!!!!!!!!
        while (!XpProgressBar.gameObject.activeInHierarchy)
            yield return null;

        // Each segment waits for UpdateXPBar, which moves the display level and XP on, so the next
        // segment starts where the last one ended.
        displayPlayerLevel = playerlevel;
        displayXpFromPrefs = xpFromPrefs;
        XpProgressBar.SetValues(0, DifficultyManager.PlayerLevelUpAt(playerlevel), xpFromPrefs);
		
        playerLevelText.SetText(string.Format(Language.Instance.GetText("LEVEL_CHARACTER"), playerlevel.ToString()));
        
        // Up to four segments play in order: raw XP, difficulty bonus, prestige bonus and online
        // bonus. Each has a sliding message and the loop sound. Nothing plays when xpGathered is 0
        // or less.
        if(xpGathered > 0)
        {
            AnimateMultiplierMessage(xpGathered, "+" + xpGathered.ToString());
            AudioUtils.PlayClipAtPoint(xpMultiplierSound, transform.position);
            AudioUtils.PlayLoopingSound(audio, xpLoopSound);
            yield return StartCoroutine(UpdateXPBar(displayPlayerLevel, xpGathered));
            AudioUtils.StopLoopingSound(audio, xpLoopSound);
            StopAnimateMultiplierMessage();

            // For handlers other than SinglePlayer, the level text is hidden during the bonus
            // segments and shown again after the online bonus.
            if(!(GamePlayController.Handler is SinglePlayer))
                playerLevelText.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
            //generate floating text on top of xpProgressBar fade and destroy
            int multiplierXp = Mathf.CeilToInt(xpGathered * GConst.LEVEL_DIFFICULTY_XP_MULTIPLIER[GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 2] - xpGathered);
            int percent = Mathf.RoundToInt((GConst.LEVEL_DIFFICULTY_XP_MULTIPLIER[GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 2] - 1f) * 100);
            if(multiplierXp > 0 && XpProgressBar.gameObject.activeInHierarchy)
            {
                AudioUtils.PlayClipAtPoint(xpMultiplierSound, transform.position);
                AnimateMultiplierMessage(multiplierXp, "+" + percent + Language.Instance.GetText("XP_BAR_MSG_LEVEL"));
                AudioUtils.PlayLoopingSound(audio, xpLoopSound);
                yield return StartCoroutine(UpdateXPBar(displayPlayerLevel, multiplierXp));
                AudioUtils.StopLoopingSound(audio, xpLoopSound);
                StopAnimateMultiplierMessage();
                yield return new WaitForSeconds(0.1f);
            }
            
            if(GamePlayController.Instance.playerController.PrestigeModeLevel > 0)
            {
                // Same pattern with the prestige multiplier; a prestige multiplier of 1.25 labels
                // the segment +25%.
                int prestigeXp = Mathf.CeilToInt(xpGathered * GConst.PRESTIGE_MODE_MULTIPLIER[GamePlayController.Instance.playerController.PrestigeModeLevel - 1] - xpGathered);
                percent = Mathf.RoundToInt((GConst.PRESTIGE_MODE_MULTIPLIER[GamePlayController.Instance.playerController.PrestigeModeLevel - 1] - 1f) * 100);
                if(prestigeXp > 0 && XpProgressBar.gameObject.activeInHierarchy)
                {
                    AudioUtils.PlayClipAtPoint(xpMultiplierSound, transform.position);
                    AnimateMultiplierMessage(prestigeXp, "+" + percent + "% " + GamePlayController.Handler.CurrentPrestigeModeTitle() + " " + Language.Instance.GetText("MULTIPLIER"));
                    AudioUtils.PlayLoopingSound(audio, xpLoopSound);
                    yield return StartCoroutine(UpdateXPBar(displayPlayerLevel, prestigeXp));
                    AudioUtils.StopLoopingSound(audio, xpLoopSound);
                    StopAnimateMultiplierMessage();
                    yield return new WaitForSeconds(0.1f);
                }
            }
			
            if (!(GamePlayController.Handler is SinglePlayer))
            {
                // Handlers other than SinglePlayer add about 20 percent, rounded up. The label
                // percent rounds to 20.
                int onlineXp = Mathf.CeilToInt(xpGathered * 1.2f - xpGathered);
                percent = Mathf.RoundToInt(20.000004f);
                if (onlineXp > 0 && this.XpProgressBar.gameObject.activeInHierarchy)
                {
                    AudioUtils.PlayClipAtPoint(this.xpMultiplierSound, base.transform.position);
                    AnimateMultiplierMessage(onlineXp, "+" + percent + Language.Instance.GetText("XP_BAR_MSG_ONLINE"));
                    AudioUtils.PlayLoopingSound(this.audio, this.xpLoopSound);
                    yield return StartCoroutine(UpdateXPBar(displayPlayerLevel, onlineXp));
                    AudioUtils.StopLoopingSound(this.audio, this.xpLoopSound);
                    this.StopAnimateMultiplierMessage();
                    yield return new WaitForSeconds(0.1f);
                }
            	playerLevelText.gameObject.SetActive(true);
            }
			
			//Need to refresh the XP bar
            GamePlayController.Handler.OnFinishedUpdatingXPBar(this, displayPlayerLevel);
        }
    }

    public void AnimateMultiplierMessage(int multiplierXp, string message)
    {
        // Slides the message 1 unit left over 2 seconds with a named tween, so
        // StopAnimateMultiplierMessage can stop it by that name.
        multiplierText.SetText(message);
        multiplierText.gameObject.SetActive(true);
        multiplierText.gameObject.MoveBy(new Vector3(-1, 0, 0), 2f, 0, "MultiTextMoveByAnime");
    }

    public void StopAnimateMultiplierMessage()
    {
        // Stops the named slide, hides the text and puts it back at the Awake position for the
        // next message.
        iTween.StopByName(multiplierText.gameObject, "MultiTextMoveByAnime");
        multiplierText.gameObject.SetActive(false);
        multiplierText.transform.position = multiplierTextPoz;
    }
    
    public IEnumerator UpdateXPBar(int currentPlayerLevel, int xpGathered)
    {
        // Passes the gain to the bar as RelativeSpeed before filling. If the new XP stays below
        // the level threshold, the bar fades to it; otherwise OnPlayerLevelChangedXpUpdate
        // animates each level-up. The display state then moves on, and the points text refreshes
        // even when the bar is hidden.
        XpProgressBar.RelativeSpeed = xpGathered;
        if(this.XpProgressBar.gameObject.activeInHierarchy)
        {
        	if((xpGathered + displayXpFromPrefs) < DifficultyManager.PlayerLevelUpAt(currentPlayerLevel))
            {
                XpProgressBar.StopCoroutine("SetBarToValueFade");
                yield return XpProgressBar.StartCoroutine("SetBarToValueFade", (float)(xpGathered + displayXpFromPrefs));
            }
        	else
            {
                yield return StartCoroutine(OnPlayerLevelChangedXpUpdate(xpGathered + displayXpFromPrefs, currentPlayerLevel));
            }
            
            UpdateDisplayPointsAndStuffAfterXpBar(currentPlayerLevel, xpGathered + displayXpFromPrefs);
        }
		RefreshPointsText();
    }
	
    void SetMouseCursorActive(bool value)
    {
        // Does nothing until InitializeMouseCursor has created the cursor.
        if (mouseCursor)
        {
            mouseCursor.gameObject.SetActive(value);
        }
    }
	
    void InitializeMouseCursor()
    {
        // Creates the cursor only once, hides the system cursor and starts with the custom one
        // hidden.
        if (!mouseCursor)
        {
            mouseCursor = (GUITexture)Instantiate(mouseCursorPrefab);
            Screen.showCursor = false;
            SetMouseCursorActive(false);
        }
    }

    void Update()
    {
        // Polls Moga input only while time is frozen.
        if(Time.timeScale == 0)
            InputPoller.UpdateMogaState();
    }

    private void UpdateDisplayPointsAndStuffAfterXpBar(int currentPlayerLevel, int currentDisplayXP)
    {
        // Uses the same carry as UpdatePointsAndStuff, but only for the display state and with no
        // points. With thresholds of 100 for level 5 and 120 for level 6, 250 XP gives level 7
        // with 30 left. At level 350 with a full bar it returns early and changes nothing.
        if(currentPlayerLevel == 350 && currentDisplayXP >= DifficultyManager.PlayerLevelUpAt(currentPlayerLevel))
            return;

        while (currentDisplayXP >= DifficultyManager.PlayerLevelUpAt(currentPlayerLevel))
        {
            currentDisplayXP -= DifficultyManager.PlayerLevelUpAt(currentPlayerLevel);
            currentPlayerLevel++;
        }
        displayPlayerLevel = currentPlayerLevel;
        displayXpFromPrefs = currentDisplayXP;
    }

    IEnumerator OnPlayerLevelChangedXpUpdate(int xp, int pLevel)
    {
        // For each threshold crossed, it fills the bar, carries the rest into the next level,
        // pulses the level text, resets the bar's range for the new level and pulses the badge
        // with the point count already saved. The final fade to the leftover is started but not
        // waited for. At level 350 it fills the bar and stops.
        while (xp >= DifficultyManager.PlayerLevelUpAt(pLevel) && this.XpProgressBar.gameObject.activeInHierarchy)
        {
            if(pLevel == 350)
            {
                yield return this.XpProgressBar.StartCoroutine("SetBarToValueFade", (float)DifficultyManager.PlayerLevelUpAt(pLevel));
                break;
            }
            this.XpProgressBar.changing = true;
            //fade bar to requiere up at, 1 lvl up point for every level
            XpProgressBar.StopCoroutine("SetBarToValueFade");
            yield return this.XpProgressBar.StartCoroutine("SetBarToValueFade", (float)DifficultyManager.PlayerLevelUpAt(pLevel));
            xp -= DifficultyManager.PlayerLevelUpAt(pLevel);
            pLevel++;
			XpBarLevelUpAnimation(pLevel);
            XpProgressBar.SetValues(0, DifficultyManager.PlayerLevelUpAt(pLevel), 0);
			NotificationBadgeAnimation(GamePlayController.Instance.PrefKeeper.LevelUpPoints.ToString());
            XpProgressBar.StopCoroutine("SetBarToValueFade");
            XpProgressBar.StartCoroutine("SetBarToValueFade", (float)xp);
        }
    }

    public void UpdatePointsAndStuff(int currentPlayerLevel, int currentXP)
    {
        // Turns XP into levels, adding one level-up point per level, then stores points, level and
        // XP both in prefs and in PrefKeeper. Example: level 5 with thresholds 100 and 120 and 250
        // XP gives 250 - 100 = 150 at level 6, then 150 - 120 = 30 at level 7, for two points.
        int lupPoints = GamePlayController.Instance.PrefKeeper.LevelUpPoints;

        if(GamePlayController.Instance.eventsHandler is SinglePlayer)
        {
            SinglePlayer sp = (SinglePlayer)GamePlayController.Instance.eventsHandler;
            if(sp.TutorialMode)
            {
                //current xp is enough to get us a new level up but the tutorial level will not go to the new point awarded
                if(currentXP >= DifficultyManager.PlayerLevelUpAt(currentPlayerLevel))
                {
                    sp.CheckAndShowTutorialMessage(5);
                }
            }
        }

        while (currentXP >= DifficultyManager.PlayerLevelUpAt(currentPlayerLevel))
        {
            // At level 350 the XP is held at the threshold and no further points are given.
            if(currentPlayerLevel >= 350)
            {
                currentXP = DifficultyManager.PlayerLevelUpAt(currentPlayerLevel);
                break;
            }
            lupPoints++;
            currentXP -= DifficultyManager.PlayerLevelUpAt(currentPlayerLevel);
            
            currentPlayerLevel = Mathf.Clamp(currentPlayerLevel + 1, 0, 350);

            if(GamePlayController.Handler is SinglePlayer)
            {
                // Single player shows the rate popup when this loop reaches level 20, 30, 35, 40,
                // 45 or 50.
                if(currentPlayerLevel == 20 || currentPlayerLevel == 30 || currentPlayerLevel == 35 || currentPlayerLevel == 40 || currentPlayerLevel == 45 || currentPlayerLevel == 50)
                {
                    SinglePlayer sp = (SinglePlayer)GamePlayController.Instance.eventsHandler;
                    sp.ShowRateTheGamePopup();
                }
            }
        }

        GamePlayController.Instance.PrefKeeper.SetValueCS("L.U.P.", lupPoints);
        GamePlayController.Instance.PrefKeeper.LevelUpPoints = lupPoints;
        GamePlayController.Instance.PrefKeeper.SetValueCSPM("PLAYER_LEVEL", currentPlayerLevel);
        GamePlayController.Instance.PrefKeeper.PlayerLevel = currentPlayerLevel;
        GamePlayController.Instance.PrefKeeper.SetValueCSPM("XP", currentXP);
        GamePlayController.Instance.PrefKeeper.XP = currentXP;

        AchievementManager.AchPlayerLvlNrCheck(currentPlayerLevel);
    }

	IEnumerator DelayedShowUnlockMessage()
	{
		yield return new WaitForSeconds(0.5f);
		GamePlayController.Instance.popUpSystem.ShowAllMessages();
	}
	
	void XpBarLevelUpAnimation(int newPlayerLevel)
	{	
		// Pulses the bar frame and sets the level label, which reads MAX LEVEL from 350 on.
		XpProgressBarFrame.PunchScale(Vector3.one * 0.18f, 1f, 0f);

        if (newPlayerLevel >= 350)
            playerLevelText.SetText(Language.Instance.GetText("MAX") + " " + Language.Instance.GetText("LEVEL"));
        else
            playerLevelText.SetText(string.Format(Language.Instance.GetText("LEVEL_CHARACTER"), newPlayerLevel.ToString()));
		
        playerLevelText.gameObject.PunchScale(Vector3.one * 0.18f, 1f, 1f);
	}

	void NotificationBadgeAnimation(string lupPoints)
	{
		// Shows the badge, pulses it and writes the given count.
		notificationBadge.gameObject.SetActive(true);
		notificationBadge.gameObject.PunchScale(Vector3.one * 0.18f, 1f, 0f);
		
        notificationBadgeText.SetText(lupPoints);
	}
    

	public void RefreshPointsText()
	{
		// Shows the localized POINTS label and the cached count on two lines.
		pointsText.SetText(Language.Instance.GetText("POINTS") + ": \n" + GamePlayController.Instance.PrefKeeper.LevelUpPoints);
	}
    #endregion
    
    #region level up -> buy more character
    public void ShowBuyMoreCharactersPopUp(bool value)
    {
        // Refreshes market products before showing, except on third-party builds that are not
        // Amazon.
        if (!GConst.Use3rdPartyAppStores || GConst.UseAmazonIAP)
        {
            MainMenuView.InitMarketWithProducts();
        }
        
        // Outside ChinaMobile builds, the background cards are disabled while the popup shows and
        // enabled again when it hides.
        if(!GConst.ChinaMobile)
            GamePlayController.Instance.SetEnableCharCardsInBackground(!value, null);
        
        if(value)
        {
            // ChinaMobile builds never show the popup; they go straight back to perk selection.
            if(GConst.ChinaMobile)
            {
                //cancel and call show character upgrade menu... the user shoudn't REALLY see this laya
                OnButtonBackFromLvlUpCharactersPressed(this, EventArgs.Empty);
            }
            else
            {
                if(popupBuyAllCharacters)
                {
                     popupBuyAllCharacters.gameObject.SetActive(true);
                }
                else
                {
                    
                    // The popup is created once here and its handlers subscribed once. Amazon
                    // builds treat the full-version button as "later". On Ouya, a price already
                    // known is written on the unlock button.
                    if(GConst.OuyaBuild)
                    {
                        popupBuyAllCharacters = (PopUpScreenshotsLevels)(Instantiate(popupBuyAllCharactersPrefabOuya));
                        
                        if(moreCharactersOuyaProduct != null)
                        {
                            popupBuyAllCharacters.buttonUnlockAllLevels.buttonText.SetText(Language.Instance.GetText("UNLOCK") + "\n$" + (moreCharactersOuyaProduct.priceInCents/100f));
                        }
                    }
                    else
                    {
                        popupBuyAllCharacters = (PopUpScreenshotsLevels)(Instantiate(popupBuyAllCharactersPrefab));
                    }
                    
                    popupBuyAllCharacters.gameObject.AddNewTextMeshesToLanguageUpdates();

                    if (GConst.UseAmazonIAP)
                    {
                        popupBuyAllCharacters.buttonGetFullVersion.clicked += OnButtonBuyLaterPressed;
                    }
                    else
                    {
                        popupBuyAllCharacters.buttonGetFullVersion.clicked += OnButtonBuyFullGamePressed;
                    }

                    popupBuyAllCharacters.buttonDismissPopup.clicked += OnButtonBuyLaterPressed;
                                        
                    if(popupBuyAllCharacters.buttonUnlockAllLevels)
                        popupBuyAllCharacters.buttonUnlockAllLevels.clicked += OnButtonBuyOtherCharactersPressed;

                    if(popupBuyAllCharacters.buttonGetFullVersion && popupBuyAllCharacters.buttonUnlockAllLevels)
                    {
                        // Passes a fixed offset to GConst.PrepForKorean for the two button groups.
                        GConst.PrepForKorean(popupBuyAllCharacters.buttonGetFullVersion.transform.parent, popupBuyAllCharacters.buttonUnlockAllLevels.transform.parent.gameObject, -1.023897f);
                    }
                }
                
                
                // The back button is disabled while the popup is up; the buy, full-game and later
                // handlers enable it again.
                buttonBackFromLvlUpCharacters.enabled = false;
                
                // The unlock label shows the cached text, which holds a price once a product list
                // has been received.
                if(popupBuyAllCharacters.buttonUnlockAllLevels)
                    popupBuyAllCharacters.buyLevelsText.SetText(textUnlockAllCharactersPrice);
            }
        }
        else
        {
            if(popupBuyAllCharacters)
            {
                popupBuyAllCharacters.gameObject.SetActive(false);
            }
        }
    }

    private void PopulateDemoPopUpPrices(List<StoreKitProduct> productList)
    {
        // Builds the label from UNLOCK, a newline, then the price and currency code. It updates
        // both the cached text and a popup that already exists.
        foreach(StoreKitProduct product in productList)
        {
            if(product.productIdentifier == "com.zenvavo.muffinknightfree.allcharacters")
            {
                textUnlockAllCharactersPrice = Language.Instance.GetText("UNLOCK") + "\n" + product.price + " " + product.currencyCode;
                
                if(popupBuyAllCharacters)
                {
                    popupBuyAllCharacters.buyLevelsText.SetText(textUnlockAllCharactersPrice);
                }
            }
        }
    }

    private void PopulateDemoPopUpPricesOuya(List<OuyaSDK.Product> productList)
    {
        // The Ouya price is cents over 100 plus " USD", so 299 gives "2.99 USD".
        foreach(OuyaSDK.Product product in productList)
        {
            if(product.identifier == "com.zenvavo.muffinknightfree.allcharacters")
            {
                textUnlockAllCharactersPrice = Language.Instance.GetText("UNLOCK") + "\n" + (product.priceInCents / 100f) + " USD";
                
                if(popupBuyAllCharacters)
                {
                    popupBuyAllCharacters.buyLevelsText.SetText(textUnlockAllCharactersPrice);
                }
            }
        }
    }

    public void OuyaGetProductsOnSuccess(List<OuyaSDK.Product> products)
    {
        // Keeps a copy of the list so later lookups do not depend on the caller's list.
        // ouyaRequestType picks between opening the points menu and recording the all-characters
        // product and its price.
        ouya_products = new List<OuyaSDK.Product>(products);
        
        if(ouyaRequestType == OuyaRequestType.BUY_POINTS)
        {
            ShowConnectionProgressMenu(false);
            ShowBuyPointsMenuOuya(true, ouya_products);
        }
        else
        {
            foreach(OuyaSDK.Product prod in ouya_products)
            {
                if(prod.identifier == "com.zenvavo.muffinknightfree.allcharacters")
                {
                    moreCharactersOuyaProduct = prod;
                    break;
                }
            }
            PopulateDemoPopUpPricesOuya(ouya_products);
        }
    }

    public void OuyaGetProductsOnFailure(int errorCode, string errorMessage)
    {
        // Shows the SDK's error message with a back button.
        buyPointsConnectionMessage.SetText(errorMessage);
        buttonBuyPointsConnectionBack.gameObject.SetActive(true);
    }

    public void OuyaGetProductsOnCancel()
    {
        // Reports the cancellation through the generic status path, which also stops
        // BuyPointsTimer.
        ShowTransactionStatus("Transaction cancelled.", false);
    }

    public void OuyaPurchaseOnSuccess(OuyaSDK.Product product)
    {
        // The unlock products clear their demo flags. Any other identifier is credited through
        // ShowTransactionStatusOuya as a points pack.
        if(product.identifier.Equals("com.zenvavo.muffinknightfree.alllevels"))
        {
            PrefsWriter.SetValue("DEMO_MODE_LVLS", false);

            ShowTransactionStatusDemoUpgrade("Levels");
        }
        else if(product.identifier.Equals("com.zenvavo.muffinknightfree.allcharacters"))
        {
            PrefsWriter.SetValue("DEMO_MODE_CHARACTERS", false);

            ShowTransactionStatusDemoUpgrade("All the Characters");
        }
        else
        {
            ShowTransactionStatusOuya(product.identifier, true);
        }
    }

    public void OuyaPurchaseOnFailure(int errorCode, string errorMessage)
    {
        // Failure and cancel show fixed texts; the error code and message are not shown.
        ShowTransactionStatusOuya("Purchase failed", false);
    }

    public void OuyaPurchaseOnCancel()
    {
        ShowTransactionStatusOuya("Purchase cancelled", false);
    }
    
    #endregion
}
