/*
 * Binds the shared fullscreen logic to Appodeal's interstitial type and sets its show and state
 * handlers on the listener.
 */
using Advertising.Enums;
using AppodealAds.Unity.Api;

namespace Advertising.AppoD
{
    public class AppodealInterstitialProvider : AppodealFullscreenAdvertiseProvider
    {
        public AppodealInterstitialProvider(AppodealListener sdk, bool autopreload) : base(Appodeal.INTERSTITIAL, autopreload)
        {
            sdk.OnInterstitialShowResult = OnShowResult;
            sdk.OnInterstitialStateChange = OnStateChange;
        }
    }
}
