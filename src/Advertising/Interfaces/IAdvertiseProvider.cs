/*
 * Preloads and shows one ad kind, reporting outcomes to Result callbacks; IsReady and GetState
 * expose readiness.
 */
using System;
using Advertising.Enums;

namespace Advertising.Interfaces
{
	public interface IAdvertiseProvider
	{
		void Show(Action<Result> onShowResult);
		void Preload(Action<Result> onPreloadResult);
		bool IsReady();

		AdState GetState();
	}
}
