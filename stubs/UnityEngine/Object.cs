// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform): hierarchy, activation, lifecycle messages
// found by name, Destroy and Instantiate. No rendering; the frame loop is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get { return this is Component c && c.gameObject != null ? c.gameObject.m_Name : m_Name; }
            set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c && !(c is Transform)) c.DestroyComponent();
            else if (!(obj is Component)) obj.m_Destroyed = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) return Cloner.Clone(go) as T;
            if (original is Component c)
            {
                int index = c.gameObject.components.IndexOf(c);
                return Cloner.Clone(c.gameObject).components[index] as T;
            }
            Object copy = (Object)Activator.CreateInstance(original.GetType(), original);
            return (T)copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Component c in Host.allComponents)
                if (c is T t && !c.m_Destroyed && c.gameObject.activeInHierarchy) found.Add(t);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool m_Active = true;
        internal bool isAsset;
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            isAsset = Host.makingAsset;
            transform = new Transform();
            Attach(transform);
            Host.allObjects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Host.allComponents.Add(c);
        }

        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_Active) return false;
                Transform p = transform.parent;
                return p == null ? !isAsset : p.gameObject.activeInHierarchy;
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            if (c is EventSystems.UIBehaviour && !(transform is RectTransform)) transform.MakeRect();
            Attach(c);
            if (!Host.loading) Host.Refresh(new List<Component> { c });
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.m_Active) return;
            foreach (Component c in go.components) if (c is T t) found.Add(t);
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, found);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            List<Component> affected = new List<Component>();
            Tree(this, affected);
            Host.Refresh(affected);
        }

        internal static void Tree(GameObject go, List<Component> into)
        {
            into.AddRange(go.components);
            foreach (Transform child in go.transform.children) Tree(child.gameObject, into);
        }

        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToArray()) if (c is MonoBehaviour mb) Host.Send(mb, methodName);
        }

        internal void DestroyTree()
        {
            List<Component> all = new List<Component>();
            Tree(this, all);
            foreach (Component c in all) c.gameObject.m_Active = false;
            Host.Refresh(all);
            if (transform.parent != null) transform.parent.children.Remove(transform);
            foreach (Component c in all)
            {
                c.m_Destroyed = true;
                c.gameObject.m_Destroyed = true;
                Host.allComponents.Remove(c);
                Host.allObjects.Remove(c.gameObject);
            }
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } internal set { m_GameObject = value; } }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }

        internal virtual bool ActiveAndEnabled { get { return !m_Destroyed && gameObject.activeInHierarchy; } }

        internal void DestroyComponent()
        {
            m_Destroyed = true;
            Host.Refresh(new List<Component> { this });
            gameObject.components.Remove(this);
            Host.allComponents.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; Host.Refresh(new List<Component> { this }); }
        }
        public bool isActiveAndEnabled { get { return ActiveAndEnabled; } }
        internal override bool ActiveAndEnabled { get { return m_Enabled && base.ActiveAndEnabled; } }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal float wakeTime;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, enableSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Host.coroutines.Add(co);
            Host.Advance(co);
            return co;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Host.coroutines) if (co.owner == this) co.done = true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            List<Component> affected = new List<Component>();
            GameObject.Tree(gameObject, affected);
            if (m_Parent != null) m_Parent.children.Remove(this);
            m_Parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) { position = world; rotation = worldRotation; }
            Host.Refresh(affected);
        }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }

        internal virtual void CopyTo(Transform t)
        {
            t.localPosition = localPosition;
            t.localRotation = localRotation;
            t.localScale = localScale;
        }

        internal void MakeRect()
        {
            RectTransform rect = new RectTransform();
            CopyTo(rect);
            rect.m_Parent = m_Parent;
            rect.children = children;
            foreach (Transform child in children) child.m_Parent = rect;
            if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(this)] = rect;
            GameObject go = gameObject;
            go.components.Remove(this);
            Host.allComponents.Remove(this);
            go.Attach(rect);
            go.components.Remove(rect);
            go.components.Insert(0, rect);
            go.transform = rect;
            m_Destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        internal override void CopyTo(Transform t)
        {
            base.CopyTo(t);
            if (t is RectTransform r) { r.sizeDelta = sizeDelta; r.anchorMin = anchorMin; r.anchorMax = anchorMax; }
        }
    }

    /// <summary>Instantiate: copies a hierarchy, its components' serialized fields, and points
    /// references inside the hierarchy at the copies.</summary>
    static class Cloner
    {
        public static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = Host.loading, wasAsset = Host.makingAsset;
            Host.loading = true;
            Host.makingAsset = false;
            GameObject copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            Host.loading = wasLoading;
            Host.makingAsset = wasAsset;
            List<Component> all = new List<Component>();
            GameObject.Tree(copy, all);
            if (!Host.loading) Host.Refresh(all);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { layer = source.layer, tag = source.tag, m_Active = source.m_Active };
            map[source] = go;
            if (source.transform is RectTransform) go.transform.MakeRect();
            source.transform.CopyTo(go.transform);
            map[source.transform] = go.transform;
            if (parent != null) { go.transform.m_Parent = parent; parent.children.Add(go.transform); }
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        internal static bool Serialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType || value is Delegate) return value;
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (value.GetType().IsDefined(typeof(SerializableAttribute), false) && value.GetType().Assembly == typeof(Cloner).Assembly)
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
