// Stand-in for the Heyzap ads SDK (rewarded video, interstitial, banner): no ad network is
// reached; shows are logged and answered at once. Written here from the game's calls, not the
// maker's code.
using UnityEngine;

namespace Heyzap
{
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        // Test hooks: NoFill makes no video available (and fetch fail); Incomplete makes the
        // viewer stop before the end. ShowCount counts the videos shown.
        public static bool NoFill;
        public static bool Incomplete;
        public static int ShowCount;

        static bool loaded = true;
        static AdDisplayListener listener;

        public static bool isAvailable()
        {
            return loaded && !NoFill;
        }

        public static void setDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        /// <summary>Loads the next video (none while NoFill).</summary>
        public static void fetch()
        {
            if (NoFill)
            {
                Debug.Log("[ad] rewarded video fetch failed");
                Tell("fetch_failed");
                return;
            }
            loaded = true;
            Debug.Log("[ad] rewarded video fetched");
        }

        /// <summary>
        /// Plays the loaded video at once: the listener hears "show", then
        /// "incentivized_result_complete" (or "_incomplete"), then "hide". The video is used up
        /// until fetch().
        /// </summary>
        public static void show()
        {
            if (!isAvailable())
            {
                Debug.Log("[ad] no rewarded video to show");
                Tell("failed");
                return;
            }
            // Used up before the listener runs, so a fetch() from the listener loads the next one.
            loaded = false;
            ShowCount++;
            Debug.Log("[ad] rewarded video shown (" + (Incomplete ? "stopped early" : "watched to the end") + ")");
            Tell("show");
            Tell(Incomplete ? "incentivized_result_incomplete" : "incentivized_result_complete");
            Tell("hide");
        }

        public static void Reset()
        {
            NoFill = false;
            Incomplete = false;
            ShowCount = 0;
            loaded = true;
            listener = null;
        }

        static void Tell(string adState)
        {
            if (listener != null) listener(adState, string.Empty);
        }
    }

    public static class HZInterstitialAd
    {
        // Test hooks: NoFill makes no interstitial available; ShowCount counts those shown.
        public static bool NoFill;
        public static int ShowCount;

        public static bool isAvailable()
        {
            return !NoFill;
        }

        public static void show()
        {
            if (NoFill)
            {
                Debug.Log("[ad] no interstitial to show");
                return;
            }
            ShowCount++;
            Debug.Log("[ad] interstitial shown");
        }

        public static void Reset()
        {
            NoFill = false;
            ShowCount = 0;
        }
    }

    public static class HZBannerAd
    {
        public static void Hide()
        {
            Debug.Log("[ad] banner hidden");
        }
    }
}
