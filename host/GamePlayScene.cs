using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The gameplay scene and the level scenes it loads on top. No art: a level is its spawn points,
	/// pools, trigger and camera limits. The ground is the player spawn point's collider (on the
	/// beanstalk each section's), on the ground layer; the pit's trigger lies below it.
	/// </summary>
	public static class GamePlayScene
	{
		const int GroundLayer = PlayerController.GROUND_LAYER, EnemyLayer = 9, PlayerLayer = 10, MuffinLayer = 13, WeaponLayer = 23;
		const int LavaPit = 9, Beanstalk = 10;
		// The player's collider: its centre stands 0.5915878 above the ground.
		const float PlayerHeight = 1.1831756f;

		public static void Build()
		{
			if (!Language.Instance)
				SceneBuilder.Root("Language", typeof(Language));
			if (!MogaController.Instance)
				SceneBuilder.Root("MogaController", typeof(MogaController));
			GameObject root = SceneBuilder.Root("GamePlayController", typeof(GamePlayController), typeof(NetworkView));
			GamePlayController gc = root.GetComponent<GamePlayController>();
			gc.playerController = BuildPlayer();
			gc.currCamera = BuildCamera();
			gc.inputController = BuildInput();
			gc.pauseMenuController = BuildPauseMenu();
			gc.popUpSystem = BuildPopUps();
			BuildInstantiator();
			if (UnityEngine.Object.FindObjectOfType(typeof(LoadingScreen)) == null)
				BuildLoadingScreen();
			SceneBuilder.Fill(root, Sizes("levelThumbsMaterials", 8, "muffinIconMaterials", 9, "playerLivesUI", 2));
			gc.inGameMuffinCount.text = "0";
			// The muffin icons show the level's muffin (co-op sets their material).
			gc.inGameMuffinIcon.AddComponent<MeshRenderer>();
			gc.highscoreMuffinIcon.AddComponent<MeshRenderer>();
			gc.textMultiplayerNotifications.gameObject.SetActive(false);
			gc.suppedDeathIcon.gameObject.SetActive(false);
		}

		static PlayerController BuildPlayer()
		{
			GameObject go = Body(null, "Player", PlayerLayer, new Vector3(0.8f, PlayerHeight, 1f), false, typeof(PlayerController), typeof(AudioSource), typeof(NetworkView));
			go.transform.position = new Vector3(0f, PlayerHeight / 2f, 0f);
			PlayerController pc = go.GetComponent<PlayerController>();
			pc.characters = new PlayerType[GConst.CHARACTER_NAMES.Length];
			for (int i = 0; i < pc.characters.Length; i++)
			{
				PlayerType.CharacterType type = (PlayerType.CharacterType)i;
				GameObject character = SceneBuilder.Child(go, type.ToString(), type == PlayerType.CharacterType.Bull ? typeof(Bull) : typeof(PlayerType));
				pc.characters[i] = (PlayerType)character.GetComponent(typeof(PlayerType));
				pc.characters[i].PlayerCharacterType = type;
			}
			pc.weaponsPool = Pool(go, "weaponsPool", "Shot", 3, WeaponLayer, 0.4f, typeof(BaseWeapon));
			SceneBuilder.Fill(go);
			pc.speedTrail.SetActive(false);
			pc.santaSack.SetActive(false);
			return pc;
		}

		static Camera2D BuildCamera()
		{
			// The camera is a child of the rig: the rig follows and zooms, the camera shakes.
			GameObject go = SceneBuilder.Root("Camera2D", typeof(Camera2D));
			SceneBuilder.Child(go, "Main Camera", typeof(Camera)).tag = "MainCamera";
			go.transform.position = new Vector3(0f, 0f, -10f);
			Camera2D camera = go.GetComponent<Camera2D>();
			camera.springiness = 0.2f;
			camera.followHang = 0.5f;
			camera.shakeSpeed = 5f;
			SceneBuilder.Fill(go);
			return camera;
		}

		static InputController BuildInput()
		{
			GameObject go = SceneBuilder.Root("InputController", typeof(InputController));
			InputController input = go.GetComponent<InputController>();
			input.mainGUILayouts = new MainGUILayout[]
			{
				(MainGUILayout)SceneBuilder.Child(go, "PhoneLayout", typeof(MainGUILayout)).GetComponent(typeof(MainGUILayout)),
				(MainGUILayout)SceneBuilder.Child(go, "TabletLayout", typeof(MainGUILayout)).GetComponent(typeof(MainGUILayout)),
				(MainGUILayout)SceneBuilder.Child(go, "CustomLayout", typeof(CustomGUILayout)).GetComponent(typeof(MainGUILayout))
			};
			SceneBuilder.Fill(go);
			input.buttonPerk.gameObject.SetActive(false);
			return input;
		}

		static PauseMenuController BuildPauseMenu()
		{
			GameObject go = SceneBuilder.Root("PauseMenuController", typeof(PauseMenuController), typeof(AudioSource));
			PauseMenuController menu = go.GetComponent<PauseMenuController>();
			// The pause menu's camera stands where the gameplay camera zooms out to on a pause (the
			// levels' zoom-out point), so that a click through the main camera hits what it sees.
			menu.pauseCamera = (Camera)SceneBuilder.Blank(typeof(Camera), "pauseCamera", go.transform, null);
			menu.pauseCamera.transform.position = new Vector3(0f, 1.5f, -20f);
			// A card per character, then the health and perk slot upgrades, in that order (the pool
			// sorts them by name); each card is its own button. Its zoomed-in part (its level and
			// level-up button) stands apart, not scaled with the card, at one place for all cards.
			GameObject cards = SceneBuilder.Child(go, "buttonsCharactersPool");
			GameObject zoomedIns = SceneBuilder.Child(go, "ZoomedInCards");
			for (int i = 0; i <= (int)PlayerType.CharacterType.PerkSlots; i++)
			{
				Button card = (Button)SceneBuilder.Blank(typeof(Button), "Card" + i.ToString("00"), cards.transform, null);
				CharacterCard c = card.gameObject.AddComponent<CharacterCard>();
				c.playerType = (PlayerType.CharacterType)i;
				c.buttonCard = card;
				c.muffinsRequiredToUnlock = i < GConst.CHARACTER_NAMES.Length ? i * 20 : 0;
				if (c.playerType == PlayerType.CharacterType.PerkSlots)
					c.maxLevel = 6;
				Text(card.gameObject, "label").text = c.playerType.ToString();
				GameObject zoomedIn = SceneBuilder.Child(zoomedIns, "ZoomedIn" + i.ToString("00"));
				c.textLevelZoomedIn = Text(SceneBuilder.Child(zoomedIn, "Level"), "textLevelZoomedIn");
				c.buttonLevelUp = (Button)SceneBuilder.Blank(typeof(Button), "buttonLevelUp", zoomedIn.transform, null);
				c.buttonLevelUp.transform.position = new Vector3(0f, -3f, 0f);
				zoomedIn.SetActive(false);
			}
			menu.buttonsCharactersPool = cards.transform;
			// What the menu makes copies of, kept hidden: the perk lists' item and the buy pop-ups.
			GameObject prefabs = SceneBuilder.Child(go, "prefabs");
			GameObject perk = SceneBuilder.Blank(typeof(GameObject), "perk", prefabs.transform, null) as GameObject;
			perk.AddComponent<ScrollListItem>().thumbImage = SceneBuilder.Child(perk, "thumb", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			Text(perk, "label");
			menu.scrollListItemPrefab = perk;
			foreach (string field in new[] { "popupBuyAllCharactersPrefab", "popupBuyAllCharactersPrefabOuya", "popupBuyAllCharactersAmazonPrefab", "popupUnlockFullGamePrefab", "mouseCursorPrefab" })
			{
				System.Reflection.FieldInfo f = typeof(PauseMenuController).GetField(field);
				f.SetValue(menu, SceneBuilder.Blank(f.FieldType, field, prefabs.transform, null));
			}
			SceneBuilder.Fill(go, Sizes("nextUnlockText", 2, "nextUnlockThumb", 2, "thumbsPerks", 6));
			// The perk lists below the other objects, the second one lower still.
			menu.perkScrollList1.transform.position = new Vector3(0f, -6f, 0f);
			menu.perkScrollList2.transform.position = new Vector3(0f, -7f, 0f);
			// The menus that show and hide as a group (a button's parent is its menu), hidden.
			GameObject pause = Group(menu, go, "PauseGroup", "buttonResumeGame", "buttonQuitToMenu", "buttonOptions", "buttonHelp", "buttonMoreGames", "badgePlayHaven");
			Group(menu, go, "OptionsGroup", "buttonOptionsBack", "buttonSoundToggle", "buttonMusicToggle", "buttonVoiceFXToggle", "buttonBluetoothToggle", "buttonBluetoothHelp", "buttonSetGameplayButtonPositions");
			Group(menu, go, "QuitGroup", "buttonQuitYes", "buttonQuitNo");
			Group(menu, go, "HelpGroup", "buttonHelpBack");
			Group(menu, go, "ButtonPositionsGroup", "buttonBackButtonPositions", "buttonResetButtonPositions", "draggButtonsParent");
			// The button layout editor, as in the main menu: a control for each on-screen button.
			menu.draggButtonsParent.gameObject.AddComponent<GUILayoutCreator>();
			foreach (string control in MainMenuScene.Controls)
				SceneBuilder.Blank(typeof(DraggButton), control, menu.draggButtonsParent, null);
			zoomedIns.transform.parent = Group(menu, go, "CharactersGroup", "buttonBackFromLvlUpCharacters", "buttonBuyPoints", "buttonsCharactersPool", "pointsText").transform;
			Group(menu, go, "MogaGroup", "buttonBackMoga");
			Group(menu, go, "MogaProGroup", "buttonBackMogaPro");
			Group(menu, go, "BluetoothHelpGroup", "buttonBluetoothHelpBack");
			// The pause menu's next unlocks, shown with it.
			Group(menu, pause, "NextCharacterGroup", "pauseNextCharacterUnlockMuffinCount");
			Group(menu, Group(menu, pause, "NextLevelGroup"), "NextLevelCount", "pauseNextLevelUnlockMuffinCount").SetActive(true);
			// The two players' scores (multiplayer), a group of their own in the death menu.
			Group(menu, menu.groupAfterDeathMenu, "PlayerScores", "scorePlayerRed", "scorePlayerBlue").SetActive(true);
			menu.nextUnlockText[0].transform.parent = Group(menu, menu.groupAfterDeathMenu, "NextUnlockLarge", "textMeshRequiredLarge").transform;
			menu.nextUnlockText[1].transform.parent = Group(menu, menu.groupAfterDeathMenu, "NextUnlockSmall", "textMeshRequiredSmall", "textMeshUnlockCost").transform;
			foreach (string field in new[] { "buttonBuyPoints5", "buttonBuyPoints15", "buttonBuyPoints25", "buttonBuyPoints50", "buttonBuyPoints100", "buttonBuyPointsBack" })
				Move(menu, field, menu.groupBuyPointsMenu);
			// A purchase's progress message, with its back and finish buttons that show by turns.
			Move(menu, "buttonBuyPointsConnectionBack", menu.buyPointsConnectionMessage.gameObject);
			Move(menu, "buttonFinishTransaction", menu.buyPointsConnectionMessage.gameObject);
			Move(menu, "notificationBadgeText", menu.notificationBadge.gameObject);
			foreach (string field in new[] { "buttonRestart", "buttonLevelSelect", "buttonLevelUpCharacters", "notificationBadge", "playerLevelText", "textBelowXPBar", "multiplierText", "XpProgressBar", "XpProgressBarFrame", "perkScrollList1", "perkScrollList2", "currentScore" })
				Move(menu, field, menu.groupAfterDeathMenu);
			// A button without a text shows its name.
			foreach (Button button in go.GetComponentsInChildren<Button>(true))
				if (!button.buttonText)
					Text(button.gameObject, "label").text = button.name;
			foreach (Component hidden in new Component[] { menu.buttonBuyPointsConnectionBack, menu.buttonFinishTransaction, menu.buyPointsConnectionMessage, menu.buttonBackToMainMenuFromMultiplayerGC })
				hidden.gameObject.SetActive(false);
			prefabs.SetActive(false);
			menu.groupAfterDeathMenu.SetActive(false);
			menu.groupBuyPointsMenu.SetActive(false);
			return menu;
		}

		static PopUpSystem BuildPopUps()
		{
			GameObject go = SceneBuilder.Root("PopUpSystem", typeof(PopUpSystem));
			PopUpSystem popUps = go.GetComponent<PopUpSystem>();
			popUps.popupWithThreeButtons = (PopUpWindow)SceneBuilder.Child(go, "popupWithThreeButtons", typeof(PopUpWithConfirmButtons)).GetComponent(typeof(PopUpWindow));
			popUps.popupWithThumbAndConfirmButtons = (PopUpWindow)SceneBuilder.Child(go, "popupWithThumbAndConfirmButtons", typeof(PopUpWithConfirmButtons)).GetComponent(typeof(PopUpWindow));
			popUps.popupHighScore = SceneBuilder.Child(go, "popupHighScore", typeof(PopUpWindow)).GetComponent<PopUpWindow>();
			SceneBuilder.Child(popUps.popupHighScore.gameObject, "stars", typeof(LevelStars));
			SceneBuilder.Fill(go, Sizes("stars", 5));
			foreach (PopUpWindow window in go.GetComponentsInChildren<PopUpWindow>())
				window.gameObject.SetActive(false);
			popUps.tutorialGranny.SetActive(false);
			return popUps;
		}

		static void BuildInstantiator()
		{
			GameObject go = SceneBuilder.Root("Instantiator", typeof(Instantiator));
			Instantiator inst = go.GetComponent<Instantiator>();
			inst.normalMuffinsPool = Pool(go, "normalMuffinsPool", "Muffin", 2, MuffinLayer, 0.6f, typeof(MuffinScript), typeof(MeshRenderer));
			inst.silverMuffinsPool = Pool(go, "silverMuffinsPool", "SilverMuffin", 2, MuffinLayer, 0.6f, typeof(MuffinScript), typeof(MeshRenderer));
			inst.goldMuffinsPool = Pool(go, "goldMuffinsPool", "GoldMuffin", 2, MuffinLayer, 0.6f, typeof(MuffinScript), typeof(MeshRenderer));
			GameObject texts = SceneBuilder.Child(go, "floatingTextsPool");
			for (int i = 0; i < 3; i++)
				SceneBuilder.Child(texts, "FloatingText" + i, typeof(TextMesh), typeof(MeshRenderer)).SetActive(false);
			inst.floatingTextsPool = texts.transform;
		}

		// The loading screen is itself the button to tap; its texts sit in the groups it shows.
		static void BuildLoadingScreen()
		{
			GameObject go = SceneBuilder.Root("loadingScreen", typeof(Button), typeof(LoadingScreen));
			go.transform.position = new Vector3(0f, 0f, -1f);
			go.AddComponent<BoxCollider>().size = new Vector3(20f, 12f, 0.1f);
			LoadingScreen screen = go.GetComponent<LoadingScreen>();
			screen.textLoading = Text(SceneBuilder.Child(go, "LoadingGroup"), "textLoading");
			screen.textLoading.text = "LOADING";
			screen.textTapToStart = Text(SceneBuilder.Child(SceneBuilder.Child(go, "TapToStartGroup"), "TapToStart"), "textTapToStart");
			screen.textTapToStart.gameObject.SetActive(false);
			GameObject stats = SceneBuilder.Child(go, "StatsGroup");
			screen.textStats = Text(stats, "textStats");
			screen.textStatsCounts = Text(stats, "textStatsCounts");
			screen.textCharacterName = Text(stats, "textCharacterName");
			stats.SetActive(false);
			SceneBuilder.Fill(go);
			screen.textTip.gameObject.SetActive(false);
			screen.forceDisconnectButton.gameObject.SetActive(false);
			screen.friendsHighScores.gameObject.SetActive(false);
			screen.ouyaSymbolRestartU.SetActive(false);
			screen.samsungControllerHelp.SetActive(false);
		}

		/// <summary>
		/// A level: a player spawn point that is the ground (the beanstalk's sections instead),
		/// muffin and enemy spawn points, the enemy pools, the pit's trigger below the ground and the
		/// camera limits; LevelSetUp's other fields get blanks.
		/// </summary>
		public static void BuildLevel(int level)
		{
			bool beanstalk = level == Beanstalk;
			GameObject root = SceneBuilder.Root(GConst.LEVEL_NAMES[level - 2], typeof(LevelSetUp));
			LevelSetUp ls = root.GetComponent<LevelSetUp>();
			ls.maxEnemiesAtATime = 6;

			GameObject players = SceneBuilder.Child(root, "playerSpawnPointsPool");
			GameObject playerSpawn = Point(players, "PlayerSpawnPoint0", Vector3.zero);
			// The second player's, for the multiplayer modes: on the same ground.
			Point(players, "PlayerSpawnPoint1", new Vector3(1.5f, 0f, 0f));
			if (!beanstalk)
				Ground(playerSpawn, 40f);
			ls.playerSpawnPointsPool = players.transform;

			GameObject muffins = SceneBuilder.Child(root, "muffinSpawnPointsPool");
			float[] xs = beanstalk ? new[] { -3f, 3f } : new[] { -6f, -3f, 3f, 6f };
			MuffinSpawnPoint[] points = new MuffinSpawnPoint[xs.Length];
			for (int i = 0; i < xs.Length; i++)
				points[i] = Point(muffins, "MuffinSpawnPoint" + i, new Vector3(xs[i], 1f, 0f), typeof(MuffinSpawnPoint)).GetComponent<MuffinSpawnPoint>();
			foreach (MuffinSpawnPoint point in points)
				point.nextMuffinSpawnPoints = Array.FindAll(points, p => p != point);
			ls.muffinSpawnPointsPool = muffins.transform;

			GameObject enemySpawns = SceneBuilder.Child(root, "enemySpawnPositionsPool");
			Point(enemySpawns, "EnemySpawnPoint0", new Vector3(-7f, 3f, 0f));
			Point(enemySpawns, "EnemySpawnPoint1", new Vector3(7f, 3f, 0f));
			ls.enemySpawnPositionsPool = enemySpawns.transform;
			ls.smallEnemiesPool = Pool(root, "smallEnemiesPool", "SmallEnemy", 4, EnemyLayer, 0.8f, typeof(EnemyModel), typeof(NetworkEnemySync), typeof(NetworkEnemySyncGC));
			ls.bigEnemiesPool = Pool(root, "bigEnemiesPool", "BigEnemy", 2, EnemyLayer, 1.2f, typeof(EnemyModel), typeof(NetworkEnemySync), typeof(NetworkEnemySyncGC));
			foreach (EnemyModel big in ls.bigEnemiesPool.GetComponentsInChildren<EnemyModel>(true))
			{
				big.enemyType = EnemyModel.BIG;
				big.health = 150f;
				big.speed = 1.5f;
			}
			ls.flyingEnemiesPool = Pool(root, "flyingEnemiesPool", "Bat", 6, EnemyLayer, 0.6f, typeof(EnemyFlying), typeof(NetworkEnemySync), typeof(NetworkEnemySyncGC));
			foreach (EnemyModel bat in ls.flyingEnemiesPool.GetComponentsInChildren<EnemyModel>(true))
				bat.enemyType = EnemyModel.FLYING;

			GameObject pit = Point(root, "FallOffTrigger", new Vector3(0f, -6f, 0f), typeof(FallOffTrigger));
			BoxCollider pitBox = pit.GetComponent<BoxCollider>();
			pitBox.isTrigger = true;
			pitBox.size = new Vector3(60f, 4f, 10f);
			ls.doubleRainbow = SceneBuilder.Child(root, "doubleRainbow", typeof(DoubleRainbow)).GetComponent<DoubleRainbow>();

			if (beanstalk)
				ls.moduleController = BuildSections(root, ls, pit.transform, points, playerSpawn.transform, enemySpawns.transform.GetChild(0));
			else
			{
				ls.cameraLimitLeft = Point(root, "cameraLimitLeft", new Vector3(-20f, 0f, 0f)).transform;
				ls.cameraLimitDown = Point(root, "cameraLimitDown", new Vector3(0f, -5f, 0f)).transform;
				ls.cameraLimitUp = Point(root, "cameraLimitUp", new Vector3(0f, 15f, 0f)).transform;
				ls.cameraZoomOutPoint = Point(root, "cameraZoomOutPoint", new Vector3(0f, 1.5f, -20f)).transform;
			}
			SceneBuilder.Fill(root, Sizes("RainbowRenderer", 2, "CloudAnimation", 2));
			ls.doubleRainbow.gameObject.SetActive(false);
			if (!beanstalk)
			{
				UnityEngine.Object.DestroyImmediate(ls.moduleController.gameObject);
				ls.moduleController = null;
			}
			ls.lavaBoss.gameObject.layer = EnemyLayer;
			ls.lavaBoss.gameObject.SetActive(level == LavaPit);
		}

		// The beanstalk's three sections, stacked as the player climbs; each one's collider is its
		// platform. The level's spawn points move with them.
		static LevelModuleController BuildSections(GameObject root, LevelSetUp ls, Transform pit, MuffinSpawnPoint[] muffinPoints, Transform playerPoint, Transform enemyPoint)
		{
			GameObject go = SceneBuilder.Child(root, "LevelModuleController", typeof(LevelModuleController));
			LevelModuleController sections = go.GetComponent<LevelModuleController>();
			sections.modules = new List<LevelModule>();
			sections.compatibilities = new List<LevelModuleController.Compatible>();
			for (int i = 0; i < 3; i++)
			{
				GameObject m = Point(go, "Section" + i, Vector3.zero, typeof(LevelModule));
				Ground(m, 10f);
				LevelModule module = m.GetComponent<LevelModule>();
				module.height = 0.5f;
				module.muffinSpawnPoints = Array.ConvertAll(muffinPoints, p => Point(m, "MuffinSpawnPoint", p.transform.position, typeof(MuffinSpawnPoint)).GetComponent<MuffinSpawnPoint>());
				module.playerSpawnPoints = new[] { Point(m, "PlayerSpawnPoint", Vector3.zero).transform };
				module.enemySpawnPoint = Point(m, "EnemySpawnPoint", new Vector3(-4f, 2f, 0f)).transform;
				module.CameraLeftLimit = Point(m, "CameraLeftLimit", new Vector3(-6f, 0f, 0f)).transform;
				m.SetActive(i == 0);
				sections.modules.Add(module);
				sections.compatibilities.Add(new LevelModuleController.Compatible { compatible = new List<bool> { true, true, true } });
			}
			sections.propGroups = new List<GameObject> { SceneBuilder.Child(go, "Props") };
			sections.changePropsAtHeights = 20f;
			sections.muffinSpawnPoints = muffinPoints;
			sections.playerSpawnPoints = new[] { playerPoint };
			sections.enemySpawnPoint = enemyPoint;
			sections.fallOffTrigger = pit;
			sections.falloffTriggerHeight = 4f;
			sections.doubleRainbows = ls.doubleRainbow.transform;
			sections.scrollingBackgroundMoveScale = 0.1f;
			sections.scrollingBackgroundMinLocalYPos = -10f;
			ls.cameraLimitLeft = sections.cameraLeftLimitTransform = Point(go, "cameraLimitLeft", new Vector3(-6f, 0f, 0f)).transform;
			ls.cameraLimitDown = sections.cameraLowerLimitTransform = Point(go, "cameraLimitDown", new Vector3(0f, -3f, 0f)).transform;
			ls.cameraLimitUp = sections.cameraUpperLimitTransfrom = Point(go, "cameraLimitUp", new Vector3(0f, 8f, 0f)).transform;
			ls.cameraZoomOutPoint = sections.cameraZoomOutPoint = Point(go, "cameraZoomOutPoint", new Vector3(0f, 1.5f, -20f)).transform;
			return sections;
		}

		static Dictionary<string, int> Sizes(params object[] pairs)
		{
			Dictionary<string, int> sizes = new Dictionary<string, int>();
			for (int i = 0; i < pairs.Length; i += 2)
				sizes[(string)pairs[i]] = (int)pairs[i + 1];
			return sizes;
		}

		static GameObject Point(GameObject parent, string name, Vector3 position, params Type[] components)
		{
			GameObject go = SceneBuilder.Child(parent, name, components);
			go.transform.localPosition = position;
			return go;
		}

		// A solid box on the ground layer whose top is the object's position.
		static void Ground(GameObject go, float width)
		{
			go.layer = GroundLayer;
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, -0.5f, 0f);
			box.size = new Vector3(width, 1f, 1f);
		}

		// A moving thing: a box collider (a trigger unless it is the player) and a kinematic
		// rigidbody, so that triggers see it.
		static GameObject Body(GameObject parent, string name, int layer, Vector3 size, bool trigger, params Type[] components)
		{
			GameObject go = parent == null ? SceneBuilder.Root(name, components) : SceneBuilder.Child(parent, name, components);
			go.layer = layer;
			BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = trigger;
			go.AddComponent<Rigidbody>().isKinematic = true;
			return go;
		}

		// A holder of count inactive bodies.
		static Transform Pool(GameObject parent, string name, string item, int count, int layer, float size, params Type[] components)
		{
			GameObject pool = SceneBuilder.Child(parent, name);
			for (int i = 0; i < count; i++)
				Body(pool, item + i, layer, Vector3.one * size, true, components).SetActive(false);
			return pool.transform;
		}

		static TextMesh Text(GameObject parent, string name)
		{
			return SceneBuilder.Child(parent, name, typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>();
		}

		// A new group under the parent holding the owner's objects named by the fields; hidden.
		static GameObject Group(object owner, GameObject parent, string name, params string[] fields)
		{
			GameObject group = SceneBuilder.Child(parent, name);
			foreach (string field in fields)
				Move(owner, field, group);
			group.SetActive(false);
			return group;
		}

		static void Move(object owner, string field, GameObject parent)
		{
			object value = owner.GetType().GetField(field).GetValue(owner);
			(value is GameObject ? ((GameObject)value).transform : ((Component)value).transform).parent = parent.transform;
		}
	}
}
