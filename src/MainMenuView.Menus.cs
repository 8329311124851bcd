/*
 * Drives the main menu's screens and their side effects: each Show* method toggles a screen's root
 * object (reached as the parent of that screen's back button), then fills in the screen's state
 * from stored prefs, remote prefs or the network role. Level-select screens share one path:
 * EnableDisableSliderElements reads unlock flags and high scores to set each list item's thumbnail
 * and star materials, then the list's focus is reset. Knight and muffin sprites move between named
 * anchor transforms with iTween, and each tween is stopped by name before it is restarted. Store
 * setup, a one-time promo-period check and remote scroll syncing over RPC also run from here.
 */
using PlayHaven;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class MainMenuView : MonoBehaviour, OuyaSDK.IGetProductsListener, OuyaSDK.IPurchaseListener
{
    private void OnQuitConfirmed(object sender, EventArgs args)
    {
        // Prefs are flushed before quitting so values written with PlayerPrefs are stored even if
        // the process ends before Unity's own save on exit.
        PlayerPrefs.Save();
        Application.Quit();
    }

    private void OnQuitDismiss(object sender, EventArgs args)
    {
        popupQuit.gameObject.SetActive(false);
    }

    private void OnPlayHavenBadgeUpdate(int requestId, string badge)
    {
        // The badge text is read from the manager's Badge property, not from the callback's badge
        // argument. The badge itself only becomes visible while the More Games button is active in
        // the hierarchy; otherwise just the text is updated.
        notificationTextPlayHaven.text = PlayHavenManager.instance.Badge;
        if (buttonMoreGames.gameObject.activeInHierarchy)
        {
            notificationBadgePlayHaven.gameObject.SetActive(true);
        }
    }

    private void OnGoogleBillingSupported()
    {
        google_billing_supported = true;
    }

    /// <summary>
    /// Picks the product list for the build and hands it to one store. Demo builds query the four
    /// point packs only; full builds also query the two unlock-everything products. Amazon builds
    /// send an item data request, and all others initialise Google billing and then query
    /// inventory, in that order.
    /// </summary>
    public static void InitMarketWithProducts()
    {
        string[] productIds;
        if (GConst.DemoBuild)
        {
            productIds = new string[]
            {
                "com.zenvavo.muffinknightfree.5points",
                "com.zenvavo.muffinknightfree.15points",
                "com.zenvavo.muffinknightfree.25points",
                "com.zenvavo.muffinknightfree.50points"
            };
        }
        else
        {
            productIds = new string[]
            {
                "com.zenvavo.muffinknightfree.5points",
                "com.zenvavo.muffinknightfree.15points",
                "com.zenvavo.muffinknightfree.25points",
                "com.zenvavo.muffinknightfree.50points",
                "com.zenvavo.muffinknightfree.allcharacters",
                "com.zenvavo.muffinknightfree.alllevels"
            };
        }
        if (GConst.UseAmazonIAP)
        {
            AmazonIAP.initiateItemDataRequest(productIds);
        }
        else
        {
            GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
            GoogleIAB.queryInventory(productIds);
        }
    }

    private void OnSignIntoFacebookPressed(object sender, EventArgs args)
    {
        // Runs the Facebook button handler first and then the same cleanup as choosing "later", so
        // the popup closes and any pending return to the multiplayer menu still happens.
        this.OnButtonFacebookClicked(sender, args);
        this.OnSignIntoFacebookLaterPressed(sender, args);
    }

    private void OnSignIntoFacebookLaterPressed(object sender, EventArgs args)
    {
        this.popupSignIntoFacebook.gameObject.SetActive(false);
        // If the popup appeared over the Wi-Fi level select, the LAN broadcast is stopped and the
        // player is sent back to the local multiplayer menu.
        if (this.buttonBackLevelSelectWL.gameObject.activeInHierarchy)
        {
            this.lanBroadcastService.StopBroadCasting();
            this.ShowLevelSelectMenuWL(false, false);
            this.ShowLocalMultiplayerMenu(true);
        }
    }

    private void MoveHeighScoresToNewPlace()
    {
        // Both outer loops walk every index pair passed to the CSPM accessors, 4 by 5 for 20
        // pairs, and the same shift is applied to each pair independently.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j <= 4; j++)
            {
                int highScore = PrefsWriter.GetValueCSPM<int>("LevelHighScore_" + 2, 0, i, j);
                bool unlocked = PrefsWriter.GetValueCSPM<bool>("LevelUnlocked" + 2, false, i, j);
                int level;
                // Each pass copies level+1 into level, so slots 3..6 move down into 2..5. Example:
                // scores 10,20,30,40,50 for levels 2..6 become 20,30,40,50 after the loop, and the
                // saved 10 is written below.
                for (level = 2; level < 6; level++)
                {
                    int nextHighScore = PrefsWriter.GetValueCSPM<int>("LevelHighScore_" + (level + 1), 0, i, j);
                    bool nextUnlocked = PrefsWriter.GetValueCSPM<bool>("LevelUnlocked" + (level + 1), false, i, j);
                    PrefsWriter.SetValueCSPM<bool>("LevelUnlocked" + level, nextUnlocked, i, j);
                    PrefsWriter.SetValueCSPM<int>("LevelHighScore_" + level, nextHighScore, i, j);
                }
                // When the loop ends level is 6, so the saved level 2 score and unlock flag land in
                // slot 6. This completes a left rotation of levels 2..6; running it twice rotates
                // twice, so it must only run once per save.
                PrefsWriter.SetValueCSPM<int>("LevelHighScore_" + level, highScore, i, j);
                PrefsWriter.SetValueCSPM<bool>("LevelUnlocked" + level, unlocked, i, j);
            }
        }
    }

    /// <summary>
    /// Handles list items 0..8 by unlock state: an unlocked item gets its level thumbnail, visible
    /// stars and star materials from its high score; a locked item gets the lock material and
    /// hidden stars. Item 9 is outside that loop and always has its stars hidden. The list must
    /// have at least 10 items and items 0..8 must be LevelScrollListitem, or the cast throws.
    /// </summary>
    private void EnableDisableSliderElements(UIScrollList aList, bool useLocalPrefs)
    {
        for (int i = 0; i < 9; i++)
        {
            if (this.IsLevelUnlocked(i, useLocalPrefs))
            {
                aList.GetItem(i).thumbImage.material = this.levelMaterials[i];
                LevelScrollListitem unlockedItem = (LevelScrollListitem)aList.GetItem(i);
                MeshRenderer[] unlockedStars = unlockedItem.starMeshes;
                for (int j = 0; j < unlockedStars.Length; j++)
                {
                    MeshRenderer star = unlockedStars[j];
                    star.gameObject.SetActive(true);
                }
                this.SetStarsMaterial(unlockedItem.starMeshes, i);
            }
            else
            {
                aList.GetItem(i).thumbImage.material = this.levelLockMaterial;
                LevelScrollListitem lockedItem = (LevelScrollListitem)aList.GetItem(i);
                MeshRenderer[] lockedStars = lockedItem.starMeshes;
                for (int j = 0; j < lockedStars.Length; j++)
                {
                    MeshRenderer star = lockedStars[j];
                    star.gameObject.SetActive(false);
                }
            }
        }
        LevelScrollListitem lastItem = (LevelScrollListitem)aList.GetItem(9);
        MeshRenderer[] lastStars = lastItem.starMeshes;
        for (int j = 0; j < lastStars.Length; j++)
        {
            MeshRenderer star = lastStars[j];
            star.gameObject.SetActive(false);
        }
    }

    private bool IsLevelUnlocked(int level, bool useLocalPrefs)
    {
        // With useLocalPrefs only the local flag counts; otherwise a level is unlocked if the
        // remote status equals 1 or the local flag is set, so either source can unlock it but
        // neither can lock a level the other unlocked.
        return useLocalPrefs ? PrefsWriter.GetValueCSPM<bool>("LevelUnlocked" + level, false) : (RemotePrefs.GetLevelStatus("LevelUnlocked" + level) == 1 || PrefsWriter.GetValueCSPM<bool>("LevelUnlocked" + level, false));
    }

    private void SetStarsMaterial(MeshRenderer[] starMeshes, int levelNr)
    {
        // The star count from the level's stored high score fills that many stars from the left
        // and leaves the rest empty; for example 3 gives full, full, full, empty, empty. A count
        // outside 0..5 matches no case and leaves the materials unchanged. starMeshes must hold at
        // least five entries.
        switch (DifficultyManager.StarsToShowBasedOnLevelHighscore(levelNr, PrefsWriter.GetValueCSPM<int>("LevelHighScore_" + levelNr, 0)))
        {
        case 0:
            starMeshes[0].material = this.starEmptyMaterial;
            starMeshes[1].material = this.starEmptyMaterial;
            starMeshes[2].material = this.starEmptyMaterial;
            starMeshes[3].material = this.starEmptyMaterial;
            starMeshes[4].material = this.starEmptyMaterial;
            break;
        case 1:
            starMeshes[0].material = this.starFullMaterial;
            starMeshes[1].material = this.starEmptyMaterial;
            starMeshes[2].material = this.starEmptyMaterial;
            starMeshes[3].material = this.starEmptyMaterial;
            starMeshes[4].material = this.starEmptyMaterial;
            break;
        case 2:
            starMeshes[0].material = this.starFullMaterial;
            starMeshes[1].material = this.starFullMaterial;
            starMeshes[2].material = this.starEmptyMaterial;
            starMeshes[3].material = this.starEmptyMaterial;
            starMeshes[4].material = this.starEmptyMaterial;
            break;
        case 3:
            starMeshes[0].material = this.starFullMaterial;
            starMeshes[1].material = this.starFullMaterial;
            starMeshes[2].material = this.starFullMaterial;
            starMeshes[3].material = this.starEmptyMaterial;
            starMeshes[4].material = this.starEmptyMaterial;
            break;
        case 4:
            starMeshes[0].material = this.starFullMaterial;
            starMeshes[1].material = this.starFullMaterial;
            starMeshes[2].material = this.starFullMaterial;
            starMeshes[3].material = this.starFullMaterial;
            starMeshes[4].material = this.starEmptyMaterial;
            break;
        case 5:
            starMeshes[0].material = this.starFullMaterial;
            starMeshes[1].material = this.starFullMaterial;
            starMeshes[2].material = this.starFullMaterial;
            starMeshes[3].material = this.starFullMaterial;
            starMeshes[4].material = this.starFullMaterial;
            break;
        }
    }

    private void RefreshSliderElements(UIScrollList list, bool useLocalPrefs)
    {
        // Refresh materials first, then reset focus, matching the order used when the level-select
        // screens are opened.
        this.EnableDisableSliderElements(list, useLocalPrefs);
        list.ResetFocusedItem();
    }

    public void ShowLevelSelectMenuWL(bool aValue, bool useLocalPrefs)
    {
        this.inGameMessageTextCentered.gameObject.SetActive(false);
        this.buttonBackLevelSelectWL.transform.parent.gameObject.SetActive(aValue);
        this.textServerIP.gameObject.SetActive(aValue);
        this.ShowLevelXpMuliplier(false, 0);
        // Level 0 is marked unlocked on every call, so the first level can never show as locked,
        // even for a fresh save.
        PrefsWriter.SetValueCSPM<bool>("LevelUnlocked" + 0, true);
        // Server and client take different paths. The server shows its IP and connection status
        // and can move focus into the level list; the client hides the IP, cannot navigate into
        // the list, and waits for the server to choose.
        if (Network.isServer)
        {
            if (ConditionalCompile.UseButtonNavigation)
            {
                this.buttonBackLevelSelectWL.downNeighbours.Clear();
                this.buttonBackLevelSelectWL.downNeighbours.Add(this.levelSelectScrollListWL.GetComponent<ScrollListNavElement>());
                this.levelSelectScrollListWL.GetComponent<ScrollListNavElement>().enabled = true;
            }
            if (aValue)
            {
                this.textServerIP.gameObject.SetActive(true);
                this.textServerIP.SetText(Language.Instance.GetText("SERVER_IP") + "\n" + Network.player.ipAddress, true);
            }
            this.textMeshMultiplayerStatus.gameObject.SetActive(aValue);
            if (Network.connections.Length > 0)
            {
                // networkPlayersInfo is indexed by the current connection count, so with one
                // client connected entry 1 supplies the server name; the array must have an entry
                // for that count.
                this.textMeshMultiplayerStatus.SetText(PrefsWriter.networkPlayersInfo[Network.connections.Length].serverName + "\n" + Language.Instance.GetText("CONNECTED"), true);
            }
            else
            {
                // "WAITING_FOR_CLIENT" and "WAITING_FOR_SERVER" are passed with the same second
                // argument as the texts built above, and are not run through
                // Language.Instance.GetText here.
                this.textMeshMultiplayerStatus.SetText("WAITING_FOR_CLIENT", true);
            }
        }
        else if (Network.isClient)
        {
            if (ConditionalCompile.UseButtonNavigation)
            {
                this.buttonBackLevelSelectWL.downNeighbours.Clear();
                this.levelSelectScrollListWL.GetComponent<ScrollListNavElement>().enabled = false;
            }
            this.textServerIP.gameObject.SetActive(false);
            this.textMeshMultiplayerStatus.SetText("WAITING_FOR_SERVER", true);
        }
        // Thumbnails and stars are refreshed only when the screen opens; hiding it leaves the list
        // as it was.
        if (aValue)
        {
            this.TweenKnights();
            this.EnableDisableSliderElements(this.levelSelectScrollListWL, useLocalPrefs);
            this.levelSelectScrollListWL.ResetFocusedItem();
        }
    }

    public void ShowLevelSelectMenuGC(bool aValue, bool useLocalPrefs)
    {
        this.buttonBackLevelSelectGC.transform.parent.gameObject.SetActive(aValue);
        if (aValue)
        {
            PrefsWriter.SetValueCSPM<bool>("LevelUnlocked" + 0, true);
            // The server stores connection index 0 and may pick a level with the play button; the
            // client stores index 1, has no play button, and waits. Touch scrolling is turned on
            // in both branches.
            if (this.IsOnlineMultiPlayerServer)
            {
                PrefsWriter.SetValue<int>("ConnectionIndex", 0);
                PrefsWriter.SetValue<bool>("OnlineMultiplayerServer", true);
                this.textMeshServerInfoGC.SetText("OTHER_PLAYER_WANTS_TO_PLAY_LEVEL", true);
                this.buttonPlayLevelSelectGC.gameObject.SetActive(true);
                this.levelSelectScrollListGC.touchScroll = true;
            }
            else
            {
                PrefsWriter.SetValue<int>("ConnectionIndex", 1);
                PrefsWriter.SetValue<bool>("OnlineMultiplayerServer", false);
                this.textMeshServerInfoGC.SetText("WAITING_FOR_SERVER_TO_CHOOSE_LEVEL", true);
                this.buttonPlayLevelSelectGC.gameObject.SetActive(false);
                this.levelSelectScrollListGC.touchScroll = true;
            }
            this.EnableDisableSliderElements(this.levelSelectScrollListGC, useLocalPrefs);
            this.levelSelectScrollListGC.ResetFocusedItem();
        }
    }

    public void ShowWifiLobby(bool aValue)
    {
        this.buttonBackLobby.transform.parent.gameObject.SetActive(aValue);
        this.textMeshNetworkRelatedMessages.gameObject.SetActive(false);
        // Opening the lobby resets the manual-connect UI to just its entry button and starts the
        // server search. The early return keeps the search running, so StopLookingForServers is
        // called only when the lobby is hidden.
        if (aValue)
        {
            this.textFieldIp.gameObject.SetActive(false);
            this.textEnterServerIP.gameObject.SetActive(false);
            this.buttonManualConnectEstablishConnection.gameObject.SetActive(false);
            this.buttonManualConnect.gameObject.SetActive(true);
            this.StartLookingForServers(this.hostArray, this.textMeshSearchingForServers);
            return;
        }
        this.StopLookingForServers();
    }

    public void ShowLevelSelectMenu(bool aValue)
    {
        this.SetBeanstalkStatus();
        this.inGameMessageTextCentered.gameObject.SetActive(false);
        this.buttonBackLevelSelect.transform.parent.gameObject.SetActive(aValue);
        PrefsWriter.SetValueCSPM<bool>("LevelUnlocked" + 0, true);
        // The Unity object check skips the points text when the field is not assigned. The value
        // comes from the "L.U.P." key with a default of 0.
        if (this.availablePoints)
        {
            this.availablePoints.text = PrefsWriter.GetValueCS<int>("L.U.P.", 0).ToString();
        }
        if (aValue)
        {
            this.TweenKnights();
            // Single-player level select always reads unlocks from local prefs, never from remote
            // status.
            this.EnableDisableSliderElements(this.levelSelectScrollList, true);
            this.levelSelectScrollList.ResetFocusedItem();
        }
    }

    private void ShowLevelXpMuliplier(bool eValue, int lvlIndex)
    {
        this.textLevelXpMultiplier.gameObject.SetActive(eValue);
        if (eValue)
        {
            // The multiplier is formatted with one decimal place; a stored 1.5 shows as "1.5X".
            // lvlIndex must be a valid index into GConst.LEVEL_DIFFICULTY_XP_MULTIPLIER.
            this.textLevelXpMultiplier.SetText(Language.Instance.GetText("XP") + " " + Language.Instance.GetText("MULTIPLIER") + "\n" + GConst.LEVEL_DIFFICULTY_XP_MULTIPLIER[lvlIndex].ToString("0.0") + "X", true);
        }
    }

    public void ShowOptionsMenu(bool aValue)
    {
        this.buttonBackOptions.transform.parent.gameObject.SetActive(aValue);
        if (aValue)
        {
            if (this.textNumberPlayerSlot)
            {
                // The slot is stored from 0 and shown from 1, so stored slot 0 displays as "1".
                this.textNumberPlayerSlot.SetText((PrefsWriter.GetValue<int>("CharacterSlot", 0) + 1).ToString(), true);
            }
            this.TweenKnights();
            // The restore-purchases button is hidden on any full build and on any Android build,
            // so it stays visible only on demo builds running on other platforms.
            if (!GConst.DemoBuild || Application.platform == RuntimePlatform.Android)
            {
                if (this.buttonRestorePurchases)
                {
                    this.buttonRestorePurchases.gameObject.SetActive(false);
                }
            }
            if (GConst.SamsungBuild)
            {
                this.buttonCustomizeButtonPositions.gameObject.SetActive(false);
            }
            if (this.buttonAwesomeGames && GConst.Use3rdPartyAppStores)
            {
                this.buttonAwesomeGames.gameObject.SetActive(false);
            }
        }
    }

    private void GetInfoAboutPromoPeriod()
    {
        // The check runs until PROMO_PERIOD_DATA_RECEIVED_2 is set and only when the network is
        // reachable. Returning players, meaning a cleared "noob at device" flag or a non-zero
        // character slot, are settled right away as not first launched during the promo, with no
        // download.
        if (!PrefsWriter.GetValue<bool>("PROMO_PERIOD_DATA_RECEIVED_2", false) && ConditionalCompile.IsNetworkReachable)
        {
            if (!PrefsWriter.GetValueCS<bool>("noob at device", true) || PrefsWriter.GetValue<int>("CharacterSlot", 0) != 0)
            {
                PrefsWriter.SetValue<bool>("PROMO_PERIOD_DATA_RECEIVED_2", true);
                PrefsWriter.SetValue<bool>("GAME_FIRST_LAUNCHED_DURING_PROMO_PERIOD_2", false);
                return;
            }
            base.StartCoroutine(this.GetInfoAboutPromoPeriodCR());
        }
    }

    /// <summary>
    /// Downloads the promo window and marks the game as first launched during the promo only if the
    /// current time lies strictly between the two dates.
    /// </summary>
    private IEnumerator GetInfoAboutPromoPeriodCR()
    {
        WWW www = new WWW("http://www.promo-host.example/sale_promo_period.txt");
        yield return www;
        if (www.error != null)
        {
            print(www.error);
        }
        else
        {
            // The response must split into exactly six parts: start year, month and day, then end
            // year, month and day, as they are passed to the two DateTime constructors.
            string[] array = StringUtils.GetStringParamsFromString(www.text);
            if (array.Length == 6)
            {
                if (DateTime.Now > new DateTime(int.Parse(array[0]), int.Parse(array[1]), int.Parse(array[2])) && DateTime.Now < new DateTime(int.Parse(array[3]), int.Parse(array[4]), int.Parse(array[5])))
                {
                    PrefsWriter.SetValue<bool>("GAME_FIRST_LAUNCHED_DURING_PROMO_PERIOD_2", true);
                }
                else
                {
                    PrefsWriter.SetValue<bool>("GAME_FIRST_LAUNCHED_DURING_PROMO_PERIOD_2", false);
                }
                // The received flag is set only after a well-formed six-part reply. After a
                // download error or a reply with a different part count it stays unset, and
                // GetInfoAboutPromoPeriod will try again on a later call.
                PrefsWriter.SetValue<bool>("PROMO_PERIOD_DATA_RECEIVED_2", true);
            }
        }
        yield break;
    }

    public void ShowMainMenu(bool aValue, bool delayGameFeedShowing = false)
    {
        this.inGameMessageTextCentered.gameObject.SetActive(false);
        this.buttonSinglePlayer.transform.parent.parent.gameObject.SetActive(aValue);
        if (aValue)
        {
            // For Chinese the alternate logo replaces the standard one, but only if it is
            // assigned; leaving the menu hides it again in the else branch below.
            if (Language.Instance.CurrentLanguage == SystemLanguage.Chinese && this.LogoMuffinKnightChinese)
            {
                this.LogoMuffinKnightChinese.SetActive(true);
                this.logoMuffinKnight.gameObject.SetActive(false);
            }
            // With NearMe off, the NearMe button and the lower-right options button are hidden;
            // with NearMe on, the normal options button is hidden in favour of the lower-right
            // one.
            if (!GConst.UseNearMe)
            {
                this.buttonNearMe.gameObject.SetActive(false);
                this.buttonOptionsLowerRight.gameObject.SetActive(false);
            }
            else
            {
                this.buttonOptions.gameObject.SetActive(false);
                this.buttonOptionsLowerRight.gameObject.SetActive(true);
            }
            if (GConst.HideYoutubeFacebookTwitter && this.slidingMenuExtras)
            {
                this.slidingMenuExtras.gameObject.SetActive(false);
            }
            if (!GConst.ChinaMobile && this.buttonMoreGamesChinaMobile)
            {
                this.buttonMoreGamesChinaMobile.gameObject.SetActive(false);
            }
            this.TweenKnights();
            if (!ConditionalCompile.IsNetworkReachable && this.slidingMenuExtras)
            {
                this.slidingMenuExtras.gameObject.SetActive(false);
            }
            // Every block from here to the sliding backgrounds hides its object whenever the
            // reference is assigned, with no other condition.
            if (this.iCloudSyncIcon)
            {
                this.iCloudSyncIcon.gameObject.SetActive(false);
            }
            if (this.slidingMenuGameCenter)
            {
                this.slidingMenuGameCenter.gameObject.SetActive(false);
            }
            if (this.buttonAchievements)
            {
                this.buttonAchievements.gameObject.SetActive(false);
            }
            if (this.buttonLeaderboards)
            {
                this.buttonLeaderboards.gameObject.SetActive(false);
            }
            if (this.buttonTwitter)
            {
                this.buttonTwitter.gameObject.SetActive(false);
            }
            if (this.buttonYouTube)
            {
                this.buttonYouTube.gameObject.SetActive(false);
            }
            if (this.buttonFacebook)
            {
                this.buttonFacebook.gameObject.SetActive(false);
            }
            if (this.buttonMultiplayerLocal)
            {
                this.buttonMultiplayerLocal.gameObject.SetActive(false);
            }
            if (this.buttonMultiplayerOnline)
            {
                this.buttonMultiplayerOnline.gameObject.SetActive(false);
            }
            if (this.slidingMenuExtras && this.slidingMenuExtras.slidingBackground)
            {
                this.slidingMenuExtras.slidingBackground.gameObject.SetActive(false);
            }
            if (this.slidingMenuGameCenter && this.slidingMenuGameCenter.slidingBackground)
            {
                this.slidingMenuGameCenter.slidingBackground.gameObject.SetActive(false);
            }
            if (this.slidingMenuMultiplayer && this.slidingMenuMultiplayer.slidingBackground)
            {
                this.slidingMenuMultiplayer.slidingBackground.gameObject.SetActive(false);
            }
            this.buttonSinglePlayer.UpdateAppearanceBasedOnSelected();
        }
        else if (Language.Instance.CurrentLanguage == SystemLanguage.Chinese && this.LogoMuffinKnightChinese)
        {
            this.LogoMuffinKnightChinese.SetActive(false);
        }

        // This runs whether the menu is shown or hidden, until moreLevelsOuyaProduct is set.
        // ouyaRequestType records which product request is pending, for the product-list listener
        // this class implements.
        if(GConst.OuyaBuild && moreLevelsOuyaProduct == null)
        {
            List<OuyaSDK.Purchasable> productIdList = new List<OuyaSDK.Purchasable>();
            productIdList.Add(new OuyaSDK.Purchasable("com.zenvavo.muffinknightfree.alllevels"));
            OuyaSDK.requestProductList(productIdList);
            ouyaRequestType = OuyaRequestType.MORE_LEVELS;
        }
    }

    private IEnumerator ShowICloudIconForSomeSec()
    {
        bool activateICloudIcon = true;
        this.iCloudSyncIcon.gameObject.SetActive(activateICloudIcon);
        if (activateICloudIcon)
        {
            float time = 3f;
            // The loop ends only after at least 3 seconds have passed and
            // ReceivedUpdatesFromICloud is true. If updates never arrive, the icon stays visible.
            while (time >= 0f || !GeneralPurposeVariables.ReceivedUpdatesFromICloud)
            {
                yield return null;
                time -= Time.deltaTime;
            }
        }
        this.iCloudSyncIcon.gameObject.SetActive(false);
        yield break;
    }

    private void TweenMainMenu()
    {
        // Each tween is stopped by name before a new one with the same name starts, so two tweens
        // never drive one object at the same time. Every move and scale lasts 0.5 s with no delay
        // and ease-out-expo.
        iTween.StopByName(this.knightRed, "knightRedTween");
        iTween.StopByName(this.knightRed, "knightRedScaleTween");
        this.knightRed.MoveTo(this.knightRedPosMainEnd.position, 0.5f, 0f, EaseType.easeOutExpo, "knightRedTween");
        this.knightRed.ScaleTo(this.knightRedPosMainEnd.lossyScale, 0.5f, 0f, EaseType.easeOutExpo, "knightRedScaleTween");
        iTween.StopByName(this.muffinLarge, "muffinLargeTween");
        this.muffinLarge.MoveTo(this.muffinPosMain.position, 0.5f, 0f, EaseType.easeOutExpo, "muffinLargeTween");
        iTween.StopByName(this.knightBlue, "knightBlueTween");
        this.knightBlue.MoveTo(this.knightBluePosOutside.position, 0.5f, 0f, EaseType.easeOutExpo, "knightBlueTween");
    }

    public void ShowCostumizeButtonsPositionsMenu(bool aValue)
    {
        // The positions camera, its first child (which holds the layout) and the camera component
        // are switched together with the menu.
        this.buttonPostionCamera.gameObject.SetActive(aValue);
        this.buttonPostionCamera.transform.GetChild(0).gameObject.SetActive(aValue);
        this.buttonPostionCamera.enabled = aValue;
        this.buttonBackButtonPositions.transform.parent.gameObject.SetActive(aValue);
        if (aValue)
        {
            this.TweenKnights();
            // Init runs only when the menu opens. The first child of the positions camera must
            // carry a GUILayoutCreator, or an error is logged instead.
            GUILayoutCreator layoutCreator = this.buttonPostionCamera.transform.GetChild(0).GetComponent<GUILayoutCreator>();
            if (layoutCreator)
            {
                layoutCreator.Init();
                return;
            }
            DebugMuffin.LogError("LayoutManager not found");
        }
    }

    public void ResetButtonPositions()
    {
        // Relies on the same child-0 GUILayoutCreator as ShowCostumizeButtonsPositionsMenu, and
        // loads the default positions through it.
        GUILayoutCreator layoutCreator = this.buttonPostionCamera.transform.GetChild(0).GetComponent<GUILayoutCreator>();
        if (layoutCreator)
        {
            layoutCreator.LoadDefaultButtonPosFromPref();
            return;
        }
        DebugMuffin.LogError("LayoutManager not found");
    }

    public void ShowLocalMultiplayerMenu(bool aValue)
    {
        // The multiplayer status text is hidden only on close; it is shown again by
        // ShowLevelSelectMenuWL, not here.
        if (aValue)
        {
            this.TweenMultiplayer();
        }
        else
        {
            this.textMeshMultiplayerStatus.gameObject.SetActive(aValue);
        }
        this.buttonBackLocalMultiplayer.transform.parent.gameObject.SetActive(aValue);
    }

    /// <summary>
    /// Stops all three named tweens before moving the muffin and both knights to their multiplayer
    /// anchors; the red knight also scales to its anchor's world scale.
    /// </summary>
    private void TweenMultiplayer()
    {
        iTween.StopByName(this.muffinLarge, "muffinLargeTween");
        this.muffinLarge.MoveTo(this.muffinPosMulti.position, 0.5f, 0f, EaseType.easeOutExpo, "muffinLargeTween");
        iTween.StopByName(this.knightRed, "knightRedTween");
        iTween.StopByName(this.knightRed, "knightRedScaleTween");
        iTween.StopByName(this.knightBlue, "knightBlueTween");
        this.knightRed.MoveTo(this.knightRedPosMulti.position, 0.5f, 0f, EaseType.easeOutExpo, "knightRedTween");
        this.knightRed.ScaleTo(this.knightRedPosMulti.lossyScale, 0.5f, 0f, EaseType.easeOutExpo, "knightRedScaleTween");
        this.knightBlue.MoveTo(this.knightBluePosMulti.position, 0.5f, 0f, EaseType.easeOutExpo, "knightBlueTween");
    }

    public void SetHostButtonsEnabled(bool enabled)
    {
        // The host items are copied into an array, and only each HostButton component's enabled
        // flag is changed; the buttons' GameObjects stay active.
        HostButton[] hostButtons = this.hostArray.Items.ToArray();
        for (int i = 0; i < hostButtons.Length; i++)
        {
            HostButton hostButton = hostButtons[i];
            hostButton.enabled = enabled;
        }
    }

    public void ShowMultiplayerHelpMenu(bool aValue)
    {
        this.buttonBackMultiplayerHelp.transform.parent.gameObject.SetActive(aValue);
    }

    public void ShowCreditsMenu(bool aValue)
    {
        this.buttonBackCredits.transform.parent.gameObject.SetActive(aValue);
        // The extra credits text is hidden on every build except China Mobile.
        if (aValue && !GConst.ChinaMobile)
        {
            this.textRennetixCredits.gameObject.SetActive(false);
        }
        if (aValue)
        {
            this.TweenKnights();
        }
    }

    private IEnumerator ScrollRemote()
    {
        // While the Wi-Fi level select is open, the local list eases toward the last position
        // received by RPC. With a factor of Time.deltaTime * 20, at 60 fps it covers about a third
        // of the remaining gap each frame. The coroutine ends when the screen closes.
        while (this.buttonBackLevelSelectWL.gameObject.activeInHierarchy)
        {
            this.levelSelectScrollListWL.ScrollPosition = Mathf.Lerp(this.levelSelectScrollListWL.ScrollPosition, this.receivedScrollPos, Time.deltaTime * 20f);
            yield return null;
        }
        yield break;
    }

    [RPC]
    private void ScrollListIndexChangedRPC(float aScrollPos)
    {
        this.receivedScrollPos = aScrollPos;
    }

    private void ShowAcceptMultiplayerMatchMakingButton(bool value, bool showInstantly)
    {
        // The find-match button and the accept-matches text are hidden only when all three
        // references are assigned; the checkmark itself is not changed.
        if (this.buttonGCFindMatch && this.textAcceptMultiplayerMatches && this.checkmarkAcceptMultiplayerMatches)
        {
            this.buttonGCFindMatch.gameObject.SetActive(false);
            this.textAcceptMultiplayerMatches.gameObject.SetActive(false);
        }
    }
}
