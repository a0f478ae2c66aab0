/*
 * Four ad states, the values returned by IAdvertiseProvider.GetState.
 */
using UnityEngine;

namespace Advertising.Enums
{
	public enum AdState
	{
		Idle,
		Loading,
		Ready,
		NotReady
	}
}
