/*
 * Builds a climbing level out of a fixed set of reusable modules. Each SpawnModule call picks a
 * compatible module that is neither the current nor the previous one and stacks it above the
 * current one. SetupNewModule then moves the spawn points, camera limits, colliders, fall-off
 * trigger and rainbows to match. In beanstalk mode, Update records the height reached and asks the
 * handler to spawn more. ResetToInitialState returns everything to the first module, and
 * coroutines scroll the backdrop and pulse the sudden-death icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelModuleController : MonoBehaviour {

    /// <summary>
    /// Set in Awake and handed to the handler whenever muffin spawn positions move.
    /// </summary>
    public static LevelModuleController Instance;

    public List<LevelModule> modules;
    public List<GameObject> propGroups;
    public float changePropsAtHeights;
    public TextMesh highScoreMesh;

    public Transform cameraUpperLimitTransfrom;
    public Transform cameraLowerLimitTransform;
    public Transform cameraLeftLimitTransform;
    public Transform cameraZoomOutPoint;
    public Transform sideColliderParent;
    public Transform fallOffTrigger;
    public Transform upperCollider;
    public Transform playerHoldBackCollider;

    /// <summary>
    /// Row i lists, by module index, which modules may follow module i.
    /// </summary>
    public List<Compatible> compatibilities;
    public float distanceBetweenPlatforms = 3f;

    public MuffinSpawnPoint[] muffinSpawnPoints;
    public Transform[] playerSpawnPoints;
    public Transform enemySpawnPoint;

    public Transform scrollingBackground;
    public Transform doubleRainbows;
    public float scrollingBackgroundMoveScale;
    public float scrollingBackgroundMinLocalYPos;

    /// <summary>
    /// Counts the modules placed since the last reset: 1 for the first module, and SpawnModule adds
    /// one per call.
    /// </summary>
    int platformCount;
    public bool InitialSpawning { get { return initialSpawning; } }

    public int firstModuleIndex;
    public float falloffTriggerHeight;

    bool suddenDeathDanger;

    /// <summary>
    /// These hold the two most recently placed modules, and the next random pick must avoid both.
    /// </summary>
    int currentModuleIndex;
    int previousModuleIndex;

    float currentheight;
    /// <summary>
    /// After each setup it is the new module's y plus half its height, and Update compares the
    /// player's y against it.
    /// </summary>
    float spawnHeight;//initially half of the first level module height

    Vector3 firstModulePosition;

    List<MuffinScript> muffinsInScene;

    /// <summary>
    /// -Vector3.one marks an unset start, and UpdateHeightReached records no height while it holds
    /// that value.
    /// </summary>
    Vector3 playerInitialPosition;

    TextMesh[] friendScoreTexts;

    Vector3 backgroundInitialLocalPos;

    bool initialSpawning;


    public LevelModule currentModule { get { return modules[currentModuleIndex]; } }
    public LevelModule prevModule { get { return modules[previousModuleIndex]; } }

    public int PlatformCount { get { return platformCount; } }

    public float SpawnHeight { get { return spawnHeight; } }

    /// <summary>
    /// Both indices start at firstModuleIndex. The scrolling background is reparented to the camera
    /// and zeroed so that it moves with the camera.
    /// </summary>
    void Awake()
    {
        platformCount = 1;

        Instance = this;

        currentModuleIndex = firstModuleIndex;
        previousModuleIndex = firstModuleIndex;

        currentheight = modules[currentModuleIndex].transform.position.y + modules[currentModuleIndex].height;
        spawnHeight = modules[currentModuleIndex].height / 2f;

        firstModulePosition = modules[currentModuleIndex].transform.position;

        scrollingBackground.transform.parent = GamePlayController.Instance.currCamera.transform;
        backgroundInitialLocalPos = scrollingBackground.transform.localPosition;
        scrollingBackground.transform.localPosition = Vector3.zero;

        playerInitialPosition = -Vector3.one;
    }



    /// <summary>
    /// While this object is active, each frame lowers the background by
    /// scrollingBackgroundMoveScale per unit climbed; a scale of 0.1 with 20 units climbed gives a
    /// local y of -2.
    /// </summary>
    IEnumerator ScrollingBackgroundPositioner()
    {
        while(gameObject.activeInHierarchy)
        {
            float height = GamePlayController.Instance.playerController.XForm.position.y - playerInitialPosition.y;
            float newY = -scrollingBackgroundMoveScale * height;
          
            // Movement stops at the minimum local y and while the player is dead, so the backdrop
            // keeps its last position.
            if (newY > scrollingBackgroundMinLocalYPos && GamePlayController.Instance.playerController.Alive)
            {
                Vector3 pos = scrollingBackground.transform.localPosition;
                pos.y = newY;
                scrollingBackground.transform.localPosition = pos;
            }

            yield return null;
        }

    }

    void Start()
    {
        StartCoroutine("ScrollingBackgroundPositioner");
        InitFriendsScores();
    }

    /// <summary>
    /// Writes the stored level high score into the mesh and, if the score is above zero, moves the
    /// mesh to that y; a score of 42 puts the marker at height 42 with text ending in 42m.
    /// </summary>
    void SetUpHighScoreMesh()
    {
        if(highScoreMesh)
        {
            string highScoreStr = "HighScore";
            int highScore = GamePlayController.Instance.PrefKeeper.LevelHighScore;
            highScoreMesh.SetText("-----" + highScoreStr + ": " + highScore + "m", true);

            if (highScore > 0)
            {
                highScoreMesh.transform.position = new Vector3(highScoreMesh.transform.position.x, highScore, highScoreMesh.transform.position.z);
            }
        }
    }

    void InitFriendsScores()
    {
    }

    /// <summary>
    /// Returns the first active normal muffin's position, or the origin if no muffin is active.
    /// </summary>
    Vector3 GetActiveMuffinPos()
    {

        foreach(MuffinScript muff in Instantiator.Instance.normalMuffins.Items)
        {
            if (muff.gameObject.activeInHierarchy)
            {
                return muff.transform.position;
            }
        }

        return Vector3.zero;
    }

    void Update()
    {
        if(GamePlayController.Handler is SinglePlayerBeanstalk)
        {
            UpdateHeightReached(GamePlayController.Instance.playerController);
            // A new module is requested only once the player passes the spawn height while still
            // below the active muffin; with no active muffin, the muffin's y counts as 0.
            if (GamePlayController.Instance.playerController.XForm.position.y > spawnHeight)//previous spawn height limit is crossed
            {
                if (GamePlayController.Instance.playerController.XForm.position.y < GetActiveMuffinPos().y)
                {
                    GamePlayController.Handler.SpawnLevelModule();
                }
            }
        }

    }

    /// <summary>
    /// Only a living player raises the record, and the HUD count is refreshed whenever it grows.
    /// </summary>
    void UpdateHeightReached(PlayerController pc)
    {
        if (!pc.Alive)
            return;

        float height = pc.XForm.position.y - playerInitialPosition.y;
        if (height > GamePlayController.Handler.HeightReached && playerInitialPosition != -Vector3.one)
        {
            GamePlayController.Handler.HeightReached = height;
            GamePlayController.Handler.UpdateInGameMuffinCount();//update the ingame count on hud
        }
    }

    /// <summary>
    /// Every module is deactivated before the first module is restored and set up. The camera
    /// limits are recalculated only after the upper limit is placed three module heights above the
    /// first module.
    /// </summary>
    public void ResetToInitialState()
    {
        //sudden death reset
        GamePlayController.Instance.suppedDeathIcon.gameObject.SetActive(false);

        initialSpawning = true;
        platformCount = 1;
        playerInitialPosition = -Vector3.one;//recalculate the players height every time they play again

        //right now, inactivate all the modules and send them to their initial positions
        StopSuddenDeathAlert();

        GamePlayController.Handler.HeightReached = 0f;
        GamePlayController.Handler.UpdateInGameMuffinCount();//update the ingame count on hud

        foreach (LevelModule module in modules)
            module.gameObject.SetActive(false);

        LevelModule firstModule = modules[firstModuleIndex];

        firstModule.transform.position = firstModulePosition;

        // The trigger's center sits half its height plus 1.5 below the module, so a height of 4
        // puts it 3.5 below.
        fallOffTrigger.transform.position = firstModule.transform.position - Vector3.up * (falloffTriggerHeight / 2f + 1.5f);

        upperCollider.transform.position = firstModule.transform.position + Vector3.up * firstModule.height * 2f;

        firstModule.gameObject.SetActive(true);

        currentheight = firstModulePosition.y;

        currentModuleIndex = firstModuleIndex;
        previousModuleIndex = firstModuleIndex;

        // Passing the first module in all three roles makes SetupNewModule skip the fall-off move;
        // the lower camera limit also stays put because initial spawning is on.
        SetupNewModule(firstModule, firstModule, firstModule);

        cameraUpperLimitTransfrom.position = firstModule.transform.position + 3f * firstModule.height * Vector3.up;

        if (GamePlayController.Handler is SinglePlayer)
        {
            //do nothing here
        }
        else
        {
            GamePlayController.Instance.currCamera.transform.position = new Vector3(GamePlayController.Instance.currCamera.transform.position.x, 0, GamePlayController.Instance.currCamera.transform.position.z);
        }

        GamePlayController.Instance.currCamera.RecalculateLimits();

        SetUpHighScoreMesh();
        foreach(GameObject propGroup in propGroups)
        propGroup.gameObject.SetActive(false);
    }


    /// <summary>
    /// Pass an index to force the next module, or leave -1 for a random compatible pick; the index
    /// used is returned.
    /// </summary>
    public int SpawnModule(int nextModuleIndex = -1)
    {
        platformCount++;
        // Once the third module is placed, initial spawning ends, and SetupNewModule starts moving
        // the lower camera limit.
        if(platformCount>=3)
        {
            initialSpawning = false;
        }

        //choose random module index that is neither of the current or previous module
        if (nextModuleIndex == -1)
        {
            // With current 2, previous 1 and a row that is true at 0, 1 and 3, the candidates are
            // 0 and 3.
            List<int> probableIndices = new List<int>();

            for (int i = 0; i < compatibilities[currentModuleIndex].compatible.Count; i++)
            {
                if (compatibilities[currentModuleIndex].compatible[i] && i != currentModuleIndex && i != previousModuleIndex)
                {
                    probableIndices.Add(i);
                }
            }

            nextModuleIndex = probableIndices[Random.Range(0, probableIndices.Count)];
        }

        //move the module
        LevelModule nextModule = modules[nextModuleIndex];
        LevelModule currentModule = modules[currentModuleIndex];
        LevelModule previousModule = modules[previousModuleIndex];

        // The new module sits above the current one with a gap of distanceBetweenPlatforms:
        // current y 10, height 6 and gap 3 give y 19, and z is forced to 0.
        nextModule.transform.position = new Vector3(currentModule.transform.position.x,
            currentModule.transform.position.y + currentModule.height + distanceBetweenPlatforms, 0f);
        SetupNewModule(nextModule, currentModule, previousModule);
        PositionbackgroundProps(nextModuleIndex, previousModuleIndex);

        // The indices shift only after setup, so SetupNewModule and the prop placement still see
        // the old current and previous modules.
        previousModuleIndex = currentModuleIndex;
        currentModuleIndex = nextModuleIndex;

        return nextModuleIndex;
    }

    /// <summary>
    /// Picks the prop group for the band that spawnHeight falls in (already set to the new module's
    /// middle), clamped to the last group; spawnHeight 25 with bands of 10 selects group 2. The
    /// group moves to the new module's middle only once it lies below the module placed before the
    /// current one.
    /// </summary>
    void PositionbackgroundProps(int nextModule, int prepreModule)
    {

        int index = Mathf.FloorToInt(spawnHeight / changePropsAtHeights);

        index = Mathf.Min(index, propGroups.Count - 1);
        GameObject group = propGroups[index];

        if (group.transform.position.y < modules[prepreModule].transform.position.y)
        {
            group.gameObject.SetActive(false);
            Vector3 pos = group.transform.position;
            pos.y = modules[nextModule].transform.position.y + modules[nextModule].height / 2f;
            group.transform.position = pos;
            group.gameObject.SetActive(true);
        }
       
    }

    //positions are decided by previous and current modules, with old references to them
    //to avoid messing with the context

    void SetupNewModule(LevelModule nextModule, LevelModule currentModule, LevelModule previousModule)
    {
        //first transfer muffin spawn positions
        for (int i = 0; i < nextModule.muffinSpawnPoints.Length; i++)
        {
            // For each spawn point index i of the new module, the handler is called for every
            // controller slot from i upward, with the new and current modules.
            for (int j = i; j < muffinSpawnPoints.Length; j++)
            {
                GamePlayController.Handler.OnChangeMUffinSpawnPosition(j, Instance, nextModule, currentModule);
            }
        }

        // Player spawn points move only from the fourth module on, and they take the current
        // module's points rather than the new module's.
        if (platformCount > 3)
        {
            //transfer player spawn positions
            for (int i = 0; i < nextModule.playerSpawnPoints.Length; i++)
            {
                for (int j = i; j < GamePlayController.Instance.playerSpawnPositions.Items.Count; j++)
                {
                    GamePlayController.Handler.OnChangePlayerSpawnPosition(j, currentModule.playerSpawnPoints[i].position);
                }
            }
        }


        //transfer enemy spawn positions
        enemySpawnPoint.position = nextModule.enemySpawnPoint.position;

        //the limits of the camera movement!
        //the upper limit module's position.y
        Vector3 tempPos = cameraUpperLimitTransfrom.position;
        // The upper camera limit is the top of the new module. After initial spawning, the lower
        // limit follows the previous module's position.
        tempPos.y = nextModule.transform.position.y + nextModule.height;
        cameraUpperLimitTransfrom.position = tempPos;


        if (!initialSpawning)
        {
            //the lower limit module's position.y
            tempPos = cameraLowerLimitTransform.position;
            tempPos.y = previousModule.transform.position.y;
            cameraLowerLimitTransform.position = tempPos;
        }


        //zoomout height = current module's position.y + height/2
        tempPos = cameraZoomOutPoint.position;
        // The zoom-out point, and with it the double rainbows, sit at the middle of the current
        // module.
        tempPos.y = currentModule.transform.position.y + currentModule.height / 2f;
        cameraZoomOutPoint.position = tempPos;

        GamePlayController.Instance.currCamera.RecalculateLimits();

        //change both colliders in sideColliders!
        doubleRainbows.transform.position = new Vector3(doubleRainbows.position.x, cameraZoomOutPoint.position.y, doubleRainbows.position.z);

        sideColliderParent.transform.position = new Vector3(sideColliderParent.transform.position.x, currentModule.transform.position.y, sideColliderParent.transform.position.z);


        //change placement of upper collider
        upperCollider.transform.position = nextModule.transform.position + Vector3.up * nextModule.height * 2f;



        if(previousModule != currentModule)//avoid intial case when both refs are the same
            fallOffTrigger.transform.position = previousModule.transform.position - Vector3.up * (falloffTriggerHeight / 2f + 1.5f);


        // The hold-back collider sits at the top of the new module, and the upper collider one
        // more module height above that.
        playerHoldBackCollider.transform.position = nextModule.transform.position + Vector3.up * nextModule.height;


        //this only uses the model's height
        spawnHeight = nextModule.transform.position.y + nextModule.height / 2f;

        //finally,change the activeState
        nextModule.gameObject.SetActive(true);
    }


    /// <summary>
    /// The flag turns repeated starts or stops into no-ops, so only one PunchScaleAlert coroutine
    /// runs at a time.
    /// </summary>
    public void StartSuddenDeathAlert()
    {
        if (!suddenDeathDanger)
        {
            GamePlayController.Instance.suppedDeathIcon.gameObject.SetActive(true);
            StartCoroutine("PunchScaleAlert");
            suddenDeathDanger = true;
        }
    }

    public void StopSuddenDeathAlert()
    {
        if (suddenDeathDanger)
        {
            GamePlayController.Instance.suppedDeathIcon.gameObject.SetActive(false);
            StopCoroutine("PunchScaleAlert");
            suddenDeathDanger = false;
        }
    }

    /// <summary>
    /// Punches the icon's scale by 0.2 on x and y once per second.
    /// </summary>
    IEnumerator PunchScaleAlert()
    {
        Transform iconTrans = GamePlayController.Instance.suppedDeathIcon;
        // Stopping the alert stops this loop; it also ends on its own once the icon is hidden.
        while (iconTrans.gameObject.activeInHierarchy)
        {
            iconTrans.gameObject.PunchScale(new Vector3(0.2f, 0.2f, 0), 0.5f, 0);
            yield return new WaitForSeconds(1f);
        }
    }


    [System.Serializable]
    public class Compatible
    {
        public List<bool> compatible;
    }
}
