// Stand-in for Audience Network's interstitial ad: it loads at once and counts the shows; the host
// closes it by calling interstitialAdDidClose. The delegate types are the game's own, in
// src/AudienceNetwork/AdSettings.cs.
using UnityEngine;

namespace AudienceNetwork
{
	public class InterstitialAd
	{
		public FBInterstitialAdBridgeCallback InterstitialAdDidLoad;
		public FBInterstitialAdBridgeErrorCallback InterstitialAdDidFailWithError;
		public FBInterstitialAdBridgeCallback interstitialAdDidClose;

		/// <summary>Host: the placement and the number of shows.</summary>
		public string placementId;
		public int shown;

		public InterstitialAd(string placementId) { this.placementId = placementId; }

		public void Register(GameObject gameObject) { }

		public void LoadAd() { InterstitialAdDidLoad?.Invoke(); }

		public void Show() { shown++; }
	}
}
