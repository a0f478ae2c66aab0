/*
 * Configures and initializes Appodeal for rewarded video, interstitials and banners, then builds
 * all three providers at once around one shared listener. The autopreload bit mask maps onto
 * Appodeal auto-caching for video and interstitials, while banners always auto-cache.
 */
using Advertising.AppoD;
using Advertising.Interfaces;
using AppodealAds.Unity.Api;
using UnityEngine;
using Advertising.Enums;

namespace Advertising.Controllers
{
	public class AppodealController : IAdvertiseController
	{
		#region inner_variables

		private readonly AppodealListener _sdkListener;

		private IAdvertiseProvider _videoAd;
		private IAdvertiseProvider _interstitalAd;
		private IBannerProvider _bannerAd;

        #endregion

        public AppodealController(string key, int autopreload)
		{
		    var gameObject = new GameObject();
		    _sdkListener = gameObject.AddComponent<AppodealListener>();

            // Both flags are read before the providers are created below, because each provider
            // takes its autopreload value only once.
            _autoPreloadVideo = (autopreload & Enums.AutoPreload.Video) > 0;
            _autoPreloadInterstitial = (autopreload & Enums.AutoPreload.Interstitial) > 0;

            Appodeal.setAutoCache(Appodeal.REWARDED_VIDEO, _autoPreloadVideo);
            Appodeal.setAutoCache(Appodeal.INTERSTITIAL, _autoPreloadInterstitial);
            Appodeal.setAutoCache(Appodeal.BANNER, true);
            Appodeal.setTabletBanners(true);
            Appodeal.setBannerAnimation(false);
            Appodeal.setBannerBackground(false);
            Appodeal.disableLocationPermissionCheck();
			// Excludes the yandex network from mediation by its SDK name.
			Appodeal.disableNetwork("yandex");
            Appodeal.initialize(key, Appodeal.REWARDED_VIDEO | Appodeal.INTERSTITIAL | Appodeal.BANNER);

            // Callbacks are routed to the listener before the providers that subscribe to it are
            // built.
            Appodeal.setRewardedVideoCallbacks(_sdkListener);
			Appodeal.setInterstitialCallbacks(_sdkListener);
			Video();
			Interstitial();
			Banner();
        }

		private bool _autoPreloadVideo;
		private bool _autoPreloadInterstitial;

        public IAdvertiseProvider Video()
		{
		    return _videoAd != null 
				? _videoAd 
				: (_videoAd = new AppodealRewardedVideoProvider(_sdkListener, _autoPreloadVideo));
		}

        public IAdvertiseProvider Interstitial()
		{
		    return _interstitalAd != null 
				? _interstitalAd 
				: (_interstitalAd = new AppodealInterstitialProvider(_sdkListener, _autoPreloadInterstitial));
		}

        public IBannerProvider Banner()
        {
            return _bannerAd != null 
				? _bannerAd 
				: (_bannerAd = new AppodealBannerProvider());
        }

        public INativeProvider Native()
        {
            // This controller offers no native ads, so callers get null.
            return null;
        }
    }
}
