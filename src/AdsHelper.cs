/*
 * Fetches a remote JSON ad-placement config once and keeps the parsed result in the static infos
 * field. The static constructor builds a scene-persistent GameObject that carries the only
 * instance. loadPageAdsConfig starts the GET coroutine, and that coroutine passes a successful
 * response to onPageAdsConfigLoad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdsHelper : MonoBehaviour {
	public static AdsHelper instance;

	[Serializable]
	public class PageAdsInfo {		
		public int one;
		public int two;
		public int option;
		public int level;
		public int character;
		public int home;
		public int restart;
	}	
		
    private static string url = "http://ads-config.example/api/adcontrol.json";
	public static PageAdsInfo infos;

    static AdsHelper()
    {
        GameObject go = new GameObject("AdsHelper");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<AdsHelper>();
    }

    public void loadPageAdsConfig() {
		if (infos == null) {
			StartCoroutine (GET (url, onPageAdsConfigLoad));
		}
	}

	/// <summary>
	/// Waits for the request to finish; an HTTP error is only logged, and the callback runs only on
	/// success.
	/// </summary>
	IEnumerator GET(string requestUrl,System.Action<WWW> action){
		WWW request = new WWW (requestUrl);
		yield return request;
		if (request.error != null) {
			Debug.Log ("http error:" + request.error);
		} else {
			action.Invoke (request);
		}
	}

	/// <summary>
	/// If parsing throws, infos stays null, so a later loadPageAdsConfig call requests the config
	/// again.
	/// </summary>
	void onPageAdsConfigLoad(WWW request){
		try{
	        infos = JsonUtility.FromJson<PageAdsInfo>(request.text);
		}catch (Exception e){
			Debug.Log ("http json parse error :" + e.Message);
		}
	}
}
