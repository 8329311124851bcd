using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GamePlayController : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public static GamePlayController Instance { get; set; }
	public static GamePlayHandler Handler { get; set; }
	public GamePlayHandler eventsHandler;
	public PrefsKeeper PrefKeeper { get; set; }
	public int LEVEL_ACTUALLY_LOADED;
	public PopUpSystem popUpSystem;
	public PlayerController playerController;
	public Camera2D currCamera;
	public MusicManager musicManager;
	public PauseMenuController pauseMenuController;
	public InputController inputController;
	public LevelModuleController LevelModuleController { get; set; }
	public TutorialGUIManager TutorialGUIManager { get; set; }
	public Diablo Diablo { get; set; }
	public LoadingScreen LoadingScreenObject { get; set; }
	public Transform suppedDeathIcon;
	public ObjectPool<Transform> playerSpawnPositions;
	public bool WaitingSoundReactivation;
	public AudioSource oldLadyAudioSource;
	public Material[] levelThumbsMaterials;
	public bool ChristmasLevelLoaded { get; set; }
	public bool BeanStalkLevelLoaded { get; set; }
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
	public void OnPhoneSlidOpen(object sender, EventArgs ea) { SKELETON(); }
	public void OnPhoneSlidClose(object sender, EventArgs ea) { SKELETON(); }
	public void ShowGamePlayGUI(bool show) { SKELETON(); }
	public void ResumeGameFromPause() { SKELETON(); }
	public void SetEnableCharCardsInBackground(bool enable, object unknownArg) { SKELETON(); }
	public void RegisterDracula(Dracula dracula) { SKELETON(); }
	public GameObject AttachRadarDotToTransform(Transform target, Transform radarDotParent, GameObject radarDotPrefab) { SKELETON(); return default(GameObject); }
	public void ResetToInitialPlayerSpawnPosition() { SKELETON(); }
	public void SetGlobalEnemyAnimationSpeed(float speed, bool inSlowDownByPerk) { SKELETON(); }
	public void SetPrefsForLocalUnlockedCharacters() { SKELETON(); }
}
