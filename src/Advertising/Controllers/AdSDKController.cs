/*
 * Builds the AdSDK side of IAdvertiseController on Android. It creates one listener object, takes
 * the Java proxy from the current activity, and creates providers lazily around both. The
 * autopreload bit mask decides which fullscreen providers are built at once with autopreload on;
 * the others are built on first request with it off.
 */
using UnityEngine;
using Advertising.AdSDK;
using Torvavik.Utils;
using Advertising.Enums;
using Advertising.Interfaces;

namespace Advertising.Controllers
{
	public class AdSDKController : IAdvertiseController
	{
		#region inner_variables

		private readonly AdSDKListener _sdkListener;

		private readonly AndroidJavaObject _proxy;

		private IAdvertiseProvider _videoAd;
		private IAdvertiseProvider _interstitalAd;
		private IBannerProvider _bannerAd;
        private INativeProvider _nativeAd;

        #endregion

        public AdSDKController(int autopreload)
	    {
	        var gameObject = new GameObject();
	        _sdkListener = gameObject.AddComponent<AdSDKListener>();
            
	        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	        var mainActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
	        // Reads a field named proxy from the Unity player's current activity; every provider
	        // reaches the native side through this object.
	        _proxy = mainActivity.Get<AndroidJavaObject>("proxy");
	        var crashHandler = new CrashHandler(_sdkListener);

            // Flags are tested bitwise, so Video combined with Interstitial builds both. Each flag
            // is set before its getter runs, so that provider is created with autopreload true.
            if ((autopreload & AutoPreload.Video) > 0)
	        {
	            _autoPreloadVideo = true;
				Video();
            }
	        if ((autopreload & AutoPreload.Interstitial) > 0)
	        {
	            _autoPreloadInterstitial = true;
				Interstitial();
            }
        }

        public IAdvertiseProvider Video()
		{
		    // Each getter caches its provider, so later calls return the same instance and its
		    // autopreload setting is fixed when it is first created.
		    return _videoAd != null
				? _videoAd
				: (_videoAd = new AdSDKVideoProvider(_proxy, _sdkListener, _autoPreloadVideo));
		}
		
		private bool _autoPreloadVideo;
		private bool _autoPreloadInterstitial;

        public IAdvertiseProvider Interstitial()
		{
		    return _interstitalAd != null
				? _interstitalAd
				: (_interstitalAd = new AdSDKInterstitialProvider(_proxy, _sdkListener, _autoPreloadInterstitial));
		}

		public IBannerProvider Banner()
		{
		    return _bannerAd != null
				? _bannerAd
				: (_bannerAd = new AdSDKBannerProvider(_proxy));
		}

        public INativeProvider Native()
        {
            return _nativeAd != null
                ? _nativeAd
                : (_nativeAd = new AdSDKNativeProvider(_proxy));
        }

        public void showAppwall(string title)
	    {
	        // Calls a static Java method named showAppwall on the proxy's class, passing the
	        // title.
	        _proxy.CallStatic("showAppwall", title);
        }
    }
}
