/*
 * Holds the game-wide mode selector and sends level progress, unlocks and star records to the
 * matching Data store for normal play, AI-giant mode or player-giant mode. Every method here and
 * both nested classes read the static mode field on each call, so it has to be set before a scene
 * uses them, and changing it switches which save slots and tables are used. GaintModeConfig keeps
 * per-level spawn tables, with the player's entry first and the enemies after it. StarConfig keeps
 * per-level time and health thresholds used to award stars.
 */
using System.Collections.Generic;

public class OneLevelMode
{
    public const int GAINT_MODE_AI = 1;
    public const int GAINT_MODE_PLAYER = 2;
    /// <summary>
    /// Initialized to NORMAL and read on every call rather than cached, so a change takes effect at
    /// once.
    /// </summary>
    public static int mode = NORMAL;
    public const int NORMAL = 3;

    /// <summary>
    /// Every routing method here splits three ways: GAINT_MODE_AI, GAINT_MODE_PLAYER, and any other
    /// value treated as normal play.
    /// </summary>
    public static int getLevelCurrent()
    {
        if (mode == GAINT_MODE_AI)
        {
            return Data.getLevelCurrentAIGaint();
        }
        else if (mode == GAINT_MODE_PLAYER)
        {
            return Data.getLevelCurrentPlayerGaint();
        }
        else
        {
            return Data.getLevelCurrent();
        }
    }

    /// <summary>
    /// Pairs with getLevelCurrent: a value saved under one mode is read back only while that same
    /// mode is set.
    /// </summary>
    public static void saveLevelCurrent(int level)
    {

        if (mode == GAINT_MODE_AI)
        {
            Data.saveLevelCurrentAIGaint(level);
        }
        else if (mode == GAINT_MODE_PLAYER)
        {
            Data.saveLevelCurrentPlayerGaint(level);
        }
        else
        {
            Data.saveLevelCurrent(level);
        }
    }

    /// <summary>
    /// Besides unlocking, this can open other modes once level reaches the last index: with
    /// getLevelCount() at 8 the threshold is 7, and because GaintGameManager.win passes level + 1,
    /// winning level 6 already passes 7.
    /// </summary>
    public static void unlockLevel(int level)
    {
        var charLevelCount = CharacterManager.getLevelCount();
        if (mode == GAINT_MODE_AI)
        {
            Data.unlockLevelAIGaint(level);
            // Reaching the end of the AI-giant series opens player-giant mode.
            if (level >= charLevelCount - 1)
            {
                Data.savePlayerGaintModeStatus(Data.GAINT_MODE_STATUS_OPEN);
            }
        }
        else if (mode == GAINT_MODE_PLAYER)
        {
            // Player-giant mode opens nothing further.
            Data.unlockLevelPlayerGaint(level);
        }
        else
        {
            Data.unlockLevel(level);
            // Reaching the end of normal play opens AI-giant mode and moves player-giant mode from
            // DISABLE to LOCK; in any other state it is left as it is.
            if (level >= charLevelCount - 1)
            {
                Data.saveAIGaintModeStatus(Data.GAINT_MODE_STATUS_OPEN);
                if (Data.getPlayerGaintModeStatus() == Data.GAINT_MODE_STATUS_DISABLE)
                {
                    Data.savePlayerGaintModeStatus(Data.GAINT_MODE_STATUS_LOCK);
                }
            }
        }
    }

    /// <summary>
    /// Same three-way routing, so the unlocked list always belongs to the current mode.
    /// </summary>
    public static List<int> getUnlockedLevels()
    {
        if (mode == GAINT_MODE_AI)
        {
            return Data.getUnlockedLevelsAIGaint();
        }
        else if (mode == GAINT_MODE_PLAYER)
        {
            return Data.getUnlockedLevelsPlayerGaint();
        }
        else
        {
            return Data.getUnlockedLevels();
        }
    }

    /// <summary>
    /// Returns the star store for the current mode, keyed by level index.
    /// </summary>
    public static Dictionary<int, int> getLevelStar()
    {
        if (mode == GAINT_MODE_AI)
        {
            return Data.getStarAIGaint();
        }
        else if (mode == GAINT_MODE_PLAYER)
        {
            return Data.getStarPlayerGaint();
        }
        else
        {
            return Data.getStarNormal();
        }
    }

    /// <summary>
    /// Writes the count that GaintGameManager.win computes, 1 to 3, into the current mode's store.
    /// </summary>
    public static void saveLevelStar(int level, int star)
    {
        if (mode == GAINT_MODE_AI)
        {
            Data.saveStarAIGaint(level, star);
        }
        else if (mode == GAINT_MODE_PLAYER)
        {
            Data.saveStarPlayerGaint(level, star);
        }
        else
        {
            Data.saveStarNormal(level, star);
        }
    }

    public static string getSceneName()
    {
        // Only NORMAL uses "OneLevel"; both giant modes share "OneLevel_gaint", which
        // GaintGameManager reloads for replay and next level.
        if (mode == NORMAL)
        {
            return "OneLevel";
        }
        else
        {
            return "OneLevel_gaint";
        }
    }

    /// <summary>
    /// Two tables of eight levels each, indexed from 0; in both, levels 0 to 3 hold two enemies and
    /// levels 4 to 7 hold three.
    /// </summary>
    public static class GaintModeConfig
    {

        /// <summary>
        /// Outer index is the level; in each inner list, element 0 is the player's setup and the
        /// remaining elements are enemies in spawn order.
        /// </summary>
        static List<List<ManConfig>> configs_ai_gaint_mode = new List<List<ManConfig>>();

        static List<List<ManConfig>> configs_player_gaint_mode = new List<List<ManConfig>>();

        /// <summary>
        /// The player starts on the left at x = -7; enemies start at (5, 5), (5, -5) and, in levels
        /// with a third enemy, (11, 0).
        /// </summary>
        static UnityEngine.Vector3 playerPos = new UnityEngine.Vector3(-7, 0, 0);
        static UnityEngine.Vector3 ai1Pos = new UnityEngine.Vector3(5, 5, 0);
        static UnityEngine.Vector3 ai2Pos = new UnityEngine.Vector3(5, -5, 0);
        static UnityEngine.Vector3 ai3Pos = new UnityEngine.Vector3(11, 0, 0);

        /// <summary>
        /// The static constructor fills both tables once, before the class is first used.
        /// </summary>
        static GaintModeConfig()
        {
            //level1-1
            var level11 = new List<ManConfig>();
            // Vector3 is a struct, so each ManConfig receives its own copy of the shared position.
            level11.Add(new ManConfig(1f, 120f, 1f, playerPos));
            level11.Add(new ManConfig(1f, 100f, 1f, ai1Pos));
            level11.Add(new ManConfig(1f, 100f, 1f, ai2Pos));

            configs_ai_gaint_mode.Add(level11);

            //level1-2
            var level12 = new List<ManConfig>();
            level12.Add(new ManConfig(1f, 126f, 1f, playerPos));
            level12.Add(new ManConfig(1, 105f, 1f, ai1Pos));
            level12.Add(new ManConfig(1f, 105f, 1f, ai2Pos));

            configs_ai_gaint_mode.Add(level12);

            //level1-3
            var level13 = new List<ManConfig>();
            level13.Add(new ManConfig(1f, 132f, 1f, playerPos));
            level13.Add(new ManConfig(1f, 115f, 1.15f, ai1Pos));
            level13.Add(new ManConfig(1f, 115f, 1f, ai2Pos));

            configs_ai_gaint_mode.Add(level13);

            //level1-4
            var level14 = new List<ManConfig>();
            // In this table the player's second argument rises each level, from 120 at level 0 to
            // 169 at level 7, while its third stays 1.
            level14.Add(new ManConfig(1f, 139f, 1f, playerPos));
            level14.Add(new ManConfig(1f, 115f, 1.15f, ai1Pos));
            level14.Add(new ManConfig(1f, 115f, 1.15f, ai2Pos));

            configs_ai_gaint_mode.Add(level14);

            //level1-5
            var level15 = new List<ManConfig>();
            level15.Add(new ManConfig(1f, 146f, 1f, playerPos));
            level15.Add(new ManConfig(1f, 115f, 1.15f, ai1Pos));
            level15.Add(new ManConfig(1f, 100f, 1f, ai2Pos));
            level15.Add(new ManConfig(1f, 100f, 1f, ai3Pos));

            configs_ai_gaint_mode.Add(level15);

            //level1-6
            var level16 = new List<ManConfig>();
            level16.Add(new ManConfig(1f, 153f, 1f, playerPos));
            level16.Add(new ManConfig(1f, 115f, 1.15f, ai1Pos));
            level16.Add(new ManConfig(1f, 115f, 1.15f, ai2Pos));
            level16.Add(new ManConfig(1f, 100f, 1f, ai3Pos));

            configs_ai_gaint_mode.Add(level16);

            //level1-7
            var level17 = new List<ManConfig>();
            level17.Add(new ManConfig(1f, 161f, 1f, playerPos));
            // Levels 6 and 7 put one much larger enemy at ai1Pos, first with 150 and 1.5, then
            // with 200 and 2.
            level17.Add(new ManConfig(1f, 150f, 1.5f, ai1Pos));
            level17.Add(new ManConfig(1f, 100f, 1f, ai2Pos));
            level17.Add(new ManConfig(1f, 100f, 1f, ai3Pos));

            configs_ai_gaint_mode.Add(level17);

            //level1-8
            var level18 = new List<ManConfig>();
            level18.Add(new ManConfig(1f, 169f, 1f, playerPos));
            level18.Add(new ManConfig(1f, 200f, 2f, ai1Pos));
            level18.Add(new ManConfig(1f, 115f, 1.15f, ai2Pos));
            level18.Add(new ManConfig(1f, 115f, 1.15f, ai3Pos));

            configs_ai_gaint_mode.Add(level18);

            //level2-1
            var levelp11 = new List<ManConfig>();
            // In the player-giant table the player's third argument is 1.5 at every level, against
            // 1 in the AI-giant table.
            levelp11.Add(new ManConfig(1, 150f, 1.5f, playerPos));
            levelp11.Add(new ManConfig(1f, 100f, 1f, ai1Pos));
            levelp11.Add(new ManConfig(1f, 100f, 1f, ai2Pos));

            configs_player_gaint_mode.Add(levelp11);

            //level2-2
            var levelp12 = new List<ManConfig>();
            levelp12.Add(new ManConfig(1f, 158f, 1.5f, playerPos));
            levelp12.Add(new ManConfig(1f, 105f, 1.05f, ai1Pos));
            levelp12.Add(new ManConfig(1f, 105f, 1.05f, ai2Pos));

            configs_player_gaint_mode.Add(levelp12);

            //level2-3
            var levelp13 = new List<ManConfig>();
            levelp13.Add(new ManConfig(1f, 165f, 1.5f, playerPos));
            levelp13.Add(new ManConfig(1f, 110f, 1.1f, ai1Pos));
            levelp13.Add(new ManConfig(1, 110f, 1.1f, ai2Pos));

            configs_player_gaint_mode.Add(levelp13);

            //level2-4
            var levelp14 = new List<ManConfig>();
            levelp14.Add(new ManConfig(1f, 174f, 1.5f, playerPos));
            levelp14.Add(new ManConfig(1f, 116f, 1.16f, ai1Pos));
            levelp14.Add(new ManConfig(1f, 116f, 1.16f, ai2Pos));

            configs_player_gaint_mode.Add(levelp14);

            //level2-5
            var levelp15 = new List<ManConfig>();
            levelp15.Add(new ManConfig(1f, 182f, 1.5f, playerPos));
            levelp15.Add(new ManConfig(1f, 122f, 1.22f, ai1Pos));
            levelp15.Add(new ManConfig(1f, 122f, 1.22f, ai2Pos));
            // From level 4 on, the third enemy at ai3Pos starts near 100 and 1, and the other two
            // keep growing.
            levelp15.Add(new ManConfig(1f, 100f, 1f, ai3Pos));

            configs_player_gaint_mode.Add(levelp15);

            //level2-6
            var levelp16 = new List<ManConfig>();
            levelp16.Add(new ManConfig(1f, 191f, 1.5f, playerPos));
            levelp16.Add(new ManConfig(1f, 128f, 1.28f, ai1Pos));
            levelp16.Add(new ManConfig(1f, 128f, 1.28f, ai2Pos));
            levelp16.Add(new ManConfig(1f, 105f, 1.05f, ai3Pos));

            configs_player_gaint_mode.Add(levelp16);

            //level2-7
            var levelp17 = new List<ManConfig>();
            levelp17.Add(new ManConfig(1f, 201f, 1.5f, playerPos));
            levelp17.Add(new ManConfig(1f, 134f, 1.34f, ai1Pos));
            levelp17.Add(new ManConfig(1f, 134f, 1.34f, ai2Pos));
            levelp17.Add(new ManConfig(1f, 110f, 1.1f, ai3Pos));

            configs_player_gaint_mode.Add(levelp17);

            //level2-8
            var levelp18 = new List<ManConfig>();
            levelp18.Add(new ManConfig(1f, 211f, 1.5f, playerPos));
            levelp18.Add(new ManConfig(1f, 141f, 1.41f, ai1Pos));
            levelp18.Add(new ManConfig(1f, 141f, 1.41f, ai2Pos));
            levelp18.Add(new ManConfig(1f, 116f, 1.16f, ai3Pos));

            configs_player_gaint_mode.Add(levelp18);
        }

        /// <summary>
        /// Returns a new list of the level's enemy entries; in AI-giant mode level 4 has four
        /// entries, so the result holds the three at ai1Pos, ai2Pos and ai3Pos.
        /// </summary>
        public static List<ManConfig> getAiConfig(int level)
        {
            List<List<ManConfig>> configs;
            // Every mode but GAINT_MODE_AI, NORMAL included, falls through to the player-giant table.
            if (OneLevelMode.mode == OneLevelMode.GAINT_MODE_AI)
            {
                configs = configs_ai_gaint_mode;
            }
            else
            {
                configs = configs_player_gaint_mode;
            }

            // Past the last level the result is null, and GaintManGenManager iterates it directly,
            // so callers must stay within range; a negative level throws from the list indexer.
            if (level >= configs.Count)
            {
                return null;
            }

            var result = new List<ManConfig>();
            // Starting at 1 skips the player's entry at index 0. The list is new, but its elements
            // are the table's own ManConfig objects, so editing one changes the table.
            for (int i = 1; i < configs[level].Count; i++)
            {
                result.Add(configs[level][i]);

            }

            return result;
        }

        /// <summary>
        /// 该等级有多少AI
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static int getAICount(int level)
        {
            // Picks its table the same way as getAiConfig, so the count always matches the number
            // of enemies spawned.
            List<List<ManConfig>> configs;
            if (OneLevelMode.mode == OneLevelMode.GAINT_MODE_AI)
            {
                configs = configs_ai_gaint_mode;
            }
            else
            {
                configs = configs_player_gaint_mode;
            }

            if (level >= configs.Count)
            {
                return 0;
            }
            // Subtracts the player's entry: four entries give 3 enemies. Past the end it returns
            // 0, and GaintGameManager then wins on the first AI death.
            return configs[level].Count - 1;
        }

        /// <summary>
        /// 获取自己的配置
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static ManConfig getPlayerConfig(int level)
        {
            // Same table choice as the other two getters, so the player's setup and the enemy list
            // always come from one table.
            List<List<ManConfig>> configs;
            if (OneLevelMode.mode == OneLevelMode.GAINT_MODE_AI)
            {
                configs = configs_ai_gaint_mode;
            }
            else
            {
                configs = configs_player_gaint_mode;
            }

            // Past the last level this returns null instead of letting the indexer throw.
            if (level >= configs.Count)
            {
                return null;
            }
            return configs[level][0];
        }

    }

    /// <summary>
    /// Three tables of eight levels each, for normal, AI-giant and player-giant play, each level a
    /// dictionary with a time key and an hp key.
    /// </summary>
    public static class StarConfig
    {
        /// <summary>
        /// The time value is compared with TimeCount.getTimeCount in GaintGameManager.win, and a
        /// time above it loses the second star.
        /// </summary>
        public const string KEY_TIME = "time";
        /// <summary>
        /// The hp value is a percentage; win divides it by 100 and needs the player's health ratio
        /// to be above it.
        /// </summary>
        public const string KEY_HP = "hp";

        static List<Dictionary<string, int>> star_config_normal = new List<Dictionary<string, int>>();

        static List<Dictionary<string, int>> star_config_ai = new List<Dictionary<string, int>>();

        static List<Dictionary<string, int>> star_config_player = new List<Dictionary<string, int>>();

        static StarConfig()
        {
            //------------------------normal---------------------------
            var level1star = new Dictionary<string, int>();
            // Normal thresholds tighten in steps: levels 0 to 2 allow 40 and need 60, levels 3 to
            // 5 allow 30 and need 70, and levels 6 and 7 allow 20 and need 80.
            level1star.Add(KEY_TIME, 40);
            level1star.Add(KEY_HP, 60);
            star_config_normal.Add(level1star);

            var level2star = new Dictionary<string, int>();
            level2star.Add(KEY_TIME, 40);
            level2star.Add(KEY_HP, 60);
            star_config_normal.Add(level2star);

            var level3star = new Dictionary<string, int>();
            level3star.Add(KEY_TIME, 40);
            level3star.Add(KEY_HP, 60);
            star_config_normal.Add(level3star);

            var level4star = new Dictionary<string, int>();
            level4star.Add(KEY_TIME, 30);
            level4star.Add(KEY_HP, 70);
            star_config_normal.Add(level4star);

            var level5star = new Dictionary<string, int>();
            level5star.Add(KEY_TIME, 30);
            level5star.Add(KEY_HP, 70);
            star_config_normal.Add(level5star);

            var level6star = new Dictionary<string, int>();
            level6star.Add(KEY_TIME, 30);
            level6star.Add(KEY_HP, 70);
            star_config_normal.Add(level6star);

            var level7star = new Dictionary<string, int>();
            level7star.Add(KEY_TIME, 20);
            level7star.Add(KEY_HP, 80);
            star_config_normal.Add(level7star);

            var level8star = new Dictionary<string, int>();
            level8star.Add(KEY_TIME, 20);
            level8star.Add(KEY_HP, 80);
            star_config_normal.Add(level8star);

            //------------------------AI---------------------------
            var ailevel1star = new Dictionary<string, int>();
            // AI-giant thresholds: 50 and 50 for levels 0 and 1, 40 and 60 for levels 2 to 4, 30
            // and 80 for levels 5 and 6, and 25 and 80 for level 7.
            ailevel1star.Add(KEY_TIME, 50);
            ailevel1star.Add(KEY_HP, 50);
            star_config_ai.Add(ailevel1star);

            var ailevel2star = new Dictionary<string, int>();
            ailevel2star.Add(KEY_TIME, 50);
            ailevel2star.Add(KEY_HP, 50);
            star_config_ai.Add(ailevel2star);

            var ailevel3star = new Dictionary<string, int>();
            ailevel3star.Add(KEY_TIME, 40);
            ailevel3star.Add(KEY_HP, 60);
            star_config_ai.Add(ailevel3star);

            var ailevel4star = new Dictionary<string, int>();
            ailevel4star.Add(KEY_TIME, 40);
            ailevel4star.Add(KEY_HP, 60);
            star_config_ai.Add(ailevel4star);

            var ailevel5star = new Dictionary<string, int>();
            ailevel5star.Add(KEY_TIME, 40);
            ailevel5star.Add(KEY_HP, 60);
            star_config_ai.Add(ailevel5star);

            var ailevel6star = new Dictionary<string, int>();
            ailevel6star.Add(KEY_TIME, 30);
            ailevel6star.Add(KEY_HP, 80);
            star_config_ai.Add(ailevel6star);

            var ailevel7star = new Dictionary<string, int>();
            ailevel7star.Add(KEY_TIME, 30);
            ailevel7star.Add(KEY_HP, 80);
            star_config_ai.Add(ailevel7star);

            var ailevel8star = new Dictionary<string, int>();
            ailevel8star.Add(KEY_TIME, 25);
            ailevel8star.Add(KEY_HP, 80);
            star_config_ai.Add(ailevel8star);

            //------------------------Player---------------------------
            var playerlevel1star = new Dictionary<string, int>();
            // Player-giant thresholds: 50 and 50 for levels 0 and 1, 40 and 65 for 2 and 3, 35 and
            // 70 for 4 and 5, and 25 and 75 for 6 and 7.
            playerlevel1star.Add(KEY_TIME, 50);
            playerlevel1star.Add(KEY_HP, 50);
            star_config_player.Add(playerlevel1star);

            var playerlevel2star = new Dictionary<string, int>();
            playerlevel2star.Add(KEY_TIME, 50);
            playerlevel2star.Add(KEY_HP, 50);
            star_config_player.Add(playerlevel2star);

            var playerlevel3star = new Dictionary<string, int>();
            playerlevel3star.Add(KEY_TIME, 40);
            playerlevel3star.Add(KEY_HP, 65);
            star_config_player.Add(playerlevel3star);

            var playerlevel4star = new Dictionary<string, int>();
            playerlevel4star.Add(KEY_TIME, 40);
            playerlevel4star.Add(KEY_HP, 65);
            star_config_player.Add(playerlevel4star);

            var playerlevel5star = new Dictionary<string, int>();
            playerlevel5star.Add(KEY_TIME, 35);
            playerlevel5star.Add(KEY_HP, 70);
            star_config_player.Add(playerlevel5star);

            var playerlevel6star = new Dictionary<string, int>();
            playerlevel6star.Add(KEY_TIME, 35);
            playerlevel6star.Add(KEY_HP, 70);
            star_config_player.Add(playerlevel6star);

            var playerlevel7star = new Dictionary<string, int>();
            playerlevel7star.Add(KEY_TIME, 25);
            playerlevel7star.Add(KEY_HP, 75);
            star_config_player.Add(playerlevel7star);

            var playerlevel8star = new Dictionary<string, int>();
            playerlevel8star.Add(KEY_TIME, 25);
            playerlevel8star.Add(KEY_HP, 75);
            star_config_player.Add(playerlevel8star);
        }

        /// <summary>
        /// Takes no level argument and reads the saved current level at call time. The lists have
        /// no bounds check, so a level of 8 or more throws ArgumentOutOfRangeException. The stored
        /// dictionary itself is returned, so a caller that edits it changes the thresholds for the
        /// rest of the run.
        /// </summary>
        public static Dictionary<string, int> getStarConfig()
        {
            var level = OneLevelMode.getLevelCurrent();
            if (OneLevelMode.mode == OneLevelMode.GAINT_MODE_AI)
            {
                return star_config_ai[level];
            }
            else if (OneLevelMode.mode == OneLevelMode.GAINT_MODE_PLAYER)
            {
                return star_config_player[level];
            }
            else
            {
                // NORMAL and any unrecognized mode value use the normal table.
                return star_config_normal[level];
            }
        }
    }
}
