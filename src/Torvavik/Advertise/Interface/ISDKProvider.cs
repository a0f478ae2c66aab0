/*
 * Declares a single member, InitSDK, for starting an SDK.
 */
namespace Torvavik.Advertise.Interface
{
	public interface ISDKProvider
	{
		void InitSDK();
	}
}
