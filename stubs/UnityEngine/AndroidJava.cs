// Stand-in for the engine's Android Java bridge (UnityEngine): AndroidJavaObject/Class write every call to EngineLoop.Log; nothing runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, object> s_Statics = new Dictionary<string, object>();
        readonly Dictionary<string, object> m_Fields = new Dictionary<string, object>();
        readonly string m_ClassName;

        // Objects handed out as call/field results are named <class>.<member>.
        protected AndroidJavaObject(string className) { m_ClassName = className; }
        internal static void ResetStatics() { s_Statics.Clear(); }

        // e.g. "AndroidJavaObject com.x.Y.call show(1, banner)"
        void Say(string verb, string member, object[] args) =>
            EngineLoop.AddLog(GetType().Name + " " + m_ClassName + "." + verb + " " + member + "(" + Join(args) + ")");
        static string Join(IEnumerable args) =>
            string.Join(", ", (args ?? new object[0]).Cast<object>().Select(a => a is AndroidJavaObject j ? j.m_ClassName : a is Array x ? "[" + Join(x) + "]" : a?.ToString() ?? "null"));
        static T Result<T>(string cls)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(cls);
            if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass(cls);
            return typeof(T) == typeof(string) ? (T)(object)"" : default(T);
        }
        static T Read<T>(Dictionary<string, object> d, string key)
        {
            if (d.TryGetValue(key, out var v) && v is T t) return t;
            var r = Result<T>(key);
            if (r is AndroidJavaObject) d[key] = r;
            return r;
        }

        public void Call(string methodName, params object[] args) { Say("call", methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Say("call", methodName, args); return Result<T>(m_ClassName + "." + methodName); }
        public void CallStatic(string methodName, params object[] args) { Say("callStatic", methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Say("callStatic", methodName, args); return Result<T>(m_ClassName + "." + methodName); }
        public T Get<T>(string fieldName) { Say("get", fieldName, null); return Read<T>(m_Fields, m_ClassName + "." + fieldName); }
        public T GetStatic<T>(string fieldName) { Say("getStatic", fieldName, null); return Read<T>(s_Statics, m_ClassName + "." + fieldName); }
        public void SetStatic<T>(string fieldName, T val) { Say("setStatic", fieldName, new object[] { val }); s_Statics[m_ClassName + "." + fieldName] = val; }
        /// <summary>
        /// Dispose does nothing here. In Unity, it releases the Java reference the object holds.
        /// </summary>
        public void Dispose() { }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
