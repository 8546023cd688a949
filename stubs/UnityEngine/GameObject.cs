// Stand-in for the engine's GameObject: components, activation, tag and layer, and the searches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroy;
        internal Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            m_Transform = (Transform)AddComponent(typeof(Transform));
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is taken here, while Unity throws a UnityException when the tag is not
        /// defined in the Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) => this.tag == tag;

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform == null || m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => Engine.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { var l = new List<T>(); Collect(this, l, true, true); return l.ToArray(); }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        // The object itself is always searched, active or not; its children only when active (or includeInactive).
        public T GetComponentInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(this, l, true, true, true); if (l.Count == 0) Collect(this, l, includeInactive, false, true); return l.Count > 0 ? l[0] : default; }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(this, l, includeInactive, false); return l.ToArray(); }
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    var c = t.gameObject.GetComponent(typeof(T));
                    if (c != null) return (T)(object)c;
                }
            return default;
        }

        static void Collect<T>(GameObject go, List<T> list, bool includeInactive, bool selfOnly, bool first = false)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_Components)
                if (!c.m_Destroyed && c is T t) { list.Add(t); if (first) return; }
            if (selfOnly) return;
            foreach (var child in go.m_Transform.m_Children.ToArray())
            {
                Collect(child.gameObject, list, includeInactive, false, first);
                if (first && list.Count > 0) return;
            }
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !c.m_Destroyed)
                    found |= value == null ? Engine.CallMethod(mb, methodName) : Engine.CallMethod(mb, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined just finds nothing here, while Unity throws for it.
            foreach (var go in Engine.s_Objects) if (!go.m_Destroyed && go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var go in Engine.s_Objects) if (!go.m_Destroyed && go.activeInHierarchy && go.tag == tag) l.Add(go);
            return l.ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
