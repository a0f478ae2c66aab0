/*
 * Shows a banner at a position, hides or destroys it, reports height.
 */
using Advertising.Enums;

namespace Advertising.Interfaces
{
	public interface IBannerProvider
	{
		void Show(BannerPosition position, int scene = 0);
		void Hide();
		void Destroy();
		int GetBannerHeight();
	}
}
