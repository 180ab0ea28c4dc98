/*
 * Level picker for single player. Awake shows player one's character, then for each level button
 * shows either its unlocked or its locked child, depending on whether the level index is in the
 * unlocked list. It wires clicks only on unlocked levels. A click stores the chosen level and
 * loads the scene for the current level mode.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelectController : MonoBehaviour {
    public List<GameObject> levels;

    public Image man;
    public Image country;
    public Text name;

    List<int> unlockedLevels;

	// Use this for initialization
	void Awake () {
        Character character = CharacterManager.findCharacterById(Data.getCharacterPlayer1());
        man.overrideSprite = Resources.Load<Sprite>(character.image);
        country.overrideSprite = Resources.Load<Sprite>(character.country);
        name.text = character.name;

        unlockedLevels = OneLevelMode.getUnlockedLevels();

        for (int i = 0; i < levels.Count; i++) {
            GameObject unlock = levels[i].transform.Find("unlock").gameObject;
            GameObject locked = levels[i].transform.Find("lock").gameObject;

            // Level indices in the list are zero-based and match positions in levels.
            bool find = unlockedLevels.Contains(i);
            unlock.SetActive(find);
            locked.SetActive(!find);

            if (find) {
                // Copied per iteration so each listener captures its own level index instead of
                // the shared loop variable.
                int index = i;
                unlock.GetComponent<Button>().onClick.AddListener(() => {
                    onLevelClick(index);
                });
            }
        }

        if (AdsHelper.infos != null && AdsHelper.infos.level == 1)
            Ads.instance.showInterstitial();
	}

    void onLevelClick(int index) {
        SoundManager.instance.playClick();
        OneLevelMode.saveLevelCurrent(index);
        SceneManager.LoadScene(OneLevelMode.getSceneName());

        Dictionary<string, string> expo = new Dictionary<string, string>();
        // Analytics reports levels one-based: index 0 is sent as 1.
        expo.Add("level", (index + 1) + string.Empty);
        Umeng.Analytics.Event("29", expo);
    }

    public void changeCharacter() {
        SoundManager.instance.playClick();

        Data.saveCharacterSelectOne(true);
        // Makes the character screen's back and select return here.
        Data.saveCharacterSelectPath("LevelSelect");
        SceneManager.LoadScene("CharacterSelect");
    }

    public void back() {
        SoundManager.instance.playClick();
        Umeng.Analytics.Event("28");
        SceneManager.LoadScene("PrepareOne");
    }
}
