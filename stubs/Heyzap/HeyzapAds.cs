// Stand-in for the Heyzap Ads Unity SDK (HeyzapAds, HZInterstitialAd, HZIncentivizedAd): no network, no ad on screen.
// fetch makes an ad available ("available" to the listener); show uses it and reports "show", then
// "incentivized_result_complete" for a reward video, then "hide"; show with no ad fetched reports "failed".
using System;

namespace Heyzap
{
	public class HeyzapAds
	{
		public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;
		public delegate void AdDisplayListener(string state, string tag);

		public static void start(string publisherId, int options)
		{
			UnityEngine.Debug.Log("Heyzap started (" + publisherId + ", options " + options + ")");
		}

		// An ad closes as soon as it is shown, so the back button is never used by an ad.
		public static bool onBackPressed() { return false; }

		internal class Kind
		{
			internal bool available;
			internal string tag = "default";
			internal AdDisplayListener listener;
			readonly bool reward;
			internal Kind(bool reward) { this.reward = reward; }

			void Report(string state) { if (listener != null) listener(state, tag); }

			internal void Fetch(string adTag)
			{
				tag = adTag ?? "default";
				available = true;
				Report("available");
			}

			internal void Show()
			{
				if (!available) { Report("failed"); return; }
				available = false;
				Report("show");
				if (reward) Report("incentivized_result_complete");
				Report("hide");
			}
		}
	}

	public class HZInterstitialAd
	{
		static readonly HeyzapAds.Kind ad = new HeyzapAds.Kind(false);
		public static void show() { ad.Show(); }
		public static void fetch() { ad.Fetch(null); }
		public static void fetch(string tag) { ad.Fetch(tag); }
		public static bool isAvailable() { return ad.available; }
		public static void setDisplayListener(HeyzapAds.AdDisplayListener listener) { ad.listener = listener; }
	}

	public class HZIncentivizedAd
	{
		static readonly HeyzapAds.Kind ad = new HeyzapAds.Kind(true);
		public static void show() { ad.Show(); }
		public static void fetch() { ad.Fetch(null); }
		public static bool isAvailable() { return ad.available; }
		public static void setDisplayListener(HeyzapAds.AdDisplayListener listener) { ad.listener = listener; }
	}
}
