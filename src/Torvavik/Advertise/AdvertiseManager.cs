/*
 * Keeps one AdvertiseManager alive across scene loads and routes banner, interstitial and rewarded
 * video requests to the provider interfaces it fills in Awake. Every public call checks its
 * provider for null first, so on a duplicate that Awake destroyed, calls do nothing or return
 * false or 0. Start asks for the first interstitial load once Awake has set the providers. Video
 * results arrive through VideoFinished and VideoFailed, which raise the matching Action fields
 * when a handler is attached.
 */
using Torvavik.Advertise.Interface;
using UnityEngine;
using System.Collections.Generic;
using System;
using Torvavik.Providers;
using PuzzleGame.Game.UI;

namespace Torvavik.Advertise
{
    /// <summary>
    /// Scene-persistent singleton that forwards banner, interstitial and rewarded video calls to a
    /// single TorvavikProvider.
    /// </summary>
    public class AdvertiseManager : MonoBehaviour
    {
        public static AdvertiseManager Instance = null;
        private ISDKProvider[] _sdkProviders;
        private IBannerProvider _bannerProvider;
        private IInterstitialProvider _interstitialProvider;
        private IRewardedVideoProvider _rewardedVideoProvider;

        public Action OnVideoFinished;
        public Action OnVideoFailed;
        public List<PageItem> pages = new List<PageItem>();

        public void Awake()
        {
            // The first instance wins. A later one destroys its own GameObject at once and returns
            // before any provider is created, so its fields stay null.
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                DestroyImmediate(this.gameObject);
                return;
            }

            // One object serves as all three providers, so the three fields share one Java proxy
            // class.
            TorvavikProvider torvavikProvider = new TorvavikProvider();
            _bannerProvider = torvavikProvider;
            _interstitialProvider = torvavikProvider;
            _rewardedVideoProvider = torvavikProvider;

            _bannerProvider.InitBanner();
            _interstitialProvider.InitInt();
            // Passed by ref so the provider could assign the callbacks, although
            // TorvavikProvider's InitVideo leaves them as they are.
            _rewardedVideoProvider.InitVideo(ref OnVideoFinished, ref OnVideoFailed);
        }

        public void Start()
        {
            PreloadInterstitial();
        }

        public void ShowBanner()
        {
            if (_bannerProvider != null)
            {
                _bannerProvider.ShowBanner();
            }
        }


        public void HideBanner()
        {
            if (_bannerProvider != null)
            {
                _bannerProvider.HideBanner();
            }
        }

        /// <summary>
        /// Returns 0 when no banner provider is set, otherwise the height the Java side reports.
        /// </summary>
        public float GetHeightBanner()
        {
            return _bannerProvider != null ? _bannerProvider.GetSizeBanner() : 0f;
        }

        public void PreloadInterstitial()
        {
            if (_interstitialProvider != null)
            {
                _interstitialProvider.PreloadInt();
            }
        }

        /// <summary>
        /// Readiness and loading are read from the provider on every call, not cached here.
        /// </summary>
        public bool IsReadyInterstitial()
        {
            return _interstitialProvider != null ? _interstitialProvider.IsReadyInt() : false;
        }

        public bool IsLoadingInterstitial()
        {
            return _interstitialProvider != null ? _interstitialProvider.IsLoadingInt() : false;
        }

        public void ShowInterstitial()
        {
            if (_interstitialProvider != null)
            {
                _interstitialProvider.ShowInt();
            }
        }

        public void PreloadVideo()
        {
            if (_rewardedVideoProvider != null)
            {
                _rewardedVideoProvider.PreloadVideo();
            }
        }

        public bool IsReadyVideo()
        {
            return _rewardedVideoProvider != null ? _rewardedVideoProvider.IsReadyVideo() : false;
        }

        public void ShowVideo()
        {
            if (_rewardedVideoProvider != null)
            {
                _rewardedVideoProvider.ShowVideo();
            }
        }

        /// <summary>
        /// The string argument is ignored; only whether a handler is attached decides what happens.
        /// </summary>
        public void VideoFinished(string value)
        {
            if (OnVideoFinished != null)
            {
                OnVideoFinished();
            }
        }

        public void VideoFailed(string value)
        {
            if (OnVideoFailed != null)
            {
                OnVideoFailed();
            }
        }

        /// <summary>
        /// Unity calls this on pause and on resume; the branches reach PauseVideo or ResumeVideo,
        /// both empty in TorvavikProvider.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                if (_rewardedVideoProvider != null)
                {
                    _rewardedVideoProvider.PauseVideo();
                }
            }
            else
            {
                if (_rewardedVideoProvider != null)
                {
                    _rewardedVideoProvider.ResumeVideo();
                }
            }
        }
    }
}
