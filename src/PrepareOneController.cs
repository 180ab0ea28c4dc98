/*
 * Single-player hub that shows player one's character and offers continue, level select, endless
 * and character change. Level select opens a mode panel where the two giant modes can be bought
 * with coins, AI giant first at 1000, which then makes player giant purchasable at 2000. Choosing
 * an open mode saves it as the last mode and shows the level grid. The static showLevel flag
 * survives scene loads, so returning from a level reopens the level grid directly, while leaving
 * any other way clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PrepareOneController : MonoBehaviour {

    public Image man;
    public Image country;
    public Text name;
    public Text levelTitle;

    public GameObject modeSelect;
    public GameObject modeAIGaint;
    public GameObject modePlayerGaint;

    public GameObject levelObj;
    public List<GameObject> levels;
    /// <summary>
    /// Static so it keeps its value across scene reloads; set true only when leaving for a level or
    /// continuing.
    /// </summary>
    static bool showLevel;

    const int ai_gaint_mode_cost = 1000;
    const int player_gaint_mode_cost = 2000;

	void Awake () {
        Character character = CharacterManager.findCharacterById(Data.getCharacterPlayer1());
        man.overrideSprite = Resources.Load<Sprite>(character.image);
        country.overrideSprite = Resources.Load<Sprite>(character.country);
        name.text = character.name;

        if(AdsHelper.infos != null && AdsHelper.infos.one == 1)
            Ads.instance.showInterstitial();

        if (showLevel) {
            initLevels();
            // Reopens the level grid for the mode still held in OneLevelMode.mode.
            levelObj.SetActive(showLevel);
        }
    }

    void initLevels() {
        List<int> unlockedLevels = OneLevelMode.getUnlockedLevels();
        Dictionary<int, int> stars = OneLevelMode.getLevelStar();

        for (int i = 0; i < levels.Count; i++) {
            bool find = unlockedLevels.Contains(i);

            // Levels without a saved star count show 0 stars.
            levels[i].GetComponent<Level>().setValue(stars.ContainsKey(i) ? stars[i] : 0, find);

            if (find) {
                int index = i;
                // Listeners are removed first because initLevels runs each time a mode is chosen;
                // without this, a click would fire once per earlier call.
                levels[i].transform.Find("btn").GetComponent<Button>().onClick.RemoveAllListeners();
                levels[i].transform.Find("btn").GetComponent<Button>().onClick.AddListener(() => {
                    onLevelClick(index);
                });
            }
            else
                levels[i].transform.Find("btn").GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }

    void setAIGaintStatus() {
        int status = Data.getAIGaintModeStatus();

        // Only the open state changes anything; otherwise the panel keeps the state the scene was
        // built with.
        if (status == Data.GAINT_MODE_STATUS_OPEN) {
            modeAIGaint.transform.Find("lock").gameObject.SetActive(false);
            // Clearing the material makes the image draw with the default material.
            modeAIGaint.transform.Find("image").GetComponent<Image>().material = null;
        }
    }

    void setPlayerGaintStatus() {
        int status = Data.getPlayerGaintModeStatus();

        if (status == Data.GAINT_MODE_STATUS_OPEN) {
            modePlayerGaint.transform.Find("lock").gameObject.SetActive(false);
            modePlayerGaint.transform.Find("image").GetComponent<Image>().material = null;
        } else if (status == Data.GAINT_MODE_STATUS_LOCK) {
            modePlayerGaint.transform.Find("lock").gameObject.SetActive(true);
            modePlayerGaint.transform.Find("image").GetComponent<Button>().interactable = true;
        } else if (status == Data.GAINT_MODE_STATUS_DISABLE) {
            modePlayerGaint.transform.Find("lock").gameObject.SetActive(false);
            modePlayerGaint.transform.Find("image").GetComponent<Button>().interactable = false;
        }
    }

    public void continueGame() {
        SoundManager.instance.playClick();
        Umeng.Analytics.Event("14");
        // Resumes in the mode last saved by selectMode.
        OneLevelMode.mode = Data.getLastGaintMode();
        SceneManager.LoadScene(OneLevelMode.getSceneName());
        // The load completes after this frame, so the flag is in place for the next time this
        // scene loads.
        showLevel = true;
    }

    public void selectLevel() {
        SoundManager.instance.playClick();

        Umeng.Analytics.Event("15");
        setAIGaintStatus();
        setPlayerGaintStatus();
        modeSelect.SetActive(true);
    }

    public void endlessGame() {
        SoundManager.instance.playClick();
        Umeng.Analytics.Event("16");
        SceneManager.LoadScene("OneEndless");
        showLevel = false;
    }

    public void changeCharacter() {
        SoundManager.instance.playClick();
        Umeng.Analytics.Event("12");

        Data.saveCharacterSelectOne(true);
        Data.saveCharacterSelectPath("PrepareOne");
        SceneManager.LoadScene("CharacterSelect");
        showLevel = false;
    }

    public void back() {
        SoundManager.instance.playClick();
        Umeng.Analytics.Event("13");
        SceneManager.LoadScene("Start");
        showLevel = false;
    }

    public void dismissModeSelect() {
        modeSelect.SetActive(false);
    }

    public void dismissLevelSelect() {
        setAIGaintStatus();
        setPlayerGaintStatus();
        levelObj.SetActive(false);
        modeSelect.SetActive(true);
    }

    public void selectMode(int mode) {
        SoundManager.instance.playClick();

        if (mode == OneLevelMode.GAINT_MODE_AI) {
            int status = Data.getAIGaintModeStatus();

            // Buying AI giant mode: with 1500 coins, 1000 is deducted leaving 500, the mode opens
            // and player giant mode moves to locked, so it can be bought next.
            if (status == Data.GAINT_MODE_STATUS_LOCK) {
                if (Data.getCoins() >= ai_gaint_mode_cost) {
                    Data.updateCoins(-ai_gaint_mode_cost);
                    Data.saveAIGaintModeStatus(Data.GAINT_MODE_STATUS_OPEN);
                    setAIGaintStatus();

                    Data.savePlayerGaintModeStatus(Data.GAINT_MODE_STATUS_LOCK);
                    setPlayerGaintStatus();
                }

                // Returns whether or not the purchase went through; a second tap on the now open
                // mode shows its levels.
                return;
            } else {
                Umeng.Analytics.Event("64");
                levelTitle.text = "PATH OF WARRIOR";
            }
        }
        else if (mode == OneLevelMode.GAINT_MODE_PLAYER) {
            int status = Data.getPlayerGaintModeStatus();

            if (status == Data.GAINT_MODE_STATUS_LOCK) {
                if (Data.getCoins() >= player_gaint_mode_cost) {
                    Data.updateCoins(-player_gaint_mode_cost);
                    Data.savePlayerGaintModeStatus(Data.GAINT_MODE_STATUS_OPEN);
                    setPlayerGaintStatus();
                }

                return;
            } else if(status == Data.GAINT_MODE_STATUS_DISABLE)
                return;

            Umeng.Analytics.Event("65");
            levelTitle.text = "GAINT";
        } else if (mode == OneLevelMode.NORMAL) {
            Umeng.Analytics.Event("63");
            levelTitle.text = "CLASSIC";
        }

        // Any mode that passes the checks above, including one matching none of the branches, is
        // stored and used for the level grid.
        OneLevelMode.mode = mode;
        Data.saveLastGaintMode(mode);
        initLevels();
        levelObj.SetActive(true);
        modeSelect.SetActive(false);
    }

    void onLevelClick(int index) {
        SoundManager.instance.playClick();
        OneLevelMode.saveLevelCurrent(index);
        SceneManager.LoadScene(OneLevelMode.getSceneName());

        Dictionary<string, string> expo = new Dictionary<string, string>();
        expo.Add("level", (index + 1) + string.Empty);
        Umeng.Analytics.Event("29", expo);

        showLevel = true;
    }
}
