/*
 * Gathers the level's scene references (enemy, gift and lava pools, spawn-point pools, camera
 * limits, layouts, animations and sounds) and passes the whole set to the current game handler
 * when the object wakes.
 */
using UnityEngine;

public class LevelSetUp : MonoBehaviour {
    
    public Transform smallEnemiesPool;
    public Transform bigEnemiesPool;
    public Transform flyingEnemiesPool;
    public Transform XmasGiftPool;
    public Transform GoldXmasGiftPool, SilverXmasGiftPool;
    public Transform lavaBallsPool;
    public LavaBoss lavaBoss;

    //single player only
    public DoubleRainbow doubleRainbow; //get changed height

    public Transform playerSpawnPointsPool;
    public Transform muffinSpawnPointsPool;
    public Transform enemySpawnPositionsPool;

    public Animation santaIsComingAnime;
    public ParticleEmitter spawnerParticleEmitter1;
    public ParticleEmitter spawnerParticleEmitter2;
    public GameObject ropeOverPit;

    public int maxEnemiesAtATime;

    public MusicManager musicManager;

    public Transform cameraLimitDown, cameraLimitUp, cameraLimitLeft;
    public Transform cameraZoomOutPoint;

    public GameObject easyLevelLayout, hardLevelLayout;
    public GameObject ChimneyOFF, ChimneyON;

    public LevelModuleController moduleController;

    public Transform playerTeleportPoint;

    public Animation doorAnimation;

    public AudioClip soundSantaComing;
    public AudioClip soundDoorSlam;
    // Use this for initialization
    void Awake()
    {
        // Because this runs in Awake, GamePlayController.Handler must already be assigned when the
        // scene's objects wake, or the setup is not handed over.
        GamePlayController.Handler.OnLevelSetupReady(this);
    }
}
