// A plain stand-in for the Heyzap ads SDK: an ad is available once fetched, showing one uses it up,
// and a rewarded ad that is shown reports "incentivized_result_complete" to its listener.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        /// <summary>How many back presses the game handed to the ads.</summary>
        public static int backPresses { get; private set; }

        static HeyzapAds() { Engine.resetting += () => backPresses = 0; }

        public static void Start(string publisherId, int options) { }

        public static bool OnBackPressed() { backPresses++; return false; }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        static AdDisplayListener _listener;
        static bool _fetched;

        /// <summary>How many rewarded ads were shown.</summary>
        public static int shown { get; private set; }

        static HZIncentivizedAd() { Engine.resetting += () => { _listener = null; _fetched = false; shown = 0; }; }

        public static void SetDisplayListener(AdDisplayListener listener) { _listener = listener; }
        public static void Fetch() { _fetched = true; }
        public static bool IsAvailable() { return _fetched; }

        public static void Show()
        {
            if (!_fetched) return;
            _fetched = false;
            shown++;
            _listener?.Invoke("show", "");
            _listener?.Invoke("incentivized_result_complete", "");
        }
    }

    public static class HZVideoAd
    {
        static bool _fetched;

        /// <summary>How many video ads were shown.</summary>
        public static int shown { get; private set; }

        static HZVideoAd() { Engine.resetting += () => { _fetched = false; shown = 0; }; }

        public static void Fetch() { _fetched = true; }
        public static bool IsAvailable() { return _fetched; }

        public static void Show()
        {
            if (!_fetched) return;
            _fetched = false;
            shown++;
        }
    }

    public static class HZInterstitialAd
    {
        /// <summary>How many interstitials were shown.</summary>
        public static int shown { get; private set; }

        static HZInterstitialAd() { Engine.resetting += () => shown = 0; }

        public static void Show() { shown++; }
    }
}
