using Extentons.Bridge;
using UnityEngine;

namespace Advertising.AdSDK
{
    /// <summary>
    /// INativeBridge over one Java object: every Invoke is a call of that method on it, Get reads
    /// its field.
    /// </summary>
    public class AndroidBridge : INativeBridge
    {
        private readonly AndroidJavaObject _javaObject;

        public AndroidBridge(AndroidJavaObject javaObject)
        {
            _javaObject = javaObject;
        }

        public void Invoke(string method)
        {
            _javaObject.Call(method);
        }

        public void Invoke(string method, params object[] value)
        {
            _javaObject.Call(method, value);
        }

        public T Invoke<T>(string method, params object[] value)
        {
            return _javaObject.Call<T>(method, value);
        }

        public T Get<T>(string method)
        {
            return _javaObject.Get<T>(method);
        }
    }
}
