/*
 * Receives Appodeal rewarded-video and interstitial callbacks on one persistent, hidden GameObject
 * and maps them onto AdState and Result delegates. Load callbacks feed the state delegates, and
 * close and finish callbacks feed the show-result delegates. Shown and clicked events are ignored.
 * Each callback does nothing when its delegate is unset.
 */
using System;
using UnityEngine;

namespace Advertising.AppoD
{
	public class AppodealListener : MonoBehaviour,
	AppodealAds.Unity.Common.IRewardedVideoAdListener,
	AppodealAds.Unity.Common.IInterstitialAdListener
	{
		#region Singleton

		private static AppodealListener _instanceSdk;

		#endregion

		public Action<Enums.AdState> OnVideoStateChange;
		public Action<Enums.Result> OnVideoShowResult;

		public Action<Enums.AdState> OnInterstitialStateChange;
		public Action<Enums.Result> OnInterstitialShowResult;

        public void Awake()
        {
            // The first instance is kept across scene loads; later ones destroy their own objects.
            if (_instanceSdk == null)
            {
                _instanceSdk = this;
                gameObject.name = "Appodeal";
                gameObject.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

	    void OnApplicationFocus(bool hasFocus)
	    {
	        // Tells Appodeal the app has resumed each time focus returns.
	        if (hasFocus)
	        {
	            AppodealAds.Unity.Api.Appodeal.onResume();
	        }
	    }

        #region AppodealAds.Unity.Common.IRewardedVideoAdListener

        public void onRewardedVideoLoaded(bool precache)
        {
            // The precache flag is not consulted; any load means Ready.
            if(OnVideoStateChange == null)
				return;
			OnVideoStateChange(Enums.AdState.Ready);
        }

        public void onRewardedVideoFailedToLoad()
        {
            if (OnVideoStateChange == null)
                return;
            OnVideoStateChange(Enums.AdState.NotReady);
        }

        public void onRewardedVideoShown()
        {
        }

        public void onRewardedVideoFinished(double amount, string name)
        {
            if (OnVideoShowResult == null)
				return;
			// A finished video reports Success here and again when it closes with finished true,
			// so the show-result delegate can run twice for one view.
			OnVideoShowResult(Enums.Result.Success);
        }

        /// <summary>
        /// Closing reports Success when the video was watched to the end (finished), else Fail.
        /// </summary>
        public void onRewardedVideoClosed(bool finished)
        {
            if (OnVideoShowResult == null)
				return;
			OnVideoShowResult(finished ? Enums.Result.Success : Enums.Result.Fail);
        }
        #endregion

        #region AppodealAds.Unity.Common.IInterstitialAdListener
        public void onInterstitialLoaded(bool isPrecache)
        {
			if(OnInterstitialStateChange == null)
				return;
			OnInterstitialStateChange(Enums.AdState.Ready);
        }

        public void onInterstitialFailedToLoad()
        {
			if (OnInterstitialStateChange == null)
				return;
			OnInterstitialStateChange(Enums.AdState.NotReady);
        }

        public void onInterstitialShown()
        {
        }

        public void onInterstitialClosed()
        {
			// Closing an interstitial always counts as Success.
			if (OnInterstitialShowResult == null)
				return;
			OnInterstitialShowResult(Enums.Result.Success);
        }

        public void onInterstitialClicked()
        {
           
        }
        #endregion
    }
}
