// SEED (temporary): throwaway signatures to be replaced by the real stand-in and then deleted.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Heyzap
{
    public class HeyzapAds
    {
        public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;
        public static void start(string publisherId, int options) { }
        public static bool onBackPressed() { throw null; }
        public delegate void AdDisplayListener(string state, string tag);
    }
    public class HZInterstitialAd
    {
        public static void show() { }
        public static void fetch() { }
        public static void fetch(string tag) { }
        public static bool isAvailable() { throw null; }
        public static void setDisplayListener(HeyzapAds.AdDisplayListener listener) { }
    }
    public class HZIncentivizedAd
    {
        public static void show() { }
        public static void fetch() { }
        public static bool isAvailable() { throw null; }
        public static void setDisplayListener(HeyzapAds.AdDisplayListener listener) { }
    }
}

