/*
 * Builds the main menu scene in code, with reflection filling MainMenuView's public fields. Build
 * makes the root objects, then gives each menu in Menus a parent under the view's root. Put then
 * creates a blank object for every still-empty field named in that menu, under its parent. After
 * that come the pools, language buttons, level list items, toggle marks, the button layout editor,
 * the two loading screens and the sliding menus. SceneBuilder.Fill completes the view, every
 * text-less button gets a label, and the menus and HiddenAtStart objects are switched off last.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The main menu scene: the language, the camera, the peer message bridge, the Moga pad, Near-Me, the two loading
	/// screens and MainMenuView with its menus. Each menu's buttons and texts stand under a parent of
	/// their own, which the view shows and hides (the main menu's under a grandparent); the rest of
	/// the view's fields are filled blank. A button without a text gets a label with its name, or
	/// with the language key of what it toggles.
	/// </summary>
	public static class MainMenuScene
	{
		// The menus: the parent's name, then the view's fields that stand under it.
		static readonly string[][] Menus =
		{
			new[] { "options", "buttonBackOptions", "buttonSoundToggle", "buttonMusicToggle", "buttonVfxToggle", "buttonJoystickUpToggle", "buttonJoystickUpToggleMac", "buttonBluetoothToggle", "buttonBluetoothHelp", "buttonCustomizeButtonPositions", "buttonCharacterSlots", "textNumberPlayerSlot", "buttonLanguage", "buttonCredits", "buttonAwesomeGames", "buttonRestorePurchases", "buttonPurchaseFullVersionKorean" },
			new[] { "languages", "buttonBackLanguages", "textCurrentLanguage" },
			new[] { "bluetoothHelp", "buttonBluetoothHelpBack" },
			new[] { "characterSlots", "buttonBackCharacterSlots", "characterSlotsPool" },
			new[] { "playerModes", "buttonBackPlayerModes", "playerModesPool" },
			new[] { "credits", "buttonBackCredits", "textRennetixCredits" },
			new[] { "awesomeGames", "buttonBackAwesomeGames", "buttonPredators", "buttonAVP", "buttonGB", "buttonPocketRPG" },
			new[] { "levelSelect", "buttonBackLevelSelect", "buttonPlayLevelSelect", "levelSelectScrollList", "textMeshLevelName", "textMeshLevelInfo", "textLevelXpMultiplier", "availablePoints", "buttonForceUnlockLevel", "buttonBuyMorePoints", "buttonGCFindMatch", "textAcceptMultiplayerMatches", "checkmarkAcceptMultiplayerMatches", "checkmarkLoadingAnimation" },
			new[] { "levelSelectWL", "buttonBackLevelSelectWL", "buttonPlayLevelSelectWL", "levelSelectScrollListWL", "textMeshLevelInfoWL", "textMeshMultiplayerStatus" },
			new[] { "levelSelectGC", "buttonBackLevelSelectGC", "buttonPlayLevelSelectGC", "levelSelectScrollListGC", "textMeshLevelInfoGC", "textMeshPlayerInfoGC", "textMeshServerInfoGC", "buttonOtherPlayerLevel" },
			new[] { "lobby", "buttonBackLobby", "hostButtonsPool", "textMeshSearchingForServers", "buttonManualConnect", "textEnterServerIP", "textFieldIp", "buttonManualConnectEstablishConnection", "textManualConnectMessage" },
			new[] { "localMultiplayer", "buttonBackLocalMultiplayer", "buttonCreateWifiServer", "buttonJoin", "butonAboutMultiplyer" },
			new[] { "multiplayerHelp", "buttonBackMultiplayerHelp" },
			new[] { "localModes", "buttonBackLocalModeMenu", "buttonLocalVersus", "buttonLocalCoop" },
			new[] { "onlineModes", "buttonBackOnlineModeMenu", "buttonOnlineVersus", "buttonOnlineCoop" },
			new[] { "buttonPositions", "buttonBackButtonPositions", "buttonResetButtonPositions" },
			new[] { "moga", "buttonBackMoga" },
			new[] { "mogaPro", "buttonBackMogaPro" },
			new[] { "groupBuyPointsMenu", "buyPointsMenuCurrentPoints", "buttonBuyPoints5", "buttonBuyPoints15", "buttonBuyPoints25", "buttonBuyPoints50", "buttonBuyPoints100", "buttonBackFromBuyPointsMenu" },
			new[] { "purchaseStatus", "purchaseStatusMessage", "buttonPurchaseFinish" },
			// Shown by the view one by one, or by their own code.
			new[] { "prefabs", "popupBuyAllLevelsPrefab", "popupBuyAllLevelsOuyaPrefab", "popupBuyAllLevelsAmazonPrefab", "popupBuyFullGameWindowsPrefab", "mouseCursorPrefab", "koreanRatingSignPrefab", "logoMuffinKnightChinesePrefab", "assetLoader" },
		};
		static readonly string[] MainButtons = { "buttonSinglePlayer", "buttonMultiplayer", "buttonOptions", "buttonOptionsLowerRight", "buttonQuit", "buttonMoreGames", "notificationBadgePlayHaven", "notificationTextPlayHaven", "buttonGameCenter", "buttonAchievements", "buttonLeaderboards", "buttonYouTube", "buttonFacebook", "buttonTwitter", "buttonNearMe", "buttonMoreGamesChinaMobile", "buttonTheApps", "buttonOptionsTopLeft", "slidingMenuMultiplayer", "slidingMenuGameCenter", "slidingMenuExtras" };
		// The multiplayer button's sliding buttons lie over the menus, so that they are there once the
		// button has opened the local modes.
		static readonly string[] HiddenAtStart = { "buttonMultiplayerLocal", "buttonMultiplayerOnline", "popUpWindow", "popupStatusMessage", "popupSignIntoFacebook", "popupQuit", "popupWithDescriptionAndConfirmButtons", "UnauthorizedUserMsg", "textAwesomeGames", "textServerIP", "iCloudSyncIcon", "buttonGetFullGame" };
		/// <summary>
		/// Pairs of a toggle field and the language key its label is named after; a null key means
		/// the label's text shows the field name instead.
		/// </summary>
		static readonly string[] Toggles = { "buttonSoundToggle", "SOUND", "buttonMusicToggle", "MUSIC", "buttonVfxToggle", "VOICEFX", "buttonJoystickUpToggle", null, "buttonJoystickUpToggleMac", null, "buttonBluetoothToggle", "BLUETOOTH" };
		// The gameplay controls that the button layout editor moves (CustomGUILayout reads them).
		internal static readonly string[] Controls = { "arrowLeft", "arrowRight", "attackButton", "jumpButton", "perkButton", "pauseButton", "rageMeter" };
		const int Levels = Prefs.LEVELS_COUNT;

		public static void Build()
		{
			// The component is kept because its languages array sets how many language buttons are
			// made below.
			Language language = SceneBuilder.Root("Language", typeof(Language)).GetComponent<Language>();
			GameObject camera = SceneBuilder.Root("Main Camera", typeof(Camera));
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0f, 0f, -10f);
			SceneBuilder.Root("TestGCWithRPC", typeof(TestGCWithRPC));
			SceneBuilder.Root("MogaController", typeof(MogaController));
			SceneBuilder.Root("NearMeHandler", typeof(NearMeHandler));

			GameObject root = SceneBuilder.Root("MainMenuView", typeof(MainMenuView), typeof(LanBroadcastService), typeof(NetworkView), typeof(AudioSource));
			MainMenuView view = root.GetComponent<MainMenuView>();
			root.GetComponent<LanBroadcastService>().broadcastAddress = Scenes.LanBroadcast;
			// Copies, so that changes the view makes to these arrays do not reach the GConst
			// arrays.
			view.levelsUnlockAMuffin = (int[])GConst.LEVELS_UNLOCK_AT_MUFFIN.Clone();
			view.levelUnclockAtPlayerLevel = (int[])GConst.LEVELS_UNLOCK_AT_PLAYERLEVEL.Clone();
			view.maxNetworkPlayers = 1;

			GameObject mainMenu = SceneBuilder.Child(root, "mainMenu");
			Put(view, MainButtons, SceneBuilder.Child(mainMenu, "mainButtons"));
			Dictionary<string, GameObject> menus = new Dictionary<string, GameObject>();
			foreach (string[] menu in Menus)
			{
				// Put must run after this parent exists, and the pool fields it fills are read
				// further down.
				menus[menu[0]] = SceneBuilder.Child(root, menu[0]);
				// The buy points menu is a field itself.
				if (Field(menu[0]) != null)
					Field(menu[0]).SetValue(view, menus[menu[0]]);
				Put(view, menu, menus[menu[0]]);
			}
			// These blanks go straight under the root, outside any menu parent, so hiding a menu
			// does not hide them.
			Put(view, HiddenAtStart, root);

			// Pool returns the holder it was given, so these assignments keep the same transform;
			// the holders were made by Put in the menus loop above.
			view.characterSlotsPool = Pool(view.characterSlotsPool, 4, typeof(Button));
			view.playerModesPool = Pool(view.playerModesPool, 5, typeof(Button));
			// Host buttons are renamed "hostButton0" to "hostButton3" after creation, keep their
			// text in buttonTextMesh, and start hidden.
			Pool(view.hostButtonsPool, 4, typeof(HostButton));
			view.languageButtons = new LanguageButton[language.languages.Length];
			for (int i = 0; i < view.languageButtons.Length; i++)
			{
				// One button per language, under the languages menu's parent and in the languages
				// array's order.
				view.languageButtons[i] = (LanguageButton)SceneBuilder.Blank(typeof(LanguageButton), "languageButtons" + i, menus["languages"].transform, null);
				view.languageButtons[i].language = language.languages[i];
				view.languageButtons[i].gameObject.AddComponent<MeshRenderer>();
				// The label's object is named after the language in upper case, and its text
				// starts empty.
				Label(view.languageButtons[i].gameObject, language.languages[i].ToString().ToUpper(), null);
			}
			foreach (UIScrollList list in new[] { view.levelSelectScrollList, view.levelSelectScrollListWL, view.levelSelectScrollListGC })
				LevelItems(list);
			// Steps two at a time through Toggles, so i is the field and i + 1 its key.
			for (int i = 0; i < Toggles.Length; i += 2)
			{
				// The toggle field may hold any Component; only its transform is used as the
				// parent.
				Transform toggle = ((Component)Field(Toggles[i]).GetValue(view)).transform;
				GameObject check = SceneBuilder.Child(toggle.gameObject, Toggles[i] + "Check", typeof(MeshRenderer), typeof(TextMesh));
				check.GetComponent<TextMesh>().text = "[x]";
				SceneBuilder.Child(check, "draw", typeof(MeshRenderer));
				// With key "SOUND", the child is named "SOUND" with empty text; with a null key,
				// the child is named "label" and its text is the field name, e.g.
				// "buttonJoystickUpToggle".
				Label(toggle.gameObject, Toggles[i + 1] ?? "label", Toggles[i + 1] == null ? Toggles[i] : null);
			}

			// Starts disabled so it does not render over the main camera; the layout editor
			// switches it on when needed.
			view.buttonPostionCamera = (Camera)SceneBuilder.Blank(typeof(Camera), "buttonPostionCamera", root.transform, null);
			view.buttonPostionCamera.enabled = false;
			GameObject layout = SceneBuilder.Child(view.buttonPostionCamera.gameObject, "buttonLayout", typeof(GUILayoutCreator));
			// One DraggButton per gameplay control, named after it so CustomGUILayout can find it.
			foreach (string control in Controls)
				SceneBuilder.Blank(typeof(DraggButton), control, layout.transform, null);
			view.buttonPostionCamera.gameObject.SetActive(false);

			// Both screens are roots, not children of the view. Only the friends screen keeps
			// friendsHighScores.
			view.loadingScreen = LoadingScreen("loadingScreen", false);
			view.loadingScreenFriends = LoadingScreen("loadingScreenFriends", true);
			Slide(view.slidingMenuMultiplayer, view.buttonMultiplayer, view.buttonMultiplayerLocal, view.buttonMultiplayerOnline);
			Slide(view.slidingMenuGameCenter, view.buttonGameCenter, view.buttonAchievements, view.buttonLeaderboards);
			// The extras slide out without a menu button, so menuButton stays null.
			Slide(view.slidingMenuExtras, null, view.buttonYouTube, view.buttonFacebook, view.buttonTwitter);
			// The sizes dictionary gives levelMaterials one entry per level; other fields are
			// filled without set sizes.
			SceneBuilder.Fill(root, new Dictionary<string, int> { { "levelMaterials", Levels } });
			// Inactive children count too, since Fill and the hiding below may leave buttons off.
			// The toggles and language buttons already have a TextMesh, so they are skipped.
			foreach (GameObject go in new[] { root, view.loadingScreen.gameObject, view.loadingScreenFriends.gameObject })
				foreach (Button b in go.GetComponentsInChildren<Button>(true))
					if (b.GetComponentsInChildren<TextMesh>(true).Length == 0)
						Label(b.gameObject, "label", b.name);
			// Only the menu parents are hidden; mainMenu and its buttons stay visible at start.
			foreach (string[] menu in Menus)
				menus[menu[0]].SetActive(false);
			foreach (string name in HiddenAtStart)
			{
				// A hidden field may hold a GameObject or a Component; either way, its whole
				// object is switched off.
				object o = Field(name).GetValue(view);
				(o as GameObject ?? ((Component)o).gameObject).SetActive(false);
			}
		}

		/// <summary>
		/// Returns null for a name that is not a public field of MainMenuView, such as a menu
		/// parent like "options". Put and the menus loop rely on that to skip such names.
		/// </summary>
		static FieldInfo Field(string name)
		{
			return typeof(MainMenuView).GetField(name);
		}

		// Blank objects for the view's fields, under that parent (the first name is the parent's).
		static void Put(MainMenuView view, string[] names, GameObject parent)
		{
			foreach (string name in names)
			{
				FieldInfo f = Field(name);
				// Already-set fields are left alone, so the buy points menu set just above is not
				// replaced by a blank child of itself. The first list to name a field decides its
				// parent.
				if (f != null && f.GetValue(view) == null)
					f.SetValue(view, SceneBuilder.Blank(f.FieldType, name, parent.transform, null));
			}
		}

		// A pool's items, named "0", "1", ... as the code parses them, each with a renderer and a text.
		static Transform Pool(Transform pool, int count, Type item)
		{
			for (int i = 0; i < count; i++)
			{
				// SceneBuilder.Blank is given a component type, and the item is that component's
				// object.
				GameObject go = ((Component)SceneBuilder.Blank(item, i.ToString(), pool, null)).gameObject;
				go.AddComponent<MeshRenderer>();
				// Other pool items get a label named "label" with empty text.
				if (item == typeof(HostButton))
				{
					go.GetComponent<HostButton>().buttonTextMesh = Label(go, "buttonTextMesh", string.Empty);
					go.name = "hostButton" + i;
					go.SetActive(false);
				}
				else
					Label(go, "label", string.Empty);
			}
			return pool;
		}

		static TextMesh Label(GameObject owner, string name, string text)
		{
			TextMesh label = SceneBuilder.Child(owner, name, typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>();
			// Zeroed so the label sits on its owner, whatever position the builder gave the child.
			label.transform.localPosition = Vector3.zero;
			label.text = text ?? string.Empty;
			return label;
		}

		// One item a level, and the last one for the levels to come, in a row above the other objects.
		static void LevelItems(UIScrollList list)
		{
			// Raised to y 4.5, which puts the level row above the rest of the menu.
			list.transform.position = new Vector3(0f, 4.5f, 0f);
			// Inclusive bound: with n levels, this makes n + 1 items named level0 to leveln.
			for (int i = 0; i <= Levels; i++)
			{
				GameObject go = SceneBuilder.Child(list.gameObject, "level" + i, typeof(LevelScrollListitem), typeof(BoxCollider));
				go.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.1f);
				LevelScrollListitem item = go.GetComponent<LevelScrollListitem>();
				item.thumbImage = SceneBuilder.Child(go, "thumb", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
				item.highlight = SceneBuilder.Child(go, "highlight");
				item.starMeshes = new MeshRenderer[5];
				// Five star renderers per item, in order star0 to star4.
				for (int s = 0; s < 5; s++)
					item.starMeshes[s] = SceneBuilder.Child(go, "star" + s, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			}
		}

		// A sliding menu's button (the extras have a button of their own) and what it slides out.
		static void Slide(SliderMenu menu, Button button, params Button[] elements)
		{
			menu.menuButton = button;
			// The sliding elements keep the order they were passed in.
			menu.slidingElements = Array.ConvertAll(elements, b => b.gameObject);
		}

		// Shown over the menu when a level loads (Show), and kept into the gameplay scene; one of the
		// two has the friends' high scores.
		static LoadingScreen LoadingScreen(string name, bool friends)
		{
			// The box collider gives the tap-to-start button a screen-wide target, 20 by 12 units.
			GameObject go = SceneBuilder.Root(name, typeof(LoadingScreen), typeof(Button), typeof(BoxCollider));
			go.GetComponent<BoxCollider>().size = new Vector3(20f, 12f, 0.1f);
			LoadingScreen screen = go.GetComponent<LoadingScreen>();
			screen.textLoading = Label(SceneBuilder.Child(go, "loading"), "textLoading", null);
			screen.textTapToStart = Label(SceneBuilder.Child(go, "tapToStart"), "textTapToStart", null);
			screen.textTip = Label(go, "textTip", null);
			GameObject stats = SceneBuilder.Child(go, "stats");
			screen.textStats = Label(stats, "textStats", null);
			screen.textStatsCounts = Label(stats, "textStatsCounts", null);
			screen.textCharacterName = Label(stats, "textCharacterName", null);
			SceneBuilder.Fill(go);
			// Object.Destroy only takes effect at the end of the frame, so the field is cleared at
			// once for code that runs before then.
			if (!friends)
			{
				UnityEngine.Object.Destroy(screen.friendsHighScores.gameObject);
				screen.friendsHighScores = null;
			}
			screen.forceDisconnectButton.gameObject.SetActive(false);
			// Both screens start inactive; each stays hidden until it is shown while a level
			// loads.
			go.SetActive(false);
			return screen;
		}
	}
}
