// Stand-in for Unity's engine (UnityEngine.CoreModule): Object, GameObject, Component, Transform,
// Behaviour and MonoBehaviour, with Unity's lifecycle (Awake, OnEnable, Start, OnDisable,
// OnDestroy), destroyed objects comparing equal to null, and Instantiate copying a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string m_Name = "";
        public virtual string name { get => m_Name; set => m_Name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // An original that is neither a GameObject nor a Component throws
            // NullReferenceException here, whereas Unity can clone any Object.
            GameObject src = original as GameObject ?? (original as Component).gameObject;
            // With no parent, the clone becomes a root at the original's localPosition, so cloning
            // a nested object loses its world position. Unity keeps the world position.
            GameObject copy = Engine.Clone(src, null, true);
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.GetComponent(original.GetType());
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = Engine.Clone(src, parent, worldPositionStays);
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.GetComponent(original.GetType());
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        private bool m_Active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            bool rect = Array.IndexOf(types, typeof(RectTransform)) >= 0;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(this);
            foreach (Type t in types)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
            }
        }

        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => !destroyed && m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                if (activeInHierarchy && !Engine.loading) Engine.Activate(mb);
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().Length > 0 ? GetComponentsInChildren<T>()[0] : default;
        /// <summary>
        /// This passes true, so inactive children are searched. Unity's parameterless form, like
        /// its GetComponentInChildren, skips inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(true);
        /// <summary>Depth-first, this object first; inactive children are included.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            // includeInactive is ignored here; Unity skips inactive children when it is false.
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }
        private static void Collect<T>(GameObject go, List<T> list)
        {
            foreach (Component c in go.components)
                if (!c.destroyed && c is T t) list.Add(t);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, list);
        }

        public void SetActive(bool value)
        {
            if (m_Active == value || destroyed) return;
            bool wasActive = activeInHierarchy;
            m_Active = value;
            bool isActive = activeInHierarchy;
            if (!wasActive && isActive && !Engine.loading) Engine.ActivateTree(this);
            else if (wasActive && !isActive) Engine.DeactivateTree(this);
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) found |= Engine.Send(mb, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        /// <summary>Finds an active object by name anywhere in the scene.</summary>
        public static GameObject Find(string name)
        {
            // Only whole names are compared, so a name containing '/' matches only an object
            // literally named that. Unity walks such a name as a hierarchy path.
            foreach (GameObject go in Engine.AllObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.AllObjects())
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started, enableSent;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && !destroyed && gameObject.activeInHierarchy && awoken)
                {
                    if (value) Engine.SendEnable(mb); else Engine.SendDisable(mb);
                }
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal double resumeAt;
        internal int advancedFrame = -1;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            return m == null ? null : StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { null }));
        }
    }

    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// rotation is a plain field, not composed with the parent's rotation, so rotating a parent
        /// leaves its children's rotation unchanged. In Unity, rotation is the world rotation
        /// derived through the hierarchy.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        public Transform parent => m_Parent;
        public Transform root => m_Parent == null ? this : m_Parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            // World position is the sum of local positions up the chain. Unlike Unity, the
            // parents' rotation and scale are not applied.
            get => m_Parent == null ? localPosition : m_Parent.position + localPosition;
            set => localPosition = m_Parent == null ? value : value - m_Parent.position;
        }
        public Vector3 lossyScale
        {
            get
            {
                if (m_Parent == null) return localScale;
                Vector3 p = m_Parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }
        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }
        public Vector3 up
        {
            get { float a = rotation.eulerAngles.z * Mathf.PI / 180f; return new Vector3(-(float)Math.Sin(a), (float)Math.Cos(a), 0); }
            set { eulerAngles = new Vector3(0, 0, Mathf.Atan2(-value.x, value.y) * 180f / Mathf.PI); }
        }
        public Vector3 right
        {
            get { float a = rotation.eulerAngles.z * Mathf.PI / 180f; return new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0); }
            set { eulerAngles = new Vector3(0, 0, Mathf.Atan2(value.y, value.x) * 180f / Mathf.PI); }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            if (m_Parent != null) m_Parent.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            m_Parent = p;
            if (p != null) p.children.Add(this);
            else Engine.roots.Add(gameObject);
            // Only position is preserved here. With worldPositionStays true, Unity also adjusts
            // localScale for the new parent, which this stub does not.
            if (worldPositionStays) position = world;
            bool isActive = gameObject.activeInHierarchy;
            if (!wasActive && isActive && !Engine.loading) Engine.ActivateTree(gameObject);
            else if (wasActive && !isActive) Engine.DeactivateTree(gameObject);
        }
        public void SetAsFirstSibling()
        {
            if (m_Parent == null) return;
            m_Parent.children.Remove(this);
            m_Parent.children.Insert(0, this);
        }

        /// <summary>Finds a descendant by a "a/b/c" path; inactive children count.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.name == part && !c.destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}
