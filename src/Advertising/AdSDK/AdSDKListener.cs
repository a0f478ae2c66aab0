/*
 * Keeps one persistent, hidden GameObject named ADSDK. It logs each incoming video or interstitial
 * state string and then relays it to whichever delegate is set.
 */
using System;
using UnityEngine;

namespace Advertising.AdSDK
{
	public class AdSDKListener : MonoBehaviour
	{
		#region Singleton
		private static AdSDKListener _instanceSdk;

		#endregion

		public Action<string> OnInterstitalStateChange;
		public Action<string> OnVideoStateChange;

        public void Awake()
        {
            // The first instance survives scene loads. Any later one destroys its own object, so
            // only the survivor's delegates ever run.
            if (_instanceSdk == null)
            {
                _instanceSdk = this;
                gameObject.name = "ADSDK";
                gameObject.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
            
        }
        
		public void VIDEO(string state)
		{
			Debug.Log("AdSDK\nVideo: " + state);
			// With no subscriber, the state is logged and then dropped.
			if (OnVideoStateChange == null) {
				return;
			}
			OnVideoStateChange(state);
		}

		public void INTERSTITIAL(string state)
		{
			Debug.Log("AdSDK\nInterstitial: " + state);
			if (OnInterstitalStateChange == null)
			{
			    return;
			}
            OnInterstitalStateChange(state);
		}
	    
    }

}
