// Stand-in for Unity's object model (Unity itself is not here): Object with Unity's null, GameObject,
// Component, Behaviour, MonoBehaviour, ScriptableObject, Instantiate and Destroy, with the members the
// scripts call. Messages are sent by Host (Host.cs), copies made by Serialization (Serialization.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public override bool Equals(object other) { return other is Object && this == (Object)other; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static Object Instantiate(Object original) { return Serialization.Instantiate(original, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Serialization.Instantiate(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Serialization.Instantiate(original, null, null); }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) { Host.DestroyLater(obj); }

        public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            // A target that is not at the root marks its whole root object here, while Unity only
            // warns and keeps nothing for objects that are not roots.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        /// <summary>Components on active objects of the scene only.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.Components.Where(c => c.gameObject.activeInHierarchy && c.gameObject.inScene).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfFlag = true, prefab, dontDestroyOnLoad;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.Objects.Add(this);
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Host.Components.Add(component);
        }

        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy { get { return activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        internal bool inScene { get { return !destroyed && !transform.root.gameObject.prefab; } }

        /// <summary>OnEnable and OnDisable go to the behaviours whose objects change activity.</summary>
        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
                return;
            bool wasActive = activeInHierarchy;
            activeSelfFlag = value;
            if (wasActive != activeInHierarchy)
                Host.ActivityChanged(this, value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    if (required != null && !required.IsAbstract && GetComponent(required) == null)
                        AddComponent(required);

            if (type == typeof(RectTransform))
                return ToRectTransform();

            Component component = (Component)Activator.CreateInstance(type, true);
            Serialization.FillSerialized(component, 0);
            Attach(component);
            if (component is MonoBehaviour && activeInHierarchy && inScene && !Host.Holding)
                Host.Awaken((MonoBehaviour)component);
            return component;
        }

        RectTransform ToRectTransform()
        {
            if (transform is RectTransform)
                return (RectTransform)transform;
            RectTransform rect = new RectTransform();
            Transform old = transform;
            rect.CopyPlace(old);
            components[components.IndexOf(old)] = rect;
            Host.Components[Host.Components.IndexOf(old)] = rect;
            rect.gameObject = this;
            old.destroyed = true;
            transform = rect;
            return rect;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        /// <summary>Itself and its descendants, leaving out inactive objects unless asked for.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(transform, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
                return;
            found.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t)
                Collect(child, found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            // The walk up the parents here also returns components on inactive objects, while
            // Unity's GetComponentInParent skips inactive objects by default.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        /// <summary>An active object of the scene with that name.</summary>
        public static GameObject Find(string name)
        {
            // A name with slashes is compared here as one whole name, while Unity reads it as a
            // path down the hierarchy.
            return Host.Objects.FirstOrDefault(o => o.name == name && o.inScene && o.activeInHierarchy);
        }

        /// <summary>An active object of the scene with that tag.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that was never defined simply matches nothing here and gives null, while Unity
            // throws for an undefined tag.
            return Host.Objects.FirstOrDefault(o => o.tag == tag && o.inScene && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                MonoBehaviour behaviour = this as MonoBehaviour;
                if (behaviour != null && behaviour.awoken && gameObject.activeInHierarchy && gameObject.inScene && !Host.Holding)
                    Host.Send(behaviour, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // No Awake or OnEnable is sent to the new instance here, while Unity's CreateInstance
            // calls both.
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            Serialization.FillSerialized(instance, 0);
            return instance;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int startFrame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
