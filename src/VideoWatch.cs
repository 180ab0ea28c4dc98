/*
 * Shows a rewarded video ad when tapped and pays 200 coins only when the video finishes, then
 * hides the button. Global.videoShowed records that an ad was offered, so IsReady reports false
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class VideoWatch : MonoBehaviour {

	int rewardQty = 200;

	public static bool IsReady() {
		return Advertisement.IsReady(ChannelManager.getVideoPlacement()) && !Global.videoShowed;
	}

	// Use this for initialization
	void Awake () {
		GetComponent<Button>().onClick.AddListener(videoWatch);

		if (ChannelManager.channel_current == ChannelManager.CHANNEL.Intouch.ToString()) {
			gameObject.SetActive (false);
			// Marking the video as shown keeps IsReady false on this channel.
			Global.videoShowed = true;
		}
	}

	public void videoWatch () {
		SoundManager.instance.playClick ();
		var options = new ShowOptions { resultCallback = HandleShowResult };
		Advertisement.Show (ChannelManager.getVideoPlacement(), options);
		Umeng.Analytics.Event ("36");
		// Set when the ad is shown, so a skipped or failed video also counts as shown.
		Global.videoShowed = true;
	}

	private void HandleShowResult (ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log ("Video completed. User rewarded " + rewardQty + " credits.");
			Data.updateCoins(rewardQty);
			gameObject.SetActive (false);
				Umeng.Analytics.Event ("37");
			break;
		case ShowResult.Skipped:
			Debug.LogWarning ("Video was skipped.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("Video failed to show.");
			break;
		}
	}
}
