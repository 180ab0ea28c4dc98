/*
 * Bridges to Java methods on the current Android activity for loading and showing interstitials,
 * and receives status strings back through onInterstitialStatusChange. It only works on Android,
 * since every call goes through AndroidJavaClass.
 */
using UnityEngine;

public class TencentAds : MonoBehaviour
{
	public class AdsEvent
	{
		public const string Ready = "ready";
		public const string Fail = "fail";
		public const string close = "close";
		public const string open= "open";
	}
	public delegate void onTencentAdsInterstitialEvent(string eventName);
	public event onTencentAdsInterstitialEvent onInterstitialEvent;


	private const string  objectName = "TencentAds";
	public static TencentAds instance = null;

	private bool interstitialReady = false;

	static TencentAds()
	{
		GameObject gameObject = new GameObject(objectName);
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		instance = gameObject.AddComponent<TencentAds>();
	}

	public void init(string appkey,string bannerID ,string interstitialID){
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		// objectName is the same name the static constructor gives the GameObject holding this
		// component.
		jo.Call("initTencentAds",appkey,bannerID,interstitialID,objectName);
	}

	public void loadInterstitial(){
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("loadTencentInterstitial");
	}

	public void showInterstitial(){
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("showTencentInterstitial");
	}

	/// <summary>
	/// Only "ready" marks an ad as available; any other status, including "open", clears it, so an
	/// ad cannot be shown twice. The flag is updated before subscribers are told, so they see the
	/// current readiness.
	/// </summary>
	public void onInterstitialStatusChange(string status){
		Debug.LogError("onInterstitialStatusChanged:" + status);

		if (status == "ready") {
			interstitialReady = true;
		} else {
			interstitialReady = false;
		}
		if (onInterstitialEvent != null)
		{
			onInterstitialEvent(status);
		}
	}


	public bool isInterstitialReady() {
		return interstitialReady;
	}
}
