/*
 * Exercises the ad layer through the test host. Start swaps in a fresh Ads component for a country
 * and reports which interstitial network took its placement id. The facts then drive
 * interstitials, the rewarded video button, analytics start-up and the demo scene. Serving,
 * removing or never serving a Web route is how each case steers the code, and analytics events are
 * read back through Events in the order they were logged.
 */
using System.Collections.Generic;
using AudienceNetwork;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs S1, S2, S3, S6, S10 and S11: ads, the rewarded video, analytics and the demo.</summary>
public class AdsTests : GameTest
{
	/// <summary>
	/// Requested when Ads starts; serving a body here or removing the route decides whether a
	/// remote choice of network exists.
	/// </summary>
	const string AdConfig = "http://api.melneza.com/ads/data/adconfig.json";
	/// <summary>
	/// Requested by loadPageAdsConfig; each key turns one page's interstitial on (1) or off (0).
	/// </summary>
	const string PageConfig = "http://ads-config.example/api/adcontrol.json";

	/// <summary>
	/// Shared singleton whose counters and ids outlive each Start, so facts compare against values
	/// read beforehand.
	/// </summary>
	static admob.Admob Admob { get { return admob.Admob.Instance(); } }

	/// <summary>
	/// Gives every started Ads ids no earlier call used (the third call passes "ad3"), so a
	/// matching id can only come from the newest start.
	/// </summary>
	static int started;

	/// <summary>A new Ads object started for the country; answers the network it picked.</summary>
	static string Start(string country)
	{
		AndroidJavaObject.country = country;
		// Assigning Ads.instance first makes the static calls later in each fact reach this new
		// component.
		Ads ads = Ads.instance = Ads.instance.gameObject.AddComponent<Ads>();
		string id = "ad" + ++started;
		ads.start(new Ads.AdsInfo("banner", id, id));
		// One 20 ms frame lets the config request return and the network be picked before the
		// fields are read.
		Engine.Run(0.02f);
		// A placement id equal to this call's id means the fb path was picked; otherwise the Admob
		// interstitial id is checked, and no match gives "none".
		InterstitialAd fb = (InterstitialAd)Field(ads, "interstitialAd");
		if (fb != null && fb.placementId == id) return "fb";
		return Admob.interstitialId == id ? "admob" : "none";
	}

	[Fact]
	public void S1_TheAdNetworkFollowsTheCountryTheConfigAndTheCache()
	{
		Assert.Equal("admob", Start("US"));
		// "us" and "FR" still match the country codes of the other case passed below, and DE, in
		// neither list, is expected on fb.
		Web.Serve(AdConfig, "{\"adconfig\":{\"defaultAds\":1,\"admob\":[\"us\"],\"fb\":[\"FR\"]}}");
		Assert.Equal("admob", Start("US"));
		Assert.Equal("fb", Start("fr"));
		Assert.Equal("fb", Start("DE"));
		// Without the route the next request gets a 404, yet DE still maps to fb, so the earlier
		// config keeps applying.
		Web.routes.Remove(AdConfig);
		Assert.Equal("fb", Start("DE"));
		// On an iPhone admob is expected even for FR, which the config sends to fb on Android.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Assert.Equal("admob", Start("FR"));

		Application.platform = RuntimePlatform.Android;
		Application.systemLanguage = SystemLanguage.ChineseSimplified;
		// A Chinese system language must make no web request and go through the Tencent calls on
		// the activity instead.
		int requests = Web.requests.Count;
		Assert.Equal("none", Start("CN"));
		Assert.Equal(requests, Web.requests.Count);
		Assert.Contains("currentActivity.initTencentAds(YOUR_TENCENT_APP_ID, , YOUR_TENCENT_INTERSTITIAL_ID, TencentAds)", AndroidJavaObject.calls);
		Assert.Contains("currentActivity.loadTencentInterstitial()", AndroidJavaObject.calls);
	}

	[Fact]
	public void S2_InterstitialsShowWhenLoadedAndGiveTheTimeBack()
	{
		int loaded = 0;
		System.Action onLoaded = () => loaded++;
		// The subscription lives on the shared EventService, so it is removed before the method
		// moves on.
		EventService.Instance.GetEvent<Messages.ADS_INTERSTITIAL_LOADED>().Subscribe(onLoaded);
		Ads.instance.showInterstitial();
		Start("US");
		Assert.True(loaded > 0);
		int shown = Admob.shownInterstitials;
		// The time scale in force when the ad opens is restored on close: it is zeroed while
		// showing and comes back as 0.4.
		Time.timeScale = 0.4f;
		Ads.instance.showInterstitial();
		Ads.instance.showInterstitial();
		Assert.Equal(shown + 1, Admob.shownInterstitials);
		Assert.True(Ads.isAdmobShowing);
		Assert.Equal(new List<string> { "1official" }, Events);
		Time.timeScale = 0;
		Admob.closeInterstitial();
		Assert.False(Ads.isAdmobShowing);
		Assert.Equal(0.4f, Time.timeScale);
		// Both a close and a failed load leave an interstitial ready again.
		Assert.True(Admob.isInterstitialReady());
		Admob.failInterstitial();
		Assert.True(Admob.isInterstitialReady());
		EventService.Instance.GetEvent<Messages.ADS_INTERSTITIAL_LOADED>().Unsubscribe(onLoaded);

		Time.timeScale = 1;
		// With a one second delay nothing shows at 0.9 s and the show lands by 1.1 s.
		Ads.instance.showInterstitialDelay(1);
		Engine.Run(0.9f);
		Assert.Equal(shown + 1, Admob.shownInterstitials);
		Engine.Run(0.2f);
		Assert.Equal(shown + 2, Admob.shownInterstitials);
		Admob.bannerShown = false;
		Ads.instance.showBanner(0);
		Assert.True(Admob.bannerShown);

		// Empty lists with defaultAds 1 put US on fb, where a second show waits for
		// interstitialAdDidClose.
		Web.Serve(AdConfig, "{\"adconfig\":{\"defaultAds\":1,\"admob\":[],\"fb\":[]}}");
		Start("US");
		InterstitialAd fb = (InterstitialAd)Field(Ads.instance, "interstitialAd");
		Ads.instance.showInterstitial();
		Ads.instance.showInterstitial();
		Assert.Equal(1, fb.shown);
		Assert.Contains("2official", Events);
		fb.interstitialAdDidClose();
		Ads.instance.showInterstitial();
		Assert.Equal(2, fb.shown);
	}

	[Fact]
	public void S2_ChineseInterstitialsGoThroughTencent()
	{
		Application.systemLanguage = SystemLanguage.Chinese;
		Start("CN");
		// Before the activity reports "ready", no show call is made.
		Ads.instance.showInterstitial();
		Assert.DoesNotContain("currentActivity.showTencentInterstitial()", AndroidJavaObject.calls);
		TencentAds.instance.onInterstitialStatusChange("ready");
		Time.timeScale = 0.4f;
		Ads.instance.showInterstitial();
		Assert.Contains("currentActivity.showTencentInterstitial()", AndroidJavaObject.calls);
		Assert.Contains("tencent", Events);
		Assert.True(Ads.isAdmobShowing);
		Time.timeScale = 1;
		// Cleared first so the only call seen after "close" is the reload of the next
		// interstitial.
		AndroidJavaObject.calls.Clear();
		TencentAds.instance.onInterstitialStatusChange("close");
		Assert.False(Ads.isAdmobShowing);
		Assert.Equal(0.4f, Time.timeScale);
		Assert.Contains("currentActivity.loadTencentInterstitial()", AndroidJavaObject.calls);
	}

	[Fact]
	public void S3_ThePageConfigLoadsOnceAndEachFlagShowsItsPage()
	{
		AdsHelper.instance.loadPageAdsConfig();
		Engine.Run(0.02f);
		// The 404 leaves infos null, so a later call may retry.
		Assert.Null(AdsHelper.infos);
		Web.Serve(PageConfig, "{\"one\":1,\"two\":0,\"option\":1,\"level\":1,\"character\":0,\"home\":0,\"restart\":1}");
		AdsHelper.instance.loadPageAdsConfig();
		Engine.Run(0.02f);
		AdsHelper.instance.loadPageAdsConfig();
		Engine.Run(0.02f);
		// Three loads make two requests, the failed one and the first success; once infos is
		// filled nothing more is fetched.
		Assert.Equal(2, Web.requests.FindAll(r => r == PageConfig).Count);
		Start("US");

		// Counts shows caused by one page, then closes the ad so an open one does not block the
		// next page.
		int Shows(System.Action page)
		{
			int before = Admob.shownInterstitials;
			page();
			Admob.closeInterstitial();
			return Admob.shownInterstitials - before;
		}
		Assert.Equal(1, Shows(() => Build<PrepareOneController>()));
		Assert.Equal(0, Shows(() => Build<PrepareTwoController>()));
		Assert.Equal(1, Shows(() => Build<OptionsController>()));
		Assert.Equal(1, Shows(() => Build<LevelSelectController>()));
		Assert.Equal(0, Shows(() => Build<CharacterSelectManager>()));
		OneLevelGameManager game = Build<OneLevelGameManager>();
		// The restart flag covers replay(true) only.
		Assert.Equal(0, Shows(() => game.replay(false)));
		Assert.Equal(1, Shows(() => game.replay(true)));
	}

	[Fact]
	public void S6_AFinishedVideoPaysOnceAndHidesItsButton()
	{
		// The Button is added inside wire so it exists before VideoWatch wakes.
		VideoWatch Button() => Build<VideoWatch>(v => v.gameObject.AddComponent<Button>());
		// A skipped video shows once but pays nothing and keeps the button; IsReady stays false
		// until Global.videoShowed is cleared.
		Advertisement.result = ShowResult.Skipped;
		VideoWatch video = Button();
		Assert.True(VideoWatch.IsReady());
		video.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(new List<string> { "rewardedVideo" }, Advertisement.shown);
		Assert.Equal(0, Data.getCoins());
		Assert.True(video.gameObject.activeSelf);
		Assert.False(VideoWatch.IsReady());

		Global.videoShowed = false;
		Advertisement.result = ShowResult.Finished;
		video.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(200, Data.getCoins());
		Assert.False(video.gameObject.activeSelf);
		Assert.Equal(new List<string> { "36", "37", "36" }, Events);

		Global.videoShowed = false;
		// On intouch a fresh button starts hidden and no video is ready; mob gets its own
		// placement and taptap stays not ready.
		ChannelManager.channel_current = ChannelManager.channel_intouch;
		Assert.False(Button().gameObject.activeSelf);
		Assert.False(VideoWatch.IsReady());
		ChannelManager.channel_current = ChannelManager.channel_mob;
		Assert.Equal("mob", ChannelManager.getVideoPlacement());
		ChannelManager.channel_current = ChannelManager.channel_taptap;
		Global.videoShowed = false;
		Assert.False(VideoWatch.IsReady());
	}

	[Fact]
	public void S10_AnalyticsStartsWithTheChannelOnPhonesOnly()
	{
		// The channel string reaches analytics, yet channel_current stays official for "taptap".
		ChannelManager.start("taptap");
		Assert.Equal("YOUR_UMENG_ANDROID_APP_KEY", Umeng.Analytics.appKey);
		Assert.Equal("taptap", Umeng.Analytics.channelId);
		Assert.Equal(ChannelManager.channel_official, ChannelManager.channel_current);
		Application.platform = RuntimePlatform.IPhonePlayer;
		ChannelManager.start("official");
		Assert.Equal("YOUR_UMENG_IOS_APP_KEY", Umeng.Analytics.appKey);
		// Cleared so the desktop case can show start leaving no key behind.
		Umeng.Analytics.appKey = null;
		Application.platform = RuntimePlatform.WindowsPlayer;
		ChannelManager.start("official");
		Assert.Null(Umeng.Analytics.appKey);
	}

	[Fact]
	public void S11_TheDemoStartsEverythingAndShowsThePromotion()
	{
		// The promotion list, its images and the prefab must exist before demo wakes.
		ServePromotion();
		AddPromotionPrefab();
		GameObject canvas = Obj("Canvas");
		Build<demo>();
		Assert.Equal("YOUR_UMENG_APP_KEY", Umeng.Analytics.appKey);
		Assert.Equal("GP", Umeng.Analytics.channelId);
		Engine.Run(0.1f);
		Assert.Contains(AdConfig, Web.requests);
		Assert.Equal(1, canvas.transform.childCount);
		Transform shown = canvas.transform.GetChild(0);
		Assert.True(shown.Find("Reward").gameObject.activeSelf);
		Assert.Equal("download award 200 diamonds", shown.Find("Reward/Reward_txt").GetComponent<Text>().text);
		Assert.Equal(new Vector2(-5, -5), ((RectTransform)shown).offsetMin);
		// At time scale 0 the Timer still disappears between 59.8 and 60 s, so its countdown
		// ignores the time scale.
		Time.timeScale = 0;
		Engine.Run(59.8f);
		Assert.NotNull(GameObject.Find("Timer"));
		Engine.Run(0.2f);
		Assert.Null(GameObject.Find("Timer"));
	}
}
