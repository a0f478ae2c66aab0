/*
 * Calls named native methods, optionally with arguments, returning typed results.
 */
namespace Extentons.Bridge
{
	public interface INativeBridge
	{
		void Invoke(string method);
		void Invoke(string method, params object[] value);
		T Invoke<T>(string method, params object[] value);
		T Get<T>(string method);
	}
}
