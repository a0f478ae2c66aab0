/*
 * Separate from Advertising.Interfaces.IBannerProvider despite sharing its name.
 */
using Advertising.Enums;

namespace Torvavik.Advertise.Interface
{
	public interface IBannerProvider
	{
		void InitBanner();
		void ShowBanner();
		void HideBanner();
		float GetSizeBanner();
	}
}
