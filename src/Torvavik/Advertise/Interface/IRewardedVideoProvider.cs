/*
 * Rewarded video control: init, preload, readiness checks, show, pause and resume.
 */
using System;
using UnityEngine;

namespace Torvavik.Advertise.Interface
{
	public interface IRewardedVideoProvider
	{
		/// <summary>
		/// Both actions are passed by ref, so an implementer can assign to the caller's own
		/// variables.
		/// </summary>
		void InitVideo(ref Action OnVideoFinished, ref Action OnVideoFailed);
		void PreloadVideo();
		bool IsReadyVideo();
		bool IsLoadingVideo();
		void ShowVideo();
		void ResumeVideo();
		void PauseVideo();
	}
}
