/*
 * Wraps PlayerPrefs as the store for settings, chosen characters, current and unlocked levels per
 * mode, coins, channel, Gaint mode status and best stars per level. Booleans are kept as 1/0 ints,
 * unlock lists as dot-separated integer strings seeded with "0", and star records as "level:star"
 * pairs joined by dots. Every method is static and reads or writes PlayerPrefs directly, so
 * callers see a change at once; updateCoins also publishes an event.
 */
using UnityEngine;
using System.Collections.Generic;

public class Data {

    /// <summary>
    /// Status values for the two Gaint modes; until a status is saved, the AI mode reads as LOCK
    /// and the player mode as DISABLE.
    /// </summary>
    public const int GAINT_MODE_STATUS_OPEN = 0;
    public const int GAINT_MODE_STATUS_LOCK = 1;
    public const int GAINT_MODE_STATUS_DISABLE = 2;

    /// <summary>
    /// PlayerPrefs keys; renaming one leaves values already stored under the old key unread.
    /// </summary>
    private const string CHARACTER_PLAYER_1 = "character_player_1";
    private const string CHARACTER_PLAYER_2 = "character_player_2";

    private const string LEVEL_CURRENT = "level_current";
    private const string LEVEL_UNLOCKED = "level_unlocked";

    private const string LEVEL_CURRENT_AI_GAINT = "level_current_ai_gaint";
    private const string LEVEL_UNLOCKED_AI_GAINT = "level_unlocked_ai_gaint";

    private const string LEVEL_CURRENT_PLAYER_GAINT = "level_current_player_gaint";
    private const string LEVEL_UNLOCKED_PLAYER_GAINT = "level_unlocked_player_gaint";

    private const string CONTROLL_LEFT = "controll_left";
    private const string MUSIC_ON = "music";
    private const string SOUND_ON = "sound";

    private const string CHARACTER_SELECT_1 = "character_select_1";
    private const string CHARACTER_SELECT_PATH = "character_select_path";
    private const string CHARACTER_UNLOCKED = "character_unlocked";
    private const string COINS = "coins";
    private const string CHANNEL = "channel";
    private const string LAST_GAINT_MODE = "last_gaint_mode";
    private const string AI_GAINT_MODE_STATUS = "ai_gaint_mode_status";

    private const string PLAYER_GAINT_MODE_STATUS = "player_gaint_mode_status";

    private const string STAR_NORMAL = "star_normal";

    private const string STAR_AI_GAINT = "star_ai_gaint";

    private const string STAR_PLAYER_GAINT = "star_player_gaint";
    private const string ADD_COIN_SHARE = "add_coin_share";
    /// <summary>
    /// Both player character slots fall back to CharacterManager.DEFAULT_CHARACTER_ID when nothing
    /// has been saved.
    /// </summary>
    public static int getCharacterPlayer1() {
        return PlayerPrefs.GetInt(CHARACTER_PLAYER_1, CharacterManager.DEFAULT_CHARACTER_ID);
    }

    public static void saveCharacterPlayer1(int id) {
        PlayerPrefs.SetInt(CHARACTER_PLAYER_1, id);
    }

    public static int getCharacterPlayer2() {
        return PlayerPrefs.GetInt(CHARACTER_PLAYER_2, CharacterManager.DEFAULT_CHARACTER_ID);
    }

    public static void saveCharacterPlayer2(int id) {
        PlayerPrefs.SetInt(CHARACTER_PLAYER_2, id);
    }



    /// <summary>
    /// Current level indexes for all three modes default to 0 when unset.
    /// </summary>
    public static int getLevelCurrent() {
        return PlayerPrefs.GetInt(LEVEL_CURRENT, 0);
    }

    public static void saveLevelCurrent(int level) {
        PlayerPrefs.SetInt(LEVEL_CURRENT, level);
    }

    public static int getLevelCurrentAIGaint() {
        return PlayerPrefs.GetInt(LEVEL_CURRENT_AI_GAINT, 0);
    }

    public static void saveLevelCurrentAIGaint(int level) {
        PlayerPrefs.SetInt(LEVEL_CURRENT_AI_GAINT, level);
    }

    public static int getLevelCurrentPlayerGaint() {
        return PlayerPrefs.GetInt(LEVEL_CURRENT_PLAYER_GAINT, 0);
    }

    public static void saveLevelCurrentPlayerGaint(int level) {
        PlayerPrefs.SetInt(LEVEL_CURRENT_PLAYER_GAINT, level);
    }

    /// <summary>
    /// Stored as 1 or 0 with a default of 1, so it is on for a fresh install; any stored value
    /// other than 1 reads as false. Music, sound and single character select follow the same
    /// encoding and default.
    /// </summary>
    public static bool getControllLeft() {
        int value = PlayerPrefs.GetInt(CONTROLL_LEFT, 1);
        return value == 1 ? true : false;
    }

    public static void saveControllLeft(bool left) {
        PlayerPrefs.SetInt(CONTROLL_LEFT, left ? 1 : 0);
    }

    public static bool getMusicOn() {
        int value = PlayerPrefs.GetInt(MUSIC_ON, 1);
        return value == 1 ? true : false;
    }

    public static void saveMusicOn(bool on) {
        PlayerPrefs.SetInt(MUSIC_ON, on ? 1 : 0);
    }

    public static bool getSoundOn() {
        int value = PlayerPrefs.GetInt(SOUND_ON, 1);
        return value == 1 ? true : false;
    }

    public static void saveSoundOn(bool on) {
        PlayerPrefs.SetInt(SOUND_ON, on ? 1 : 0);
    }

    public static bool getCharacterSelectOne() {
        int value = PlayerPrefs.GetInt(CHARACTER_SELECT_1, 1);
        return value == 1 ? true : false;
    }

    public static void saveCharacterSelectOne(bool one) {
        PlayerPrefs.SetInt(CHARACTER_SELECT_1, one ? 1 : 0);
    }

    /// <summary>
    /// Returns an empty string when no path has been saved.
    /// </summary>
    public static string getCharacterSelectPath() {
        return PlayerPrefs.GetString(CHARACTER_SELECT_PATH, string.Empty);
    }

    public static void saveCharacterSelectPath(string scene) {
        PlayerPrefs.SetString(CHARACTER_SELECT_PATH, scene);
    }

    /// <summary>
    /// Reads the parsed list first so an id already present is not appended again; otherwise
    /// appends ".id" to the stored string, starting from the "0" default, so unlocking 4 on a fresh
    /// save stores "0.4".
    /// </summary>
    public static void unlockCharacter(int id) {
        List<int> ids = getUnlockedCharacters();
        if (ids.Contains(id)) {
            return;
        }

        string records = PlayerPrefs.GetString(CHARACTER_UNLOCKED, "0");
        records = records + "." + id;
        PlayerPrefs.SetString(CHARACTER_UNLOCKED, records);
    }

    /// <summary>
    /// Splits on dots and parses each part, so "0.4.7" gives [0, 4, 7]; with nothing saved the
    /// default "0" gives [0], so id 0 counts as unlocked from the start. A part that is not an
    /// integer makes int.Parse throw FormatException.
    /// </summary>
    public static List<int> getUnlockedCharacters() {
        string records = PlayerPrefs.GetString(CHARACTER_UNLOCKED, "0");
        string[] arr = records.Split('.');
        List<int> list = new List<int>();
        for (int i = 0; i < arr.Length; i++) {
            list.Add(int.Parse(arr[i]));
        }

        return list;
    }

    /// <summary>
    /// Appends the index without a presence check, so unlocking a level twice stores it twice and
    /// getUnlockedLevels returns it twice.
    /// </summary>
    public static void unlockLevel(int index) {
        string records = PlayerPrefs.GetString(LEVEL_UNLOCKED, "0");
        records = records + "." + index;
        PlayerPrefs.SetString(LEVEL_UNLOCKED, records);
    }

    public static List<int> getUnlockedLevels() {
        string records = PlayerPrefs.GetString(LEVEL_UNLOCKED, "0");
        string[] arr = records.Split('.');
        List<int> list = new List<int>();
        for (int i = 0; i < arr.Length; i++) {
            list.Add(int.Parse(arr[i]));
        }
        return list;
    }

    /// <summary>
    /// The AI and player Gaint modes keep separate unlock strings in the same format, each seeded
    /// with "0".
    /// </summary>
    public static void unlockLevelAIGaint(int index) {
        string records = PlayerPrefs.GetString(LEVEL_UNLOCKED_AI_GAINT, "0");
        records = records + "." + index;
        PlayerPrefs.SetString(LEVEL_UNLOCKED_AI_GAINT, records);
    }

    public static List<int> getUnlockedLevelsAIGaint() {
        string records = PlayerPrefs.GetString(LEVEL_UNLOCKED_AI_GAINT, "0");
        string[] arr = records.Split('.');
        List<int> list = new List<int>();
        for (int i = 0; i < arr.Length; i++) {
            list.Add(int.Parse(arr[i]));
        }
        return list;
    }

    public static void unlockLevelPlayerGaint(int index) {
        string records = PlayerPrefs.GetString(LEVEL_UNLOCKED_PLAYER_GAINT, "0");
        records = records + "." + index;
        PlayerPrefs.SetString(LEVEL_UNLOCKED_PLAYER_GAINT, records);
    }

    public static List<int> getUnlockedLevelsPlayerGaint() {
        string records = PlayerPrefs.GetString(LEVEL_UNLOCKED_PLAYER_GAINT, "0");
        string[] arr = records.Split('.');
        List<int> list = new List<int>();
        for (int i = 0; i < arr.Length; i++) {
            list.Add(int.Parse(arr[i]));
        }
        return list;
    }

    public static int getCoins() {
        return PlayerPrefs.GetInt(COINS, 0);
    }

    /// <summary>
    /// Adds coins as a delta to the saved total, so a negative value lowers it, then publishes
    /// COIN_UPDATED so listeners can refresh.
    /// </summary>
    public static void updateCoins(int coins) {
        int old = getCoins();
        PlayerPrefs.SetInt(COINS, old + coins);
        EventService.Instance.GetEvent<MessageImp.COIN_UPDATED>().Publish();
    }

    public static void saveChannel(string channel) {
        PlayerPrefs.SetString(CHANNEL, channel);
    }

    public static string getChannel() {
        return PlayerPrefs.GetString(CHANNEL, string.Empty);
    }

    public static void saveAIGaintModeStatus(int status) {
        PlayerPrefs.SetInt(AI_GAINT_MODE_STATUS, status);
    }

    public static int getAIGaintModeStatus() {
        return PlayerPrefs.GetInt(AI_GAINT_MODE_STATUS, GAINT_MODE_STATUS_LOCK);
    }

    public static void savePlayerGaintModeStatus(int status) {
        PlayerPrefs.SetInt(PLAYER_GAINT_MODE_STATUS, status);
    }

    public static int getPlayerGaintModeStatus() {
        return PlayerPrefs.GetInt(PLAYER_GAINT_MODE_STATUS, GAINT_MODE_STATUS_DISABLE);
    }

    public static void saveLastGaintMode(int mode) {
        PlayerPrefs.SetInt(LAST_GAINT_MODE, mode);
    }

    /// <summary>
    /// Defaults to OneLevelMode.NORMAL when no mode has been saved.
    /// </summary>
    public static int getLastGaintMode() {
        return PlayerPrefs.GetInt(LAST_GAINT_MODE, OneLevelMode.NORMAL);
    }

    /// <summary>
    /// Each mode keeps its own star record, reached through saveStar and getStar by key.
    /// </summary>
    public static void saveStarNormal(int level, int star) {
        saveStar(STAR_NORMAL, level, star);
    }

    public static Dictionary<int, int> getStarNormal() {
        return getStar(STAR_NORMAL);
    }

    public static void saveStarAIGaint(int level, int star) {
        saveStar(STAR_AI_GAINT, level, star);
    }

    public static Dictionary<int, int> getStarAIGaint() {
        return getStar(STAR_AI_GAINT);
    }

    public static void saveStarPlayerGaint(int level, int star) {
        saveStar(STAR_PLAYER_GAINT, level, star);
    }

    public static Dictionary<int, int> getStarPlayerGaint() {
        return getStar(STAR_PLAYER_GAINT);
    }


    /// <summary>
    /// Keeps the best result per level: an existing entry is only replaced by a higher star count,
    /// a new level is always added, and PlayerPrefs is written only when something changed. The
    /// whole dictionary is then rewritten as pairs, so {1:3, 2:2} becomes "1:3.2:2".
    /// </summary>
    private static void saveStar(string key, int level, int star) {
        bool save = false;
        Dictionary<int, int> stars = getStar(key);

        if (stars.ContainsKey(level)) {
            if (stars[level] < star) {
                stars[level] = star;
                save = true;
            }
        } else {
            save = true;
            stars.Add(level, star);
        }

        if (save) {
            string value = string.Empty;
            foreach (var kv in stars) {
                value = value + kv.Key + ":" + kv.Value + ".";
            }
            // Drops the trailing dot; the dictionary holds at least one entry here, so the string
            // is not empty.
            value = value.Substring(0, value.Length - 1);
            PlayerPrefs.SetString(key, value);
        }
    }

    /// <summary>
    /// Reverses saveStar's format: "1:3.2:2" splits into "1:3" and "2:2", giving level 1 three
    /// stars and level 2 two. An empty or unset value returns an empty dictionary without parsing.
    /// </summary>
    private static Dictionary<int, int> getStar(string key) {
        Dictionary<int, int> stars = new Dictionary<int, int>();
        string value = PlayerPrefs.GetString(key, string.Empty);
        if (value == string.Empty) {
            return stars;
        }

        string[] arr = value.Split('.');
        for (int i = 0; i < arr.Length; i++) {
            string[] arr2 = arr[i].Split(':');
            // A level repeated in the stored string would make Dictionary.Add throw
            // ArgumentException.
            stars.Add(int.Parse(arr2[0]), int.Parse(arr2[1]));
        }
        return stars;
    }

    public static void saveAddCoinShare(bool added) {
        PlayerPrefs.SetInt(ADD_COIN_SHARE, added? 1 :0);
    }

    /// <summary>
    /// Returns true while the stored flag is 0 or unset, and false after saveAddCoinShare(true)
    /// stores 1.
    /// </summary>
    public static bool getAddCoinShare() {
        return PlayerPrefs.GetInt(ADD_COIN_SHARE, 0) == 0 ? true : false;
    }
}
