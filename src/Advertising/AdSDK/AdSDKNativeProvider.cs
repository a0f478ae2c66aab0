/*
 * Adapts native ads to INativeProvider by forwarding each call, by method name, to a Java object
 * held behind a bridge. The bridge is set once in the constructor and never replaced, so every
 * method talks to the same native ad object.
 */
using Extentons.Bridge;
using Advertising.Interfaces;
using UnityEngine;

namespace Advertising.AdSDK
{
    /// <inheritdoc cref="INativeProvider" />
    public class AdSDKNativeProvider : INativeProvider
    {

        private readonly INativeBridge _bridge;

        /// <summary>
        /// Конструктор AdSDKNativeProvider.
        /// </summary>
        /// <param name="proxy">AndroidJavaObject на com.adsdk.sdk.nativeads.NativeAds</param>
        public AdSDKNativeProvider(AndroidJavaObject proxy)
        {
            // The native ad object is read from the proxy's nativeAd field with Get. It is not
            // created by a call, as the fullscreen providers do with initInterstitial.
            _bridge = new AndroidBridge(proxy.Get<AndroidJavaObject>("nativeAd"));
        }

        /// <inheritdoc />
        public void LoadMore()
        {
            _bridge.Invoke("loadMore");
        }

        /// <inheritdoc />
        public int Total()
        {
            return _bridge.Invoke<int>("getTotalCount");
        }

        /// <inheritdoc />
        public string GetCurrentJSON()
        {
            return _bridge.Invoke<string>("getCurrentJSON");
        }

        /// <inheritdoc />
        public int GetCurrentIndex()
        {
            return _bridge.Invoke<int>("getCurrentIndex");
        }

        /// <inheritdoc />
        public void SendClick(int index)
        {
            // The index given to SendClick and SendImpression goes to the Java side as is; it is
            // not checked here against Total or GetCurrentIndex.
            _bridge.Invoke("sendClick", index);
        }

        /// <inheritdoc />
        public void SendImpression(int index)
        {
            _bridge.Invoke("sendImpression", index);
        }

        /// <inheritdoc />
        public void Clean()
        {
            _bridge.Invoke("clean");
        }

        /// <inheritdoc />
        public bool IsPackageExists(string package)
        {
            return _bridge.Invoke<bool>("isPackageExists", package);
        }
    }
}
