/*
 * Tracks the load state of one native fullscreen ad and turns native state strings into Result
 * callbacks. ListenState receives READY, FAIL, REWARD or SHOWED. SwitchState records load outcomes
 * and answers any pending preload. Show hands the caller's callback to whichever timer fires
 * first. With autopreload on, loading is driven internally: a preload 5 s after each show and a
 * retry 20 s after each failure, while manual Preload is refused. All coroutines run on the shared
 * AdSDKListener.
 */
using System;
using System.Collections;
using Advertising.Enums;
using Advertising.Interfaces;
using Extentons.Bridge;
using UnityEngine;

namespace Advertising.AdSDK
{
    public class AdSDKFullscreenAdveriseProvider : IAdvertiseProvider
    {
        #region inner variables

        protected readonly INativeBridge _bridge;

        private AdState _currentState;
        private Action<Result> _preloadAction;
        private Action<Result> _onShowResult;
        private Coroutine _failTimer;
	    private readonly bool _autopreload;

        #endregion
		private readonly AdSDKListener _sdk;
		
        public AdSDKFullscreenAdveriseProvider(INativeBridge bridge, AdSDKListener sdk, bool autopreload)
        {
            _bridge = bridge;
	        _sdk = sdk;
	        _autopreload = autopreload;
            // Because the provider starts in Loading, _Preload refuses to start a load until the
            // first READY or FAIL arrives. A manual Preload in that window is answered
            // GlobalError.
            _currentState = AdState.Loading;
        }


        private IEnumerator DismissTimer(float time)
        {
            yield return new WaitForSeconds(time);
            // Reports Success and then clears the callback, so a later timer for the same show
            // finds nothing to call.
            if (_onShowResult != null)
            {
                _onShowResult(Result.Success);
            }
            _onShowResult = null;
        }

        /// <summary>
        /// A safety net started on every show and stopped by SHOWED or REWARD. If neither comes
        /// within 5 s, the caller gets Fail.
        /// </summary>
        private IEnumerator FailTimer(float time)
        {
            yield return new WaitForSeconds(time);
            if (_onShowResult != null)
            {
                _onShowResult(Result.Fail);
            }
            _onShowResult = null;
        }

	    private IEnumerator PreloadAfterShow()
	    {
	        yield return new WaitForSeconds(5f);
			_Preload();
        }

        public void Show(Action<Result> onShowResult)
        {
            // Only a Ready ad can show; otherwise the caller gets NoAdvertise at once and nothing
            // else changes.
            if (_currentState != AdState.Ready)
            {
                if (onShowResult != null)
                {
                    onShowResult(Result.NoAdvertise);
                }
                return;
            }
            // Idle is what lets a later _Preload go ahead, since _Preload refuses both Loading and
            // Ready.
            _currentState = AdState.Idle;
            _onShowResult = onShowResult;
            _failTimer = _sdk.StartCoroutine(FailTimer(5f));

            if (_autopreload)
            {
                _sdk.StartCoroutine(PreloadAfterShow());
            }
            
            _bridge.Invoke("showAd");
        }

        public void Preload(Action<Result> onPreloadResult)
        {
            // In autopreload mode loading is internal, so a manual request is rejected with
            // GlobalError.
            if (_autopreload)
            {
                if (onPreloadResult != null)
                    onPreloadResult(Result.GlobalError);
                return;
            }

            if (IsNotInternetConnection())
            {
                if (onPreloadResult != null)
                    onPreloadResult(Result.NoInternet);
                return;
            }

            // Stored so that SwitchState can answer it when READY or FAIL arrives.
            _preloadAction = onPreloadResult;
            _Preload();
        }

	    private void _Preload()
	    {
	        // A load that is running or already done is not restarted. Any waiting preload
	        // callback is answered with GlobalError and dropped.
	        if (_currentState == AdState.Loading || _currentState == AdState.Ready)
	        {
	            if (_preloadAction != null)
	            {
	                _preloadAction(Result.GlobalError);
	            }
	            _preloadAction = null;
	            return;
	        }

	        _currentState = AdState.Loading;

	        _bridge.Invoke("preloadAd");
        }

        public bool IsReady()
        {
            return _currentState == AdState.Ready;
        }

        public AdState GetState()
        {
            return _currentState;
        }

        protected void ListenState(string state)
        {
            switch (state)
            {
                case "READY":
                    SwitchState(AdState.Ready);
                    break;
                case "FAIL":
                    SwitchState(AdState.NotReady);
                    break;
                case "REWARD":
                    // REWARD settles almost at once. SHOWED waits 2 s, so a REWARD that follows a
                    // SHOWED wins. Either stops the fail timer.
                    if (_failTimer != null) _sdk.StopCoroutine(_failTimer);
                    _sdk.StartCoroutine(DismissTimer(0.01f));
                    break;
                case "SHOWED":
                    if (_failTimer != null) _sdk.StopCoroutine(_failTimer);
                    _sdk.StartCoroutine(DismissTimer(2f));
                    break;
                default:
                    // Any other native string throws.
                    throw new InvalidOperationException("Check Listener");
            }
        }

        private void SwitchState(AdState state)
        {
            _currentState = state;

            // With autopreload on, each failure schedules one retry.
            if (_currentState == AdState.NotReady && _autopreload)
            {
                _sdk.StartCoroutine(Autopreload());
            }

            if (_preloadAction == null)
            {
                return;
            }

            // Only Ready counts as Success; NotReady answers NoAdvertise.
            _preloadAction(_currentState == AdState.Ready ? Result.Success : Result.NoAdvertise);
            _preloadAction = null;
        }

        private IEnumerator Autopreload()
        {
            yield return new WaitForSeconds(20f);
            // The retry is skipped if another load started or succeeded during the 20 s wait.
            if (_currentState == AdState.NotReady)
            {
                _Preload();
            }
        }

        private static bool IsNotInternetConnection()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }
    }
}
