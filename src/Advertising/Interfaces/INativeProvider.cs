/*
 * Works through native ads by index: load more, read current JSON, report clicks and impressions.
 */
namespace Advertising.Interfaces
{
	public interface INativeProvider
	{
		void LoadMore();
		int Total();
		string GetCurrentJSON();
		int GetCurrentIndex();
		void SendClick(int index);
		void SendImpression(int index);

		void Clean();

		bool IsPackageExists(string package);
	}
}
