/*
 * Home screen. Awake sets the frame rate and starts the channel manager, then, depending on
 * channel and platform, requests a promotion, initialises in-app purchases and loads the ad
 * configuration. It then starts background music if none is playing and may show an interstitial
 * and the daily reward panel. The daily reward pays an escalating amount for up to five
 * collections, at most one per calendar day, with the count and the last date kept in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class StartController : MonoBehaviour {
    public GameObject upgrade;
    public GameObject reward;

    /// <summary>
    /// Static so the promotion is shown at most once per app run, even though this scene is loaded
    /// many times.
    /// </summary>
    static bool showPromotioned = false;
    static bool upgadeShowed = false;

	// Use this for initialization
	void Awake () {
        Application.targetFrameRate = 60;
        ChannelManager.start("official");

        // The Intouch channel skips promotion, purchases and ad config loading; Deluxe and iPhone
        // builds still load the ad config but skip promotion and purchases.
        if (ChannelManager.channel_current != "Intouch")
        {
            if(ChannelManager.channel_current != "Deluxe" && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                EventService.Instance.GetEvent<Messages.PROMOTION_LOADED>().Subscribe(onPromotionLoaded);
                PromotionHttp.instance.getPromotion(false);

                if(Application.platform == RuntimePlatform.Android)
                    IAPMagangerImp.instance.init();
            }

            AdsHelper.instance.loadPageAdsConfig();

        }

        // Guarded so returning to the home screen does not restart music that is already playing.
        if (!SoundManager.instance.isBgPlaying())
            SoundManager.instance.playBgMusic(false);

        if (AdsHelper.infos != null && AdsHelper.infos.home == 1)
            Ads.instance.showInterstitial();
        if (checkReward())
            showDailyReward();
	}

    // Use this for initialization
    void Start () {
	
    }

    // Update is called once per frame
	void Update () {
	
	}

    void OnDestroy () {
        EventService.Instance.GetEvent<Messages.PROMOTION_LOADED>().Unsubscribe(onPromotionLoaded);
    }

    void onPromotionLoaded(PromotionHttp.PromotionImageInfo image) {
        if (!showPromotioned) {
            showPromotioned = true;
            PromotionHttp.instance.showFullScreen(GameObject.Find("Canvas").GetComponent<Transform>(), image.image, null);
        }
    }

    public void onePlayer() {
        Umeng.Analytics.Event("1");
        SoundManager.instance.playClick();
        SceneManager.LoadScene("PrepareOne");
    }

    public void twoPlayer() {
        Umeng.Analytics.Event("2");
        SoundManager.instance.playClick();
        SceneManager.LoadScene("PrepareTwo");
    }

    public void options() {
        Umeng.Analytics.Event("3");
        SoundManager.instance.playClick();
        SceneManager.LoadScene("Options");
    }

    public void closeUpdate() {
        upgrade.SetActive(false);
    }

    public void gpUpdate() {
        Umeng.Analytics.Event("66");
        SoundManager.instance.playClick();

        if(Application.platform == RuntimePlatform.Android)
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    public void collectReward() {
        // One amount per collection, and checkReward stops offering the reward after five
        // collections, matching these five entries; the third collection (count 2) pays 500.
        int[] rewards = new int[] { 100, 200, 500, 1000, 1200 };
        int collectCount = PlayerPrefs.GetInt("collect_count", 0);

        Data.updateCoins(rewards[collectCount]);
        // Also increments collect_count, so the next collection moves to the next amount.
        saveCollectDate();
        reward.SetActive(false);
        Dictionary<string, string> expo = new Dictionary<string, string>();
        expo.Add("dayCount", (collectCount + 1) + string.Empty);
        Umeng.Analytics.Event("67", expo);

        SoundManager.instance.playCoinCollection();
    }

    bool checkReward() {
        int collectCount = PlayerPrefs.GetInt("collect_count", 0);

        // After five collections the reward is never offered again.
        if (collectCount >= 5)
            return false;

        string collectDate = PlayerPrefs.GetString("collect_date", string.Empty);

        if (collectDate == string.Empty)
            return true;

        System.DateTime now = System.DateTime.Now;
        string[] dates = collectDate.Split(new char[] { '-' });

        // Date parts are compared as unpadded strings in the same Year-Month-Day form that
        // saveCollectDate writes; only a match with today blocks the reward, so any later day
        // qualifies, not just the next one.
        if (dates[0] == now.Year + string.Empty && dates[1] == now.Month + string.Empty && dates[2] == now.Day + string.Empty)
            return false;

        return true;
    }

    void saveCollectDate() {
        System.DateTime now = System.DateTime.Now;
        string date = now.Year + "-" + now.Month + "-" + now.Day;
        PlayerPrefs.SetString("collect_date", date);

        int collectCount = PlayerPrefs.GetInt("collect_count", 0);
        collectCount++;
        PlayerPrefs.SetInt("collect_count", collectCount);
    }

    void showDailyReward() {
        reward.SetActive(true);
        // Passes the count before collecting, which is the index of today's reward in the panel.
        reward.GetComponent<DailyReward>().setDailyCount(PlayerPrefs.GetInt("collect_count", 0));
    }
}
