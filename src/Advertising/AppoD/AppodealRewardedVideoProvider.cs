/*
 * Binds the shared fullscreen logic to the rewarded video type; assigning the listener's video
 * handlers replaces any set before.
 */
using Advertising.Enums;
using AppodealAds.Unity.Api;

namespace Advertising.AppoD
{
    public class AppodealRewardedVideoProvider : AppodealFullscreenAdvertiseProvider
    {
        public AppodealRewardedVideoProvider(AppodealListener sdk, bool autopreload) : base(Appodeal.REWARDED_VIDEO, autopreload)
        {
            sdk.OnVideoShowResult = OnShowResult;
            sdk.OnVideoStateChange = OnStateChange;
        }
    }
}
