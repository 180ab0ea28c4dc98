/*
 * Button that starts the no-ads purchase; it hides itself on iPhone and only calls the purchase
 * manager on Android.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoAds : MonoBehaviour {

    void Awake() {
        GetComponent<Button>().onClick.AddListener(noAds);

        if(Application.platform == RuntimePlatform.IPhonePlayer)
            gameObject.SetActive(false);
    }

    public void noAds() {
        Umeng.Analytics.Event("8");
        SoundManager.instance.playClick();

        if(Application.platform == RuntimePlatform.Android)
            IAPMagangerImp.instance.purchaseNoAds();
    }
}
