/*
 * Tracks how high the player climbs in the beanstalk mode, shows it as a metre counter and, when
 * the player dies, checks it against the level's saved high score. RestartLevel restarts two
 * coroutines that run once per frame while the object is active: one spawns level modules as the
 * player climbs, the other records the greatest height and refreshes the on-screen text.
 * OnPlayerDied ends any perk slowdown, reports stats and achievements, and reads heightReached to
 * decide whether to show a high-score popup.
 */
using UnityEngine;
using System.Collections;

public class SinglePlayerBeanstalk : SinglePlayer
{

    private const float initialHeight = 0.5915878f;
    /// <summary>
    /// Greatest height climbed in the current run, in the same units as the player's y position; it
    /// is set back to 0 when the level restarts.
    /// </summary>
    private float heightReached;





    public SinglePlayerBeanstalk()
        : base()
    {

    }

    public override float HeightReached
    {
        get
        {
            return heightReached;
        }

        set
        {
            heightReached = value;
        }
    }


    public override void SpawnLevelModule()
    {

        gc.LevelModuleController.SpawnModule(-1);
    }

    protected override void RestartLevel()
    {
        base.RestartLevel();
        heightReached = 0;
        // Each coroutine is stopped by name before it is started again, so a repeated restart
        // leaves one copy of each running rather than two per frame.
        StopCoroutine("ModuleSpawner");
        StartCoroutine("ModuleSpawner");

        StopCoroutine("SetHeights");
        StartCoroutine("SetHeights");
        


    }

    private IEnumerator ModuleSpawner()
    {
        PlayerController pc = gc.playerController;

        SpawnLevelModule();

        while (gameObject.activeInHierarchy)
        {
           
            // A module is spawned only when the player is above the controller's SpawnHeight and
            // below the first active muffin; with no active muffin the target is Vector3.zero, so
            // the second test fails for any y at or above zero.
            if (pc.XForm.position.y > gc.LevelModuleController.SpawnHeight)
            {
                if (pc.XForm.position.y < GetActiveMuffinPos().y)
                {
                    SpawnLevelModule();
                }
            }

            yield return null;
        }

    }
    /// <summary>
    /// Returns the position of the first active muffin in the pool's item order, or Vector3.zero if
    /// none is active.
    /// </summary>
    private Vector3 GetActiveMuffinPos()
    {
        Instantiator ins = Instantiator.Instance;
        foreach (MuffinScript tempMuffin in ins.normalMuffins.Items)
        {
          
            if (tempMuffin.gameObject.activeInHierarchy == true)
            {
                return tempMuffin.transform.position;
               
            }
        }
        return Vector3.zero;
    } 

    private IEnumerator SetHeights()
    {
         heightReached = 0;

         UpdateInGameMuffinCount();
        

        PlayerController pc = gc.playerController;

        while (gameObject.activeInHierarchy)
        {
          
            if (pc.HadFirstJumped == true)
            {
                // this is to subtract the original starting height
                float height = pc.XForm.position.y - initialHeight;
                // Only a new maximum is kept, so falling does not lower the shown height; for
                // example, a player at y = 10.5915878 records 10.0.
                if (height > heightReached)
                {
                    heightReached = height;
                }
            }
         

            
            UpdateInGameMuffinCount();
            
            yield return null;
        }
    }
    public override void UpdateInGameMuffinCount()
    {
        // The "0.0" format keeps one decimal place, so a height of 12.34 is shown as "12.3 m".
        gc.inGameMuffinCount.SetText( heightReached.ToString("0.0") + " m", true);
    }
    public override void OnPlayerDied(PlayerController aPC)
    {
        gc.StopCoroutine("DisplayPerkButtonWhenSlowdownIsAvailableAgain");

        StopCoroutine("ChangeGameSpeedCR");
        // Enemy animation speed, music pitch and the speed trail are reset only when a perk
        // slowdown was active, and the flag is then cleared.
        if(inSlowDownByPerk)
        {
            gc.SetGlobalEnemyAnimationSpeed(1f, inSlowDownByPerk);
            gc.musicManager.FadePitch(1f, .1f);
            gc.playerController.SetPlayerSpeedTrailEnabled(false);
           inSlowDownByPerk = false;
        }

        DifficultyManager.LastRunMuffinsCollected = MuffinsGathered;
        gc.pauseMenuController.MuffinCountSet(MuffinsGathered);

        // This runs before the popup block because it updates prefsKeeper.LevelHighScore, which
        // the popup then reads as the score.
        bool itsANewHighScore =  ItsAnewHighScore(heightReached);
        MuffinsGatheredWithoutEnemyKill = 0;
        AchievementManager.EnemyLoadingTipsUpdate();
        AchievementManager.PlayerDeadLoadingTipsUpdate(aPC.CurrentPlayerType);
        AchievementManager.PlayerKillLoadingTipsUpdate(aPC.CurrentPlayerType);
        AchievementsCheck();

        StartCoroutine("SendAchievements");

        if (DebugMuffin.StatsDebugEnabled())
        {
            // This run's XpGathered is added to a running total kept under a key for each level.
            string key = "simpleXp" + (GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 1);
            float xpHighScore = PrefsWriter.GetValue<float>(key, 0f);
            PrefsWriter.SetValue<float>(key, xpHighScore + XpGathered);
        }

        ShowPerkSelectionMenu();

        if (itsANewHighScore)
        {
            //How far in the game
            int indexCurrentLevel = gc.LEVEL_ACTUALLY_LOADED - 2;
            int score = prefsKeeper.LevelHighScore;
            int starNumber = DifficultyManager.StarsToShowBasedOnLevelHighscore(indexCurrentLevel, score);

            gc.popUpSystem.AddHighScoreMessage(starNumber, score, (Language.LevelNumberLanguageOrder(Language.Instance.GetText("LEVEL_NAME_" + indexCurrentLevel), " ", Language.Instance.GetText("SCENE"))) + ":", score.ToString(), OnPopUpHideOnClickClicked, GamePlayController.Instance.popUpSystem.popupHighScore, gc.popUpSystem.soundAchivement);
            gc.popUpSystem.ShowAllMessages();
        }
    }

    private bool ItsAnewHighScore(float height)
    {
        // The index and key match the ones OnPlayerDied uses, so the popup shows the score saved
        // here.
        int index = (GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 2);
        string key = "LevelHighScore_" + index;
        float currentHighScore = prefsKeeper.GetValueCSPM<int>(key, 0);
        
        // Because the height is floored first, reaching the stored score exactly does not count as
        // a new high score.
        if (Mathf.FloorToInt(height) > currentHighScore)
        {
            currentHighScore = height;

            // The score is floored before it is compared, posted and saved. For example, a height of
            // 12.7 is stored as 12, and a later run reaching 12.3 is no new high score.
            int scoreInt = Mathf.FloorToInt(height);
            Achievements.PostLeaderboardResult(Achievements.Leaderboard.TotalMuffinsOnLevelBeanstalk, scoreInt, false);
            prefsKeeper.SetValueCSPM<int>(key, scoreInt);
            prefsKeeper.LevelHighScore = scoreInt;

            return true;
        }

        return false;
    }

}
