/*
 * Opens the game's social page in the browser; when the system language is Chinese, the button
 * uses a different icon and link.
 */
using UnityEngine;
using UnityEngine.UI;

public class fb : MonoBehaviour {

	void Awake () {
		GetComponent<Button>().onClick.AddListener(goFb);

		string language = Application.systemLanguage.ToString ();
		if (language == "ChineseSimplified" || language == "Chinese") {
			// overrideSprite replaces the displayed sprite without changing the Image's own
			// sprite.
			GetComponent<Image> ().overrideSprite = Resources.Load<Sprite> ("Image/Start/weibo");
		}
	}

	public void goFb () {
		Umeng.Analytics.Event ("5");
		SoundManager.instance.playClick ();
		string language = Application.systemLanguage.ToString ();
		if (language == "ChineseSimplified" || language == "Chinese") {
			Application.OpenURL ("http://weibo.com/u/1000000000");
		} else {
			Application.OpenURL ("https://www.facebook.com/MelneZa");
		}
	}
}
