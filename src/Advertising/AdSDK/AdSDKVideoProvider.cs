using Extentons.Bridge;
using UnityEngine;

namespace Advertising.AdSDK
{
    /// <inheritdoc />
    /// <summary>
    /// Реализация IAdvertiseProvider для <see cref="IAdveriseType.Video" />.
    /// </summary>
    public class AdSDKVideoProvider : AdSDKFullscreenAdveriseProvider
    {

        /// <summary>
        /// Конструктор AdSDKVideoProvider.
        /// </summary>
        /// <param name="proxy">AndroidJavaObject на com.adsdk.sdk.video.VideoAd</param>
        /// <param name="sdk"><see cref="IAdveriseSDKListener"/>, вызывает обновление состояния рекламы</param>
        /// <param name="autopreload">Включает автоматическую предзагрузку рекламы</param>
        public AdSDKVideoProvider(AndroidJavaObject proxy, AdSDKListener sdk, bool autopreload) : base(
            new AndroidBridge(proxy.Call<AndroidJavaObject>("initVideo")), sdk, autopreload)
        {
            // Routes video state updates from the listener into this provider; assigning replaces
            // any earlier handler on the listener.
            sdk.OnVideoStateChange = ListenState;
        }
    }
}
