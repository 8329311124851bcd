/*
 * Runs the main menu's level select, character slot, player mode, language and credits screens by
 * reacting to scroll-list selection changes and button events. The list-change handlers all funnel
 * into LvlScrollListItemChanged, which sets the play button, the info text and the level name by
 * whether the chosen item is the last entry, locked or unlocked. The two networked list handlers
 * also push the local scroll position to peers: one through a Unity RPC, the other as a
 * comma-separated string in the format that ScrollListIndexChangedGC parses. Choices are persisted
 * through PrefsWriter keys such as "CharacterSlot", "PlayerMode" and "LevelToLoad", where the
 * stored level is the list index plus 2. Back handlers hide a panel by deactivating its button's
 * parent object and reopen the previous menu, resetting PrefsWriter.PlayMode where a mode flow is
 * left.
 */
using System;
using System.Collections;
using UnityEngine;
using static OuyaSDK;

public partial class MainMenuView : MonoBehaviour, IGetProductsListener, IPurchaseListener
{
	// Level Select scroll list functions
	private void LvlScrollListItemChanged(LevelScrollListitem aItem, Button aPlayButton, Button matchButton, TextMesh aLevelInfo, TextMesh aLevelName, UIScrollList aScrollList, bool useLocalPrefs)
	{
		#region navigation

		// With button navigation compiled in, focus moves to the list's ScrollListNavElement and
		// the item highlight moves to aItem.
		if(ConditionalCompile.UseButtonNavigation)
		{
			var btn = aScrollList.GetComponent<ScrollListNavElement>();
			// The old focus is cleared only when it is a different element; when it is this list,
			// the next lines reselect it anyway.
			if(Button.focusedButton != btn)
			{
				Button.focusedButton.Selected = false;
			}

			btn.Selected = true;
			btn.UpdateAppearanceBasedOnSelected();

			//Set highlight
			if(aScrollList.SelectedItem != null)
			{
				// Whatever the list reports as selected loses its highlight first; if that is
				// aItem itself, the next line turns it back on.
				aScrollList.SelectedItem.SetHighlightEnabled(false);
			}
			aItem.SetHighlightEnabled(true);
		}
		#endregion

		//Update XP count
		if(availablePoints)
		{
			// The points display is re-read from prefs on every selection change, showing 0 when
			// the key is absent.
			availablePoints.text = PrefsWriter.GetValueCS<int>("L.U.P.", 0).ToString();
		}

		// The last list entry is a placeholder: it never gets a play button and shows the
		// coming-soon text instead of a level name.
		if(aItem.Index == aScrollList.Count - 1)
		{
			if(aPlayButton)
			{
				aPlayButton.gameObject.SetActive(false);
			}
			aLevelInfo.gameObject.SetActive(true);
			aLevelInfo.SetText("COMING_SOON");
			aLevelName.gameObject.SetActive(false);

			ShowLevelXpMuliplier(false, aItem.Index);
		}
		else if(!IsLevelUnlocked(aItem.Index, useLocalPrefs))
		{
			// Locked level: the play button is hidden and the unlock hint and force-unlock cost
			// are filled in.
			if(aPlayButton)
			{
				aPlayButton.gameObject.SetActive(false);
			}
			if(matchButton)
			{
				ShowAcceptMultiplayerMatchMakingButton(false, true);
			}
			aLevelName.gameObject.SetActive(false);
			ShowLevelXpMuliplier(false, 0);

			// The lock hint text stays hidden when GConst.UseChineseLmMob is set, although its
			// text is still assigned below.
			if(!GConst.UseChineseLmMob)
				aLevelInfo.gameObject.SetActive(true);
			else
				aLevelInfo.gameObject.SetActive(false);

			if(buttonForceUnlockLevel)
			{
				// The label reads the localized UNLOCK, a newline, the cost and POINTS; for index
				// 2 the cost part is "10".
				buttonForceUnlockLevel.buttonText.SetText(Language.Instance.GetText("UNLOCK") + "\n" + GetPointsForLevel(aItem.Index) + " " + Language.Instance.GetText("POINTS"));
			}

			// The second-to-last entry gets a fixed hint; every other locked entry fills the
			// template's two placeholders with the muffin count and player level that
			// DifficultyManager requires for that index.
			if(aItem.Index == aScrollList.Count - 2)
			{
				aLevelInfo.SetText(Language.Instance.GetText("UNLOCK_ALL_AND_YOU_CAN_PLAY_IT"));
			}
			else
			{
				aLevelInfo.SetText(string.Format(Language.Instance.GetText("GATHER_MUFFINS_OR_REACH_CHARACTER_LEVEL_TO_UNLOCK"), DifficultyManager.MuffinsRequierdToUnlockLevel(aItem.Index), DifficultyManager.PlayerLevelRequierdToUnlockLevel(aItem.Index)));
			}
		}
		else
		{
			if(aPlayButton)
			{
				aPlayButton.gameObject.SetActive(true);
			}
			if(matchButton)
			{
				ShowAcceptMultiplayerMatchMakingButton(true, true);
			}
			aLevelInfo.gameObject.SetActive(false);
			aLevelName.gameObject.SetActive(true);

			// The XP multiplier appears only for the single-player list, not for the networked
			// list variants that share this routine.
			if(aScrollList == levelSelectScrollList)
			{
				ShowLevelXpMuliplier(true, aItem.Index);
			}

			// The name key is built from the index, so index 3 looks up "LEVEL_NAME_3".
			aLevelName.SetText(Language.Instance.GetText("SCENE") + " " + Language.Instance.GetText("LEVEL_NAME_" + aItem.Index));
		}
	}

	/// <summary>
	/// Maps a list index to its force-unlock cost. Indices 3 and 5 use the product2Points and
	/// product3Points fields, the others in 0–8 use fixed values (index 7 gives 35), and any other
	/// index, negative ones included, gives 0.
	/// </summary>
	private int GetPointsForLevel(int index)
	{
		if (index == 0) return 5;
		if (index == 1) return 5;
		if (index == 2) return 10;
		if (index == 3) return product2Points;
		if (index == 4) return 20;

		if (index == 5) return product3Points;
		if (index == 6) return 30;
		if (index == 7) return 35;
		if (index == 8) return 40;

		return 0;
	}

	private void OnLevelScrollistSelectedItemChangedWL(System.Object sender, System.EventArgs ea)
	{
		// Only the server broadcasts its scroll position and passes its play button; clients pass
		// null, so LvlScrollListItemChanged leaves their play button untouched.
		if(Network.isServer)
		{
			netView.RPC("ScrollListIndexChangedRPC", RPCMode.Others, levelSelectScrollListWL.ScrollPosition);
			LvlScrollListItemChanged(sender as LevelScrollListitem, buttonPlayLevelSelectWL, null, textMeshLevelInfoWL, textMeshLevelInfoWL, levelSelectScrollListWL, false);
		}
		else
		{
			LvlScrollListItemChanged(sender as LevelScrollListitem, null, null, textMeshLevelInfoWL, textMeshLevelInfoWL, levelSelectScrollListWL, false);
		}
	}

	private void OnLevelScrollistSelectedItemChangedGC(System.Object sender, System.EventArgs ea)
	{
		if(levelSelectScrollListGC.SelectedItem != null)
		{
			// Sends the scroll position followed by the item index; ScrollListIndexChangedGC reads
			// the fields in exactly this order.
			TestGCWithRPC.Instance.SendMessageToAllPeersWithString("ScrollListIndexChangedGC", StringUtils.GetCommaSeparatedParams(levelSelectScrollListGC.ScrollPosition, (sender as LevelScrollListitem).Index), false);
		}
		if(IsOnlineMultiPlayerServer)
		{
			LvlScrollListItemChanged(sender as LevelScrollListitem, buttonPlayLevelSelectGC, null, textMeshLevelInfoGC, textMeshLevelInfoGC, levelSelectScrollListGC, false);
		}
		else
		{
			LvlScrollListItemChanged(sender as LevelScrollListitem, null, null, textMeshLevelInfoGC, textMeshLevelInfoGC, levelSelectScrollListGC, false);
		}

		// The opponent line, showing GeneralPurposeVariables.GCOpponentName and CONNECTED, is
		// visible only while the focused level is unlocked according to non-local prefs.
		if(!IsLevelUnlocked((sender as LevelScrollListitem).Index, false))
		{
			if(textMeshPlayerInfoGC)
			{
				textMeshPlayerInfoGC.gameObject.SetActive(false);
			}
		}
		else
		{
			if(textMeshPlayerInfoGC)
			{
				textMeshPlayerInfoGC.gameObject.SetActive(true);
				textMeshPlayerInfoGC.SetText(GeneralPurposeVariables.GCOpponentName + "\n" + Language.Instance.GetText("CONNECTED"));
			}
		}
	}

	private void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		// Only clients show the shutdown status; on the server this event changes nothing here.
		if(!Network.isServer)
		{
			textMeshMultiplayerStatus.gameObject.SetActive(true);
			textMeshMultiplayerStatus.SetText("SERVER_HAS_SHUT_DOWN");
		}
	}

	public void ScrollListIndexChangedGC(string data)
	{
		// The data must hold at least two fields; the index is parsed with int.Parse and throws on
		// malformed text.
		string[] strings = StringUtils.GetStringParamsFromString(data);
		// The sender writes the numbers in the invariant culture; Parse throws on malformed input.
		receivedScrollPos = float.Parse(strings[0], System.Globalization.CultureInfo.InvariantCulture);
		int index = int.Parse(strings[1]);

		// The renderer is looked up once, on the first message, from the first child of
		// buttonOtherPlayerLevel, and then reused.
		if(otherPlayerLevelRenderer == null)
		{
			otherPlayerLevelRenderer = buttonOtherPlayerLevel.transform.GetChild(0).renderer;
		}

		// An index equal to levelMaterials.Length is pulled back by one; with 9 materials, index 9
		// becomes 8.
		if(index >= levelMaterials.Length)
		{
			index--;
		}

		// The peer's choice is drawn using this device's unlock state, so a level that is locked
		// locally shows the lock material.
		if(IsLevelUnlocked(index, false))
		{
			otherPlayerLevelRenderer.material = levelMaterials[index];
		}
		else
		{
			otherPlayerLevelRenderer.material = levelLockMaterial;
		}
	}

	/// <summary>
	/// Slots are matched by parsing each button's GameObject name as an int; the chosen slot is
	/// tinted gray and the rest a darker gray.
	/// </summary>
	private void SetSelectedCharacterSlot(int aIndex)
	{
		foreach(var slot in characterSlots.Items)
		{
			if(int.Parse(slot.name) == aIndex)
			{
				slot.renderer.material.SetColor("_Color", Color.gray);
			}
			else
			{
				slot.renderer.material.SetColor("_Color", new Color(0.19607843f, 0.19607843f, 0.19607843f));
			}
		}
	}

	/// <summary>
	/// Uses the same name-as-int matching as the slots; the chosen mode gets a _ColorMultiplier of
	/// 5.3 and the others 2.
	/// </summary>
	private void SetSelectedPlayerMode(int aIndex)
	{
		foreach(var playerMode in playerModes.Items)
		{
			if(int.Parse(playerMode.name) == aIndex)
			{
				playerMode.renderer.material.SetFloat("_ColorMultiplier", 5.3f);
			}
			else
			{
				playerMode.renderer.material.SetFloat("_ColorMultiplier", 2f);
			}
		}
	}

	#region Buttons
	private void OnButtonCharacterSlotsPressed(System.Object sender, System.EventArgs eventArgs)
	{
		ShowOptionsMenu(false);
		// The stored slot is highlighted before the panel appears, and it defaults to slot 0 when
		// nothing is saved.
		SetSelectedCharacterSlot(PrefsWriter.GetValue<int>("CharacterSlot", 0));
		buttonBackCharacterSlots.transform.parent.gameObject.SetActive(true);

		foreach(var slot in characterSlots.Items)
		{
			SetCharacterSlotText(slot);
		}

		TweenKnights();
	}

	private void SetCharacterSlotText(Button btn)
	{
		// Prefs keys are built per slot and per mode: slot 2 in mode 1 reads
		// "TOTAL_COUNTSlot_2_Mode_1" and "PLAYER_LEVELSlot_2_Mode_1".
		var currentSlotId = int.Parse(btn.name);
		var playerMode = PrefsWriter.GetValue<int>("PrestigeModeSlot_" + currentSlotId, 0);
		var characterLifetimeMuffins = PrefsWriter.GetValue<int>("TOTAL_COUNTSlot_" + currentSlotId + "_Mode_" + playerMode, 0);
		var characterLevel = PrefsWriter.GetValue<int>("PLAYER_LEVELSlot_" + currentSlotId + "_Mode_" + playerMode, 1);

		// A slot still at its defaults (mode 0, 0 muffins, level 1) shows a 1-based "SLOT n"
		// label, so an untouched slot 2 reads SLOT 3; slot 0 always shows its stats.
		if(playerMode == 0 && characterLifetimeMuffins == 0 && characterLevel == 1 && currentSlotId != 0)
		{
			btn.buttonText.SetText(Language.Instance.GetText("SLOT") + " "+ (currentSlotId + 1));
		}
		else
		{
			btn.buttonText.SetText(GetPlayerMode(playerMode) +
			                       "\n\n" + Language.Instance.GetText("PLAYER_LEVEL") + "\n" + characterLevel +
			                       "\n\n" + Language.Instance.GetText("MUFFINS") + "\n" + characterLifetimeMuffins);
		}
	}

	private void OnButtonLanguagePickerPressed(System.Object sender, System.EventArgs eventArgs)
	{
		ShowOptionsMenu(false);

		// The button for the current language is tinted gray and the others a darker gray;
		// destroyed or null entries fail the Unity bool check and are skipped.
		foreach(LanguageButton btn in this.languageButtons)
		{
			if (btn)
			{
				if(btn.language == Language.Instance.CurrentLanguage)
				{
					btn.renderer.material.SetColor("_Color", Color.gray);
				}
				else
				{
					btn.renderer.material.SetColor("_Color", new Color(0.19607843f, 0.19607843f, 0.19607843f));
				}
			}
		}

		if (this.buttonBackLanguages)
		{
			this.buttonBackLanguages.transform.parent.gameObject.SetActive(true);
		}

		TweenKnights();
	}

	/// <summary>
	/// Fades the material's _Amount from 1 to 0 over about two seconds by setting it to timer/2
	/// each frame, so it is about 0.75 after 0.5 s. The final line forces an exact 0, because the
	/// last in-loop value is still above zero.
	/// </summary>
	private IEnumerator ShowBurningFlag(Material flagMaterial)
	{
		AudioUtils.PlaySoundClip(audio, soundFairydust);
		flagMaterial.SetFloat("_Amount", 1f);
		float timer = 2f;

		while(timer > 0f)
		{
			flagMaterial.SetFloat("_Amount", timer/2f);
			timer -= Time.deltaTime;
			yield return null;
		}
		flagMaterial.SetFloat("_Amount", 0f);
	}

	private void ShowPlayerModes(bool value)
	{
		buttonBackPlayerModes.transform.parent.gameObject.SetActive(value);

		if(value)
		{
			SetSelectedPlayerMode(PrefsWriter.GetValueCS<int>("PlayerMode"));

			foreach(Button btn in playerModes.Items)
			{
				var id = int.Parse(btn.name);
				// Modes above the stored PrestigeMode are hidden; with PrestigeMode 2, only
				// buttons 0–2 stay visible.
				if(id > PrefsWriter.GetValueCS<int>("PrestigeMode"))
				{
					btn.gameObject.SetActive(false);
					continue;
				}

				var progressForCharacter = PlayerModeTools.GetGameModeProgress(id);
				// IDs outside 0–4 keep whatever label they already have.
				switch(id)
				{
				case 0:
					btn.buttonText.SetText(Language.Instance.GetText("CHARACTER_NAME_0") + "\n" + progressForCharacter + "%");
					break;
				case 1:
					btn.buttonText.SetText(Language.Instance.GetText("PRINCE") + "\n" + progressForCharacter + "%");
					break;
				case 2:
					btn.buttonText.SetText(Language.Instance.GetText("KING") + "\n" + progressForCharacter + "%");
					break;
				case 3:
					btn.buttonText.SetText(Language.Instance.GetText("DARK_LORD") + "\n" + progressForCharacter + "%");
					break;
				case 4:
					btn.buttonText.SetText(Language.Instance.GetText("EMPEROR") + "\n" + progressForCharacter + "%");
					break;
				}

				// Modes with 0% progress play the burning-flag fade on their own renderer
				// material.
				if(progressForCharacter == 0)
				{
					StartCoroutine(ShowBurningFlag(btn.renderer.material));
				}
			}

			TweenKnights();
		}
	}

	private void OnCharacterSlotPressed(System.Object sender, System.EventArgs ea)
	{
		// The slot index comes from the button name and is written to prefs at once, with no
		// confirmation step.
		var slotIndex = int.Parse((sender as Button).name);
		SetSelectedCharacterSlot(slotIndex);
		PrefsWriter.SetValue<int>("CharacterSlot", slotIndex);
	}

	private void OnButtonBackCharacterSlotsPressed(System.Object sender, System.EventArgs eventArgs)
	{
		buttonBackCharacterSlots.transform.parent.gameObject.SetActive(false);
		ShowOptionsMenu(true);
	}

	private void OnPlayerModePressed(System.Object sender, System.EventArgs ea)
	{
		var playerMode = int.Parse((sender as Button).name);

		// Repeats ShowPlayerModes' visibility rule, so a mode above PrestigeMode is ignored even
		// if its button is pressed.
		if(playerMode <= PrefsWriter.GetValueCS<int>("PrestigeMode", 0))
		{
			PrefsWriter.SetValueCS<int>("PlayerMode", playerMode);
			PrefsWriter.PlayMode = PlayMode.SinglePlayer;
			buttonBackPlayerModes.transform.parent.gameObject.SetActive(false);

			// Each named tween is stopped before a new one with the same name starts, so the
			// knight and the muffin slide out over 0.5 s with no competing tweens.
			iTween.StopByName(knightRed, "knightRedTween");
			iTweenExtensions.MoveTo(knightRed, knightRedPosOutside.position, 0.5f, 0f, EaseType.easeOutExpo, "knightRedTween");
			iTween.StopByName(knightRed, "knightRedScaleTween");
			iTweenExtensions.ScaleTo(knightRed, knightRedPosOutside.lossyScale, 0.5f, 0f, EaseType.easeOutExpo, "knightRedScaleTween");
			iTween.StopByName(muffinLarge, "muffinLargeTween");
			iTweenExtensions.MoveTo(muffinLarge, muffinPosOutside.position, 0.5f, 0f, EaseType.easeOutExpo, "muffinLargeTween");

			ShowLevelSelectMenu(true);
		}
	}

	/// <summary>
	/// When overall progress equals product5Points, the unlock flag for level index 8 is set
	/// through the CSPM accessor; reading it first skips the write when the flag is already true.
	/// </summary>
	private void SetBeanstalkStatus()
	{
		// we're beating the game
		var playerProgress = PlayerModeTools.GetGameModeProgress();
		if(playerProgress == product5Points)
		{
			string levelUnlockedKey = "LevelUnlocked" + (8);
			if(!PrefsWriter.GetValueCSPM<bool>(levelUnlockedKey, false))
			{
				PrefsWriter.SetValueCSPM<bool>(levelUnlockedKey, true);
			}
		}
	}

	private void OnButtonBackPlayerModesPressed(System.Object sender, System.EventArgs eventArgs)
	{
		buttonBackPlayerModes.transform.parent.gameObject.SetActive(false);
		ShowMainMenu(true, false);
		// Resets the SinglePlayer mode that OnPlayerModePressed set when the player leaves the
		// mode panel.
		PrefsWriter.PlayMode = PlayMode.NotSet;
	}
     
	private void OnButtonAwesomeGamesClicked(System.Object sender, System.EventArgs eventArgs)
	{
		// The credits coroutine begins before the options menu hides; its first step is
		// TweenKnights followed by a 0.5 s wait.
		StartCoroutine(ShowAwesomeGames());
		ShowOptionsMenu(false);
	}

	/// <summary>
	/// Reveals the credit text in three stages, each with a pop sound, and waits 0.5 + 1 + 1.5 +
	/// 0.5 = 3.5 s in total before it shows the back panel and hides buttonPredators.
	/// </summary>
	private IEnumerator ShowAwesomeGames()
	{
		TweenKnights();
		yield return new WaitForSeconds(0.5f);
		textAwesomeGames.gameObject.SetActive(true);

		AudioUtils.PlaySoundClip(audio, soundPop);
		textAwesomeGames.SetText(Language.Instance.GetText("ANGRY_MOB_GAMES"));
		yield return new WaitForSeconds(1f);

		AudioUtils.PlaySoundClip(audio, soundPop);
		textAwesomeGames.SetText(Language.Instance.GetText("ANGRY_MOB_GAMES") + "\n" + Language.Instance.GetText("PRESENTS"));
		yield return new WaitForSeconds(1.5f);

		AudioUtils.PlaySoundClip(audio, soundPop);
		textAwesomeGames.SetText(Language.Instance.GetText("ANGRY_MOB_GAMES") + "\n" + Language.Instance.GetText("PRESENTS") + "\n" + Language.Instance.GetText("MORE_AWESOME_GAMES"));
		yield return new WaitForSeconds(0.5f);

		AudioUtils.PlaySoundClip(audio, soundUnlock);
		buttonBackAwesomeGames.transform.parent.gameObject.SetActive(true);
		buttonPredators.gameObject.SetActive(false);
	}

	private void OnButtonBackAwesomeGamesClicked(System.Object sender, System.EventArgs eventArgs)
	{
		buttonBackAwesomeGames.transform.parent.gameObject.SetActive(false);
		ShowOptionsMenu(true);
	}

	private void OnButtonAwesomeGamesPredatorsClicked(System.Object sender, System.EventArgs eventArgs)
	{
		// Each store-link handler logs a page view under the "AWESOME" category before it opens
		// the external page.
		Analytics.logPageView("AWESOME", "PREDATORS");
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.fde.predators&hl=en");
	}

	private void OnButtonAwesomeGamesAVPClicked(System.Object sender, System.EventArgs e)
	{
		Analytics.logPageView("AWESOME", "AVP");
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.fde.avpevolution&hl=en");
	}

	private void OnButtonAwesomeGamesGBClicked(System.Object sender, System.EventArgs eventArgs)
	{
		Analytics.logPageView("AWESOME", "GUERILLABOB");


		Application.OpenURL(ConditionalCompile.GuerrillaBobStoreLink);
	}

	private void OnButtonAwesomeGamesPocketRPGClicked(System.Object sender, System.EventArgs eventArgs)
	{
		Analytics.logPageView("AWESOME", "SOUNDTRACK");
		Application.OpenURL("http://itunes.apple.com/us/album/muffin-knight-original-game/id474772848");
	}

	private void OnButtonMoreGamesClicked(System.Object sender, System.EventArgs eventArgs)
	{
		Analytics.logPageView("AWESOME", "MORE_GAMES");
		// Asks the manager singleton for the "more_games" content placement.
		PlayHaven.PlayHavenManager.instance.ContentRequest("more_games", true);
	}
	// Begin Levelselect functions
	private void OnButtonBackLevelSelectClickedWL(System.Object sender, System.EventArgs eventArgs)
	{
		// Stops LAN broadcasting before leaving the screen; the server returns to the local
		// multiplayer menu and a client to the Wi-Fi lobby, and the disconnect runs last.
		lanBroadcastService.StopBroadCasting();
		ShowLevelSelectMenuWL(false, false);

		if(Network.isServer)
		{
			ShowLocalMultiplayerMenu(true);
		}
		else
		{
			ShowWifiLobby(true);
		}

		MultiplayerDisconnect();
	}

	private void OnButtonBackLevelSelectClickedGC(System.Object sender, System.EventArgs eventArgs)
	{
		ShowLevelSelectMenuGC(false, false);
		ShowMainMenu(true, false);
		ResetOnlineMultiplayerVariables();
	}

	private void OnButtonYouTubeClicked(System.Object sender, System.EventArgs eventArgs)
	{
		Application.OpenURL("http://www.youtube.com/watch?v=Pmo4VE00s9w");
	}

	private void OnButtonFacebookClicked(System.Object sender, System.EventArgs eventArgs)
	{
		// With the integration on, a user who is not logged in is sent to log in; only a logged-in
		// click opens the page.
		if(GConst.UseFacebookIntegration)
		{
			if(FacebookConnector.Instance.UserLoggedIn)
			{
				Application.OpenURL("http://www.facebook.com/MuffinKnight");
			}
			else
			{
				FacebookConnector.Instance.LoginWithReadPermission();
			}
		}
		else
		{
			Application.OpenURL("http://www.facebook.com/MuffinKnight");
		}
	}

	private void OnButtonTwitterClicked(System.Object sender, System.EventArgs eventArgs)
	{
		Application.OpenURL("http://twitter.com/#!/@zenvavo");
	}

	private void OnButtonQuitClicked(System.Object sender, System.EventArgs eventArgs)
	{
		StartCoroutine(ExitCoroutine());
	}

	private IEnumerator ExitCoroutine()
	{
		ConditionalCompile.ResetScreenTimeout();
		// With GConst.ChinaMobile set, CmBillingAndroid's exit UI is shown instead of the quit
		// popup.
		if(GConst.ChinaMobile)
		{
			CmBillingAndroid.Instance.ExitWithUI();

			yield return null;
		}
		else
		{
			popupQuit.gameObject.SetActive(true);
		}
	}

	private void OnButtonBackLevelSelectClicked(System.Object sender, System.EventArgs eventArgs)
	{
		ShowLevelSelectMenu(false);
		// Going back from level select returns to the mode picker once any prestige mode is
		// unlocked (PrestigeMode above 0), otherwise to the main menu.
		if(PrefsWriter.GetValueCS<int>("PrestigeMode", 0) > 0)
		{
			ShowPlayerModes(true);
		}
		else
		{
			ShowMainMenu(true, false);
		}

		PrefsWriter.PlayMode = PlayMode.NotSet;
	}

	private void OnButtonPlayLevelSelectClickedWL(System.Object sender, System.EventArgs eventArgs)
	{
		// When nothing is selected, the index stays 0 after the error log, so the first level is
		// used.
		int levelToLoad = 0;
		if(levelSelectScrollListWL.SelectedItem)
		{
			levelToLoad = levelSelectScrollListWL.SelectedItem.Index;
		}
		else
		{
			DebugMuffin.LogError("there is nothing selected in the levels scroll list");
		}

		// In demo mode, indices 4 and above also need a remote unlock status of exactly 1.
		if(GConst.DemoModeLevels && levelToLoad >= 4 && RemotePrefs.GetLevelStatus("LevelUnlocked" + levelToLoad) != 1)
		{
			ShowBuyMoreLevelsMessage(true);
		}
		else
		{
			// Play here
			PrefsWriter.SetValue<int>("LevelToLoad", levelToLoad + 2);

			// The stored value is the index plus 2, so index 0 stores 2, which also matches the
			// fallback 2 read back below.
			if(Network.isServer)
			{
				// The server starts only when its connection count equals maxNetworkPlayers, and
				// it records connection index 0 for itself.
				if(Network.connections.Length == maxNetworkPlayers)
				{
					PrefsWriter.SetValue<int>("ConnectionIndex", 0);
					LoadLevelAllPlayers("GamePlay", PrefsWriter.GetValue<int>("LevelToLoad", 2));
				}
				else
				{
					TextMeshExtensions.DisplayTextMessage(textMeshNetworkRelatedMessages, this, 3f, Language.Instance.GetText("CANNOT_START_SERVER_WITHOUT_OTHER_PLAYER"));	// display temporary message
				}
			}
			else  // client must be in the lobby
			{
				TextMeshExtensions.DisplayTextMessage(textMeshNetworkRelatedMessages, this, 3f, Language.Instance.GetText("ONLY_SERVER_CAN_START_GAME"));
			}
		}
	}

	private void StartGameOnEditor(string s)
	{
		OnMatchmakerFoundMatch(1);
	}

	private void OnButtonPlayLevelSelectClickedGC(System.Object sender, System.EventArgs eventArgs)
	{
		int levelToLoad = 0;
		if(levelSelectScrollListGC.SelectedItem)
		{
			levelToLoad = levelSelectScrollListGC.SelectedItem.Index;
		}
		else
		{
			DebugMuffin.LogError("there is nothing selected in the levels scroll list");
		}

		if(GConst.DemoModeLevels && levelToLoad >= 4 && RemotePrefs.GetLevelStatus("LevelUnlocked" + levelToLoad) != 1)
		{
			ShowBuyMoreLevelsMessage(true);
		}
		else
		{
			// Play here
			PrefsWriter.SetValue<int>("LevelToLoad", levelToLoad + 2);
		
			if(Network.isServer)
			{
				if(Network.connections.Length >= 0)
				{
					DebugMuffin.LogAndrei(PrefsWriter.PlayMode.ToString());
					// The scene name and stored level are joined by
					// StringUtils.GetCommaSeparatedParams; for list index 1 the level is 3.
					var parameters = StringUtils.GetCommaSeparatedParams("GamePlay", PrefsWriter.GetValue<int>("LevelToLoad", 2));
					TestGCWithRPC.Instance.SendMessageToAllPeersWithString("GamePlayController", "LoadLevelAllPlayersGC", parameters, true);

					//send message to myself
					LoadLevelAllPlayersRPC("GamePlay", PrefsWriter.GetValue<int>("LevelToLoad", 2));
				}
				else
				{
					textMeshNetworkRelatedMessages.gameObject.SetActive(true);
					TextMeshExtensions.DisplayTextMessage(textMeshNetworkRelatedMessages, this, 2f, Language.Instance.GetText("CANNOT_START_SERVER_WITHOUT_OTHER_PLAYER"));	// display temporary message
				}
			}
		}
	}

	/// <summary>
	/// Unlocks level 0 and jumps straight into gameplay with LevelToLoad 2, the offset value for
	/// index 0.
	/// </summary>
	private void SkipToPlaying()
	{
		PrefsWriter.SetValueCSPM<bool>("LevelUnlocked" + 0, true);
		
		PrefsWriter.SetValue<int>("LevelToLoad", 2);
		PrefsWriter.SetValue<int>("ConnectionIndex", 0);
		ShowLoadingScreen(0);
		ApplicationTools.LoadLevelGamePlay();
	}

	private void OnButtonPlayLevelSelectClicked(System.Object sender, System.EventArgs eventArgs)
	{
		int levelToLoad = 0;
		if(levelSelectScrollList.SelectedItem)
		{
			levelToLoad = levelSelectScrollList.SelectedItem.Index;
		}
		else
		{
			DebugMuffin.LogError("there is nothing selected in the levels scroll list");
		}

		// Unlike the networked variants, the single-player demo check ignores the remote status
		// and blocks every index from 4 up.
		if(GConst.DemoModeLevels && levelToLoad >= 4)
		{
			ShowBuyMoreLevelsMessage(true);
		}
		else
		{
			// Play here
			PrefsWriter.SetValue<int>("LevelToLoad", levelToLoad + 2);
			PrefsWriter.SetValue<int>("ConnectionIndex", 0);

			// LevelToLoad and ConnectionIndex are already written at this point, so they stay
			// saved even when a locked level is refused.
			if (PrefsWriter.GetValueCSPM<bool>("LevelUnlocked" + levelToLoad, false))
			{
				ShowLoadingScreen(levelToLoad);
				ApplicationTools.LoadLevelGamePlay();
			}
			else
			{
				// The message reads levelsUnlockAMuffin at the same list index as the level.
				TextMeshExtensions.DisplayTextMessage(textMeshNetworkRelatedMessages, this, 1f, "Unlock with " + this.levelsUnlockAMuffin[levelToLoad] + " at level " + levelToLoad);
			}
		}
	}

	#region programmatic GC match request handling

	/// <summary>
	/// Shows the loading animation for checkmarkHideDelay seconds while
	/// showingMatchMakingLoadingAnimation is true. Afterwards the checkmark is set only if the
	/// find-match button is still active in the hierarchy; otherwise the loading animation stays
	/// on.
	/// </summary>
	private IEnumerator ShowCheckmarkDelayed(bool value)
	{
		showingMatchMakingLoadingAnimation = true;
		checkmarkAcceptMultiplayerMatches.SetActive(false);
		checkmarkLoadingAnimation.SetActive(true);
		yield return new WaitForSeconds(this.checkmarkHideDelay);		
		
		showingMatchMakingLoadingAnimation = false;
		if(buttonGCFindMatch.gameObject.activeInHierarchy)
		{
			checkmarkLoadingAnimation.SetActive(false);
			checkmarkAcceptMultiplayerMatches.SetActive(value);
		}
	}

	private void OnButtonGCFindMatchClicked(System.Object sender, System.EventArgs eventArgs)
	{
		// The first press ever (the key defaults to true) only shows the warning popup and
		// consumes the press.
		if(PrefsWriter.GetValue<bool>("FIRST_TIME_PRESSING_AUTOMATCH_2", true))
		{
			PrefsWriter.SetValue<bool>("FIRST_TIME_PRESSING_AUTOMATCH_2", false);
			popUpWindow.SetTitle(Language.Instance.GetText("WARNING"));
			popUpWindow.SetMessage(Language.Instance.GetText("THIS_WILL_STOP_SINGLEPLAYER"));
			popUpWindow.SetBackGroundButtonAction(OnPopUpHideClicked);
			popUpWindow.gameObject.SetActive(true);
			return;
		}
		// Presses are ignored while the loading animation is active; each accepted press toggles
		// findMatchPressed, and on a carrier data connection FindMatch runs only from the popup's
		// background button.
		if(!checkmarkLoadingAnimation.activeInHierarchy)
		{
			var connectionStatus = Application.internetReachability;

			findMatchPressed = !findMatchPressed;
			if(connectionStatus == NetworkReachability.ReachableViaCarrierDataNetwork)
			{
				this.popUpWindow.SetBackGroundButtonAction(FindMatch);
				this.popUpWindow.SetTitle(string.Empty);
				this.popUpWindow.SetMessage(Language.Instance.GetText("FOR_BEST_EXPERIENCE_WIFI_IS_RECOMMENDED"));
				this.popUpWindow.gameObject.SetActive(true);
			}
			else
			{
				FindMatch(null, null);
			}
		}
	}

	private void FindMatch(System.Object sender, System.EventArgs eventArgs)
	{
	}

	/// <summary>
	/// Only clears isProgrammaticRequest.
	/// </summary>
	void CancelProgrammaticRequest()
	{
		isProgrammaticRequest = false;
	}

	#endregion
	#endregion  // End of button handling
}
