/*
 * Provides banner, interstitial and rewarded video by calling static methods and reading static
 * int fields of one Java class. That class is held as an AndroidJavaClass created in the
 * constructor. Nothing is cached on the C# side, and readiness and loading are read from the Java
 * fields on each query. The Init, Pause and Resume methods do no work.
 */
using Torvavik.Advertise.Interface;
using System;
using UnityEngine;

namespace Torvavik.Providers
{
    public class TorvavikProvider : IBannerProvider, IInterstitialProvider, IRewardedVideoProvider
    {
        /// <summary>
        /// Member order matters: Java int fields are cast to this enum, so 0 is Idle, 1 Loading and
        /// 2 Ready.
        /// </summary>
        private enum AdvertisingStateEnum
        {   
            Idle,
            Loading,
            Ready
        }
        
        private const string classPath = "com.torvavik.advertise.AdvertiseProxy";
        /// <summary>
        /// One Java method both shows and hides the banner, taking true or false.
        /// </summary>
        private const string visibleBannerMethod = "SetVerticalBannerVisible";
        private const string heihtBannerMethod = "GetBannerHeight";
        private const string intStateValue = "interstitialState";
        private const string preloadIntMethod = "PreloadInterstitialAdvertising";
        private const string showIntMethod = "ShowInterstitialAdvertising";
        private const string videoStateValue = "videoState";
        private const string preloadVideoMethod = "PreloadVideoAdvertising";
        private const string showVideoMethod = "ShowVideoAdvertising";

        /// <summary>
        /// Set once in the constructor and not changed afterwards.
        /// </summary>
        private AndroidJavaClass sdkProxy;

        public TorvavikProvider()
        {
            sdkProxy = new AndroidJavaClass(classPath);
        }

        public void InitBanner()
        {}
        
        public void ShowBanner()
        {
            if (sdkProxy != null)
            {
                sdkProxy.CallStatic(visibleBannerMethod, true);
            }
        }

        public void HideBanner()
        {
            if (sdkProxy != null)
            {
                sdkProxy.CallStatic(visibleBannerMethod, false);
            }
        }

        /// <summary>
        /// Returns the Java float unchanged; 0 only when the proxy is unset.
        /// </summary>
        public float GetSizeBanner()
        {
            return sdkProxy != null ? sdkProxy.CallStatic<float>(heihtBannerMethod) : 0f;
        }

        public void InitInt()
        { }

        public void PreloadInt()
        {
            if (sdkProxy != null)
            {
                sdkProxy.CallStatic(preloadIntMethod);
            }
        }

        public bool IsReadyInt()
        {
            // A Java value of 2 casts to Ready and gives true; any other value, even one outside
            // the enum, gives false.
            return sdkProxy != null && AdvertisingStateEnum.Ready.Equals((AdvertisingStateEnum)sdkProxy.GetStatic<int>(intStateValue));
        }

        public bool IsLoadingInt()
        {
            return sdkProxy != null && AdvertisingStateEnum.Loading.Equals((AdvertisingStateEnum)sdkProxy.GetStatic<int>(intStateValue));
        }

        public void ShowInt()
        {
            if (sdkProxy != null)
            {
                sdkProxy.CallStatic(showIntMethod);
            }
        }

        public void InitVideo(ref Action OnVideoFinished, ref Action OnVideoFailed)
        {
        }

        public void PreloadVideo()
        {
            if (sdkProxy != null)
            {
                sdkProxy.CallStatic(preloadVideoMethod);
            }
        }

        public bool IsReadyVideo()
        {
            return sdkProxy != null && AdvertisingStateEnum.Ready.Equals((AdvertisingStateEnum)sdkProxy.GetStatic<int>(videoStateValue));
        }

        public bool IsLoadingVideo()
        {
            return sdkProxy != null && AdvertisingStateEnum.Loading.Equals((AdvertisingStateEnum)sdkProxy.GetStatic<int>(videoStateValue));
        }

        public void ShowVideo()
        {
            if (sdkProxy != null)
            {
                sdkProxy.CallStatic(showVideoMethod);
            }
        }

        public void ResumeVideo()
        {
        }

        public void PauseVideo()
        {
        }
    }
}
