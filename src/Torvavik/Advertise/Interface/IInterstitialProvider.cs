/*
 * Interstitial lifecycle, with ready and loading checks alongside ShowInt.
 */
using UnityEngine;

namespace Torvavik.Advertise.Interface
{
	public interface IInterstitialProvider
	{
		void InitInt();
		void PreloadInt();
		bool IsReadyInt();
		bool IsLoadingInt();
		void ShowInt();
	}
}
