/*
 * Drives the store, sharing, link and promotion components, then reads the Android Java calls,
 * opened URLs, event records and web requests that GameTest records. Buttons are built with an
 * Image and a Button and pressed by invoking onClick. Purchase results are JSON strings handed to
 * IAPManager, and presses only reach the activity after init and a true onInitIAPResult. The
 * platform, language and channel are switched within tests to show which buttons hide themselves
 * and which pages open.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs S4, S5, S7, S8 and S9: purchases, sharing, links and cross-promotion.</summary>
public class StoreTests : GameTest
{
	/// <summary>
	/// Button adds the Image and Button that a store component uses.
	/// </summary>
	static T Button<T>() where T : MonoBehaviour
	{
		return Build<T>(b => { b.gameObject.AddComponent<Image>(); b.gameObject.AddComponent<Button>(); });
	}

	static void Press(MonoBehaviour button) { button.GetComponent<Button>().onClick.Invoke(); }

	/// <summary>
	/// Bought builds the JSON of a successful purchase of one sku, the form that onPurchase reads.
	/// </summary>
	static string Bought(string sku) { return "{\"purchase\":{\"mSku\":\"" + sku + "\"},\"success\":true}"; }

	[Fact]
	public void S4_NoAdsIsBoughtOnAndroidAndThenNoAdShows()
	{
		// Before IAP is set up a press sends no purchase. After init and a true result the same
		// press buys sale_noads_official, and each press records event 8 either way.
		Press(Button<NoAds>());
		Assert.DoesNotContain("currentActivity.purchase(sale_noads_official)", AndroidJavaObject.calls);
		IAPMagangerImp.instance.init();
		IAPManager.instance.onInitIAPResult("true");
		Press(Button<NoAds>());
		Assert.Contains("currentActivity.purchase(sale_noads_official)", AndroidJavaObject.calls);
		Assert.Equal(new List<string> { "8", "8" }, Events);
		// Starting a purchase does not set no_ads.
		Assert.False(Ads.instance.no_ads);

		Ads.instance.start(new Ads.AdsInfo("banner", "noads", string.Empty));
		Engine.Run(0.02f);
		// A failed result leaves ads on. A successful result for the same sku sets no_ads, after
		// which neither the interstitial nor the banner shows.
		IAPManager.instance.onPurchase("{\"purchase\":{\"mSku\":\"sale_noads_official\"},\"success\":false}");
		Assert.False(Ads.instance.no_ads);
		IAPManager.instance.onPurchase(Bought("sale_noads_official"));
		Assert.True(Ads.instance.no_ads);
		int shown = admob.Admob.Instance().shownInterstitials;
		admob.Admob.Instance().bannerShown = false;
		Ads.instance.showInterstitial();
		Ads.instance.showBanner(0);
		Assert.Equal(shown, admob.Admob.Instance().shownInterstitials);
		Assert.False(admob.Admob.Instance().bannerShown);

		AndroidJavaObject.calls.Clear();
		// A Windows player press sends no Android call, and on iPhone the button hides itself.
		Application.platform = RuntimePlatform.WindowsPlayer;
		Press(Button<NoAds>());
		Assert.Empty(AndroidJavaObject.calls);
		Application.platform = RuntimePlatform.IPhonePlayer;
		Assert.False(Button<NoAds>().gameObject.activeSelf);
	}

	[Fact]
	public void S5_UnlockAllIsBoughtOrRestoredAndUnlocksEveryCharacter()
	{
		Application.identifier = "com.example.game";
		IAPMagangerImp.instance.init();
		// init hands the activity the license key and the name of the object that receives the
		// answers.
		Assert.Contains("currentActivity.initIAP(YOUR_GOOGLE_PLAY_LICENSE_KEY_2, IAPManager)", AndroidJavaObject.calls);
		IAPManager.instance.onInitIAPResult("true");
		Press(Button<UnlockCharacters>());
		Assert.Contains("currentActivity.purchase(sale_unlockcharacter_official)", AndroidJavaObject.calls);
		Assert.Contains("23", Events);
		// Buying records event 23 but unlocks nothing until a result arrives.
		Assert.Equal(new List<int> { 0 }, Data.getUnlockedCharacters());

		bool published = false;
		System.Action unlocked = () => published = true;
		EventService.Instance.GetEvent<MessageImp.UNLOCK_ALL_CHARACTER>().Subscribe(unlocked);
		// A query result that lists the sku publishes UNLOCK_ALL_CHARACTER and stores every
		// character, in this order.
		IAPManager.instance.onQueryResult("{\"purchases\":[{\"mSku\":\"sale_unlockcharacter_official\"}]}");
		EventService.Instance.GetEvent<MessageImp.UNLOCK_ALL_CHARACTER>().Unsubscribe(unlocked);
		Assert.True(published);
		Assert.Equal(new List<int> { 0, 1, 5, 4, 3, 7, 2, 6 }, Data.getUnlockedCharacters());

		// consume sends the whole purchase as JSON. After onDispose, presses send nothing.
		IAPManager.instance.consume(new Purchase { mSku = "sale_unlockcharacter_official" });
		Assert.Contains(AndroidJavaObject.calls, c => c.StartsWith("currentActivity.consume({") && c.Contains("\"mSku\":\"sale_unlockcharacter_official\""));
		IAPManager.instance.onDispose();
		AndroidJavaObject.calls.Clear();
		Press(Button<UnlockCharacters>());
		Assert.Empty(AndroidJavaObject.calls);

		// The button also hides on the intouch channel and on iPhone.
		ChannelManager.channel_current = ChannelManager.channel_intouch;
		Assert.False(Button<UnlockCharacters>().gameObject.activeSelf);
		ChannelManager.channel_current = ChannelManager.channel_official;
		Application.platform = RuntimePlatform.IPhonePlayer;
		Assert.False(Button<UnlockCharacters>().gameObject.activeSelf);
	}

	[Fact]
	public void S7_SharingPaysOnceWritesThePictureAndOpensTheChooser()
	{
		// Picture gives each texture its own byte pair, so a file's contents show which picture
		// was written.
		Texture2D Picture(byte b) { Texture2D t = new Texture2D(1, 1); t.LoadImage(new byte[] { b, b }); return t; }
		Share Sharer() => Build<Share>(s => { s.gameObject.AddComponent<Button>(); s.sharePic = Picture(1); s.sharePicZH = Picture(2); });
		Share share = Sharer();
		// The first share pays 200 coins, hides the badge, writes share.jpg and sends the intent
		// calls in exactly this order.
		Assert.True(share.addCoin.activeSelf);
		Press(share);
		Assert.Equal(200, Data.getCoins());
		Assert.False(share.addCoin.activeSelf);
		string path = Application.persistentDataPath + "/share.jpg";
		Assert.Equal(new byte[] { 1, 1 }, File.ReadAllBytes(path));
		Assert.Equal(new List<string>
		{
			"android.content.Intent.ACTION_SEND", "android.content.Intent.setAction(ACTION_SEND)",
			"android.net.Uri.parse(file://" + path + ")",
			"android.content.Intent.EXTRA_STREAM", "android.content.Intent.putExtra(EXTRA_STREAM, parse)",
			"android.content.Intent.setType(image/jpeg)",
			"android.content.Intent.EXTRA_TEXT", "android.content.Intent.putExtra(EXTRA_TEXT, I found an addictive beat em up game with hardcore and realistic physics game play. So cool! Get it for free:https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID)",
			"com.unity3d.player.UnityPlayer.currentActivity",
			"android.content.Intent.createChooser(android.content.Intent, )",
			"currentActivity.startActivity(createChooser)",
		}, AndroidJavaObject.calls);
		// A second share pays nothing more but still opens the chooser.
		Press(share);
		Assert.Equal(200, Data.getCoins());
		Assert.Equal(2, AndroidJavaObject.calls.FindAll(c => c == "currentActivity.startActivity(createChooser)").Count);

		share = Sharer();
		// The reward is already taken, so a new Share hides the badge from the start.
		Assert.False(share.addCoin.activeSelf);
		share.sharePic = Picture(3);
		// In Simplified Chinese a press writes the ZH picture to shareZH.jpg, still with no coins.
		Application.systemLanguage = SystemLanguage.ChineseSimplified;
		Press(share);
		Press(share);
		Assert.Equal(200, Data.getCoins());
		Assert.Equal(new byte[] { 2, 2 }, File.ReadAllBytes(Application.persistentDataPath + "/shareZH.jpg"));
		Application.systemLanguage = SystemLanguage.English;
		Press(share);
		Assert.Equal(new byte[] { 1, 1 }, File.ReadAllBytes(path));
		// Every press in this test records event 6, five in all.
		Assert.Equal(new List<string> { "6", "6", "6", "6", "6" }, Events);
	}

	[Fact]
	public void S8_LinksOpenTheirPagesAndTheJavaSideAnswers()
	{
		// Each press records its own event. A Chinese language swaps the fb button to the weibo
		// sprite and page.
		Press(Button<fb>());
		Press(Button<gp>());
		Press(Button<MoreApp>());
		Application.systemLanguage = SystemLanguage.Chinese;
		fb weibo = Button<fb>();
		Assert.Equal("Image/Start/weibo", weibo.GetComponent<Image>().overrideSprite.name);
		Press(weibo);
		// On Android MoreApp opens the Play page. Of the three later presses on iPhone and
		// Windows, only one opens a page, an App Store one.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Press(Button<gp>());
		Press(Button<MoreApp>());
		Application.platform = RuntimePlatform.WindowsPlayer;
		Press(Button<gp>());
		Assert.Equal(new List<string>
		{
			"https://www.facebook.com/MelneZa", "https://play.google.com/store/apps/details?id=com.example.game",
			"https://play.google.com/store/apps/details?id=com.example.game", "http://weibo.com/u/1000000000",
		}, Application.openedURLs.GetRange(0, 4));
		Assert.Equal(5, Application.openedURLs.Count);
		Assert.StartsWith("https://itunes.apple.com/app/", Application.openedURLs[4]);
		Assert.Equal(new List<string> { "5", "4", "7", "5", "4", "7", "4" }, Events);

		// The AndroidAPI wrappers read package, country and version code through the activity, and
		// they pass share text and a path to the Java share call.
		AndroidJavaObject.country = "BR";
		Assert.Equal("com.example.game", AndroidAPI.getPackageName());
		Assert.Equal("BR", AndroidAPI.getCountry());
		Assert.Equal(0, AndroidAPI.getVersionCode());
		AndroidAPI.Share("hello", "/tmp/a.jpg");
		Assert.Contains("com.jaldavel.unity.ShareManager.getVersionCode(currentActivity)", AndroidJavaObject.calls);
		Assert.Contains("com.jaldavel.unity.ShareManager.share(currentActivity, hello, /tmp/a.jpg)", AndroidJavaObject.calls);
	}

	[Fact]
	public void S9_ThePromotionPicksItsImageCachesItAndShowsOnHomeOnce()
	{
		// Fetch requests a portrait or landscape promotion and runs 0.1 seconds for the download.
		// It returns what PROMOTION_LOADED delivered, or null if nothing arrived.
		ServePromotion();
		AddPromotionPrefab();
		PromotionHttp.PromotionImageInfo loaded = null;
		System.Action<PromotionHttp.PromotionImageInfo> onLoaded = info => loaded = info;
		EventService.Instance.GetEvent<Messages.PROMOTION_LOADED>().Subscribe(onLoaded);
		PromotionHttp.PromotionImageInfo Fetch(bool portrait)
		{
			loaded = null;
			PromotionHttp.instance.getPromotion(portrait);
			Engine.Run(0.1f);
			return loaded;
		}
		// A portrait request fetches the _s image, a 4 by 2 texture, and its PromotionCs carries
		// the same url.
		Assert.Equal("market://original", Fetch(true).url);
		Assert.Equal(4, loaded.image.sprite.texture.width);
		Assert.Equal(2, loaded.image.sprite.rect.height);
		Assert.Equal("market://original", loaded.image.GetComponent<PromotionCs>().url);
		Assert.Contains("http://promo.test/original_s.png", Web.requests);
		int requests = Web.requests.Count;
		// The same request again is served from cache with no new web request.
		Assert.Equal("market://original", Fetch(true).url);
		Assert.Equal(requests, Web.requests.Count);

		// On Android the identifier com.promo.original makes it skip the original for the backup,
		// and landscape fetches _h. On iPhone that identifier no longer matches, so the original's
		// itms url returns until the identifier becomes id-original.
		Application.identifier = "com.promo.original";
		Assert.Equal("market://backup", Fetch(false).url);
		Assert.Contains("http://promo.test/backup_h.png", Web.requests);
		Application.platform = RuntimePlatform.IPhonePlayer;
		Assert.Equal("itms://original", Fetch(false).url);
		Application.identifier = "id-original";
		Assert.Equal("itms://backup", Fetch(true).url);
		Assert.Contains("http://promo.test/backup_s.png", Web.requests);
		EventService.Instance.GetEvent<Messages.PROMOTION_LOADED>().Unsubscribe(onLoaded);

		Application.platform = RuntimePlatform.Android;
		Application.identifier = "com.example.game";
		// With collect_count at 5 the home screen adds the promotion only on the first visit. The
		// second visit, after Engine.Reset, shows none.
		PlayerPrefs.SetInt("collect_count", 5);
		for (int visit = 0; visit < 2; visit++)
		{
			Engine.Reset();
			GameObject canvas = Obj("Canvas");
			Build<StartController>();
			Engine.Run(0.1f);
			Assert.Equal(1 - visit, canvas.transform.childCount);
		}
		Engine.Reset();
		GameObject home = Obj("Canvas");
		Build<StartController>();
		PromotionHttp.instance.showFullScreen(home.transform, Resources.Load<Image>("Prefabs/ImagePromotion"), null);
		PromotionCs shown = home.transform.GetChild(0).GetComponent<PromotionCs>();
		// Shown full screen with a null third argument, the promotion keeps its Reward child
		// hidden.
		Assert.False(shown.transform.Find("Reward").gameObject.activeSelf);

		string clicked = null;
		bool closed = false;
		System.Action<string> onClick = url => clicked = url;
		System.Action onClose = () => closed = true;
		EventService.Instance.GetEvent<Messages.PROMOTION_CLICK>().Subscribe(onClick);
		EventService.Instance.GetEvent<Messages.PROMOTION_CLOSE>().Subscribe(onClose);
		// open publishes PROMOTION_CLICK with the url, opens it and hides the promotion. With a
		// null url it opens nothing. close publishes PROMOTION_CLOSE and hides it.
		shown.open();
		Assert.Equal("market://original", clicked);
		Assert.Contains("market://original", Application.openedURLs);
		Assert.False(shown.gameObject.activeSelf);
		shown.url = null;
		shown.open();
		Assert.Single(Application.openedURLs);
		shown.close();
		EventService.Instance.GetEvent<Messages.PROMOTION_CLICK>().Unsubscribe(onClick);
		EventService.Instance.GetEvent<Messages.PROMOTION_CLOSE>().Unsubscribe(onClose);
		Assert.True(closed);
		Assert.False(shown.gameObject.activeSelf);
	}
}
