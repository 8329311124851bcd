/*
 * Button, callback and loading-screen handlers for the main menu, written as one part of the
 * partial MainMenuView class. Most handlers hide one menu panel and show another through the Show*
 * helpers, flip a saved preference, or move the menu characters off screen with named iTween
 * calls. Store, restore, score and network callbacks report their results through the shared
 * popUpWindow, textMeshNetworkRelatedMessages or friendsScores state. ShowLoadingScreen chooses
 * one tip or stats panel per level load from play mode, level, saved counters and a random roll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static OuyaSDK;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class MainMenuView : MonoBehaviour, IGetProductsListener, IPurchaseListener
{
    /// <summary>
    /// Linear search of ouyaProductsToBuy that returns the first product whose identifier matches
    /// prodId. It returns null when the list is null or nothing matches, so callers must check the
    /// result.
    /// </summary>
    private Product GetStoreKitProductForProdIdOuya(string prodId)
    {
        if (null != ouyaProductsToBuy)
        {
            foreach(Product p in ouyaProductsToBuy)
            {
                if (p.identifier.Equals(prodId))
                {
                    return p;
                }
            }
            return null;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Maps each known product identifier to a point amount. The first identifier returns a
    /// literal, and the others read per-product fields. Any identifier not listed yields 0.
    /// </summary>
    private int GetPointsForProductOuya(Product product)
    {
        if (product.identifier.Equals("com.zenvavo.muffinknightfree.5points"))
        {
            return 5;
        }
        else if (product.identifier.Equals("com.zenvavo.muffinknightfree.15points"))
        {
            return product2Points;
        }
        else if (product.identifier.Equals("com.zenvavo.muffinknightfree.25points"))
        {
            return product3Points;
        }
        else if (product.identifier.Equals("com.zenvavo.muffinknightfree.50points"))
        {
            return product4Points;
        }
        else if (product.identifier.Equals("com.zenvavo.muffinknightfree.100points"))
        {
            return product5Points;
        }
        return 0;
    }

    private void OnButtonResetButtonPositionsClicked(object sender, EventArgs eventArgs)
    {
        ResetButtonPositions();
    }

    void OnButtonBackButtonPositionsClicked(object sender, EventArgs eventArgs)
    {
        // Expects the layout creator on the first child of the button-position camera. GetChild(0)
        // fails if that camera has no children.
        GUILayoutCreator layoutManager = buttonPostionCamera.transform.GetChild(0).GetComponent<GUILayoutCreator>();

        if (layoutManager)
        {
            // Colliders and saved positions are updated before this menu closes, so edits made on
            // this screen persist.
            layoutManager.CalculateColidersAndSaveButtonsPositions();
        }
        else
        {
            DebugMuffin.LogError("LayoutManager Not Found");
        }

        ShowCostumizeButtonsPositionsMenu(false);
        ShowOptionsMenu(true);
    }

    void OnMogaBackClicked(object sender, EventArgs eventArgs)
    {
        // The Moga help panels are the parents of their back buttons. Both are hidden because
        // either one may have been opened.
        buttonBackMoga.transform.parent.gameObject.SetActive(false);
        buttonBackMogaPro.transform.parent.gameObject.SetActive(false);
        ShowOptionsMenu(true);
    }

    void OnButtonSinglePlayerClicked(object sender, EventArgs eventArgs)
    {
        ShowMainMenu(false);
        // With prestige mode set, the player must first choose a mode. Otherwise single player is
        // chosen here and level select opens directly.
        if (PrefsWriter.GetValueCS<int>("PrestigeMode", 0) > 0)
        {
            ShowPlayerModes(true);
        }
        else
        {
            PrefsWriter.PlayMode = PlayMode.SinglePlayer;
            ShowLevelSelectMenu(true);
        }

        // Each tween is stopped by its name before a new one starts under the same name. This
        // keeps a half-finished tween on the same object from fighting the new one. The characters
        // move to their off-screen markers over 0.5 seconds.
        iTween.StopByName(knightRed, "knightRedTween");
        knightRed.MoveTo(knightRedPosOutside.position, 0.5f, 0.0f, EaseType.easeOutExpo, "knightRedTween");
        iTween.StopByName(knightRed, "knightRedScaleTween");
        knightRed.ScaleTo(knightRedPosOutside.lossyScale, 0.5f, 0.0f, EaseType.easeOutExpo, "knightRedScaleTween");
        iTween.StopByName(muffinLarge, "muffinLargeTween");
        muffinLarge.MoveTo(muffinPosOutside.position, 0.5f, 0.0f, EaseType.easeOutExpo, "muffinLargeTween");
    }

    private void OnButtonMultiplayerClicked(object sender, EventArgs eventArgs)
    {
        // Opening the multiplayer sliding menu closes the game-center sliding menu, but only if
        // that menu is currently showing.
        if (buttonAchievements.gameObject.activeInHierarchy)
        {
            slidingMenuGameCenter.HideSlidingElements();
        }
    }

    private void OnButtonLocalMultiplayerClicked(object sender, EventArgs eventArgs)
    {
        // Copies the current prestige setting into PlayerMode so multiplayer uses the same mode as
        // the saved prestige state.
        PrefsWriter.SetValueCS<int>("PlayerMode", PrefsWriter.GetValueCS<int>("PrestigeMode", 0));
        ShowLocalModeMenu(false);
        ShowLocalMultiplayerMenu(true);
    }

    private void OnButtonOnlineMultiplayerClicked(object sender, EventArgs eventArgs)
    {
        PrefsWriter.SetValueCS<int>("PlayerMode", PrefsWriter.GetValueCS<int>("PrestigeMode", 0));
        ShowOnlineModeMenu(false);
        buttonMultiplayerOnline.gameObject.SetActive(false);
        ShowLocalMultiplayerMenu(true);
        ShowMainMenu(false);
    }

    private void OnButtonOptionsClicked(object sender, EventArgs eventArgs)
    {
        ShowMainMenu(false);
        iTween.StopByName(knightRed, "knightRedTween");
        knightRed.MoveTo(knightRedPosOutside.position, 0.5f, 0.0f, EaseType.easeOutExpo, "knightRedTween");
        iTween.StopByName(knightRed, "knightRedScaleTween");
        knightRed.ScaleTo(knightRedPosOutside.lossyScale, 0.5f, 0.0f, EaseType.easeOutExpo, "knightRedScaleTween");
        iTween.StopByName(muffinLarge, "muffinLargeTween");
        muffinLarge.MoveTo(muffinPosOutside.position, 0.5f, 0.0f, EaseType.easeOutExpo, "muffinLargeTween");
        ShowOptionsMenu(true);
    }

    void OnButtonGameCenterClicked(object sender, EventArgs eventArgs)
    {
        Achievements.SocialNetworkRefreshAchievements();
        // Mirrors the multiplayer handler: if the multiplayer menu is showing, it closes before
        // the achievements menu is used.
        if (buttonMultiplayerOnline.gameObject.activeInHierarchy)
        {
            slidingMenuMultiplayer.HideSlidingElements();
        }
    }

    private void OnButtonAchievementsClicked(object sender, EventArgs eventArgs)
    {
        Achievements.SocialNetworkShowAchievements();
    }

    private void OnButtonLeaderboardsClicked(object sender, EventArgs eventArgs)
    {
        Achievements.SocialNetworkShowLeaderboards();
    } 

    private void OnButtonBackOptionsClicked(object sender, EventArgs eventArgs)
    {
        ShowOptionsMenu(false);
        ShowMainMenu(true);
    }

    private void OnButtonNearMeClicked(object sender, EventArgs eventArgs)
    {
        // The dashboard opens only when GConst.ChineseOnlyBuild is set. In any other build the
        // button does nothing.
        if (GConst.ChineseOnlyBuild)
        {
            NearMeHandler.Instance.ShowDashboard();
        }
    }

    private void OnButtonTheAppsClicked(object sender, EventArgs eventArgs)
    {
        Application.OpenURL("http://m.cafe.example/ArticleList");
    }

    private void OnButtonSoundTogglePressed(object sender, EventArgs ea)
    {
        // Flips the saved flag and then reads it back, so the audio state, the checkmark and the
        // logged value all follow what was stored.
        PrefsWriter.SetValue("SoundOn", !PrefsWriter.GetValue<bool>("SoundOn", true));
        AudioUtils.SfxOn = PrefsWriter.GetValue<bool>("SoundOn", true);
        SetCheckMarkEnabled(checkmarkSoundFx, PrefsWriter.GetValue<bool>("SoundOn", true));
        if (PrefsWriter.GetValue<bool>("SoundOn", true))
        {
            Analytics.logEvent("SETTINGS", "SOUND", "ON");
        }
        else
        {
            Analytics.logEvent("SETTINGS", "SOUND", "OFF");
        }
    }

    private void OnButtonRestorePurchasesClicked(object sender, EventArgs ea)
    {
    }

    public void OnUpdatePurchseSuccessful(List<string> skus, List<AmazonReceipt> receipts)
    {
        // Only the receipts list is read. The two full-unlock identifiers clear their demo flags,
        // and any other receipt is ignored.
        for (int i = 0; i < receipts.Count; i++)
        {
            if (receipts[i].sku.Equals("com.zenvavo.muffinknightfree.alllevels"))
            {
                PrefsWriter.SetValue<bool>("DEMO_MODE_LVLS", false);
            }
            else if (receipts[i].sku.Equals("com.zenvavo.muffinknightfree.allcharacters"))
            {
                PrefsWriter.SetValue<bool>("DEMO_MODE_CHARACTERS", false);
            }
        }
    }

    /// <summary>
    /// Success and failure use the same popup flow. The background click is wired to the hide
    /// handler, the text is set, the popup is shown and options are hidden. Nothing happens if
    /// popUpWindow is missing.
    /// </summary>
    public void OnRestoreTransactionFinishedSuccessfull()
    {
        if (popUpWindow)
        {
            popUpWindow.SetBackGroundButtonAction(OnPopUpRestoreTransactionsHideClicked);
            popUpWindow.SetTitle(string.Empty);
            popUpWindow.SetMessage(Language.Instance.GetText("TRANSACTIONS_RESTORED") + "\n\n\n"); // more space added for amazon
            popUpWindow.gameObject.SetActive(true);
            ShowOptionsMenu(false);
        }
    }

    public void OnRestoreTransactionFailed()
    {
        if (popUpWindow)
        {
            popUpWindow.SetBackGroundButtonAction(OnPopUpRestoreTransactionsHideClicked);
            popUpWindow.SetTitle(string.Empty);
            popUpWindow.SetMessage(Language.Instance.GetText("TRANSACTIONS_RESTORED_FAILED"));
            popUpWindow.gameObject.SetActive(true);
            ShowOptionsMenu(false);
        }
    }

    /// <summary>
    /// Unlike the overload with no arguments, this one puts the localized failure text in the title
    /// and the caller's msg in the body.
    /// </summary>
    public void OnRestoreTransactionFailed(string msg)
    {
        if (popUpWindow)
        {
            popUpWindow.SetBackGroundButtonAction(OnPopUpRestoreTransactionsHideClicked);
            popUpWindow.SetTitle(Language.Instance.GetText("TRANSACTIONS_RESTORED_FAILED"));
            popUpWindow.SetMessage(msg);
            popUpWindow.gameObject.SetActive(true);
            ShowOptionsMenu(false);
        }
    }

    private void OnButtonMusicTogglePressed(object sender, EventArgs ea)
    {
        // The new value is computed once and then used for the pref, MusicManager, the fade and
        // the analytics event.
        bool toSet = !PrefsWriter.GetValue<bool>("MusicOn", true);
        PrefsWriter.SetValue("MusicOn", toSet);
        MusicManager.MusicOn = toSet;
        if (toSet)
        {
            // The running FadeGameplayMusic coroutine is stopped by name before a new one starts,
            // so two fades never run together. Turning music off also stops the fade before
            // stopping playback.
            musicManager.StopCoroutine("FadeGameplayMusic");
            musicManager.StartCoroutine("FadeGameplayMusic", false);
        }
        else
        {
            musicManager.StopCoroutine("FadeGameplayMusic");
            musicManager.StopMusic();
        }
        if (toSet)
        {
            Analytics.logEvent("SETTINGS", "MUSIC", "ON");
        }
        else
        {
            Analytics.logEvent("SETTINGS", "MUSIC", "OFF");
        }
        // The checkmark reads the stored pref, which should match toSet.
        SetCheckMarkEnabled(checkmarkMusic, PrefsWriter.GetValue<bool>("MusicOn", true));
    }

    private void OnButtonJoystickUpTogglePressed(object sender, EventArgs ea)
    {
        bool toSet = !PrefsWriter.GetValue<bool>("JoystickUpJumps", false);
        PrefsWriter.SetValue("JoystickUpJumps", toSet);
        InputPoller.jumpWithJoystickUp = toSet;
        // Either joystick checkmark may be absent, so each is updated only if it exists.
        if (checkmarkJoystickUp)
        {
            SetCheckMarkEnabled(checkmarkJoystickUp, PrefsWriter.GetValue<bool>("JoystickUpJumps", false));
        }
        if (checkmarkJoystickUpMac)
        {
            SetCheckMarkEnabled(checkmarkJoystickUpMac, PrefsWriter.GetValue<bool>("JoystickUpJumps", false));
        }
        if (toSet)
        {
            Analytics.logEvent("SETTINGS", "JoystickUp", "ON");
        }
        else
        {
            Analytics.logEvent("SETTINGS", "JoystickUp", "OFF");
        }
    }

    /// <summary>
    /// Turns a checkmark and the renderer on its first child on or off together. The checkmark
    /// needs at least one child, and the child's renderer is optional.
    /// </summary>
    private void SetCheckMarkEnabled(MeshRenderer checkMark, bool value)
    {
        MeshRenderer draw = checkMark.transform.GetChild(0).GetComponent<MeshRenderer>();
        if (draw)
        {
            draw.enabled = value;
        }
        checkMark.enabled = value;
    }

    void OnButtonBluetoothTogglePressed(object sender, EventArgs ea)
    {
        bool toSet = !PrefsWriter.GetValue<bool>("BluetoothArcadeOn", false);
        PrefsWriter.SetValue("BluetoothArcadeOn", toSet);
        SetCheckMarkEnabled(checkmarkBluetoothArcade, PrefsWriter.GetValue<bool>("BluetoothArcadeOn", false));
        if (toSet)
        {
            Analytics.logEvent("SETTINGS", "BLUETOOTH", "ON");
        }
        else
        {
            Analytics.logEvent("SETTINGS", "BLUETOOTH", "OFF");
        }
    }

    void OnButtonBluetoothHelpPressed(object sender, EventArgs ea)
    {
        buttonBluetoothHelpBack.transform.parent.gameObject.SetActive(true);
        ShowOptionsMenu(false);
    }

    void OnButtonBluetoothHelpBackPressed(object sender, EventArgs ea)
    {
        buttonBluetoothHelpBack.transform.parent.gameObject.SetActive(false);
        ShowOptionsMenu(true);
    }

    public static bool GameFeedActive()
    {
        return PrefsWriter.GetValue<bool>("GameFeed_On", false);
    }

    private void TweenKnights()
    {
        // The top-right options button is always hidden. The tween that plays depends on whether
        // the main menu or the local multiplayer menu is active, and if neither is active no tween
        // plays.
        buttonOptionsTopRight.gameObject.SetActive(false);
        if (buttonSinglePlayer.gameObject.activeInHierarchy)
        {
            TweenMainMenu();
        }
        else if (buttonBackLocalMultiplayer.gameObject.activeInHierarchy)
        {
            TweenMultiplayer();
        }
    }

    private void OnbuttonVoiceFXTogglePressed(object sender, EventArgs ea)
    {
        bool toSet = !PrefsWriter.GetValue<bool>("VoiceFxOn", true);
        PrefsWriter.SetValue("VoiceFxOn", toSet);
        VoiceManager.VfxOn = toSet;
        if (toSet)
        {
            Analytics.logEvent("SETTINGS", "VOICEFX", "ON");
        } 
        else
        {
            Analytics.logEvent("SETTINGS", "VOICEFX", "OFF");
        }
        SetCheckMarkEnabled(checkmarkVoiceFx, PrefsWriter.GetValue<bool>("VoiceFxOn", true));
    }

    private void OnButtonCustomizeButtonPositionsClicked(object sender, EventArgs eventArgs)
    {
        ShowOptionsMenu(false);

        // With a Moga controller connected, its help panel (Pro or standard) appears instead of
        // the button-position editor. That panel's back button returns to options.
        if (MogaController.connected)
        {
            if (MogaController.Instance.Pro)
            {
                buttonBackMogaPro.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                buttonBackMoga.transform.parent.gameObject.SetActive(true);
            }
        }
        else
        {
            ShowCostumizeButtonsPositionsMenu(true);
        }
    }

    private void OnButtonBackLocalMultiplayerClicked(object sender, EventArgs eventArgs)
    {
        ShowLocalMultiplayerMenu(false);
        // Goes back to the local-mode menu only when co-op multiplayer is enabled. Otherwise it
        // goes straight back to the main menu.
        if (GConst.UseCoopMultiplayer)
        {
            ShowLocalModeMenu(true);
        } 
        else
        {
            ShowMainMenu(true);
        }
    }

    private void OnButtonBackMultiplayerHelpClicked(object sender, EventArgs eventArgs)
    {
        ShowMultiplayerHelpMenu(false);
        ShowLocalMultiplayerMenu(true);
    }

    private void ShowLocalModeMenu(bool value)
    {
        buttonBackLocalModeMenu.transform.parent.gameObject.SetActive(value);
    }

    private void ShowOnlineModeMenu(bool value)
    {
        buttonBackOnlineModeMenu.transform.parent.gameObject.SetActive(value);
    }

    private void OnButtonBackCreditsClicked(object sender, EventArgs eventArgs)
    {
        ShowCreditsMenu(false);
        ShowOptionsMenu(true);
    }

    private void OnButtonCreditsClicked(object sender, EventArgs eventArgs)
    {
        ShowCreditsMenu(true);
        ShowOptionsMenu(false);
    }

    void OnButtonAboutMultiplyerClicked(object sender, EventArgs eventArgs)
    {
        ShowMultiplayerHelpMenu(true);
        ShowLocalMultiplayerMenu(false);
    }

    private void OnButtonCreateClicked(object sender, EventArgs eventArgs)
    {
        StartCoroutine(CreateServer());
    }

    private void OnButtonHostClicked(object sender, EventArgs eventArgs)
    {
        // The sender must be a HostButton, or the cast throws.
        HostButton hostButton = (HostButton)sender;
        // A host is joined only when its reported multiplayer version equals 8. Any other value
        // shows the incompatible-versions panel with the host's name.
        if (hostButton.MultiplayerVersionNumber == 8)
        {
            textMeshNetworkRelatedMessages.DisplayTextMessage(this, 3.9f, Language.Instance.GetText("CONNECTING_TO_SERVER"));
            ConnectToIP(hostButton.ServerIP);
            // Host buttons stay disabled while connecting. OnSuccessfullyConnectedToServer or
            // OnConnectionToServerTimedOut turns them back on.
            SetHostButtonsEnabled(false);
        } 
        else
        {
            ShowMultiplayerIncompatibleVersions(true, hostButton.HostName);
        }
    }

    private void OnButtonJoinClicked(object sender, EventArgs eventArgs)
    {
        ShowLocalMultiplayerMenu(false);
        // Clears the screen for the lobby. The same stop-then-move tween pattern sends the red
        // knight, the muffin and the blue knight to their outside markers.
        iTween.StopByName(knightRed, "knightRedTween");
        knightRed.MoveTo(knightRedPosOutside.position, 0.5f, 0.0f, EaseType.easeOutExpo, "knightRedTween");
        iTween.StopByName(knightRed, "knightRedScaleTween");
        knightRed.ScaleTo(knightRedPosOutside.lossyScale, 0.5f, 0.0f, EaseType.easeOutExpo, "knightRedScaleTween");
        iTween.StopByName(muffinLarge, "muffinLargeTween");
        muffinLarge.MoveTo(muffinPosOutside.position, 0.5f, 0.0f, EaseType.easeOutExpo, "muffinLargeTween");
        iTween.StopByName(knightBlue, "knightBlueTween");
        knightBlue.MoveTo(knightBluePosOutside.position, 0.5f, 0.0f, EaseType.easeOutExpo, "knightBlueTween");
        ShowWifiLobby(true);
    }

    private void OnButtonBackLobbyClicked(object sender, EventArgs eventArgs)
    {
        ShowWifiLobby(false);
        ShowLocalMultiplayerMenu(true);
    }

    private void SetMouseCursorActive(bool value)
    {
        if(mouseCursor)
        {
            mouseCursor.gameObject.SetActive(value);
        }
    }

    void RetrieveFriendScores()
    {
        
    }

    void OnFacebookLoggedIn()
    {
        RetreaveFBScores();
    }

    private void RetreaveFBScores()
    {

    }

    // Handler for scores request
    void OnFacebookScoresReceived(object obj)
    {
        string score = obj as string;
        DebugMuffin.LogSelneren("Score received: " + score);
    }

    void OnRequestFailed(string msg)
    {
        DebugMuffin.LogSelneren("Request failed: " + msg);
    }

    void OnPlayerAuthenticated()
    {
        RetrieveFriendScores();
    }

    void OnScoresReceived(List<GameCenterScore> scores)
    {
        // Fills friendsScores for the single level that this batch of scores belongs to, keyed by
        // alias.
        Dictionary<string, int> friendScoresOnEachLevel = new Dictionary<string, int>();
        int currentLevelReceived = 10;

        if (scores.Count > 0)
        {
            // Finds the level from the first score's category by checking leaderboard IDs for
            // levels 2 through 10 (i from 0 to 8). If nothing matches, currentLevelReceived stays
            // 10.
            for (int i = 0; i < 9; i++)
            {
                if (scores[0].category == Achievements.LeaderboardIDForLevel(i + 2, false)) //+2 because the level stored on GC start in 2
                {
                    currentLevelReceived = i;
                    break;
                }
            }
            foreach (GameCenterScore score in scores)
            {
                // Only scores on the detected level's leaderboard are kept. Scores from any other
                // board are logged and skipped.
                if (score.category == Achievements.LeaderboardIDForLevel(currentLevelReceived + 2, false))
                {
                    friendScoresOnEachLevel.Add(score.alias, (int)score.value);
                } 
                else 
                {
                    Debug.LogError("ERRORRRRRRRR: wrong leaderboard ID");
                }
            }
            if (friendScoresOnEachLevel.Count > 0)
            {
                // Any earlier entry for this level is removed first, so the Add on the next line
                // replaces it rather than clashing on the key.
                if (friendsScores.ContainsKey(currentLevelReceived))
                {
                    friendsScores.Remove(currentLevelReceived);
                }
                friendsScores.Add(currentLevelReceived, friendScoresOnEachLevel);
                // For level index 8, names and scores are also copied into parallel arrays. A
                // Dictionary's Keys and Values list items in the same order, so
                // beanstalkFriendNames[k] matches beanstalkFriendScores[k].
                if (currentLevelReceived == 8) {
                    GeneralPurposeVariables.beanstalkFriendNames = new string[friendScoresOnEachLevel.Count];
                    GeneralPurposeVariables.beanstalkFriendScores = new int[friendScoresOnEachLevel.Count];
                    friendScoresOnEachLevel.Keys.CopyTo(GeneralPurposeVariables.beanstalkFriendNames, 0);
                    friendScoresOnEachLevel.Values.CopyTo(GeneralPurposeVariables.beanstalkFriendScores, 0);
                }
            }
        }
    }

    private void ShowLoadingScreen(int levelToLoad)
    {
        SetMouseCursorActive(false);
        // Both branches place the loading screen at the same marker. Single player also runs
        // TweenKnights first.
        if (PrefsWriter.PlayMode == PlayMode.SinglePlayer)
        {
            TweenKnights();
            loadingScreen.transform.position = loadingScreenPos.position;
            loadingScreen.transform.localScale = loadingScreenPos.localScale;
        } 
        else 
        {
            loadingScreen.transform.position = loadingScreenPos.position;
            loadingScreen.transform.localScale = loadingScreenPos.localScale;
        }
        // Random.value lies in [0, 1]. It is rolled once and compared against both thresholds
        // further down.
        float randomPick = Random.value;
        loadingScreen.Show();
        float playerStatsThreshold = 0.33f;
        float monstersStatsThreshold = 0.33f;

        // Once level 2 is unlocked, the stats panels become more likely. For example, a roll of
        // 0.30 shows monster stats with threshold 0.45, but only a tip with threshold 0.05. Tips
        // then cover the middle 0.10 of the range instead of 0.90.
        if(PrefsWriter.GetValueCSPM<bool>("LevelUnlocked" + 2, false)) 
        {
            playerStatsThreshold = 0.45f;
            monstersStatsThreshold = 0.45f;
        } 
        else {
            playerStatsThreshold = 0.05f;
            monstersStatsThreshold = 0.05f;
        }

        int multiplayerGamesWon = PrefsWriter.GetValue<int>("5", 0);

        // Branches are checked in order, and the first match wins. The beanstalk tip for
        // multiplayer on level 8 comes first, then the versus objectives while fewer than 5 games
        // are won, then the level 6 tip, and after that the random stats.
        if((PrefsWriter.PlayMode == PlayMode.MultiplayerVSLocal || PrefsWriter.PlayMode == PlayMode.MultiplayerVSOnline) && levelToLoad == 8) {
            loadingScreen.ShowTip(Language.Instance.GetText("MULTIPLAYER_TIP_BEANSTALK"));
        }
        else if (multiplayerGamesWon < 5 && PrefsWriter.PlayMode == PlayMode.MultiplayerVSLocal && levelToLoad != 8)
        {
            loadingScreen.ShowTip(Language.Instance.GetText("MULTIPLAYER_LOADING_OBJECTIVE_VERSUS_LOCAL"));
        }
        else if (multiplayerGamesWon < 5 && PrefsWriter.PlayMode == PlayMode.MultiplayerVSOnline && 
            levelToLoad != 8) {
            loadingScreen.ShowTip(Language.Instance.GetText("MULTIPLAYER_LOADING_OBJECTIVE_VERSUS_ONLINE"));
        }
        else if (PrefsWriter.GetValue<int>(Prefs.SANTA_S_IN_A_HURRY, 0) < 3 && levelToLoad == 6) {
            // The counter goes up each time the tip is shown, so this tip appears on at most three
            // loads of level 6.
            PrefsWriter.SetValue(Prefs.SANTA_S_IN_A_HURRY, PrefsWriter.GetValue<int>(Prefs.SANTA_S_IN_A_HURRY, 0)+1);
            loadingScreen.ShowTip(Language.Instance.GetText("SANTA_S_IN_A_HURRY"));
        }
        else if (randomPick < monstersStatsThreshold)
        {
            if (!ShowMonsterStats())
            {
                // If no monster can be shown, a random general tip is used. The integer
                // Random.Range excludes its upper bound, so the tip number runs from
                // TIP_START_INDEX to 5.
                loadingScreen.ShowTip(Language.Instance.GetText("LOADING_TIP_" + Random.Range(GConst.TIP_START_INDEX, 6)));
            }
        }
        else if (randomPick > 1.0f - playerStatsThreshold)
        {
            if (!ShowPlayerStats())
            {
                loadingScreen.ShowTip(Language.Instance.GetText("LOADING_TIP_" + Random.Range(GConst.TIP_START_INDEX, 6)));
            }
        }
        else
        {
            loadingScreen.ShowTip(Language.Instance.GetText("LOADING_TIP_" + Random.Range(GConst.TIP_START_INDEX, 6)));
        }
    }

    private bool ShowPlayerStats()
    {
        // Picks one unlocked character at random and reads its three saved counters. It returns
        // false when nothing is unlocked, and the caller then shows a tip.
        List<int> unlockedCharacters = GetUnlockedCharacter();

        if (unlockedCharacters.Count > 0)
        {
            // The integer Random.Range excludes the maximum, so this is always a valid index into
            // the list.
            int random = Random.Range(0, unlockedCharacters.Count);
            int type = unlockedCharacters[random];

            int usedStat = PrefsWriter.GetValueCSPM("UserUsed_" + ((PlayerType.CharacterType)type).ToString(), 0);
            int killerStat = PrefsWriter.GetValueCSPM("KillerOnTheRoad_" + ((PlayerType.CharacterType)type).ToString(), 0);
            int deadManStat = PrefsWriter.GetValueCSPM("deadManWalking_" + ((PlayerType.CharacterType)type).ToString(), 0);

            loadingScreen.ShowCharacterStats((PlayerType.CharacterType)type, usedStat, killerStat, deadManStat);
            return true;
        }
        return false;
    }

    private List<int> GetUnlockedCharacter()
    {
        List<int> result = new List<int>();
        // Checks 16 character slots. Each slot index is stored and later cast to
        // PlayerType.CharacterType, so index order must match that enum and
        // GConst.CHARACTER_NAMES.
        for (int i = 0; i < 16; i++)
        {
            if (PrefsWriter.GetValueCSPM<bool>("CharacterUnlocked" + GConst.CHARACTER_NAMES[i], false))
            {
                result.Add(i);
            }
        }
        return result;
    }

    private bool ShowMonsterStats()
    {
        // GetLastUnlockedMonster gives the highest monster index that may be picked, or -1 when
        // none is available. The pick runs from 0 up to and including that index.
        int lastMonster = GetLastUnlockedMonster();

        if (lastMonster != -1)
        {
            int monsterIndex = Random.Range(0, lastMonster + 1);
            int killed = PrefsWriter.GetValueCSPM("KilledBy_" + ((MonsterType)monsterIndex).ToString(), 0);
            int died = PrefsWriter.GetValueCSPM("DyingWithAnger_" + ((MonsterType)monsterIndex).ToString(), 0);
            int avoid = PrefsWriter.GetValueCSPM("OwnedIt_" + ((MonsterType)monsterIndex).ToString(), 0); 
            loadingScreen.ShowMonsterStats((MonsterType)monsterIndex, killed, died, avoid);
            return true;
        }
        return false;
    }

    private int GetLastUnlockedMonster()
    {
        int total = 0;
        // Walks down from level 8 and adds up the monster counts of locked levels until it reaches
        // the first unlocked level. For example, if levels 8 and 7 are locked with counts 1 and 2,
        // and level 6 is unlocked, the total is 3 and the method returns 9.
        for(int j = 8; j >0; j-- ) { // 12 monsters in first 8 levels
            if(!PrefsWriter.GetValueCSPM<bool>("LevelUnlocked" + j, false)) {
                total += GConst.TIP_MONSTER_COUNT_ON_LEVELS[j-1];
            } else {
                break;
            }
        }
        // A total of 12 or more means no level's monsters are available, so -1 is returned and
        // monster stats are skipped.
        if (total >= 12)
        {
            return -1;
        }
        return 12 - total;
    }

    private void OnButtonManualConnectClicked(object sender, EventArgs eventArgs)
    {
        // Shows the IP entry field with its label and confirm button, and hides the button that
        // opened them.
        textFieldIp.gameObject.SetActive(true);
        textEnterServerIP.gameObject.SetActive(true);
        buttonManualConnectEstablishConnection.gameObject.SetActive(true);
        buttonManualConnect.gameObject.SetActive(false);
    }

    private void OnButtonManualConnectEstablishConnectionClicked(object sender, EventArgs eventArgs)
    {
        // The typed text is checked by PrefsWriter.IsValidIP before any connection is tried.
        // Invalid input only shows a 2-second message.
        if (PrefsWriter.IsValidIP(textFieldIp.Text))
        {
            textMeshNetworkRelatedMessages.DisplayTextMessage(this, 3.9f, Language.Instance.GetText("CONNECTING_TO_SERVER"));
            ConnectToIP(textFieldIp.Text);
        } 
        else
        {
            textMeshNetworkRelatedMessages.DisplayTextMessage(this, 2f, Language.Instance.GetText("INVALID_IP"));
        }   
    }

    private void OnLevelScrollistSelectedItemChanged(object sender, EventArgs eventArgs)
    {
        LevelScrollListitem target = (LevelScrollListitem)sender;

        // The last entry in the list never shows the force-unlock button. Other entries show it
        // only when IsLevelUnlocked reports them locked. The button is optional, so each branch
        // checks it exists.
        if (target.Index == levelSelectScrollList.Count - 1)
        {
            if (buttonForceUnlockLevel)
            {
                buttonForceUnlockLevel.gameObject.SetActive(false);
            }
        }
        else if (!IsLevelUnlocked(target.Index, true))
        {
            if (buttonForceUnlockLevel)
            {
                buttonForceUnlockLevel.gameObject.SetActive(true);
            }
        } 
        else 
        {
            if (buttonForceUnlockLevel)
            {
                buttonForceUnlockLevel.gameObject.SetActive(false);
            }
        }
        LvlScrollListItemChanged(target, buttonPlayLevelSelect, buttonGCFindMatch, textMeshLevelInfo, textMeshLevelName, levelSelectScrollList, true);
    }

    /// <summary>
    /// The sender argument carries a boxed bool instead of a sender object. It is cast to choose
    /// local prefs for the level select, and any other type would throw.
    /// </summary>
    private void OnServerCreated(object useLocalPrefs, EventArgs eventArgs)
    {
        ShowLocalMultiplayerMenu(false);
        iTween.StopByName(knightRed, "knightRedTween");
        knightRed.MoveTo(knightRedPosOutside.position, 0.5f, 0.0f, EaseType.easeOutExpo, "knightRedTween");
        iTween.StopByName(knightRed, "knightRedScaleTween");
        knightRed.ScaleTo(knightRedPosOutside.lossyScale, 0.5f, 0.0f, EaseType.easeOutExpo, "knightRedScaleTween");
        iTween.StopByName(muffinLarge, "muffinLargeTween");
        muffinLarge.MoveTo(muffinPosOutside.position, 0.5f, 0.0f, EaseType.easeOutExpo, "muffinLargeTween");
        iTween.StopByName(knightBlue, "knightBlueTween");
        knightBlue.MoveTo(knightBluePosOutside.position, 0.5f, 0.0f, EaseType.easeOutExpo, "knightBlueTween");
        // The host controls the level list, so touch scrolling is turned on. Clients get it turned
        // off in OnSuccessfullyConnectedToServer.
        ShowLevelSelectMenuWL(true, (bool)useLocalPrefs);
        levelSelectScrollListWL.touchScroll = true;
    }

    private void OnSuccessfullyConnectedToServer()
    {
        // On a client the play button is hidden and touch scrolling is off. The ScrollRemote
        // coroutine starts after the level select opens.
        SetHostButtonsEnabled(true);
        ShowWifiLobby(false);
        ShowLevelSelectMenuWL(true, false);
        buttonPlayLevelSelectWL.gameObject.SetActive(false);
        levelSelectScrollListWL.touchScroll = false;
        StartCoroutine(ScrollRemote());
    }

    private void OnConnectionToServerTimedOut(object sender, EventArgs eventArgs)
    {
        textMeshNetworkRelatedMessages.DisplayTextMessage(this, 2f, Language.Instance.GetText("CANNOT_CONNECT_TO_SERVER"));
        SetHostButtonsEnabled(true);
    }

    private void OnFailedToCreateServer(object sender, EventArgs eventArgs)
    {
        textMeshNetworkRelatedMessages.DisplayTextMessage(this, 2f, Language.Instance.GetText("UNABLE_TO_CREATE_SERVER"));
    }

    private void OnDisconnectedFromServerTooManyPlayers(object sender, EventArgs eventArgs)
    {
        textMeshNetworkRelatedMessages.DisplayTextMessage(this, 3f, Language.Instance.GetText("SERVER_FULL"));
    }

    public void IntruderAlert()
    {
        DebugMuffin.LogSelneren("UnAuthorized user detected");
        // The click handler and the 3-second ShutdownTimer are both set up. Whichever comes first
        // opens the help page, resets the screen timeout and quits.
        UnauthorizedUserMsg.clicked += OnUnauthorizedUserMsgClicked;
        StartCoroutine("ShutdownTimer");
        UnauthorizedUserMsg.gameObject.SetActive(true);
    }

    private void OnUnauthorizedUserMsgClicked(object sender, EventArgs eventArgs)
    {
        Application.OpenURL("http://www.studio.example/faq/");
        ConditionalCompile.ResetScreenTimeout();
        Application.Quit();
    }

    private IEnumerator ShutdownTimer()
    {
        // Counts down three seconds of frame time, one frame per yield, before the same exit steps
        // as the click handler.
        float T = 3.0f;
        while (T > 0.0)
        {
            T -= Time.deltaTime;
            yield return null;
        }
        Application.OpenURL("http://www.studio.example/faq/");
        ConditionalCompile.ResetScreenTimeout();
        Application.Quit();
    }

    private void OnServerInitialized()
    {
        // Marks the server as running and records this device as player 0 under its device name.
        // The prestige flag is read here as a bool.
        serverInitialized = true;
        PrefsWriter.SetPlayerIDAndName(0, ConditionalCompile.DeviceName, PrefsWriter.GetValue<bool>("PrestigeMode", false), 8);
    }

    private void OnPlayerDisconnected(NetworkPlayer player)
    {
        textServerIP.gameObject.SetActive(true);
        // The departed player's buffered RPCs and network objects are removed so they do not
        // linger for others.
        Network.RemoveRPCs(player);
        Network.DestroyPlayerObjects(player);
        // When the connection count equals maxNetworkPlayers, LAN announcing restarts and a
        // message names the entry at index Network.connections.Length in networkPlayersInfo. The
        // status text always returns to waiting for a client.
        if (Network.connections.Length == maxNetworkPlayers)
        {
            lanBroadcastService.StartAnnounceBroadCasting();
            string playerName = PrefsWriter.networkPlayersInfo[Network.connections.Length].serverName;
            textMeshNetworkRelatedMessages.DisplayTextMessage(this, 3f, playerName + " - " + Language.Instance.GetText("CLIENT_DISCONNECTED"));
        }
        textMeshMultiplayerStatus.SetText("WAITING_FOR_CLIENT");
    }
}
