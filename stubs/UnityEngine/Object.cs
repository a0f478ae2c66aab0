// Stand-in for the engine's Object (UnityEngine): identity, null-ness after Destroy, Instantiate as a deep copy, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public partial class Object
    {
        static int s_NextId;
        int m_Id = ++s_NextId;
        internal bool m_Destroyed;
        internal string m_Name = "";

        public HideFlags hideFlags { get; set; }
        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string v) { m_Name = v; }
        public int GetInstanceID() => m_Id;
        public override int GetHashCode() => m_Id;
        public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;
        public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        public static void Destroy(Object obj, float t = 0f) { if (Alive(obj)) EngineLoop.ScheduleDestroy(obj, t); }
        /// <summary>
        /// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it is
        /// true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { EngineLoop.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (Alive(go)) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineLoop.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => new Object[] { g }.Concat(g.m_Components)).OfType<T>().ToArray();

        internal virtual Object CloneAsset() { var o = (Object)MemberwiseClone(); o.m_Id = ++s_NextId; return o; }

        // Copies the tree, then the fields (pointing those that refer inside the tree at the copies), then wakes the copy.
        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position = null, Quaternion? rotation = null)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var o = original.CloneAsset();
                o.m_Name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            EngineLoop.BeginDefer();
            try
            {
                var root = CopyTree(srcGo, map, pairs);
                foreach (var p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
                root.m_Name = srcGo.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, worldStays);
                if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
            }
            finally { EngineLoop.EndDefer(); }
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name) { m_ActiveSelf = src.m_ActiveSelf, tag = src.tag, layer = src.layer, hideFlags = src.hideFlags };
            Transform st = src.transform, dt = dst.transform;
            map[src] = dst; map[st] = dt;
            dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var n = dst.AddComponentCore(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                map[c] = n;
                EngineLoop.ComponentAdded(n);
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (var ch in st.m_Children.ToArray())
            {
                var cc = CopyTree(ch.gameObject, map, pairs).transform;
                cc.m_Parent = dt;
                dt.m_Children.Add(cc);
            }
            return dst;
        }

        // Keep: the copy keeps its own value (delegates, dictionaries and other types the engine does not copy).
        static readonly object Keep = new object();
        static bool IsEngineBase(Type t) => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Copies every non-readonly field not marked NonSerialized, private ones too;
                    // Unity's Instantiate copies only fields it serializes (public or
                    // SerializeField).
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    var v = Remap(f.GetValue(src), map);
                    // For a Keep value (delegates, non-serializable classes), a copy whose field
                    // is null takes the source's reference, so both share it; Unity leaves such
                    // fields as the copy's initializers set them.
                    if (!ReferenceEquals(v, Keep)) f.SetValue(dst, v);
                    else if (f.GetValue(dst) == null) f.SetValue(dst, f.GetValue(src));
                }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate) return Keep;
            // The map keeps references that are shared in the source shared in the copy, and ends
            // cycles; Unity copies plain serializable classes per field, without shared
            // references.
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                map[v] = na;
                if (!t.GetElementType().IsValueType)
                    for (int i = 0; i < na.Length; i++) { var e = Remap(a.GetValue(i), map); if (!ReferenceEquals(e, Keep)) na.SetValue(e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) { var r = Remap(e, map); nl.Add(ReferenceEquals(r, Keep) ? e : r); }
                return nl;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false)) return Keep;
            var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            map[v] = n;
            CopyFields(v, n, t, map);
            return n;
        }
    }
}
