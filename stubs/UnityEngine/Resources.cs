// Stand-in for the engine's Resources and TextAsset (UnityEngine): serves registered prefabs/resources and files under <dataPath>/Resources.
using System;
using System.Text;

namespace UnityEngine
{
    public static partial class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            var o = EngineLoop.LoadResource(path, type);
            if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return type.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
    }

    public partial class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }
        public string text => Utf8(m_Bytes);
        public override string ToString() => text;
        internal static string Utf8(byte[] b)
        {
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }
    }
}
