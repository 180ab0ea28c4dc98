/*
 * Singleton created by its static constructor on a persistent GameObject, connecting the game to
 * IAPManager for two purchasable items. init picks one of two license keys by package name and
 * registers onItemOwned. Purchases are only sent on Android, and each SKU is the base id plus a
 * channel suffix from getIAPKey. When an owned SKU is reported, it either turns ads off or unlocks
 * each character from CharacterManager and publishes UNLOCK_ALL_CHARACTER.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPMagangerImp : MonoBehaviour {
    public static IAPMagangerImp instance;

    public const string NO_ADS = "sale_noads";
    public const string UNLOCK_ALL_CHARACTERS = "sale_unlockcharacter";

    static IAPMagangerImp() {
        GameObject go = new GameObject("IAPManagerImp");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<IAPMagangerImp>();
    }


    public void init() {
        if (AndroidAPI.getPackageName() == "com.melneza.deluxe.dawosa.paper.warriors") {
            IAPManager.instance.initIAP("YOUR_GOOGLE_PLAY_LICENSE_KEY_1");
        } else {
            IAPManager.instance.initIAP("YOUR_GOOGLE_PLAY_LICENSE_KEY_2");
        }
        IAPManager.instance.onItemOwnedListener = new IAPManager.OnItemOwned(onItemOwned);
    }

    /// <summary>
    /// Matches the full suffixed SKU, so an item carrying another channel's suffix is not
    /// recognised here.
    /// </summary>
    public void onItemOwned(string sku) {
        if (sku == NO_ADS + "_" + getIAPKey()) {
            Ads.instance.no_ads = true;
        } else if (sku == UNLOCK_ALL_CHARACTERS + "_" + getIAPKey()) {
            List<Character> list = CharacterManager.getAllCharacter();
            foreach (Character character in list) {
                Data.unlockCharacter(character.id);
            }

            EventService.Instance.GetEvent<MessageImp.UNLOCK_ALL_CHARACTER>().Publish();
        }
    }

    public void purchaseNoAds() {
        if (Application.platform == RuntimePlatform.Android) {
            IAPManager.instance.purchase(NO_ADS + "_" + getIAPKey());
        }
    }

    public void purchaseCharacter() {
        if (Application.platform == RuntimePlatform.Android) {
            IAPManager.instance.purchase(UNLOCK_ALL_CHARACTERS + "_" + getIAPKey());
        }
    }
    private string getIAPKey() {
		// Every channel other than "ixvavik" uses the "official" SKUs.
		if (ChannelManager.channel_current != "ixvavik") {
			return "official"; 
		} else {
            return "ixvavik";
        }
    }
}
