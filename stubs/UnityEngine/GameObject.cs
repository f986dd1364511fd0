// Stand-in for the Unity engine: game objects, their components, activation and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroy;
        internal bool m_Asset;          // a loaded asset (blank prefab): not part of the scene
        internal bool m_Blank;          // a blank prefab or an instance of one
        internal int m_BlankDepth;
        private Transform m_Transform;

        public int layer { get; set; }
        /// <summary>
        /// Any string is taken as a tag here, whereas Unity rejects a tag that is not defined in
        /// the tag manager with an error.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_Asset = asset;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!asset) PlayerLoop.s_Objects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return !m_Asset && m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            PlayerLoop.Activate(this);
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Camera camera { get { return (Camera)FindComponent(typeof(Camera)); } }

        /// <summary>
        /// Every primitive gets an empty Mesh and a BoxCollider here, whatever its type. Unity
        /// gives each type its built-in mesh and a matching collider: a SphereCollider for a
        /// sphere, a CapsuleCollider for a capsule or cylinder, and a MeshCollider for a plane or
        /// quad.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
            return go;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(className);
                if (t != null && typeof(Component).IsAssignableFrom(t)) return AddComponent(t);
            }
            Debug.LogError("AddComponent: no component class named " + className);
            return null;
        }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_Transform;
            foreach (RequireComponentAttribute r in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
                if (FindComponent(r.m_Type) == null) AddComponent(r.m_Type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (m_Blank) Assets.FillBlankFields(c);
            PlayerLoop.Activate(this, c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        // A blank prefab (or an instance of one) has the component the game asks it for, as the missing
        // prefab would have had it: a concrete component type that is not there yet is added (to the object
        // itself when asked among its children and it has none: one with children holds just what they are).
        public Component GetComponent(Type type)
        {
            Component found = FindComponent(type);
            if (found == null && m_Blank && !type.IsAbstract && typeof(Component).IsAssignableFrom(type)) found = AddComponent(type);
            return found;
        }
        Component FindComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() { return Collect<T>(false, true, false).ToArray(); }
        public T GetComponentInChildren<T>()
        {
            List<T> all = Collect<T>(true, false, true);
            if (all.Count == 0 && m_Blank && activeInHierarchy && m_Transform.childCount == 0) return (T)(object)GetComponent(typeof(T));
            return all.Count > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, includeInactive, false).ToArray(); }

        List<T> Collect<T>(bool children, bool includeInactive, bool firstOnly)
        {
            List<T> list = new List<T>();
            Walk(this, children, includeInactive, list, firstOnly);
            return list;
        }
        static void Walk<T>(GameObject go, bool children, bool includeInactive, List<T> list, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components)
                if (c is T t && !c.m_Destroyed) { list.Add(t); if (firstOnly) return; }
            if (!children) return;
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                Walk(child.gameObject, true, includeInactive, list, firstOnly);
                if (firstOnly && list.Count > 0) return;
            }
        }

        // Finds an active object by name, or by a path of names ("a/b/c"; "/a" for a root object).
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in PlayerLoop.s_Objects)
            {
                if (IsNull(go) || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.m_Transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.m_Parent;
                    match = t != null && t.name == parts[i];
                }
                if (match && name.StartsWith("/") && t.m_Parent != null) match = false;
                if (match) return go;
            }
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Send(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = m_Transform; t != null; t = t.m_Parent) received |= t.gameObject.Send(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = Send(methodName, value);
            foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>()) if (b.gameObject != this) received |= PlayerLoop.Call(b, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        internal bool Send(string methodName, object value)
        {
            if (!activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour b && !b.m_Destroyed) received |= PlayerLoop.Call(b, methodName, value);
            return received;
        }
    }
}
