/*
 * Maps the banner interface onto Appodeal's static banner API, which offers only top and bottom
 * placement; this class keeps no state of its own.
 */
using Advertising.Enums;
using Advertising.Interfaces;
using AppodealAds.Unity.Api;

namespace Advertising.AppoD
{
    public class AppodealBannerProvider : IBannerProvider
    {
        public void Show(BannerPosition position, int scene = 0)
        {
            // The scene argument is ignored, and vertical positions or any value not listed show
            // nothing.
            switch (position)
            {
                case BannerPosition.HorizontalBottomCenter:
                    Appodeal.show(Appodeal.BANNER_BOTTOM);
                    break;

                case BannerPosition.HorizontalTopCenter:
                    Appodeal.show(Appodeal.BANNER_TOP);
                    break;

                 /*Appodeal SDK doesn't support these types of banner positions. */
                case BannerPosition.VerticalLeftCenter:
                    break;
                case BannerPosition.VerticalRightCenter:
                    break;
            }
        }

        public void Hide()
        {
            Appodeal.hide(Appodeal.BANNER);
        }

        public void Destroy()
        {
            Appodeal.hide(Appodeal.BANNER);
        }

        /// <summary>
        /// Always reports 0, so callers get no banner height for layout.
        /// </summary>
        public int GetBannerHeight()
        {
            return 0;
        }
    }
}
