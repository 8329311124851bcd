/*
 * Tracks achievement progress for the game and reports it to the Achievements service. Gameplay
 * code calls the Ach* check methods with counts. Most of them add the count to a total kept in
 * prefs, then either post the achievement once a threshold is reached or cache the progress as a
 * percentage. Posting goes through PostAchivement. It sends the result, sets an id + "_POSTED"
 * pref flag that later checks read to skip, drops any cached entry, queues the name for
 * PopUpPostedAchivements and logs to Analytics. Cached progress waits in cachedAchivements until
 * SendCachedAchivements sends it and moves it into sentAchivements, where OnSendSuccessfull or
 * OnSendFailed settle it. Static per-run enemy counters also feed the loading-tip statistics,
 * which WriteTipsToPrefs folds into prefs and partly resets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager
{
    /// <summary>
    /// Per-run counters for the small, large and flying enemy groups. AchKillSpecificEnemy adds
    /// them to persisted totals, and WriteTipsToPrefs reads them, but neither method resets these
    /// three.
    /// </summary>
    public static int STATS_DEAD_COUNT_ENEMY_SMALL = 0;
    public static int STATS_DEAD_COUNT_ENEMY_LARGE = 0;
    public static int STATS_DEAD_COUNT_ENEMY_FLYING = 0;

    /// <summary>
    /// Subsets of the three counters above. WriteTipsToPrefs subtracts each from its matching
    /// counter for the "KilledBy_" statistic, adds it alone to "DyingWithAnger_", and then sets it
    /// back to 0.
    /// </summary>
    public static int STATS_DEAD_COUNT_ENEMY_SMALL_ANGRY = 0;
    public static int STATS_DEAD_COUNT_ENEMY_LARGE_ANGRY = 0;
    public static int STATS_DEAD_COUNT_ENEMY_FLYING_ANGRY = 0;

    /// <summary>
    /// Added to the "OwnedIt_" statistic of the matching group by WriteTipsToPrefs and zeroed there
    /// after each write.
    /// </summary>
    public static int STATS_KILL_COUNT_ENEMY_SMALL = 0;
    public static int STATS_KILL_COUNT_ENEMY_LARGE = 0;
    public static int STATS_KILL_COUNT_ENEMY_FlYING = 0;



    #region AchievementCaching
    /// <summary>
    /// Display names of achievements posted since the last popup. PopUpPostedAchivements shows and
    /// clears them, while ForceRepostAllAchievemnts clears them without showing anything.
    /// </summary>
    private static List<string> postedArchivementsNames = new List<string>();
    /// <summary>
    /// Entries handed to Achievements.PostAchievement by SendCachedAchivements, keyed by id with
    /// (percent, counter). They stay here until OnSendSuccessfull removes them or OnSendFailed
    /// moves them back into the cache.
    /// </summary>
    private static Dictionary<string, KeyValuePair<float, int>> sentAchivements = new Dictionary<string, KeyValuePair<float, int>>();

    /// <summary>
    /// Pending progress per achievement id as (percent, counter). A later CacheAchivement call for
    /// the same id overwrites the entry, so only the newest progress is sent.
    /// </summary>
    private static Dictionary<string, KeyValuePair<float, int>> cachedAchivements = new Dictionary<string, KeyValuePair<float, int>>();

    private static bool initialized = false;
    /// <summary>
    /// The initialized flag makes the collection reset happen only on the first call. Every call,
    /// including later ones, then runs LoadAchFromPrefs.
    /// </summary>
    public static void InitAchManager()
    {
        if (!initialized)
        {
            sentAchivements = new Dictionary<string, KeyValuePair<float, int>>();
            cachedAchivements = new Dictionary<string, KeyValuePair<float, int>>();
            postedArchivementsNames = new List<string>();
            initialized = true;

        }

        LoadAchFromPrefs();
    }

    /// <summary>
    /// The message is used as the achievement id. Removing it from both collections stops a
    /// confirmed send from being sent again by the next SendCachedAchivements.
    /// </summary>
    private static void OnSendSuccessfull(string message)
    {
        DebugMuffin.LogSelneren("SUCCESSFULL: " + message);
        if (sentAchivements.ContainsKey(message))
        {
            sentAchivements.Remove(message);
        }

        if (cachedAchivements.ContainsKey(message))
        {
            cachedAchivements.Remove(message);
        }

    }

    /// <summary>
    /// Invoked when the achievements send failed
    /// </summary>
    /// <param name="message"></param>
    private static void OnSendFailed(string message)
    {
        DebugMuffin.LogSelneren("FAILED: " + message);
        // Only ids that SendCachedAchivements actually handed out are restored. A failure for an
        // unknown id changes nothing.
        if (sentAchivements != null && sentAchivements.ContainsKey(message))
        {
            // A failed send goes back into the cache for the next SendCachedAchivements, unless the
            // id was already cached again in the meantime with newer progress.
            if (!cachedAchivements.ContainsKey(message))
                cachedAchivements.Add(message, sentAchivements[message]);
            sentAchivements.Remove(message);
        }
    }
    #endregion

    #region Achievement
    /// <summary>
    /// Runs the per-character check for each entry in aPc.characters. Each call also adds that
    /// character's kills to the total-kill achievements.
    /// </summary>
    public static void UpdateCharacterStats(PlayerController aPc)
    {
        foreach (PlayerType pt in aPc.characters)
            AchCharacterKillCheck(pt);
    }

    /// <summary>
    /// Achievement for kills with a character
    /// </summary>
    public static void AchCharacterKillCheck(PlayerType pt)
    {
        // The total-kill tally is updated before the character switch, so it counts even for
        // character types that have no achievement id.
        AchTotalKillCount(pt.STATS_KILL_COUNT);

        int val = 0;
        // Empty id and name mean "no achievement for this type". The default case and PumpKing
        // under UseNearMe leave them empty, and the length test further down then skips all work.
        string id = string.Empty;
        string name = string.Empty;

        switch (pt.PlayerCharacterType)
        {
            case PlayerType.CharacterType.Knight:
                id = "1196512";
                name = "Champion";
                break;

            case PlayerType.CharacterType.Mage:
                id = "1196522";
                name = "BattleMage";
                break;

            case PlayerType.CharacterType.Gnome:
                id = "1196532";
                name = "Home-made Shotgun";
                break;

            case PlayerType.CharacterType.Archer:
                id = "1196542";
                name = "Robbing Hood";
                break;

            case PlayerType.CharacterType.Cyclops:
                id = "1196552";
                name = "Killer Look";
                break;

            case PlayerType.CharacterType.NinjaKitty:
                id = "1196562";
                name = "NinjaStyle";
                break;

            case PlayerType.CharacterType.Dragon:
                id = "1196572";
                name = "Barbeque";
                break;

            case PlayerType.CharacterType.Monkey:
                id = "1196582";
                name = "Mad in the Jungle";
                break;

            case PlayerType.CharacterType.Unicorn:
                id = "1196592";
                name = "Candy Mountains";
                break;

            case PlayerType.CharacterType.Zombie:
                id = "1196602";
                name = "Candy Rivers";
                break;

            case PlayerType.CharacterType.Grizzly:
                id = "1196612";
                name = "The Chopper";
                break;

            case PlayerType.CharacterType.Bird:
                id = "1196622";
                name = "Mighty Eggs";
                break;

            case PlayerType.CharacterType.Frog:
                id = "1196632";
                name = "Swamp Thing";
                break;

            case PlayerType.CharacterType.RainbowMan:
                id = "1196642";
                name = "HappyLand";
                break;

            case PlayerType.CharacterType.Bull:
                id = "1196652";
                name = "El Toro";
                break;

            case PlayerType.CharacterType.PumpKing:
                // Under UseNearMe only this case is switched off. Every other character still
                // posts even though the other checks return early under that flag.
                if (!GConst.UseNearMe)
                {
                    id = "1290802";
                    name = "Bowler";
                }
                break;

            case PlayerType.CharacterType.Panda:
                id = "1322332";
                name = "Wrestlemania";
                break;

            case PlayerType.CharacterType.Yeti:
                id = "1397872";
                name = "Frosty";
                break;

            default:
                break;
        }

        // Requires a mapped id, at least one kill this run, and that PrefKeeper has not marked the
        // id unlocked. Without the kill check, a zero-kill run would still rewrite the stored
        // value.
        if (id.Length > 0 && name.Length > 0 && pt.STATS_KILL_COUNT > 0 && !GamePlayController.Instance.PrefKeeper.GetAchUnlocked(id))
        {
            // Stored progress plus this run's kills. Example: 70 stored plus 45 kills gives 115,
            // which reaches 100 and posts. 40 stored plus 25 kills gives 65, which is saved and
            // cached as 65 percent.
            val = GamePlayController.Instance.PrefKeeper.GetAchValue(id) + pt.STATS_KILL_COUNT;

            if (val >= 100)
            {
                // After posting, the value and the unlocked flag are stored in PrefKeeper, so the
                // guard above stops every later call for this character.
                PostAchivement(id, name, 100.0f, val);
                GamePlayController.Instance.PrefKeeper.SetAchValue(id, val);
                GamePlayController.Instance.PrefKeeper.SetAchUnlocked(id);
                PopUpPostedAchivements();
            }
            else
            {
                GamePlayController.Instance.PrefKeeper.SetAchValue(id, val);
                // The value is below 100 in this branch, so the clamp has no effect and the
                // percent equals the kill count.
                CacheAchivement(id, Mathf.Clamp01(val / 100.0f) * 100.0f, val);
            }
        }
    }

    public static void AchTotalMuffinsCollected(int muffinCount)
    {
        // Under UseNearMe nothing is cached or posted for the muffin tiers.
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = string.Empty;
        string name = string.Empty;
        // The ranges do not overlap, so only the highest tier reached is chosen for posting.
        // Example: 3500 picks Master Chef. Kitchen Helper, if not yet posted, is only cached
        // below, at clamp(3500/1000)*100 = 100 percent, and goes out with the next
        // SendCachedAchivements.
        if (muffinCount >= 1000 && muffinCount < 3000)
        {
            id = "1196762";
            name = "Kitchen Helper";
        }
        else if (muffinCount >= 3000 && muffinCount < 5000)
        {
            id = "1196772";
            name = "Master Chef";
        }
        else if (muffinCount >= 5000)
        {
            id = "1196782";
            name = "Hardcore Cook";
        }

        // Each tier not yet flagged "_POSTED" gets its progress cached with its own divisor.
        // Example: 2400 muffins cache 100, 80 and 48 percent for the three tiers.
        if(!PrefsWriter.GetValue<bool>("1196762_POSTED", false))
            CacheAchivement("1196762", Mathf.Clamp01(muffinCount / 1000.0f) * 100.0f, muffinCount);

        if (!PrefsWriter.GetValue<bool>("1196772_POSTED", false))
            CacheAchivement("1196772", Mathf.Clamp01(muffinCount / 3000.0f) * 100.0f, muffinCount);

        if (!PrefsWriter.GetValue<bool>("1196782_POSTED", false))
            CacheAchivement("1196782", Mathf.Clamp01(muffinCount / 5000.0f) * 100.0f, muffinCount);

        // Posting comes after the caching, so PostAchivement removes the cache entry just added
        // for the same id and it is not sent twice.
        if (id.Length > 0 && name.Length > 0 && !PrefsWriter.GetValue<bool>(id + "_POSTED", false))
        {
            PostAchivement(id, name, 100.0f, muffinCount);
            PopUpPostedAchivements();
        }
    }

    /// <summary>
    /// Achievemnt for reaching a level score
    /// </summary>
    public static void AchLevelHighscoreCheck(int lvlNr, int highscore)
    {
        string id = string.Empty;
        string name = string.Empty;
        // Only the listed level numbers have an achievement. Levels 3 to 7 are skipped under
        // UseNearMe, while levels 8 and 10 are not.
        switch (lvlNr)
        {
            case 3:
                if (!GConst.UseNearMe)
                {
                    id = "1196712";
                    name = "Forest Ranger";
                }
                break;

            case 8:
                id = "1430542";
                name = "Ho Ho Ho";
                break;

            case 4:
                if (!GConst.UseNearMe)
                {
                    id = "1295242";
                    name = "Trick or Treat";
                }
                break;

            case 5:
                if (!GConst.UseNearMe)
                {
                    id = "1196722";
                    name = "Blowing in the Wind";
                }
                break;

            case 6:
                if (!GConst.UseNearMe)
                {
                    id = "1196732";
                    name = "Castle Crasher";
                }
                break;

            case 7:
                if (!GConst.UseNearMe)
                {
                    id = "1196742";
                    name = "Ghost Buster";
                }
                break;

            case 10:
                id = "1430552";
                name = "Night Sky";
                break;

            default:
                //All levels that have no tower equipped achivement
                break;
        }

        // A score of 0 or less neither posts nor caches anything.
        if (id.Length > 0 && name.Length > 0 && !PrefsWriter.GetValue<bool>(id + "_POSTED", false) && highscore > 0)
        {
            // Level 10 needs 1000 points and every other mapped level needs 50. Example: level 5
            // with 20 points caches 40 percent. Level 10 with 250 points caches 25 percent.
            if (lvlNr != 10)
            {
                if (highscore >= 50)
                {
                    PostAchivement(id, name, 100.0f, highscore);
                    PopUpPostedAchivements();
                }
                else
                {
                    CacheAchivement(id, Mathf.Clamp01(highscore / 50.0f) * 100.0f, highscore);
                }
            }
            else
            {
                if (highscore >= 1000)
                {
                    PostAchivement(id, name, 100.0f, highscore);
                    PopUpPostedAchivements();
                }
                else
                {
                    CacheAchivement(id, Mathf.Clamp01(highscore / 1000.0f) * 100.0f, highscore);
                }
            }

        }
    }

    /// <summary>
    /// Total kill count achievements
    /// </summary>
    public static void AchTotalKillCount(int partialkillCount)
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = string.Empty;
        string name = string.Empty;
        // The running total is the persisted PrefKeeper.AchKillCount plus this call's kills. It is
        // written back only inside the branch below, so a zero or negative count leaves it
        // unchanged.
        int val = GamePlayController.Instance.PrefKeeper.AchKillCount + partialkillCount;
        if (partialkillCount > 0)
        {
            // The ranges pick only the highest tier reached. Example: 3500 picks The Big Hunt.
            // Weekend Hunter, if not unlocked, is then only cached at clamp(3500/2000)*100 = 100
            // percent.
            if (val >= 2000 && val < 3000)
            {
                id = "1196792";
                name = "Weekend Hunter";
            }
            else if (val >= 3000 && val < 10000)
            {
                id = "1196802";
                name = "The Big Hunt";
            }
            else if (val >= 10000)
            {
                id = "1196812";
                name = "Heavy Industry";
            }

            // The unlocked flag is set after posting. The cache steps below read that flag, so the
            // tier just posted is not cached again.
            if (id.Length > 0 && name.Length > 0 && !GamePlayController.Instance.PrefKeeper.GetAchUnlocked(id))
            {
                PostAchivement(id, name, 100.0f, val);
                PopUpPostedAchivements();
                GamePlayController.Instance.PrefKeeper.SetAchUnlocked(id);
            }

            // Each remaining tier caches its own percentage. Example: 1500 kills cache 75, 50 and
            // 15 percent.
            if (!GamePlayController.Instance.PrefKeeper.GetAchUnlocked("1196792"))
                CacheAchivement("1196792", Mathf.Clamp01(val / 2000.0f) * 100.0f, val);
            if (!GamePlayController.Instance.PrefKeeper.GetAchUnlocked("1196802"))
                CacheAchivement("1196802", Mathf.Clamp01(val / 3000.0f) * 100.0f, val);
            if (!GamePlayController.Instance.PrefKeeper.GetAchUnlocked("1196812"))
                CacheAchivement("1196812", Mathf.Clamp01(val / 10000.0f) * 100.0f, val);

            GamePlayController.Instance.PrefKeeper.AchKillCount = val;
        }
    }


    /// <summary>
    /// Achievement for killing the Boss
    /// </summary>
    public static void AchLavabossDead()
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        // A single-event achievement: posted once, with counter 0 at 100 percent, through the
        // three-argument overload.
        string id = "1196752";
        string name = "Lord of Destruction";
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false))
        {
            PostAchivement(id, name, 0);
            PopUpPostedAchivements();
        }
    }

    public static void AchKillSpecificEnemy()
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        // Three independent blocks for small (1000), large (500) and flying (200) enemies. Each
        // block adds the matching run counter to a total stored in PrefsWriter under the
        // achievement id.
        int val = 0;
        string id = "1196822";
        string name = "Serial Killer";
        // Example: 950 stored plus 60 this run gives 1010, which posts. 300 stored plus 60 gives
        // 360, which is cached as 36 percent.
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false) && STATS_DEAD_COUNT_ENEMY_SMALL > 0)
        {
            val = PrefsWriter.GetValue<int>(id, 0) + STATS_DEAD_COUNT_ENEMY_SMALL;
            if (val >= 1000)
            {
                PostAchivement(id, name, val);
                PrefsWriter.SetValue<int>(id, val);
            }
            else
            {
                PrefsWriter.SetValue<int>(id, val);
                CacheAchivement(id, Mathf.Clamp01(val / 1000.0f) * 100.0f, val);
            }
        }


        val = 0;
        id = "1196842";
        name = "Bloody Mary";
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false) && STATS_DEAD_COUNT_ENEMY_LARGE > 0)
        {
            val = PrefsWriter.GetValue<int>(id, 0) + STATS_DEAD_COUNT_ENEMY_LARGE;
            if (val >= 500)
            {
                PostAchivement(id, name, val);
                PrefsWriter.SetValue<int>(id, val);
            }
            else
            {
                PrefsWriter.SetValue<int>(id, val);
                CacheAchivement(id, Mathf.Clamp01(val / 500.0f) * 100.0f, val);
            }
        }


        val = 0;
        id = "1196832";
        name = "Airstrike";
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false) && STATS_DEAD_COUNT_ENEMY_FLYING > 0)
        {
            val = PrefsWriter.GetValue<int>(id, 0) + STATS_DEAD_COUNT_ENEMY_FLYING;
            if (val >= 200)
            {
                PostAchivement(id, name, val);
                PrefsWriter.SetValue<int>(id, val);
            }
            else
            {
                PrefsWriter.SetValue<int>(id, val);
                CacheAchivement(id, Mathf.Clamp01(val / 200.0f) * 100.0f, val);
            }
        }
        // One popup call after all three blocks shows whatever they posted. None of the blocks
        // shows a popup on its own.
        PopUpPostedAchivements();
    }

    /// <summary>
    /// Prestiges Achievement
    /// </summary>
    public static void AchPrestigeCheck()
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = "1196882";
        string name = "Dynasty";
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false))
        {
            PostAchivement(id, name, 0);
            PopUpPostedAchivements();
        }
    }

    /// <summary>
    /// Character Level Achievement
    /// </summary>
    public static void AchPlayerLvlNrCheck(int currentPlayerLevel)
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = "1196872";
        // The name is the id string itself, and that string is what the popup and Analytics
        // receive.
        string name = "1196872";
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false))
        {
            // Example: level 30 caches 75 percent. Level 40 or more posts with the level as
            // counter.
            if (currentPlayerLevel >= 40)
            {
                DebugMuffin.LogSelneren("Plevel: " + currentPlayerLevel);
                PostAchivement(id, name, currentPlayerLevel);
                PopUpPostedAchivements();
            }
            else
            {
                CacheAchivement(id, Mathf.Clamp01(currentPlayerLevel / 40.0f) * 100.0f, currentPlayerLevel);
            }
        }
    }
    /// <summary>
    /// Char Mode 2 Achievement
    /// </summary>
    public static void AchCheckFullHouse(ObjectPool<CharacterCard> characterUpgradeMenus)
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = "1196862";
        string name = "Full House";
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false))
        {
            bool fullHouseAchieved = true;

            // The player mode is read once and used for every character lookup below.
            int upgrade = PrefsWriter.GetValueCS<int>("PlayerMode", 0);


            // Casts the values 0 to 18, both included, to CharacterType and skips Health,
            // PerkSlots and Unknown. Every remaining character must have the stored value 2 for
            // this mode, and the first one without it ends the loop.
            for (int i = 0; i <= 18; i++)
            {
                PlayerType.CharacterType character = (PlayerType.CharacterType)i;
                if (character.Equals(PlayerType.CharacterType.Health) || character.Equals(PlayerType.CharacterType.PerkSlots) || character.Equals(PlayerType.CharacterType.Unknown))
                {
                    continue;
                }

                if (PrefsWriter.GetValueCSPM<int>(character.ToString(), 0, -1, upgrade) != 2)
                {
                    fullHouseAchieved = false;
                    break;
                }
            }

            if (fullHouseAchieved)
            {
                PostAchivement(id, name, 0);
                PopUpPostedAchivements();
            }
        }
    }

    public static void AchFeltInFireCheck(int deadCountL)
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = "1196892";
        string name = "Consolation Prize";
        // Deaths accumulate in PrefsWriter under the id until 100 is reached. Example: 90 stored
        // plus 15 gives 105, which posts.
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false) && deadCountL > 0)
        {
            int val = PrefsWriter.GetValue<int>(id, 0) + deadCountL;
            if (val >= 100)
            {
                PostAchivement(id, name, 100.0f, val);
                PrefsWriter.SetValue<int>(id, val);
                PopUpPostedAchivements();
            }
            else
            {
                PrefsWriter.SetValue<int>(id, val);
                CacheAchivement(id, Mathf.Clamp01(val / 100.0f) * 100.0f, val);
            }
        }


    }

    /// <summary>
    /// Achievement for killing the MonsterHopper Boss
    /// </summary>
    public static void AchMonsterHopperKillCheck(int kills)
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = "1196662";
        string name = "It's a me";
        // Kills accumulate toward 100 in the same way. Once the achievement is posted, the stored
        // total stops growing.
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false) && kills > 0)
        {
            int val = PrefsWriter.GetValue<int>(id, 0) + kills;
            if (val >= 100)
            {
                PostAchivement(id, name, 100.0f, val);
                PrefsWriter.SetValue<int>(id, val);
                PopUpPostedAchivements();
            }
            else
            {
                PrefsWriter.SetValue<int>(id, val);
                CacheAchivement(id, Mathf.Clamp01(val / 100.0f) * 100.0f, val);
            }
        }
    }

    /// <summary>
    /// Achievement for Kills in one.of type:BlackHole
    /// </summary>
    /// <param name="kills">No of monsters in group</param>
    internal static void AchBlackHoleKillsInOneCheck(int kills)
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = "1196672";
        string name = "Other Realm";
        // Counts kills from a single event, with nothing accumulated across calls. Five or more at
        // once posts, and a lower count does nothing, not even caching.
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false) && kills >= 5)
        {
            PostAchivement(id, name, 100.0f, kills);
            PopUpPostedAchivements();
        }
    }

    /// <summary>
    /// Achievement for Kills in one.of type:Pumpkin
    /// </summary>
    /// <param name="kills">No of monsters in group</param>
    internal static void AchPumpkinKillsInOneCheck(int kills)
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = "1290812";
        string name = "Rollin";
        // Six or more kills in one event post. The count is sent as counter at 100 percent through
        // the overload.
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false) && kills >= 6)
        {
            PostAchivement(id, name, kills);
            PopUpPostedAchivements();
        }
    }

    /// <summary>
    /// Achievement for Kills in one.of type:TH_Tongue
    /// </summary>
    public static void AchTongueKillInOneCheck(int kills)
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = "1196682";
        string name = "Quad Prey";
        // Four or more kills in one event post. Lower counts are dropped without caching.
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false) && kills >= 4)
        {
            PostAchivement(id, name, 100.0f, kills);
            PopUpPostedAchivements();
        }
    }

    /// <summary>
    /// Achievement for Kills in one.of type:Toothy
    /// </summary>
    public static void AchPoopKillInOneCheck(int kills)
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = "1196692";
        string name = "Stinky Business";
        // Five or more kills in one event post. Lower counts are dropped without caching.
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false) && kills >= 5)
        {
            PostAchivement(id, name, 100.0f, kills);
            PopUpPostedAchivements();
        }
    }

    /// <summary>
    /// Achievement for Kills in one nuk spell
    /// </summary>
    /// <param name="kills">The kills.</param>
    public static void AchNukeKillInOne(int kills)
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = "1196702";
        string name = "Pyrotechnics";
        // Ten or more kills from one nuke post. Lower counts are dropped without caching.
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false) && kills >= 10)
        {
            PostAchivement(id, name, 100.0f, kills);
            PopUpPostedAchivements();
        }
    }

    /// <summary>
    /// Achievements for Muffins Collected without killing
    /// </summary>
    /// <param name="muffinsGathered">Number of muffins gathered without killing.</param>
    public static void AchMuffinsWihoutKillsCheck(int muffinsGathered)
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = "1196912";
        string name = "Flawless Victory";
        // Ten or more muffins gathered without killing post. The count is not accumulated across
        // calls.
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false) && muffinsGathered >= 10)
        {
            PostAchivement(id, name, 100.0f, muffinsGathered);
            PopUpPostedAchivements();
        }
    }

    /// <summary>
    /// Achievemt for total number of double jumps
    /// </summary>
    /// <param name="jumps">Jumps.</param>
    public static void AchDoubleJumpCountCheck(int jumps)
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = "1196932";
        string name = "JackRabbit";
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false) && jumps > 0)
        {
            // Jumps accumulate toward 500. Example: 480 stored plus 30 gives 510, which saves and
            // posts. 200 stored plus 30 caches 46 percent.
            int val = PrefsWriter.GetValue<int>(id, 0) + jumps;
            if (val >= 500)
            {
                PrefsWriter.SetValue<int>(id, val);
                PostAchivement(id, name, 100.0f, val);
                PopUpPostedAchivements();
            }
            else
            {
                PrefsWriter.SetValue<int>(id, val);
                CacheAchivement(id, Mathf.Clamp01(val / 500.0f) * 100.0f, val);

            }
        }
    }

    /// <summary>
    /// Achievemt for dropping poop
    /// </summary>
    public static void AchDropPoopCheck()
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = "1196902";
        string name = "Death from Above";
        // Posts once on the first call, with counter 0 at 100 percent.
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false))
        {
            PostAchivement(id, name, 0);
            PopUpPostedAchivements();
        }
    }

    /// <summary>
    /// Achievement for wins in a row in VS mode
    /// </summary>
    public static void AchConsecutiveVersusCheck(int wins)
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        // The streak is stored under the key "0", the same key AchConsecutiveVersusCheckReset sets
        // to 0. Below 10 the streak is only saved, and no progress is cached.
        string id = "0";
        string name = "Hard to Kill";
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false))
        {
            // Wins add to the stored streak until the reset method clears it. Example: 7 stored
            // plus 3 gives 10, which posts.
            int consecutiveWins = PrefsWriter.GetValue<int>(id, 0) + wins;
            if (consecutiveWins >= 10)
            {
                PostAchivement(id, name, consecutiveWins);
                PrefsWriter.SetValue<int>(id, consecutiveWins);
                PopUpPostedAchivements();
            }
            else
            {
                PrefsWriter.SetValue<int>(id, consecutiveWins);
            }
        }
    }




    /// <summary>
    /// Achievement for ultimate wins in VS mode
    /// </summary>
    public static int AchTotalVersusCheck(int wins)
    {
        // Returns 0 under UseNearMe without touching prefs. Otherwise it returns the running
        // total.
        if (GConst.UseNearMe)
        {
            return 0;
        }

        string id = "1196852";
        string name = "King of the Hill";
        int totalWins = PrefsWriter.GetValue<int>(id, 0) + wins;


        // The total is saved before the posted check, so it keeps counting after the achievement
        // is posted, and the return value stays current.
        PrefsWriter.SetValue<int>(id, totalWins);
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false))
        {
            if (totalWins >= 100)
            {
                PostAchivement(id, name, totalWins);
                PrefsWriter.SetValue<int>(id, totalWins);
                PopUpPostedAchivements();
            }
            else
            {
                PrefsWriter.SetValue<int>(id, totalWins);
                // Example: 42 total wins cache 42 percent.
                CacheAchivement(id, Mathf.Clamp01(totalWins / 100.0f) * 100.0f, totalWins);
            }
        }

        return totalWins;
    }

    /// <summary>
    /// Achievement for total amount of vs games played
    /// </summary>
    /// <param name="plays">Plays.</param>
    public static void AchTotalOnlineCheck(int plays)
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = "5";
        string name = "Mercenary";
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false))
        {
            // Plays are stored under the key "5" and counted only while the achievement is
            // unposted. Example: 150 plays cache 50 percent.
            int val = PrefsWriter.GetValue<int>(id, 0) + plays;
            if (val >= 300)
            {
                PostAchivement(id, name, val);
                PopUpPostedAchivements();
                PrefsWriter.SetValue<int>(id, val);
            }
            else
            {
                PrefsWriter.SetValue<int>(id, val);
                CacheAchivement(id, Mathf.Clamp01(val / 300.0f) * 100.0f, val);

            }
        }
    }

    /// <summary>
    /// Achievement for first muffin collected in VS
    /// </summary>
    public static void AchFirstMuffinVersusCheck()
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        string id = "1196922";
        string name = "First Blood";
        if (!PrefsWriter.GetValue<bool>(id + "_POSTED", false))
        {
            PostAchivement(id, name, 0);
            PopUpPostedAchivements();
        }

    }

    public static void AchConsecutiveVersusCheckReset()
    {
        // Clears the streak that AchConsecutiveVersusCheck stores under the key "0".
        PrefsWriter.SetValue<int>("0", 0);
    }


    #endregion

    #region CachingMethods

    /// <summary>
    /// Send all achievements that have been cached before by the server
    /// </summary>
    public static void SendCachedAchivements()
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        // Sends every cached entry above 1 percent and records it in sentAchivements for
        // OnSendSuccessfull or OnSendFailed. Example: 40 percent is sent, while 1 percent or 0.5
        // percent is not.
        foreach (KeyValuePair<string, KeyValuePair<float, int>> kvp in cachedAchivements)
        {
            if (kvp.Value.Key > 1)
            {
                Achievements.PostAchievement(kvp.Key, kvp.Value.Key, kvp.Value.Value);
                if (sentAchivements.ContainsKey(kvp.Key))
                {
                    sentAchivements[kvp.Key] = kvp.Value;
                }
                else
                {
                    sentAchivements.Add(kvp.Key, kvp.Value);
                }
            }

        }
        // Clearing happens after the loop because a Dictionary cannot be changed while it is being
        // enumerated. Entries at or below 1 percent are dropped here without being sent.
        cachedAchivements.Clear();
    }

    /// <summary>
    /// Caches the achievemnt in a list
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="percent">Percent.</param>
    /// <param name="counter">Counter.</param>
    private static void CacheAchivement(string id, float percent, int counter)
    {
        if (GConst.UseNearMe)
        {
            return;
        }

        // Rebuilds the cache if it was set to null, so the add below cannot fail on a null
        // dictionary.
        if (cachedAchivements == null)
        {
            cachedAchivements = new Dictionary<string, KeyValuePair<float, int>>();
        }

        KeyValuePair<float, int> kvp = new KeyValuePair<float, int>(percent, counter);

        // If the id already exists, the new progress replaces the old one rather than adding to
        // it.
        if (cachedAchivements.ContainsKey(id))
        {
            cachedAchivements[id] = kvp;
        }
        else
        {
            cachedAchivements.Add(id, kvp);
        }
    }
    #endregion

    #region Posting methods
    /// <summary>
    /// Posts the achivement
    /// </summary>
    /// <param name="id">Identifier of the achievement.</param>
    /// <param name="name">Name of the achievement</param>
    /// <param name="percent">The percentage of the achievement (to reach the current counters feedback)</param>
    /// <param name="counter">Counter.</param>
    private static void PostAchivement(string id, string name, float percent, int counter)
    {
        // The collections are recreated if null, so posting works even before InitAchManager.
        if (postedArchivementsNames == null)
            postedArchivementsNames = new List<string>();

        if (sentAchivements == null)
            sentAchivements = new Dictionary<string, KeyValuePair<float, int>>();

        // Sends, queues the name for the popup, and sets the "_POSTED" flag. The Ach* checks read
        // that flag to skip achievements already posted.
        Achievements.PostAchievement(id, percent, counter);
        postedArchivementsNames.Add(name);
        PrefsWriter.SetValue<bool>(id + "_POSTED", true);
        // Removes pending progress for this id, so SendCachedAchivements does not send a lower
        // percentage after the full one.
        if (cachedAchivements.ContainsKey(id))
        {
            cachedAchivements.Remove(id);
        }

        PostToGAnalytics(name);
    }



    private static void PostAchivement(string id, string name, int counter)
    {
        // Posts at a fixed 100 percent, keeping only the counter from the caller.
        PostAchivement(id, name, 100.0f, counter);
    }


    private static void PostToGAnalytics(string name)
    {
        // Logs the achievement name as a page view under the fixed label "ACHIVEMENT".
        Analytics.logPageView("ACHIVEMENT", name);
    }


    private static void PopUpPostedAchivements()
    {
        // Popups appear only when UseChineseLmMob is off, and either third-party stores are off or
        // UseNearMe is on. Otherwise the names stay queued and appear at the next call where the
        // condition holds.
        if (!GConst.UseChineseLmMob && (!GConst.Use3rdPartyAppStores || GConst.UseNearMe))
        {
            foreach (string s in postedArchivementsNames)
            {
                // Each message is the localized "ACHIVEMENT_UNLOCKED" text with the achievement
                // name on the next line.
                GamePlayController.Instance.popUpSystem.AddAchivementMessage(Language.Instance.GetText("ACHIVEMENT_UNLOCKED") + "\n" + s);
            }
            GamePlayController.Instance.popUpSystem.ShowAllAchievementMessages();
            // The list is cleared after showing, so each name appears only once.
            postedArchivementsNames.Clear();
        }
    }
    #endregion

    #region CacheLoading
    public static void SaveCachedToPrefs()
    {
    }

    private static void LoadAchFromPrefs()
    {
    }
    #endregion


    /// <summary>
    /// An instance method that reposts every achievement whose stored progress meets its threshold,
    /// reading values from PrefsWriter and PrefKeeper. It does not check UseNearMe or the "_POSTED"
    /// flags, so already posted achievements are sent again.
    /// </summary>
    public void ForceRepostAllAchievemnts()
    {
        string id = "1196512";
        string name = "Champion";
        // The character achievements below each read the value stored in PrefsWriter under the
        // achievement id and repost at 100 or more.
        int ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {
            PostAchivement(id, name, ach);
        }

        id = "1196522";
        name = "BattleMage";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {
            PostAchivement(id, name, ach);
        }

        id = "1196532";
        name = "Home-made Shotgun";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {
            PostAchivement(id, name, ach);
        }

        id = "1196542";
        name = "Robbing Hood";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {
            PostAchivement(id, name, ach);
        }

        id = "1196552";
        name = "Killer Look";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {

            PostAchivement(id, name, ach);
        }

        id = "1196562";
        name = "NinjaStyle";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {

            PostAchivement(id, name, ach);
        }

        id = "1196572";
        name = "Barbeque";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {

            PostAchivement(id, name, ach);
        }

        id = "1196582";
        name = "Mad in the Jungle";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {

            PostAchivement(id, name, ach);
        }

        id = "1196592";
        name = "Candy Mountains";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {

            PostAchivement(id, name, ach);
        }

        id = "1196602";
        name = "Candy Rivers";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {

            PostAchivement(id, name, ach);
        }

        id = "1196612";
        name = "The Chopper";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {

            PostAchivement(id, name, ach);
        }

        id = "1196622";
        name = "Mighty Eggs";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {

            PostAchivement(id, name, ach);
        }

        id = "1196632";
        name = "Swamp Thing";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {

            PostAchivement(id, name, ach);
        }

        id = "1196642";
        name = "HappyLand";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {

            PostAchivement(id, name, ach);
        }

        id = "1196652";
        name = "El Toro";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {

            PostAchivement(id, name, ach);
        }

        id = "1290802";
        name = "Bowler";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {

            PostAchivement(id, name, ach);
        }

        id = "1322332";
        name = "Wrestlemania";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {
            PostAchivement(id, name, ach);
        }

        id = "1397872";
        name = "Frosty";
        ach = PrefsWriter.GetValue<int>(id, 0);
        if (ach >= 100)
        {
            PostAchivement(id, name, ach);
        }

        // Unlike AchTotalMuffinsCollected, every tier reached is posted here. Example: 3500
        // muffins post both Kitchen Helper and Master Chef.
        int muffinCount = GamePlayController.Instance.PrefKeeper.MuffinCount;
        id = "1196762";
        name = "Kitchen Helper";
        if (muffinCount >= 1000)
        {
            PostAchivement(id, name, muffinCount);
        }

        id = "1196772";
        name = "Master Chef";
        if (muffinCount >= 3000)
        {
            PostAchivement(id, name, muffinCount);
        }

        id = "1196782";
        name = "Hardcore Cook";
        if (muffinCount >= 5000)
        {
            PostAchivement(id, name, muffinCount);
        }

        // The total-kill tiers are read from "ACH_TOTAL_KILL" and, like the muffin tiers, each
        // tier reached is posted.
        int totalKills = PrefsWriter.GetValue<int>("ACH_TOTAL_KILL", 0);
        id = "1196792";
        name = "Weekend Hunter";
        if (totalKills >= 2000)
        {
            PostAchivement(id, name, totalKills);
        }

        id = "1196802";
        name = "The Big Hunt";
        if (totalKills >= 3000)
        {
            PostAchivement(id, name, totalKills);
        }

        id = "1196812";
        name = "Heavy Industry";
        if (totalKills >= 10000)
        {
            PostAchivement(id, name, totalKills);
        }


        //Achievement for prestiging
        id = "1196882";
        name = "Dynasty";
        // Any prestige value above 0 posts, and that value is sent as the counter.
        if (PrefsWriter.GetValueCS<int>("PrestigeMode", 0) > 0)
        {
            PostAchivement(id, name, PrefsWriter.GetValueCS<int>("PrestigeMode", 0));
        }

        id = "1196822";
        name = "Serial Killer";
        // The same variable is reused for the per-enemy totals, which AchKillSpecificEnemy stores
        // under each achievement id.
        totalKills = PrefsWriter.GetValue<int>(id, 0);
        if (totalKills >= 1000)
        {
            PostAchivement(id, name, totalKills);
        }

        id = "1196842";
        name = "Bloody Mary";
        totalKills = PrefsWriter.GetValue<int>(id, 0);
        if (totalKills >= 500)
        {
            PostAchivement(id, name, totalKills);
        }

        id = "1196832";
        name = "Airstrike";
        totalKills = PrefsWriter.GetValue<int>(id, 0);
        if (totalKills >= 200)
        {
            PostAchivement(id, name, totalKills);
        }

        id = "1196752";
        name = "Lord of Destruction";
        // Posts with counter 1 when PrefKeeper reports DiabloDead.
        if (GamePlayController.Instance.PrefKeeper.DiabloDead)
        {
            PostAchivement(id, name, 1);
        }

        id = "1196872";
        name = "1196872";
        // Level 40 or above, as AchPlayerLvlNrCheck posts.
        if (PrefsWriter.GetValueCSPM<int>("PLAYER_LEVEL", 0) >= 40)
        {
            PostAchivement(id, name, PrefsWriter.GetValueCSPM<int>("PLAYER_LEVEL", 0));
        }

        id = "1196932";
        name = "JackRabbit";
        int jumps = PrefsWriter.GetValue<int>(id, 0);
        if (jumps >= 500)
        {
            PostAchivement(id, name, jumps);
        }

        // Discards the names queued by the reposts above, so no popups are shown.
        postedArchivementsNames.Clear();
    }

    #region LoadingTips
    /// <summary>
    /// Updates the enemy loading TIPS for the respective levle monsters
    /// </summary>

    public static void EnemyLoadingTipsUpdate()
    {
        // -1 marks an enemy group that has no MonsterType for the current level, and
        // WriteTipsToPrefs skips that group.
        int monstersS = -1;
        int monstersL = -1;
        int monstersF = -1;

        // Maps LEVEL_ACTUALLY_LOADED minus 1 to MonsterType values per group. Example:
        // LEVEL_ACTUALLY_LOADED 5 gives case 4, which sets small 9, large 7 and flying 8. Cases 7
        // to 9 and the default leave all three at -1, so only the counters get reset.
        switch (GamePlayController.Instance.LEVEL_ACTUALLY_LOADED - 1)
        {
            case 1:
                monstersS = 0;
                monstersL = 1;
                break;
            case 2:
                monstersS = 2;
                monstersL = 3;
                break;
            case 3:
                monstersS = 5;
                monstersL = 6;
                break;
            case 4:
                monstersS = 9;
                monstersL = 7;
                monstersF = 8;
                break;
            case 5:
                monstersS = 10;
                monstersF = 4;
                break;
            case 6:
                monstersL = 11;
                monstersF = 12;
                break;
            case 7:
                break;
            case 8:
                break;
            case 9:
                break;
            default:
                break;

        }
        WriteTipsToPrefs(monstersS, monstersL, monstersF);
    }

    /// <summary>
    /// For each group with a MonsterType, adds the run counters to three persisted statistics.
    /// Example: small counter 12, of which 3 are angry, adds 9 to "KilledBy_", 3 to
    /// "DyingWithAnger_", and STATS_KILL_COUNT_ENEMY_SMALL to "OwnedIt_".
    /// </summary>
    private static void WriteTipsToPrefs(int monstersS, int monstersL, int monstersF)
    {
        int kills;
        int death;
        int captures;

        if (monstersS != -1)
        {
            // The key is the prefix joined to the MonsterType name produced by string
            // concatenation of the cast value.
            kills = GamePlayController.Instance.PrefKeeper.GetValueCSPM<int>("KilledBy_" + (MonsterType)monstersS, 0);
            death = GamePlayController.Instance.PrefKeeper.GetValueCSPM<int>("DyingWithAnger_" + (MonsterType)monstersS, 0);
            captures = GamePlayController.Instance.PrefKeeper.GetValueCSPM<int>("OwnedIt_" + (MonsterType)monstersS, 0);

            GamePlayController.Instance.PrefKeeper.SetValueCSPM<int>("KilledBy_" + (MonsterType)monstersS, kills + STATS_DEAD_COUNT_ENEMY_SMALL - STATS_DEAD_COUNT_ENEMY_SMALL_ANGRY);
            GamePlayController.Instance.PrefKeeper.SetValueCSPM<int>("DyingWithAnger_" + (MonsterType)monstersS, death + STATS_DEAD_COUNT_ENEMY_SMALL_ANGRY);
            GamePlayController.Instance.PrefKeeper.SetValueCSPM<int>("OwnedIt_" + (MonsterType)monstersS, captures + STATS_KILL_COUNT_ENEMY_SMALL);
        }

        if (monstersL != -1)
        {
            kills = GamePlayController.Instance.PrefKeeper.GetValueCSPM<int>("KilledBy_" + (MonsterType)monstersL, 0);
            death = GamePlayController.Instance.PrefKeeper.GetValueCSPM<int>("DyingWithAnger_" + (MonsterType)monstersL, 0);
            captures = GamePlayController.Instance.PrefKeeper.GetValueCSPM<int>("OwnedIt_" + (MonsterType)monstersL, 0);

            GamePlayController.Instance.PrefKeeper.SetValueCSPM<int>("KilledBy_" + (MonsterType)monstersL, kills + STATS_DEAD_COUNT_ENEMY_LARGE - STATS_DEAD_COUNT_ENEMY_LARGE_ANGRY);
            GamePlayController.Instance.PrefKeeper.SetValueCSPM<int>("DyingWithAnger_" + (MonsterType)monstersL, death + STATS_DEAD_COUNT_ENEMY_LARGE_ANGRY);
            GamePlayController.Instance.PrefKeeper.SetValueCSPM<int>("OwnedIt_" + (MonsterType)monstersL, captures + STATS_KILL_COUNT_ENEMY_LARGE);
        }

        if (monstersF != -1)
        {
            kills = GamePlayController.Instance.PrefKeeper.GetValueCSPM<int>("KilledBy_" + (MonsterType)monstersF, 0);
            death = GamePlayController.Instance.PrefKeeper.GetValueCSPM<int>("DyingWithAnger_" + (MonsterType)monstersF, 0);
            captures = GamePlayController.Instance.PrefKeeper.GetValueCSPM<int>("OwnedIt_" + (MonsterType)monstersF, 0);

            GamePlayController.Instance.PrefKeeper.SetValueCSPM<int>("KilledBy_" + (MonsterType)monstersF, kills + STATS_DEAD_COUNT_ENEMY_FLYING - STATS_DEAD_COUNT_ENEMY_FLYING_ANGRY);
            GamePlayController.Instance.PrefKeeper.SetValueCSPM<int>("DyingWithAnger_" + (MonsterType)monstersF, death + STATS_DEAD_COUNT_ENEMY_FLYING_ANGRY);
            GamePlayController.Instance.PrefKeeper.SetValueCSPM<int>("OwnedIt_" + (MonsterType)monstersF, captures + STATS_KILL_COUNT_ENEMY_FlYING);
        }

        // The reset runs even when every group was -1, so those counts are discarded for levels
        // with no mapping. The three plain STATS_DEAD_COUNT_ENEMY counters are not reset here.
        STATS_DEAD_COUNT_ENEMY_SMALL_ANGRY = 0;
        STATS_DEAD_COUNT_ENEMY_LARGE_ANGRY = 0;
        STATS_DEAD_COUNT_ENEMY_FLYING_ANGRY = 0;

        STATS_KILL_COUNT_ENEMY_SMALL = 0;
        STATS_KILL_COUNT_ENEMY_LARGE = 0;
        STATS_KILL_COUNT_ENEMY_FlYING = 0;
    }


    public static void PlayerDeadLoadingTipsUpdate(PlayerType pt)
    {
        // The enum value is used as an index into GConst.CHARACTER_NAMES, so that array has to
        // follow the order of CharacterType. The "deadManWalking_" counter goes up by one per
        // call.
        int charIndex = (int)pt.PlayerCharacterType;
        int deadCounter = GamePlayController.Instance.PrefKeeper.GetValueCSPM<int>("deadManWalking_" + GConst.CHARACTER_NAMES[charIndex], 0);

        GamePlayController.Instance.PrefKeeper.SetValueCSPM<int>("deadManWalking_" + GConst.CHARACTER_NAMES[charIndex], deadCounter + 1);
    }

    public static void PlayerUsedLoadingTipsUpdate(PlayerType pt)
    {
        // Adds one use per call to the "UserUsed_" counter of this character, using the same name
        // lookup as above.
        int charIndex = (int)pt.PlayerCharacterType;
        int used = GamePlayController.Instance.PrefKeeper.GetValueCSPM<int>("UserUsed_" + GConst.CHARACTER_NAMES[charIndex], 0);

        GamePlayController.Instance.PrefKeeper.SetValueCSPM<int>("UserUsed_" + GConst.CHARACTER_NAMES[charIndex], used + 1);
    }

    public static void PlayerKillLoadingTipsUpdate(PlayerType pt)
    {
        int charIndex = (int)pt.PlayerCharacterType;
        // Adds the character's STATS_KILL_COUNT to its "KillerOnTheRoad_" total, so a zero count
        // leaves the total unchanged.
        int kill = GamePlayController.Instance.PrefKeeper.GetValueCSPM<int>("KillerOnTheRoad_" + GConst.CHARACTER_NAMES[charIndex], 0);


        GamePlayController.Instance.PrefKeeper.SetValueCSPM<int>("KillerOnTheRoad_" + GConst.CHARACTER_NAMES[charIndex], kill + pt.STATS_KILL_COUNT);
    }
    #endregion

}
