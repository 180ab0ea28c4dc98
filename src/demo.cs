/*
 * Sets up analytics and ads with configured ids, subscribes handlers to promotion and ad events,
 * requests a promotion and starts a timer. Each subscription made in Awake is removed in
 * OnDestroy. The handlers only log, except onPromotionLoaded, which shows the promotion full
 * screen on the Canvas object.
 */
using UnityEngine;

public class demo : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "GP");

        Ads.AdsInfo info = new Ads.AdsInfo("YOUR_ADMOB_AD_UNIT_ID_1", "YOUR_ADMOB_AD_UNIT_ID_2", "YOUR_FACEBOOK_PLACEMENT_ID");
        Ads.instance.start(info);

        EventService.Instance.GetEvent<Messages.PROMOTION_LOADED>().Subscribe(onPromotionLoaded);
        EventService.Instance.GetEvent<Messages.PROMOTION_CLICK>().Subscribe(onPromotionClick);
        EventService.Instance.GetEvent<Messages.PROMOTION_CLOSE>().Subscribe(onPromotionClose);

        EventService.Instance.GetEvent<Messages.ADS_INTERSTITIAL_LOADED>().Subscribe(onInterstitialLoaded);
        EventService.Instance.GetEvent<Messages.ADS_BANNER_LOADED>().Subscribe(onBannerLoaded);
        

        PromotionHttp.instance.getPromotion(true);

        Timer t = Timer.createTimer("Timer");
        // Starts the timer with 60 and the completion and progress callbacks; the progress
        // callback does nothing.
        t.startTiming(60, onTimerComplete, onTimerProgress, true, false, true);
	}

    void OnDestroy() {
        EventService.Instance.GetEvent<Messages.PROMOTION_LOADED>().Unsubscribe(onPromotionLoaded);
        EventService.Instance.GetEvent<Messages.PROMOTION_CLICK>().Unsubscribe(onPromotionClick);
        EventService.Instance.GetEvent<Messages.PROMOTION_CLOSE>().Unsubscribe(onPromotionClose);

        EventService.Instance.GetEvent<Messages.ADS_INTERSTITIAL_LOADED>().Unsubscribe(onInterstitialLoaded);
        EventService.Instance.GetEvent<Messages.ADS_BANNER_LOADED>().Unsubscribe(onBannerLoaded);
    }

    void onPromotionLoaded(PromotionHttp.PromotionImageInfo promotion) {
        // Requires a GameObject named Canvas in the scene.
        PromotionHttp.instance.showFullScreen(GameObject.Find("Canvas").GetComponent<Transform>(), promotion.image, "download award 200 diamonds");
    }

    void onPromotionClick(string url) {
        Debug.Log("onPromotionClick");
    }

    void onPromotionClose() {
        Debug.Log("onPromotionClose");
    }

    #region ADS
    void onInterstitialLoaded() {
        Debug.Log("onInterstitialLoaded");
    }

    void onBannerLoaded() {
        Debug.Log("onBannerLoaded");
    }
    #endregion

    void onTimerComplete() {
        Debug.Log("onTimerComplete");
    }

    void onTimerProgress(float p) {

    }
}
