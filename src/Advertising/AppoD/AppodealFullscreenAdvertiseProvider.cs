/*
 * Runs one Appodeal fullscreen ad type through a small state machine. Preload asks the SDK to
 * cache and moves the state to Loading. OnStateChange records the SDK's state and answers the
 * waiting preload callback. Show plays a Ready ad and leaves its callback for OnShowResult.
 * Subclasses choose the ad type and attach the two protected handlers to listener events, and each
 * pending callback is called at most once and then cleared.
 */
using System;
using Advertising.Enums;
using Advertising.Interfaces;
using AppodealAds.Unity.Api;
using UnityEngine;
using Result = Advertising.Enums.Result;

namespace Advertising.AppoD
{
    public class AppodealFullscreenAdvertiseProvider : IAdvertiseProvider
    {
        private readonly int _adType;
        private readonly bool _autopreload;

        private Action<Result> _showAction;
        private Action<Result> _preloadAction;

        private AdState _currentState;
        
        public AppodealFullscreenAdvertiseProvider(int adType, bool autopreload)
        {
            _adType = adType;
            _autopreload = autopreload;
        }
        protected void OnShowResult(Result result)
        {
            Debug.Log("OnStateChange result: " + result);
            if (_showAction == null) return;
            _showAction(result);
            _showAction = null;
        }
        
        protected void OnStateChange(AdState result)
        {
            _currentState = result;
            Debug.Log("OnStateChange _currentState: " + _currentState);
            if (_preloadAction == null) return;
            // Any state but Ready answers the pending preload as NoAdvertise; both Loading and
            // Idle give NoAdvertise.
            _preloadAction(_currentState == AdState.Ready ? Result.Success: Result.NoAdvertise);
            _preloadAction = null;
        }

        public void Show(Action<Result> onShowResult)
        {
            Debug.Log("Show: " + _currentState);
            if (_currentState != AdState.Ready)
            {
                if (onShowResult != null) onShowResult(Result.NoAdvertise);
                return;
            }
            // The state drops to Idle before the SDK call, so a second Show without a new preload
            // gets NoAdvertise.
            _currentState = AdState.Idle;
            _showAction = onShowResult;
            Appodeal.show(_adType);
        }

        public void Preload(Action<Result> onPreloadResult)
        {
            Debug.Log("Preload _currentState: " + _currentState);
            
            // With autopreload on, or a load already started or finished, the caller gets
            // GlobalError and no cache request is made.
            if (_autopreload || _currentState == AdState.Loading || _currentState == AdState.Ready)
            {
                if (onPreloadResult != null) onPreloadResult(Result.GlobalError);
                return;
            }
            
            if (IsNotInternetConnection())
            {
                if (onPreloadResult != null) 
                    onPreloadResult(Result.NoInternet);
                return;
            }
            
            _currentState = AdState.Loading;
            _preloadAction = onPreloadResult;
            Appodeal.cache(_adType);
        }

        /// <summary>
        /// Asks the SDK directly, so it can differ from GetState, which only tracks what the
        /// handlers were told.
        /// </summary>
        public bool IsReady()
        {
            return Appodeal.isLoaded(_adType);
        }
        
        public AdState GetState()
        {
            return _currentState;
        }
        
        private static bool IsNotInternetConnection()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }
    }
}
