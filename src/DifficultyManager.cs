/*
 * Derives a run's difficulty values: unlock thresholds shifted by the stored player mode, enemy
 * speed, the gap between enemy formations, player-level steps, star ratings and the current
 * difficulty tier. Several methods index GConst per-level tables with the loaded level minus 2, so
 * GamePlayController.Instance must exist with a level loaded. GetCurrentDifficulty feeds
 * EnemySpeedMultiplier, and TimeBetweenFormations scales its gap with FormationTimeOutMultiplier.
 * A five-slot history filled through LastRunMuffinsCollected drives HandicapTimeBetweenFormations.
 */
using UnityEngine;

public class DifficultyManager
{
    /// <summary>
    /// Read by TimeBetweenFormations, which subtracts a fifth of it from every computed gap before
    /// clamping.
    /// </summary>
    public static float FORMATION_INITIAL_TIMEOUT = 1f;

    /// <summary>
    /// Newest run sits at index 0. Starting every slot at 20 keeps the handicap at zero until low
    /// scores are pushed in: with 0 current muffins the average is 100/6 ≈ 16.7, above 15.
    /// </summary>
    private static int[] muffinsCollectedInLast5Runs = new int[] { 20, 20, 20, 20, 20 };

    public static int MuffinsRequierdToUnlockLevel(int lvlNr)
    {
        // Modes 1 to 4 add 5 per mode step; any other stored value, including the default 0, uses
        // the base table. For example, a base of 30 in mode 3 gives 45.
        switch (PrefsWriter.GetValueCS<int>("PlayerMode", 0))
        {
            case 1:
                return GConst.LEVELS_UNLOCK_AT_MUFFIN[lvlNr] + 5;
            case 2:
                return GConst.LEVELS_UNLOCK_AT_MUFFIN[lvlNr] + 10;
            case 3:
                return GConst.LEVELS_UNLOCK_AT_MUFFIN[lvlNr] + 15;
            case 4:
                return GConst.LEVELS_UNLOCK_AT_MUFFIN[lvlNr] + 20;
            default:
                return GConst.LEVELS_UNLOCK_AT_MUFFIN[lvlNr];
        }
    }

    public static int PlayerLevelRequierdToUnlockLevel(int lvlNr)
    {
        switch (PrefsWriter.GetValueCS<int>("PlayerMode", 0))
        {
            case 1:
                return GConst.LEVELS_UNLOCK_AT_PLAYERLEVEL[lvlNr] + 5;
            case 2:
                return GConst.LEVELS_UNLOCK_AT_PLAYERLEVEL[lvlNr] + 10;
            case 3:
                return GConst.LEVELS_UNLOCK_AT_PLAYERLEVEL[lvlNr] + 15;
            case 4:
                return GConst.LEVELS_UNLOCK_AT_PLAYERLEVEL[lvlNr] + 20;
            default:
                return GConst.LEVELS_UNLOCK_AT_PLAYERLEVEL[lvlNr];
        }
    }

    public static float EnemySpeedMultiplier(int muffinsCollected)
    {
        // At tier 0 or 1 speed rises linearly from 0.6 at zero muffins to 1.0 at the column-2
        // threshold of row 0, then stays there. With a threshold of 20, 10 muffins give
        // 10*0.4/20+0.6 = 0.8.
        return (GetCurrentDifficulty(muffinsCollected) <= 1) ?
            Mathf.Clamp(((float) muffinsCollected * 0.39999998f / (float)GConst.MUFFINS_REQUIRED_FOR_DIFFICULTY_INCREASE[0, 2] + 0.6f), 0.6f, 1.0f) :
            1.0f;
    }

    private static float MinutesRequiredToReachPlayerLevel(int playerLevel)
    {
        const float power = 2.1f;
        const float additionalMultiplier = 1f;
        // Level 10 gives 0.07*10^2.1+7.82 ≈ 0.07*125.9+7.82 ≈ 16.6.
        return (0.07f * Mathf.Pow((float) playerLevel, power) + 7.82f) * additionalMultiplier;
    }

    private static float FormationTimeOutMultiplier(int currentLevel, int muffinsPicked)
    {
        float maxTimeOut = GConst.LEVELS_DIFFICULTY_MULTIPLIER_FORMATION_TIMEOUTS[currentLevel];
        float minTimeOut = 1f;
        // Falls linearly from the level's maximum at 0 muffins towards 0 at 15, floored at 1. With
        // a maximum of 3, 5 muffins give 3-1 = 2.
        float mult = maxTimeOut - ((float)muffinsPicked / 15f) * maxTimeOut;
        return Mathf.Clamp(mult, minTimeOut, maxTimeOut);
    }

    public static int PlayerLevelUpAt(int playerLevel)
    {
        // Only the difference is returned, so the 7.82 offset cancels. Level 1 gives
        // (7.89-7.82)*438 ≈ 30.66, truncated to 30.
        float playerSecsToReachCurrentLevel = MinutesRequiredToReachPlayerLevel(playerLevel) * 438f;
        float playerSecsToReachLastLevel = MinutesRequiredToReachPlayerLevel(playerLevel - 1) * 438f;
        return (int)(playerSecsToReachCurrentLevel - playerSecsToReachLastLevel);
    }

    public static float TimeBetweenFormations(float maxEnemiesOnScreenPerDifficulty, int difficultyInt, float averageEnemiesPerFormations, float averageTimeoutsPerFormations)
    {
        float averageFormationsOnScreen =  maxEnemiesOnScreenPerDifficulty / averageEnemiesPerFormations;

        float extraTimeoutFalloff = 1f * GConst.LEVEL_ENEMY_DISTANCE_TO_TRAVEL[GamePlayController.Instance.LEVEL_ACTUALLY_LOADED-2] / 5f;
        // Travel distance over 5 is shared among the formations on screen, less the per-formation
        // timeout total. The result is then shrunk as muffins grow and kept within 0.3 to 5.
        float valueToChange = (extraTimeoutFalloff - averageFormationsOnScreen * averageEnemiesPerFormations * averageTimeoutsPerFormations) / averageFormationsOnScreen;
        float val = valueToChange * FormationTimeOutMultiplier(GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 2, GamePlayController.Handler.MuffinsGathered);
        return Mathf.Clamp(val - FORMATION_INITIAL_TIMEOUT * 0.2f, 0.3f, 5f);
    }

    public static int LastRunMuffinsCollected
    {
        set
        {
            // Copying from the high index down moves each value before its slot is overwritten;
            // the oldest run at index 4 is dropped.
            for (int i = 4; i >= 1; i--)
            {
                muffinsCollectedInLast5Runs[i] = muffinsCollectedInLast5Runs[i-1];
            }
            muffinsCollectedInLast5Runs[0] = value;
        }
    }

    public static float HandicapTimeBetweenFormations(int currentMuffinsGathered)
    {
        float adder = 0;
        // From 15 muffins up no handicap is added. Otherwise the five past runs and the current
        // count are averaged over 6. History all 5 with 3 current gives 28/6 ≈ 4.67, so
        // (15-4.67)/10 ≈ 1.03, capped at 1.5.
        if (currentMuffinsGathered < 15)
        {
            float avg = 0;
            for (int i = 0; i < muffinsCollectedInLast5Runs.Length; i++)
            {
                avg += muffinsCollectedInLast5Runs[i];
            }
            avg += (float) currentMuffinsGathered;
            avg /= muffinsCollectedInLast5Runs.Length+1;

            adder = Mathf.Clamp((15.0f - avg) / 10, 0.0f, 1.5f);
        }
        return adder;
    }

    public static int StarsToShowBasedOnLevelHighscore(int levelNr, int highScore)
    {
        // Columns 0 to 4 hold ascending thresholds, and the result is how many have been reached.
        // With thresholds 5, 10, 15, 20, 25, a score of 12 gives 2.
        if (highScore < GConst.STARS_AT_MUFFINS[levelNr, 0])
        {
            return 0;
        }
        else if (highScore >= GConst.STARS_AT_MUFFINS[levelNr, 0] && highScore < GConst.STARS_AT_MUFFINS[levelNr, 1])
        {
            return 1;
        }
        else if (highScore >= GConst.STARS_AT_MUFFINS[levelNr, 1] && highScore < GConst.STARS_AT_MUFFINS[levelNr, 2])
        {
            return 2;
        }
        else if (highScore >= GConst.STARS_AT_MUFFINS[levelNr, 2] && highScore < GConst.STARS_AT_MUFFINS[levelNr, 3])
        {
            return 3;
        }
        else if (highScore >= GConst.STARS_AT_MUFFINS[levelNr, 3] && highScore < GConst.STARS_AT_MUFFINS[levelNr, 4])
        {
            return 4;
        }
        else if (highScore >= GConst.STARS_AT_MUFFINS[levelNr, 4])
        {
            return 5;
        }
        return 0;
    }

    private static int ExtraPrestigeDifficulty()
    {
        // A live controller's PrefKeeper is preferred, with stored prefs as the fallback. Modes 1
        // to 4 map to themselves and anything else maps to 0.
        int mode = (GamePlayController.Instance) ?
            GamePlayController.Instance.PrefKeeper.PlayerMode :
            PrefsWriter.GetValueCS<int>("PlayerMode", 0);

        switch (mode)
        {
            case 1:
                return 1;
            case 2:
                return 2;
            case 3:
                return 3;
            case 4:
                return 4;
            default:
                return 0;
        }
    }
    
    public static int GetCurrentDifficulty(int muffinCount)
    {
        int arrLevel = GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 2;
        // The level's starting difficulty acts as a floor. Each muffin threshold in columns 1 to 7
        // that is passed lifts the tier to at least the next value, up to 7.
        int tempDif = GConst.LEVELS_STARTING_DIFFICULTY[arrLevel];

        if (muffinCount < GConst.MUFFINS_REQUIRED_FOR_DIFFICULTY_INCREASE[arrLevel, 1])
        {
            tempDif = Mathf.Max(0, tempDif);
        }
        else
        if (muffinCount < GConst.MUFFINS_REQUIRED_FOR_DIFFICULTY_INCREASE[arrLevel, 2])
        {
            tempDif = Mathf.Max(1, tempDif);
        }
        else
        if (muffinCount < GConst.MUFFINS_REQUIRED_FOR_DIFFICULTY_INCREASE[arrLevel, 3])
        {
            tempDif = Mathf.Max(2, tempDif);
        }
        else
        if (muffinCount < GConst.MUFFINS_REQUIRED_FOR_DIFFICULTY_INCREASE[arrLevel, 4])
        {
            tempDif = Mathf.Max(3, tempDif);
        }
        else
        if (muffinCount < GConst.MUFFINS_REQUIRED_FOR_DIFFICULTY_INCREASE[arrLevel, 5])
        {
            tempDif = Mathf.Max(4, tempDif);
        }
        else
        if (muffinCount < GConst.MUFFINS_REQUIRED_FOR_DIFFICULTY_INCREASE[arrLevel, 6])
        {
            tempDif = Mathf.Max(5, tempDif);
        }
        else
        if (muffinCount < GConst.MUFFINS_REQUIRED_FOR_DIFFICULTY_INCREASE[arrLevel, 7])
        {
            tempDif = Mathf.Max(6, tempDif);
        }
        else
        {
            tempDif = Mathf.Max(7, tempDif);
        }
        tempDif += ExtraPrestigeDifficulty();
        // The mode bonus can push the tier past 7, so the clamp keeps it a valid index into
        // MAX_ENEMIES_ON_SCREEN_PER_DIFFICULTY. Starting at 2 below the column-2 threshold in mode
        // 3 gives 5 before clamping.
        return Mathf.Clamp(Mathf.FloorToInt(tempDif), 0, GConst.MAX_ENEMIES_ON_SCREEN_PER_DIFFICULTY.Length - 1);
    }
}
