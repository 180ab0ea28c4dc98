/*
 * Holds the distribution channel and the ad and analytics setup for it. The static constructor
 * fills the per-channel interstitial IDs and rewarded-video placements and presets channel_current
 * to taptap. start maps the launch channel to channel_current, starts analytics and starts Ads for
 * the platform. getVideoPlacement reads the video map with channel_current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChannelManager {
	public enum CHANNEL {
		Intouch
	}

	public const string channel = channel_official;

	public const string channel_official = "official";
	public const string channel_mob = "mob";
	public const string channel_andy =  "corpandy"; 
	public const string channel_taptap =  "taptap";
	public const string channel_other =  "other";
	public const string channel_intouch= "Intouch";
	public const string channel_deluxe = "Deluxe";
	public static string channel_current ;
	public static string ads_key;

	private static Dictionary<string,string> insertAdsId = new Dictionary<string, string> ();
	private static Dictionary<string,string> videoAdsId = new Dictionary<string, string> ();

	static ChannelManager(){
		channel_current = channel_taptap;
		ads_key = channel_official;
		insertAdsId.Add (channel_official,"YOUR_ADMOB_INTERSTITIAL_ID_OFFICIAL");
		insertAdsId.Add (channel_andy,"YOUR_ADMOB_INTERSTITIAL_ID_ANDY");
		insertAdsId.Add (channel_mob,"YOUR_ADMOB_INTERSTITIAL_ID_MOB");
		insertAdsId.Add (channel_deluxe,"YOUR_ADMOB_INTERSTITIAL_ID_DELUXE");

		videoAdsId.Add (channel_official,"rewardedVideo");
		videoAdsId.Add (channel_andy,"rewardedVideoAndy");
		videoAdsId.Add (channel_mob,channel_mob);
		videoAdsId.Add (channel_deluxe,"rewardedVideo");
	}

	public static void start(string channel){
		// taptap and other fall back to official for ad lookups.
		if (channel == channel_taptap || channel == channel_other) {
			channel_current = channel_official;
		} else {
			channel_current = channel;
		}
		if (Application.platform == RuntimePlatform.Android) {
			Umeng.Analytics.StartWithAppKeyAndChannelId ("YOUR_UMENG_ANDROID_APP_KEY", channel);
			// The key check uses the passed channel, not channel_current. taptap and other are not
			// keys, so on Android they start no interstitial.
			if (insertAdsId.ContainsKey (channel)) {
				string adsId = insertAdsId[channel_current];
				if (channel == channel_deluxe) {
					ads_key = channel_deluxe;
					// For Deluxe, Random.Range(0,2) returns 0 or 1, so about half of launches use
					// the official ID and official ads_key instead.
					if(UnityEngine.Random.Range(0,2) == 0){
						adsId = insertAdsId[channel_official];
						ads_key = channel_official;
					}
					Debug.LogError("Deluxe ads:"+ads_key);
				}
				Ads.AdsInfo info = new Ads.AdsInfo(string.Empty,adsId,string.Empty);
				Ads.instance.start (info);
			}
		}else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Umeng.Analytics.StartWithAppKeyAndChannelId ("YOUR_UMENG_IOS_APP_KEY", channel);
			Ads.AdsInfo info = new Ads.AdsInfo(string.Empty,"YOUR_ADMOB_INTERSTITIAL_ID_IOS",string.Empty);
			Ads.instance.start (info);
		}

	}

	/// <summary>
	/// Example: channel_current mob gives "mob". Before start runs, channel_current is taptap,
	/// which is not a key, so the result is empty.
	/// </summary>
	public static string getVideoPlacement(){		
		if (!videoAdsId.ContainsKey (channel_current)) {
			return string.Empty;
		}
		return videoAdsId [channel_current];
	}
}
