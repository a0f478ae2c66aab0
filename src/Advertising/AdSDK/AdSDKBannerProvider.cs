/*
 * Forwards banner commands through an AndroidBridge to the native object returned by the proxy's
 * initBanner call.
 */
using Advertising.Interfaces;
using Extentons.Bridge;
using UnityEngine;
using Advertising.Enums;

namespace Advertising.AdSDK
{
    public class AdSDKBannerProvider : IBannerProvider
    {
        private readonly INativeBridge _bridge;

        public AdSDKBannerProvider(AndroidJavaObject proxy)
        {
            _bridge = new AndroidBridge(proxy.Call<AndroidJavaObject>("initBanner"));
        }

        /// <summary>
        /// The position goes across as its integer enum value, together with the scene number.
        /// </summary>
        public void Show(BannerPosition position, int scene = 0)
        {
            _bridge.Invoke("show", (int) position, scene);
        }

        public void Hide()
        {
            _bridge.Invoke("hide");
        }

        public void Destroy()
        {
            _bridge.Invoke("destroy");
        }

        public int GetBannerHeight()
        {
            // Returns whatever the native getBannerHeightPX call reports.
            return _bridge.Invoke<int>("getBannerHeightPX");
        }
    }
}
