/*
 * Options screen. Start copies the saved music, sound and left-controller settings into three
 * toggles. It then attaches handlers that play a click, log the new value and save it, and for
 * music and sound they also tell the sound manager to apply it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OptionsController : MonoBehaviour {

    public Toggle music;
    public Toggle sound;
    public Toggle controllerLeft;

	// Use this for initialization
	void Awake () {
        if(AdsHelper.infos!=null && AdsHelper.infos.option == 1)
            Ads.instance.showInterstitial();
	}

    // Use this for initialization
    void Start () {
        // The toggles are set before the handlers are attached, so loading saved values does not
        // save, log or play a click.
        music.isOn = Data.getMusicOn();
        sound.isOn = Data.getSoundOn();
        controllerLeft.isOn = Data.getControllLeft();

        music.onValueChanged += (bool on) => {
            SoundManager.instance.playClick();
            Dictionary<string, string> expo = new Dictionary<string, string>();
            expo.Add("on", on + string.Empty);
            Umeng.Analytics.Event("9", expo);

            Data.saveMusicOn(on);
            // Applied at once so the change is heard without leaving the screen.
            SoundManager.instance.updateMusic();
        };

        sound.onValueChanged += (bool on) => {
            SoundManager.instance.playClick();
            Dictionary<string, string> expo = new Dictionary<string, string>();
            expo.Add("on", on + string.Empty);
            Umeng.Analytics.Event("10", expo);

            Data.saveSoundOn(on);
            SoundManager.instance.updateSound();
        };

        controllerLeft.onValueChanged += (bool on) => {
            SoundManager.instance.playClick();
            Dictionary<string, string> expo = new Dictionary<string, string>();
            expo.Add("on", on + string.Empty);
            Umeng.Analytics.Event("11", expo);

            // Only saved here; nothing on this screen applies it.
            Data.saveControllLeft(on);
        };
	}

    public void back() {
        SoundManager.instance.playClick();
        SceneManager.LoadScene("Start");
    }
}
