/*
 * Outcome codes passed to IAdvertiseProvider's Show and Preload callbacks.
 */
using UnityEngine;

namespace Advertising.Enums
{
	public enum Result
	{
		Success,
		NoInternet,
		NoAdvertise,
		Fail,
		GlobalError
	}
}
