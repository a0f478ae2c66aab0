// Stand-in for the engine's GameObject (UnityEngine): named node holding components, active flags, messages by name, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// GameObject keeps its components in a list that every lookup scans in insertion order, and
    /// its subtree and ancestry walks follow the Transform parent and child links. SetActive,
    /// AddComponent and the messages report to EngineLoop so that component callbacks run there.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_DontDestroy;
        readonly Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            m_Name = name ?? "";
            m_IsAsset = EngineLoop.BuildingAsset;
            m_Transform = (Transform)AddComponentCore(typeof(Transform));
            EngineLoop.RegisterObject(this);
        }

        public Transform transform => m_Transform;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => !m_Destroyed && m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            EngineLoop.ActiveChanged(this, was);
        }
        /// <summary>
        /// This is a plain string comparison, so a tag that is not defined just compares unequal
        /// here, unlike Unity, which reports that the tag is not defined.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        internal Component AddComponentCore(Type t)
        {
            var c = EngineLoop.CreateComponent(t, this);
            m_Components.Add(c);
            return c;
        }
        public Component AddComponent(Type t)
        {
            if (m_Destroyed) return null;
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (r != null && GetComponent(r) == null) AddComponent(r);
            var c = AddComponentCore(t);
            EngineLoop.ComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type t) => m_Components.FirstOrDefault(t.IsInstanceOfType);
        public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();

        internal IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in m_Transform.m_Children.ToArray())
                foreach (var g in ch.gameObject.Subtree(includeInactive)) yield return g;
        }
        internal IEnumerable<GameObject> Ancestry(bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) => Subtree(includeInactive).SelectMany(g => g.m_Components.OfType<T>()).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Subtree(includeInactive).SelectMany(g => g.m_Components.OfType<T>()).ToArray();
        public T GetComponentInParent<T>() => Ancestry(false).SelectMany(g => g.m_Components.OfType<T>()).FirstOrDefault();

        void Deliver(IEnumerable<GameObject> targets, string kind, string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            foreach (var g in targets.ToList()) got |= EngineLoop.Message(g, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError(kind + " " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Deliver(new[] { this }, "SendMessage", methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Deliver(Subtree(false), "BroadcastMessage", methodName, value, options);

        // By name among live active objects; a name with '/' is a path from a root object.
        public static GameObject Find(string name)
        {
            if (!name.Contains("/")) return EngineLoop.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            var parts = name.Trim('/').Split(new[] { '/' }, 2);
            foreach (var g in EngineLoop.LiveObjects())
            {
                if (g.transform.parent != null || g.name != parts[0]) continue;
                var t = parts.Length == 1 ? g.transform : g.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }
}
