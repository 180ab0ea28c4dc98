/*
 * Two-player hub that shows both players' character heads and loads the PVP or two-player endless
 * scene. The two change buttons differ only in which player slot the character screen edits, and
 * both set this scene as the place to return to.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PrepareTwoController : MonoBehaviour {

    public CircleImage man1;
    public CircleImage man2;

	// Use this for initialization
	void Awake () {
        // Uses the head image, not the full portrait the other screens load.
        man1.overrideSprite = Resources.Load<Sprite>(CharacterManager.findCharacterById(Data.getCharacterPlayer1()).head);
        man2.overrideSprite = Resources.Load<Sprite>(CharacterManager.findCharacterById(Data.getCharacterPlayer2()).head);

        if (AdsHelper.infos != null && AdsHelper.infos.two == 1)
            Ads.instance.showInterstitial();
	}

    public void pvp() {
        Umeng.Analytics.Event("20");
        SceneManager.LoadScene("PVP");
    }

    public void twoEndless() {
        Umeng.Analytics.Event("21");
        SceneManager.LoadScene("TwoEndless");
    }

    public void changeCharacter1() {
        Umeng.Analytics.Event("17");
        Data.saveCharacterSelectOne(true);
        Data.saveCharacterSelectPath("PrepareTwo");
        SceneManager.LoadScene("CharacterSelect");
    }

    public void changeCharacter2() {
        Umeng.Analytics.Event("18");
        Data.saveCharacterSelectOne(false);
        Data.saveCharacterSelectPath("PrepareTwo");
        SceneManager.LoadScene("CharacterSelect");
    }

    public void back() {
        Umeng.Analytics.Event("19");
        SceneManager.LoadScene("Start");
    }
}
