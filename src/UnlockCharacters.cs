/*
 * Shows a button that starts the character purchase on Android; it hides itself on iPhone and on
 * the Intouch channel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockCharacters : MonoBehaviour {

	void Awake () {
		GetComponent<Button> ().onClick.AddListener (unlock);
		
		if (ChannelManager.channel_current == ChannelManager.CHANNEL.Intouch.ToString ()) {
			gameObject.SetActive (false);
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			gameObject.SetActive (false);
		}
	}

	public void unlock() {
		Umeng.Analytics.Event ("23");
		SoundManager.instance.playClick ();
		// On other platforms a tap only logs the event and plays the click.
		if (Application.platform == RuntimePlatform.Android) {
			IAPMagangerImp.instance.purchaseCharacter ();
		}
	}
}
