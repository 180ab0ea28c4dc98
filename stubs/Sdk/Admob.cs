// Stand-in for the AdMob plugin: an interstitial loads at once and is shown until the host closes
// it (closeInterstitial); nothing is displayed.
namespace admob
{
	public delegate void AdmobEventHandler(string eventName, string msg);

	public class AdmobEvent
	{
		public const string onAdLoaded = "onAdLoaded";
		public const string onAdClosed = "onAdClosed";
		public const string onAdFailedToLoad = "onAdFailedToLoad";
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public class AdPosition
	{
		public const int BOTTOM_CENTER = 8;
	}

	public class Admob
	{
		static readonly Admob instance = new Admob();

		public event AdmobEventHandler bannerEventHandler;
		public event AdmobEventHandler interstitialEventHandler;

		bool interstitialReady;

		/// <summary>Host: the ids given to initAdmob, the interstitials shown, whether a banner shows.</summary>
		public string bannerId;
		public string interstitialId;
		public int shownInterstitials;
		public bool bannerShown;

		public static Admob Instance() { return instance; }

		public void initAdmob(string bannerId, string interstitialId)
		{
			this.bannerId = bannerId;
			this.interstitialId = interstitialId;
		}

		public void loadInterstitial()
		{
			interstitialReady = true;
			interstitialEventHandler?.Invoke(AdmobEvent.onAdLoaded, string.Empty);
		}

		public bool isInterstitialReady() { return interstitialReady; }

		public void showInterstitial()
		{
			if (!interstitialReady) return;
			interstitialReady = false;
			shownInterstitials++;
		}

		public void showBannerRelative(AdSize size, int position, int marginY, string name)
		{
			bannerShown = true;
			bannerEventHandler?.Invoke(AdmobEvent.onAdLoaded, name);
		}

		/// <summary>Host: the user closes the interstitial.</summary>
		public void closeInterstitial() { interstitialEventHandler?.Invoke(AdmobEvent.onAdClosed, string.Empty); }

		/// <summary>Host: the network fails to fill the interstitial.</summary>
		public void failInterstitial()
		{
			interstitialReady = false;
			interstitialEventHandler?.Invoke(AdmobEvent.onAdFailedToLoad, "no fill");
		}
	}
}
