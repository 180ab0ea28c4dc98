/*
 * Button handler that logs a click and, on Android only, opens the store page for the running
 * application's identifier.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MoreApp : MonoBehaviour {

    void Awake() {
        GetComponent<Button>().onClick.AddListener(moreApp);
    }

	public void moreApp() {

        Umeng.Analytics.Event("7");
        SoundManager.instance.playClick();

        if(Application.platform == RuntimePlatform.Android)
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
	}
}
