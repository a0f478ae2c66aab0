using Extentons.Bridge;
using UnityEngine;

namespace Advertising.AdSDK
{

    /// <inheritdoc />
    /// <summary>
    /// Реализация IAdvertiseProvider для <see cref="IAdveriseType.Interstitial"/>.
    /// </summary>
    public class AdSDKInterstitialProvider : AdSDKFullscreenAdveriseProvider
    {

        /// <summary>
        /// Конструктор AdSDKInterstitialProvider.
        /// </summary>
        /// <param name="proxy">AndroidJavaObject на com.adsdk.sdk.interstitial.InterstitialAd</param>
        /// <param name="sdk"><see cref="IAdveriseSDKListener"/>, вызывает обновление состояния рекламы</param>
        /// <param name="autopreload">Включает автоматическую предзагрузку рекламы</param>
        public AdSDKInterstitialProvider(AndroidJavaObject proxy, AdSDKListener sdk, bool autopreload) : base(
            new AndroidBridge(proxy.Call<AndroidJavaObject>("initInterstitial")), sdk, autopreload)
        {
            // Routes interstitial state updates from the listener into this provider; assigning
            // replaces any earlier handler, so only the most recently built interstitial provider
            // receives them.
            sdk.OnInterstitalStateChange = ListenState;
        }
    }
}
