// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject). Written for this project from how its scripts call Unity; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId;
        private readonly int m_InstanceId = ++s_NextId;
        private string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyPending;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value ?? "";

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_Destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_Destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && m_Destroyed;
        }

        public override int GetHashCode() => m_InstanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Cloner.Instantiate(original, parent, worldPositionStays);

        private static Transform TransformOf(Object o) =>
            o is GameObject go ? go.transform : o is Component c ? c.transform : null;

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = TransformOf(target);
            if (t == null) return;
            t.root.gameObject.m_DontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType<T>(includeInactive).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            Engine.FindObjects(typeof(T), includeInactive).Cast<T>().ToArray();

        internal virtual void OnDestroyedByEngine() { }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        internal bool m_IsAsset;
        private Transform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every GameObject here gets a RectTransform as its transform, unlike Unity, where a
            // new GameObject gets a plain Transform.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.RegisterRoot(this);
            foreach (Type type in components)
                AddComponent(type);
        }

        // Used by the cloner: builds an object without registering it as a scene root.
        internal GameObject(string name, bool asChild)
        {
            this.name = name;
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public Transform transform => m_Transform;

        public GameObject gameObject => this;

        public int layer { get; set; }

        /// <summary>
        /// The tag is stored without any check, unlike Unity, which throws when a tag not defined
        /// in the project is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || m_IsAsset) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    GameObject go = t.m_GameObject;
                    if (!go.m_ActiveSelf || go.m_IsAsset) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
                Engine.OnHierarchyActivationChanged(this, isActive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return m_Transform;
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            Engine.OnComponentAdded(component);
            return component;
        }

        internal void AttachClonedComponent(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            Walk(includeInactive).SelectMany(go => go.m_Components.Where(c => !c.m_Destroyed).OfType<T>()).ToArray();

        public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                list.AddRange(t.m_GameObject.GetComponents<T>());
            }
            return list.ToArray();
        }

        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !m_ActiveSelf) yield break;
            yield return this;
            foreach (Transform child in m_Transform.m_Children.ToArray())
                foreach (GameObject go in child.m_GameObject.Walk(includeInactive))
                    yield return go;
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour mb in m_Components.OfType<MonoBehaviour>().ToArray())
                received |= Messages.Invoke(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// A leading '/' is trimmed here, and the rest then matches any active object whose path
        /// ends with it, unlike Unity, where a leading slash matches only from a root object.
        /// </summary>
        public static GameObject Find(string name) => Engine.Roots()
            .SelectMany(r => r.Walk(false)).FirstOrDefault(go => name.Contains("/")
                ? go.transform.GetPath().EndsWith(name.TrimStart('/'))
                : go.name == name);
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject?.transform;

        internal override string GetName() => m_GameObject != null ? m_GameObject.name : base.GetName();
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }

        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!isActiveAndEnabled && !(m_GameObject != null && m_GameObject.activeInHierarchy))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Engine.OnScriptableObjectCreated(so);
            return so;
        }
    }
}
