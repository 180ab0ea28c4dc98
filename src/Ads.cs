/*
 * Picks one interstitial ad network per run and routes banner and interstitial calls to it. The
 * static constructor creates a persistent GameObject holding the only Ads component, so
 * Ads.instance exists before start runs. On Android with a Chinese system language, start goes
 * straight to TencentAds. Otherwise it downloads a JSON config, or falls back to the PlayerPrefs
 * copy, and onResponse matches the device country against the admob and fb lists. The static event
 * handlers reload ads after close or failure, and after a close they restore the Time.timeScale
 * saved in showInterstitial.
 */
using AudienceNetwork;
using UnityEngine;
using System.Collections;
using System;

public class Ads : MonoBehaviour
{
	public class AdsInfo
	{
		public string admobBannerId;
		public string admobInterstitialId;
		public string fbInterstitialId;

		public AdsInfo(string admobBannerId, string admobInterstitialId, string fbInterstitialId)
		{
			this.admobBannerId = admobBannerId;
			this.admobInterstitialId = admobInterstitialId;
			this.fbInterstitialId = fbInterstitialId;
		}
	}

	[Serializable]
	private class AdsConfig
	{
		/// <summary>
		/// Used only when the country is in neither list; 0 selects admob, 1 selects fb, and any
		/// other value starts no network.
		/// </summary>
		public int defaultAds;
		public string[] admob;
		public string[] fb;
	}

	[Serializable]
	private class AdsConfigInfo
	{
		public AdsConfig adconfig;
	}

	private const string key_cache = "ads_cache";

	private const int ADS_TYPE_ADMOB = 0;
	private const int ADS_TYPE_FB = 1;
	/// <summary>
	/// Decides which branch showBanner and showInterstitial take; it is set together with the
	/// matching start call.
	/// </summary>
	private int adsType = ADS_TYPE_ADMOB;

	/// <summary>
	/// Set before any SDK call; while false, showBanner and showInterstitial do nothing.
	/// </summary>
	private bool inited = false;
	private InterstitialAd interstitialAd = null;
	public static Ads instance;
	private AdsInfo adsInfo;

	/// <summary>
	/// Set by the load delegate and cleared just before Show, so one loaded ad is shown at most
	/// once.
	/// </summary>
	private bool fbAdsLoaded = false;

	public bool no_ads;
	public static bool isAdmobShowing = false;
	/// <summary>
	/// Static because the static close handlers restore it without an instance.
	/// </summary>
	private static float lastTimeScale;
	private bool isChinese=false;
	static Ads()
	{
		GameObject gameObject = new GameObject("Ads");
		DontDestroyOnLoad(gameObject);
		instance = gameObject.AddComponent<Ads>();
	}


	/// <summary>
	/// Call once: each call to a start method subscribes its handlers again with +=, so repeated
	/// calls would run every handler several times per event.
	/// </summary>
	public void start(AdsInfo info)
	{
		String lan = Application.systemLanguage.ToString();
		if (lan == "ChineseSimplified" || lan == "Chinese") {
			if (Application.platform == RuntimePlatform.Android) {
				isChinese = true;
				this.inited = true;
				TencentAds.instance.init ("YOUR_TENCENT_APP_ID", string.Empty, "YOUR_TENCENT_INTERSTITIAL_ID");
				TencentAds.instance.onInterstitialEvent += onTencentInterstitialEvent;
				TencentAds.instance.loadInterstitial ();
				return;
			}
		}
		adsInfo = info;
		StartCoroutine(GET(new Action<string>(onResponse)));
	}
	private IEnumerator GET(Action<string> action)
	{
		WWW request = new WWW("http://api.melneza.com/ads/data/adconfig.json");
		yield return request;
		// A failed download falls back to the last config saved by a successful one; with no saved
		// config, admob is used.
		if (request.error != null)//if fail load cache
		{
			string config_text = PlayerPrefs.GetString(key_cache, null);
			if (config_text == null)
			{
				requestFail();
			}
			else
			{
				action(config_text);
			}
		}
		else
		{
			// Caching before parsing means a response that later fails to parse is still saved and
			// reused offline.
			PlayerPrefs.SetString(key_cache, request.text);
			action(request.text);
		}
	}

	private void onResponse(string result)
	{
		try
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				AdsConfigInfo info = JsonUtility.FromJson<AdsConfigInfo>(result);
				string country = AndroidAPI.getCountry();
				bool find = false;
				// The admob list is searched first, so a country listed in both lists goes to
				// admob. For example, country "de" matches an entry "DE" because both sides are
				// lowercased.
				for (int i = 0; i < info.adconfig.admob.Length; i++)
				{
					string c = info.adconfig.admob[i];
					if (c.ToLower() == country.ToLower())
					{
						find = true;
						adsType = ADS_TYPE_ADMOB;
						startAdmob(adsInfo.admobBannerId, adsInfo.admobInterstitialId);
						break;
					}
				}
				if (!find)
				{
					for (int i = 0; i < info.adconfig.fb.Length; i++)
					{
						string c = info.adconfig.fb[i];
						if (c.ToLower() == country.ToLower())
						{
							find = true;
							adsType = ADS_TYPE_FB;
							startFB(adsInfo.fbInterstitialId);
							break;
						}
					}
				}
				if (!find)
				{
					// With defaultAds = 2, neither branch runs, inited stays false, and no ads are
					// ever shown.
					adsType = info.adconfig.defaultAds;
					if (adsType == ADS_TYPE_FB)
					{
						startFB(adsInfo.fbInterstitialId);
					}
					else if (adsType == ADS_TYPE_ADMOB)
					{
						startAdmob(adsInfo.admobBannerId, adsInfo.admobInterstitialId);
					}
				}
			}
			else
			{
				requestFail();
			}

		}
		catch (Exception)
		{
			// A malformed config, a missing list or a null country all end up here and select
			// admob.
			requestFail();
		}

	}

	private void requestFail()
	{
		adsType = ADS_TYPE_ADMOB;
		startAdmob(adsInfo.admobBannerId, adsInfo.admobInterstitialId);
	}

	private void startAdmob(string bannerId, string interstitialId)
	{
		this.inited = true;
		admob.Admob.Instance().initAdmob(bannerId, interstitialId);
		admob.Admob.Instance().bannerEventHandler += onBannerEvent;
		admob.Admob.Instance().interstitialEventHandler += onInterstitialEvent;
		admob.Admob.Instance().loadInterstitial();
	}

	private void startFB(string interstitialId)
	{
		this.inited = true;
		interstitialAd = new InterstitialAd(interstitialId);
		interstitialAd.Register(instance.gameObject);

		// Set delegates to get notified on changes or when the user interacts with the ad.
		interstitialAd.InterstitialAdDidLoad = delegate ()
		{
			Debug.Log("fb Interstitial ad loaded.");
			fbAdsLoaded = true;

			EventService.Instance.GetEvent<Messages.ADS_INTERSTITIAL_LOADED>().Publish();
		};

		// A failed load starts a new load right away, with no delay between attempts.
		interstitialAd.InterstitialAdDidFailWithError = delegate (string error)
		{
			Debug.Log("fb Interstitial ad failed to load with error: " + error);
			interstitialAd.LoadAd();
		};

		interstitialAd.interstitialAdDidClose = delegate ()
		{
			Debug.Log("fb Interstitial ad closed.");
			interstitialAd.LoadAd();
		};

		// Initiate the request to load the ad.
		interstitialAd.LoadAd();
	}


	public void showBanner(int adPosition)
	{
		// Only the admob branch shows a banner; with fb selected, this call does nothing.
		if (inited && !no_ads)
		{
			if (adsType == ADS_TYPE_ADMOB)
			{
				admob.Admob.Instance().showBannerRelative(admob.AdSize.Banner, adPosition, 0, "defaultBanner");
			}
			else if (adsType == ADS_TYPE_FB)
			{
			}
		}
	}

	public void showInterstitialDelay(float delay)
	{
		// Invoke looks the method up by its name string, so renaming showInterstitial would stop
		// the delayed call without any compile error.
		Invoke ("showInterstitial", delay);
	}

	public void showInterstitial()
	{
		if (inited && !no_ads)
		{
			if (isChinese) {
				if (TencentAds.instance.isInterstitialReady()) {
					Umeng.Analytics.Event ("tencent");
					isAdmobShowing = true;
					// The scale is saved while the ad opens; the close handler puts it back.
					lastTimeScale = Time.timeScale;
					TencentAds.instance.showInterstitial ();
				}
				return;
			}
			if (adsType == ADS_TYPE_ADMOB)
			{
				if (admob.Admob.Instance().isInterstitialReady())
				{
					admob.Admob.Instance().showInterstitial();
					isAdmobShowing = true;
					lastTimeScale = Time.timeScale;
					if (ChannelManager.channel_current == "Deluxe") {
						Umeng.Analytics.Event ("1official_"+ChannelManager.ads_key);
					} else {
						Umeng.Analytics.Event ("1official");
					}
				}


			}
			else if (adsType == ADS_TYPE_FB)
			{
				if (fbAdsLoaded)
				{
					fbAdsLoaded = false;
					interstitialAd.Show();
					if (ChannelManager.channel_current== "Deluxe") {
						Umeng.Analytics.Event ("2official_"+ChannelManager.ads_key);
					} else {
						Umeng.Analytics.Event ("2official");
					}
				}
			}
		}
	}

	private static void onTencentInterstitialEvent(string eventName) {
		if (eventName.Equals(TencentAds.AdsEvent.Ready))
		{
			EventService.Instance.GetEvent<Messages.ADS_INTERSTITIAL_LOADED>().Publish();
		}
		else if (eventName.Equals(TencentAds.AdsEvent.close))
		{
			isAdmobShowing = false;
			Time.timeScale = lastTimeScale;
			TencentAds.instance.loadInterstitial();
		}
		else if (eventName.Equals(TencentAds.AdsEvent.Fail))
		{
			TencentAds.instance.loadInterstitial();
		}
	}
	/// <summary>
	/// The admob interstitial events arrive here by name; closing resets the showing flag, restores
	/// the time scale and preloads the next ad.
	/// </summary>
	private static void onInterstitialEvent(string eventName, string msg)
	{
		Debug.LogError("handler onAdmobEvent---" + eventName + "   " + msg);
		if (eventName.Equals(admob.AdmobEvent.onAdLoaded))
		{
			EventService.Instance.GetEvent<Messages.ADS_INTERSTITIAL_LOADED>().Publish();
		}
		else if (eventName.Equals(admob.AdmobEvent.onAdClosed))
		{
			isAdmobShowing = false;
			Time.timeScale = lastTimeScale;
			admob.Admob.Instance().loadInterstitial();
		}
		else if (eventName.Equals(admob.AdmobEvent.onAdFailedToLoad))
		{
			admob.Admob.Instance().loadInterstitial();
		}
	}

	private static void onBannerEvent(string eventName, string msg)
	{
		Debug.LogError("handler onAdmobBannerEvent---" + eventName + "   " + msg);
		if (eventName.Equals(admob.AdmobEvent.onAdLoaded))
		{
			EventService.Instance.GetEvent<Messages.ADS_BANNER_LOADED>().Publish();
		}
	}
}
