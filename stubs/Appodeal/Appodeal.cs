// Stand-in for the Appodeal SDK's Unity API (AppodealAds.Unity.Api.Appodeal): each call is written to
// EngineLoop.Log; no ad ever loads, so isLoaded is false and no listener is ever called.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;
        public const int BANNER_TOP = 16;
        public const int REWARDED_VIDEO = 128;

        private static void Log(string call)
        {
            EngineLoop.AddLog("Appodeal." + call);
        }

        public static void initialize(string appKey, int adTypes) { Log("initialize(" + appKey + ", " + adTypes + ")"); }
        public static void setAutoCache(int adTypes, bool autoCache) { Log("setAutoCache(" + adTypes + ", " + autoCache + ")"); }
        public static void setTabletBanners(bool value) { Log("setTabletBanners(" + value + ")"); }
        public static void setBannerAnimation(bool value) { Log("setBannerAnimation(" + value + ")"); }
        public static void setBannerBackground(bool value) { Log("setBannerBackground(" + value + ")"); }
        public static void disableLocationPermissionCheck() { Log("disableLocationPermissionCheck()"); }
        public static void disableNetwork(string network) { Log("disableNetwork(" + network + ")"); }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { Log("setRewardedVideoCallbacks(" + listener + ")"); }
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { Log("setInterstitialCallbacks(" + listener + ")"); }
        public static void cache(int adTypes) { Log("cache(" + adTypes + ")"); }
        public static bool isLoaded(int adTypes) { Log("isLoaded(" + adTypes + ")"); return false; }
        /// <summary>
        /// Returns false without showing anything, where the SDK shows a loaded ad of those types
        /// and returns whether it did.
        /// </summary>
        public static bool show(int adTypes) { Log("show(" + adTypes + ")"); return false; }
        public static void hide(int adTypes) { Log("hide(" + adTypes + ")"); }
        public static void onResume() { Log("onResume()"); }
    }
}
