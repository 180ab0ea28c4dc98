/*
 * Drives the character picker. Awake loads the character list and the unlocked ids, then Start
 * shows the character saved for the player slot being edited, and the left and right buttons cycle
 * through the list with wrap-around. updateManInfo is the single point that redraws the screen and
 * resyncs currentCharacterIndex from the shown character's id, and the unlock and select buttons
 * act on that index. Unlocking spends coins and refreshes the cached unlock list. Selecting saves
 * the id to player 1 or player 2 and returns to the scene stored by whichever screen opened this
 * one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CharacterSelectManager : MonoBehaviour {
    public Image man;
    public Image country;
    public Text manName;
    public Text coins;

    public GameObject selectBtn;
    public GameObject unlockBtn;

    public Image attackValue;
    public Image defendValue;
    public Image complexValue;

    List<Character> characters;
    int currentCharacterIndex;
    /// <summary>
    /// True when editing player 1's pick, false for player 2; read once in Start from saved data.
    /// </summary>
    bool player1;

    /// <summary>
    /// Cached ids of unlocked characters; it must be refetched after any unlock, since
    /// updateManInfo checks membership here.
    /// </summary>
    List<int> unlockCharacters;

	// Use this for initialization
	void Awake () {
        characters = CharacterManager.getAllCharacter();
        unlockCharacters = Data.getUnlockedCharacters();

        coins.text = Data.getCoins() + string.Empty;

        if(AdsHelper.infos!=null && AdsHelper.infos.character == 1)
            Ads.instance.showInterstitial();

        // The handler is removed again in OnDestroy so the event service holds no reference to a
        // destroyed screen.
        EventService.Instance.GetEvent<MessageImp.UNLOCK_ALL_CHARACTER>().Subscribe(unlockAllCharacter);
	}

    void OnDestroy () {
        EventService.Instance.GetEvent<MessageImp.UNLOCK_ALL_CHARACTER>().Unsubscribe(unlockAllCharacter);
    }

    // Use this for initialization
    void Start () {
        player1 = Data.getCharacterSelectOne();
        Character character = CharacterManager.findCharacterById(player1 ? Data.getCharacterPlayer1() : Data.getCharacterPlayer2());
        updateManInfo(character);
	}

    public void leftCharacter() {
        // Wraps from the first entry to the last: with 10 characters and index 0, the index
        // becomes 10 and characters[9] is shown.
        if(currentCharacterIndex == 0)
            currentCharacterIndex = characters.Count;

        SoundManager.instance.playClick();
        Umeng.Analytics.Event("24");
        updateManInfo(characters[currentCharacterIndex - 1]);
    }

    public void rightCharacter() {
        // Wraps from the last entry to the first: at index Count - 1 the index becomes -1, so
        // characters[0] is shown.
        if(currentCharacterIndex == characters.Count - 1)
            currentCharacterIndex = -1;

        SoundManager.instance.playClick();
        Umeng.Analytics.Event("25");
        updateManInfo(characters[currentCharacterIndex + 1]);
    }

    public void unlockCharacter() {
        SoundManager.instance.playClick();

        int cost = characters[currentCharacterIndex].cost;
        // With too few coins nothing happens apart from the click sound.
        if (Data.getCoins() >= cost) {
            Data.updateCoins(-cost);
            unlockBtn.SetActive(false);
            selectBtn.SetActive(true);
            coins.text = Data.getCoins() + string.Empty;

            Data.unlockCharacter(characters[currentCharacterIndex].id);
            // Refreshed so that browsing back to this character later shows the select button.
            unlockCharacters = Data.getUnlockedCharacters();

            Dictionary<string, string> expo = new Dictionary<string, string>();
            expo.Add("manId", characters[currentCharacterIndex].id + string.Empty);
            Umeng.Analytics.Event("27", expo);
        }
    }

    public void select() {
        SoundManager.instance.playClick();
        int characterId = characters[currentCharacterIndex].id;
        if(player1)
            Data.saveCharacterPlayer1(characterId);
        else
            Data.saveCharacterPlayer2(characterId);

        // back() loads the return scene; Unity performs the load after this frame, so the
        // analytics call below still runs.
        back();

        Dictionary<string, string> expo = new Dictionary<string, string>();
        expo.Add("manId", characterId + string.Empty);
        Umeng.Analytics.Event("26", expo);
    }

    public void back() {
        SoundManager.instance.playClick();
        Umeng.Analytics.Event("22");
        // The return scene is whatever the calling screen stored with saveCharacterSelectPath
        // before opening this one.
        SceneManager.LoadScene(Data.getCharacterSelectPath());
    }

    void updateManInfo(Character character) {
        man.overrideSprite = Resources.Load<Sprite>(character.image);
        country.overrideSprite = Resources.Load<Sprite>(character.country);
        manName.text = character.name;

        // Stats are drawn as fractions of 9: a value of 4.5 fills half the bar and 9 fills it
        // completely.
        attackValue.fillAmount = character.attackValue / 9;
        defendValue.fillAmount = character.defendValue / 9;
        complexValue.fillAmount = character.complexValue / 9;

        // Resyncs the index from the id, so callers can pass a character object rather than an
        // index.
        for (int i = 0; i < characters.Count; i++) {
            if (character.id == characters[i].id) {
                currentCharacterIndex = i;
                break;
            }
        }

        bool find = false;
        foreach (int id in unlockCharacters) {
            if (id == character.id) {
                find = true;
                break;
            }
        }

        // Exactly one of the two buttons is visible: unlock for locked characters, select for
        // unlocked ones.
        unlockBtn.SetActive(!find);
        unlockBtn.transform.Find("Text").GetComponent<Text>().text = "UNLOCK\n" + character.cost + " COINS";

        selectBtn.SetActive(find);
    }

    /// <summary>
    /// Event handler that treats the shown character as unlocked and reloads the unlock list so
    /// later browsing agrees.
    /// </summary>
    void unlockAllCharacter () {
        unlockBtn.SetActive(false);
        selectBtn.SetActive(true);
        unlockCharacters = Data.getUnlockedCharacters();
    }
}
