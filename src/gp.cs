/*
 * Opens this app's store page: on Android it is built from Application.identifier, and on iPhone
 * it uses a fixed link. Other platforms only play the click.
 */
using UnityEngine;
using UnityEngine.UI;

public class gp : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		GetComponent<Button>().onClick.AddListener(goGP);
	}
	
	public void goGP () {
		Umeng.Analytics.Event ("4");
		SoundManager.instance.playClick ();
		if (Application.platform == RuntimePlatform.Android) {
			Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
		} else  if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL("https://itunes.apple.com/app/dawosa-paper-warriors/idYOUR_APP_ID?mt=8");
		}
	}
}
