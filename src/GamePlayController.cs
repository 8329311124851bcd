using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The gameplay scene's centre, on the object named "GamePlayController" (the network relays send
/// their messages there). It reads the level to play from the LevelToLoad pref, puts the handler of
/// the play mode on its object, loads the level scene on top, and holds the scene's references
/// (player, camera, menus, HUD) for the handler and the level's scripts.
/// </summary>
public class GamePlayController : MonoBehaviour
{
	const int BEANSTALK_LEVEL = 10;
	const int CHRISTMAS_LEVEL = 8;
	const float SLOWDOWN_COOLDOWN = 20f;

	public static GamePlayController Instance { get; private set; }
	public static GamePlayHandler Handler { get; private set; }
	[NonSerialized] public GamePlayHandler eventsHandler;
	public PrefsKeeper PrefKeeper { get; private set; }
	public int LEVEL_ACTUALLY_LOADED;
	public PopUpSystem popUpSystem;
	public PlayerController playerController;
	public Camera2D currCamera;
	public MusicManager musicManager;
	public PauseMenuController pauseMenuController;
	public InputController inputController;
	public LevelModuleController LevelModuleController { get; private set; }
	public TutorialGUIManager TutorialGUIManager { get; private set; }
	public Diablo Diablo { get; private set; }
	public Dracula Dracula { get; private set; }
	public LoadingScreen LoadingScreenObject { get; private set; }
	public Transform suppedDeathIcon;
	public ObjectPool<Transform> playerSpawnPositions;
	public bool WaitingSoundReactivation;
	public AudioSource oldLadyAudioSource;
	public Material[] levelThumbsMaterials;
	public bool ChristmasLevelLoaded { get { return LEVEL_ACTUALLY_LOADED == CHRISTMAS_LEVEL; } }
	public bool BeanStalkLevelLoaded { get { return LEVEL_ACTUALLY_LOADED == BEANSTALK_LEVEL; } }
	public TextMesh textMultiplayerNotifications;
	public TextMesh inGameMuffinCount;
	public GameObject inGameMuffinIcon;
	public GameObject inGameMuffinIconBlue;
	public GameObject highscoreMuffinIcon;
	public Material[] muffinIconMaterials;
	public Transform muffinRadarDotTransform;
	public GameObject muffinRadarDotRed;
	public GameObject muffinRadarDotBlue;
	public Transform playerRadarDotTransform;
	public GameObject playerRadarDot;
	public GameObject[] playerLivesUI;
	public Vector3 initialPlayerLivesParentPosition;
	public AudioClip soundPop;

	Vector3[] initialPlayerSpawnPositions;
	bool paused;

	void Awake()
	{
		Instance = this;
		LEVEL_ACTUALLY_LOADED = PrefsWriter.GetValue<int>(Prefs.LEVEL_TO_LOAD, 2);
		PrefKeeper = new PrefsKeeper(LEVEL_ACTUALLY_LOADED - 2);
		LoadingScreenObject = (LoadingScreen)FindObjectOfType(typeof(LoadingScreen));
		eventsHandler = Handler = (GamePlayHandler)gameObject.AddComponent(HandlerType(PrefsWriter.PlayMode, BeanStalkLevelLoaded));
		Application.LoadLevelAdditive(LEVEL_ACTUALLY_LOADED);
	}

	void Start()
	{
		inputController.InitUI();
		inputController.onPauseButtonPressed += OnPauseButtonPressed;
	}

	/// <summary>
	/// The handler for the play mode: the beanstalk has its own; elsewhere a LAN or online mode
	/// plays its family's base.
	/// </summary>
	static Type HandlerType(PlayMode mode, bool beanstalk)
	{
		switch (mode)
		{
			case PlayMode.MultiplayerVSLocal:
				return beanstalk ? typeof(MultiPlayerVersusBeanstalk) : typeof(MultiPlayerVersus);
			case PlayMode.MultiplayerVSOnline:
				return beanstalk ? typeof(MultiPlayerGCBeanstalk) : typeof(MultiPlayerGC);
			case PlayMode.MultiplayerCOOPLocal:
				return beanstalk ? typeof(MultiPlayerCOOPLocalBeanstalk) : typeof(MultiPlayerVersus);
			case PlayMode.MultiplayerCOOPOnline:
				return beanstalk ? typeof(MultiPlayerCOOPGCBeanstalk) : typeof(MultiPlayerGC);
			default:
				return beanstalk ? typeof(SinglePlayerBeanstalk) : typeof(SinglePlayer);
		}
	}

	/// <summary>
	/// Takes the level's references: its sections, music, spawn points and camera limits.
	/// </summary>
	public void SetUpLevel(LevelSetUp level)
	{
		LevelModuleController = level.moduleController;
		musicManager = level.musicManager;
		playerSpawnPositions = new ObjectPool<Transform>(level.playerSpawnPointsPool);
		initialPlayerSpawnPositions = playerSpawnPositions.Items.ConvertAll(t => t.position).ToArray();
		currCamera.CameraLimitLeftPoint = level.cameraLimitLeft;
		currCamera.CameraLimitDownPoint = level.cameraLimitDown;
		currCamera.CameraLimitUpPoint = level.cameraLimitUp;
		currCamera.zoomOutPoint = level.cameraZoomOutPoint;
		Diablo = (Diablo)FindObjectOfType(typeof(Diablo));
		TutorialGUIManager = (TutorialGUIManager)FindObjectOfType(typeof(TutorialGUIManager));
	}

	void OnPauseButtonPressed(object sender, EventArgs ea)
	{
		if (paused || !playerController.Alive)
			return;
		paused = true;
		// Time stops; the camera zooms out and the music turns down on real time.
		Time.timeScale = 0f;
		ShowGamePlayGUI(false);
		currCamera.EnterPauseMenu(true);
		FadePauseMusic(true);
		pauseMenuController.pauseCamera.enabled = true;
		pauseMenuController.ShowPauseMenu(true);
	}

	public void ResumeGameFromPause()
	{
		paused = false;
		Time.timeScale = 1f;
		currCamera.ExitPauseMenu(true);
		FadePauseMusic(false);
	}

	void FadePauseMusic(bool pause)
	{
		musicManager.StopCoroutine("FadePauseMusic");
		musicManager.StartCoroutine("FadePauseMusic", pause);
	}

	/// <summary>
	/// A game pad came out (the phone slid open): the on-screen controls go away.
	/// </summary>
	public void OnPhoneSlidOpen(object sender, EventArgs ea)
	{
		SetControlsActive(false, false);
	}

	public void OnPhoneSlidClose(object sender, EventArgs ea)
	{
		SetControlsActive(true, false);
	}

	public void ShowGamePlayGUI(bool show)
	{
		inGameMuffinCount.gameObject.SetActive(show);
		inGameMuffinIcon.SetActive(show);
		SetControlsActive(show, true);
	}

	void SetControlsActive(bool active, bool withPause)
	{
		inputController.buttonLeft.gameObject.SetActive(active);
		inputController.buttonRight.gameObject.SetActive(active);
		inputController.buttonJump.gameObject.SetActive(active);
		inputController.buttonAttack.gameObject.SetActive(active);
		if (withPause)
			inputController.buttonPause.gameObject.SetActive(active);
	}

	/// <summary>
	/// The character cards behind a pop-up take no taps while it shows.
	/// </summary>
	public void SetEnableCharCardsInBackground(bool enable, object unknownArg)
	{
		foreach (CharacterCard card in pauseMenuController.characterUpgradeMenus.Items)
			card.enabled = enable;
	}

	public void RegisterDracula(Dracula dracula)
	{
		Dracula = dracula;
	}

	/// <summary>
	/// A radar dot for the target, made from the prefab under the radar's parent.
	/// </summary>
	public GameObject AttachRadarDotToTransform(Transform target, Transform radarDotParent, GameObject radarDotPrefab)
	{
		GameObject dot = (GameObject)Instantiate(radarDotPrefab);
		dot.name = "RadarDot_" + target.name;
		dot.transform.parent = radarDotParent;
		dot.SetActive(true);
		return dot;
	}

	public void ResetToInitialPlayerSpawnPosition()
	{
		for (int i = 0; i < initialPlayerSpawnPositions.Length; i++)
			playerSpawnPositions[i].position = initialPlayerSpawnPositions[i];
	}

	public void SetGlobalEnemyAnimationSpeed(float speed, bool inSlowDownByPerk)
	{
		EnemyModel.GlobalSpeed = speed;
	}

	/// <summary>
	/// The characters unlocked on this device, for the other player of an online game.
	/// </summary>
	public void SetPrefsForLocalUnlockedCharacters()
	{
		foreach (PlayerType.CharacterType type in GConst.UNLOCK_ORDER)
			if (PrefsWriter.GetValueCSPM<bool>(Prefs.CHARACTER_UNLOCKED + type, false))
				RemotePrefs.UpdateCharacterLevel(type, 1);
	}

	IEnumerator DisplayPerkButtonWhenSlowdownIsAvailableAgain()
	{
		yield return new WaitForSeconds(SLOWDOWN_COOLDOWN);
		inputController.SetPerkButtonActive(true);
	}
}
