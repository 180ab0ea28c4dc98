/*
 * Handles a share button. A tap plays a click, pays a one-time coin bonus and picks Chinese or
 * default text and picture by system language. It then caches the picture as a JPEG under
 * persistent data, appends the store link for the current platform and opens the Android share
 * chooser. ShareNative builds the send intent through Unity's Java bridge.
 */
using UnityEngine;
using UnityEngine.UI;

public class Share : MonoBehaviour {

	public Texture2D sharePic;
	public Texture2D sharePicZH;
	public GameObject addCoin;

	bool canAddCoin;

	// Use this for initialization
	void Awake () {
		GetComponent<Button> ().onClick.AddListener (share);
		// Whether the share bonus is still available; the addCoin object marks it on screen.
		canAddCoin = Data.getAddCoinShare ();
		if (addCoin != null) {
			addCoin.SetActive (canAddCoin);
		}
	}
	
	public void share() {
		Umeng.Analytics.Event ("6");
		SoundManager.instance.playClick ();

		// The bonus is paid on tap, before sharing is attempted, and the flags keep later taps
		// from paying again.
		if (canAddCoin) {
			canAddCoin = false;
			Data.updateCoins (200);
			Data.saveAddCoinShare (true);
			if (addCoin != null) {
				addCoin.SetActive (false);
			}
		}

		Texture2D sharePic_current = sharePic;
		string saveFileName = string.Empty;
		string shareText = string.Empty;

		string language = Application.systemLanguage.ToString ();
		// Both the simplified and the generic Chinese system languages choose the Chinese text,
		// picture and file name.
		if (language == "ChineseSimplified" || language == "Chinese") {
			shareText = "推荐一款混合高难度和真实物理的人偶格斗游戏！超炫的玩法和动作特技，12个英雄任意选，只需摇杆即可控制！可以双人对战哦！下载地址:";
			sharePic_current = sharePicZH;
			saveFileName = "/shareZH.jpg";
		} else {
			sharePic_current = sharePic;
			saveFileName = "/share.jpg";
			shareText = "I found an addictive beat em up game with hardcore and realistic physics game play. So cool! Get it for free:";
		}

		string savePath = Application.persistentDataPath + saveFileName;	
		// The JPEG is written only when it is missing, so a changed texture is not picked up while
		// the old file exists.
		if(!System.IO.File.Exists(savePath)){
			byte[] textureBytes = sharePic_current.EncodeToJPG();
			System.IO.File.WriteAllBytes(savePath, textureBytes);
		}

		// On other platforms the text gets no link.
		if (Application.platform == RuntimePlatform.Android) {
			shareText += "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID";
		} else  if (Application.platform == RuntimePlatform.IPhonePlayer) {
			shareText += "https://itunes.apple.com/app/dawosa-paper-warriors/idYOUR_APP_ID?mt=8";
		}
		ShareNative (shareText, savePath, "", "");
	}

	/// <summary>
	/// Builds an ACTION_SEND intent that carries the JPEG as a file URI in EXTRA_STREAM and the
	/// text in EXTRA_TEXT. It wraps the intent in a chooser titled with subject and starts it from
	/// Unity's current activity.
	/// </summary>
	public void ShareNative(string shareText, string imagePath, string url, string subject = "")
	{
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");

		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);

		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);        

		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);

		currentActivity.Call ("startActivity", jChooser);
	}
}
