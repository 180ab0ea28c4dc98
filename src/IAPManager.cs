/*
 * Bridges in-app purchasing between C# and the Android activity. Request methods call Java methods
 * by name on the current activity, and the on* methods take string results back on the GameObject
 * named objectName. Requests other than initIAP are dropped until onInitIAPResult reports true,
 * and onDispose closes that gate again. Purchases found by a query or a successful buy reach
 * onItemOwnedListener as their SKU.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IAPManager : MonoBehaviour
{
	public delegate void OnItemOwned(string sku);
	public OnItemOwned onItemOwnedListener;

	private const string objectName = "IAPManager";

	public static IAPManager instance = null;

	/// <summary>
	/// The static constructor runs on first use of the class, so the object and component exist
	/// before instance is read. DontDestroyOnLoad keeps this callback target alive across scene
	/// loads.
	/// </summary>
	static IAPManager()
	{
		GameObject gameObject = new GameObject(objectName);
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		instance = gameObject.AddComponent<IAPManager>();
	}

	private bool inited = false;// 是否已经初始化完毕

	/** 初始化支付 */
	public void initIAP(string base64EncodedPublicKey)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		// The object name is passed to Java so it can address its results to this GameObject.
		jo.Call("initIAP", base64EncodedPublicKey, objectName);
	}

	/** 查询商品库存 */
	public void queryInventory()
	{
		// Before a successful init this does nothing and no callback follows.
		if (inited)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("queryInventory");
		}
	}

	/** 购买商品 */
	public void purchase(string sku)
	{
		if (inited)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("purchase", sku);
		}
	}

	/** 消费消耗品 */
	public void consume(Purchase purchase)
	{
		if (inited)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			// The whole Purchase is sent as JSON, so its field names must match what the Java side
			// reads.
			jo.Call("consume", JsonUtility.ToJson(purchase));
		}
	}

	#region call this when iap init result
	/** 当支付初始化成功时调用 */
	public void onInitIAPResult(string success)
	{
		Debug.Log("IAP onInitIAPResult:" + success);
		// bool.Parse accepts only true or false, in any letter case, and throws on anything else,
		// leaving inited unchanged.
		inited = bool.Parse(success);
	}
	// 释放支付系统
	public void onDispose()
	{
		Debug.Log("IAP onDispose");
		inited = false;
	}
	#endregion

	#region call this on query result
	// 查询失败
	public void onQueryFail()
	{
		Debug.Log("IAP onQueryFail");
	}

	/** 查询库存并返回查询结果 */
	public void onQueryResult(string result)
	{
		Debug.Log("IAP onQueryResult:" + result);
		QueryResult qr = JsonUtility.FromJson<QueryResult>(result);
		// Every purchase in the inventory is reported, so a listener can get the same SKU again on
		// each query.
		foreach (Purchase purchase in qr.purchases)
		{
			onItemOwned(purchase);
		}
	}
	#endregion

	#region call this on purchase or consume
	/** 购买商品并返回购买结果 */
	public void onPurchase(string purchaseResult)
	{
		Debug.Log("IAP onPurchase:" + purchaseResult);
		PurchaseResult pr = JsonUtility.FromJson<PurchaseResult>(purchaseResult);
		if (pr.success)
		{
			Debug.Log("IAP onPurchase:success");
			onItemOwned(pr.purchase);
		}
		else
		{
			Debug.Log("IAP onPurchase:fail");
		}
	}
	/** 消费商品 */
	public void onConsume(string consumeResult)
	{
		Debug.Log("IAP onConsume:" + consumeResult);
		// The consume result is only logged and nothing is forwarded to listeners.
		PurchaseResult pr = JsonUtility.FromJson<PurchaseResult>(consumeResult);
		if (pr.success)
		{
			Debug.Log("IAP onPurchase:success");
		}
		else
		{
			Debug.Log("IAP onPurchase:fail");
		}
	}
	#endregion
	//owned item
	private void onItemOwned(Purchase purchase)
	{
		if (onItemOwnedListener != null)
		{
			// Only the SKU is passed on, and the rest of the purchase stops here.
			onItemOwnedListener(purchase.mSku);
		}
	}
}

/// <summary>
/// JsonUtility matches these field names to JSON keys, so renaming one stops that value from being
/// read from the Java payload.
/// </summary>
[Serializable]
public class Purchase
{
	public string mItemType;
	public string mOrderId;
	public string mPackageName;
	public string mSku;
	public long mPurchaseTime;
	public int mPurchaseState;
	public string mDeveloperPayload;
	public string mToken;
	public string mOriginalJson;
	public string mSignature;
}

[Serializable]
public class PurchaseResult
{
	public Purchase purchase;
	public bool success;
}

public class QueryResult
{
	public List<Purchase> purchases;
}
