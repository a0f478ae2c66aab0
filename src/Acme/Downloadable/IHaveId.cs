/*
 * Exposes a read-only string ID for any implementing object.
 */
namespace Acme.Downloadable
{
	public interface IHaveID
	{
		string ID { get; }
	}
}
