// Stand-in for the Unity player loop (Unity itself is not here): the scene's objects, scene loads, the
// messages sent by name (Awake, OnEnable, Start, Update, ...), coroutines, destroys and the frame.
// The host (an example or a test) builds a scene between Hold and Release, then calls Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Object> _pendingDestroys = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        internal static bool Holding;

        /// <summary>Set when a script asks for a level; cleared by ClearScene and Reset.</summary>
        public static bool LevelRequested;

        /// <summary>Objects made from now on get no messages until Release.</summary>
        public static void Hold() { Holding = true; }

        /// <summary>The scene load (of that build index, when given): Awake then OnEnable to every active behaviour not yet awoken.</summary>
        public static void Release(int loadedLevel = -1)
        {
            Holding = false;
            if (loadedLevel >= 0)
                Application.loadedLevel = loadedLevel;
            foreach (MonoBehaviour behaviour in Components.OfType<MonoBehaviour>().ToArray())
                if (!behaviour.awoken && !behaviour.destroyed && behaviour.gameObject.inScene && behaviour.gameObject.activeInHierarchy)
                    Awaken(behaviour);
        }

        /// <summary>Marks an object and its hierarchy as a prefab, held outside the scene.</summary>
        public static T Prefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component).gameObject;
            go.transform.root.gameObject.prefab = true;
            return obj;
        }

        /// <summary>Destroys all but the objects kept with DontDestroyOnLoad.</summary>
        public static void ClearScene()
        {
            foreach (GameObject go in Objects.Where(o => o.transform.parent == null && !o.dontDestroyOnLoad).ToArray())
                DestroyNow(go);
            LevelRequested = false;
        }

        /// <summary>Destroys everything and lets go of all input, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects.Where(o => o.transform.parent == null).ToArray())
                DestroyNow(go);
            _pendingDestroys.Clear();
            _coroutines.Clear();
            Holding = LevelRequested = false;
            Time.timeScale = 1;
            Input.SetKeys();
            Input.SetPointer(null);
            Input.EndFrame();
            EventSystem.currentSelectedGameObject = null;
            UnitySampleAssets.CrossPlatformInput.CrossPlatformInputManager.Clear();
        }

        /// <summary>One frame: Starts, FixedUpdate, 2D contacts, Update, Submit, coroutines, LateUpdate, destroys.</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            RunStarts();
            if (Time.deltaTime > 0)
                Broadcast("FixedUpdate");
            Contacts.Step();
            Broadcast("Update");
            EventSystem.Process();
            StepCoroutines();
            Broadcast("LateUpdate");
            foreach (Object obj in _pendingDestroys.ToArray())
                DestroyNow(obj);
            _pendingDestroys.Clear();
            Input.EndFrame();
        }

        static bool Live(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy && behaviour.gameObject.inScene;
        }

        static void RunStarts()
        {
            MonoBehaviour[] pending;
            while ((pending = Components.OfType<MonoBehaviour>().Where(b => b.awoken && !b.started && Live(b)).ToArray()).Length > 0)
                foreach (MonoBehaviour behaviour in pending)
                    if (!behaviour.started && Live(behaviour))
                    {
                        behaviour.started = true;
                        Send(behaviour, "Start");
                    }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in Components.OfType<MonoBehaviour>().ToArray())
                if (behaviour.started && Live(behaviour))
                    Send(behaviour, message);
        }

        /// <summary>Calls the script's method of that name, private ones too, when it defines one.</summary>
        internal static void Send(MonoBehaviour behaviour, string message, object argument = null)
        {
            MethodInfo method = Find(behaviour.GetType(), message);
            if (method == null)
                return;
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        static MethodInfo Find(Type type, string message)
        {
            MethodInfo method;
            if (_methods.TryGetValue((type, message), out method))
                return method;
            for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
            return _methods[(type, message)] = method;
        }

        /// <summary>Sends a message to every awoken script on an active object.</summary>
        internal static void SendToObject(GameObject go, string message, object argument)
        {
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
                if (behaviour.awoken && go.activeInHierarchy && !behaviour.destroyed)
                    Send(behaviour, message, argument);
        }

        internal static void Awaken(MonoBehaviour behaviour)
        {
            behaviour.awoken = true;
            Send(behaviour, "Awake");
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy && !behaviour.destroyed)
                Send(behaviour, "OnEnable");
        }

        internal static void ActivityChanged(GameObject go, bool active)
        {
            if (Holding || !go.inScene)
                return;
            foreach (Transform t in Hierarchy(go.transform, true).ToArray())
                foreach (MonoBehaviour behaviour in t.gameObject.GetComponents<MonoBehaviour>())
                {
                    if (t.gameObject.activeInHierarchy != active || behaviour.destroyed)
                        continue;
                    if (active && !behaviour.awoken)
                        Awaken(behaviour);
                    else if (behaviour.awoken && behaviour.enabled)
                        Send(behaviour, active ? "OnEnable" : "OnDisable");
                }
        }

        /// <summary>An object and its descendants; with activeOnly, not those below an inactive child.</summary>
        static IEnumerable<Transform> Hierarchy(Transform root, bool activeOnly = false)
        {
            yield return root;
            foreach (Transform child in root)
                if (!activeOnly || child.gameObject.activeSelf)
                    foreach (Transform t in Hierarchy(child, activeOnly))
                        yield return t;
        }

        internal static void DestroyLater(Object obj)
        {
            if (!(obj is null) && !_pendingDestroys.Contains(obj))
                _pendingDestroys.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
                return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go == null && component == null)
            {
                obj.destroyed = true;
                return;
            }
            if (component != null)
            {
                if (component is MonoBehaviour)
                    Unload((MonoBehaviour)component);
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                Components.Remove(component);
                return;
            }
            Transform[] hierarchy = Hierarchy(go.transform).ToArray();
            foreach (Transform t in hierarchy)
                foreach (MonoBehaviour behaviour in t.gameObject.GetComponents<MonoBehaviour>())
                    Unload(behaviour);
            if (go.transform.parent != null)
                go.transform.parent.children.Remove(go.transform);
            foreach (Transform t in hierarchy)
            {
                t.gameObject.destroyed = true;
                Objects.Remove(t.gameObject);
                foreach (Component c in t.gameObject.components)
                {
                    c.destroyed = true;
                    Components.Remove(c);
                }
            }
        }

        static void Unload(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken || behaviour.destroyed)
                return;
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                Send(behaviour, "OnDisable");
            Send(behaviour, "OnDestroy");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine, startFrame = Time.frameCount };
            Advance(coroutine);
            if (!coroutine.done)
                _coroutines.Add(coroutine);
            return coroutine;
        }

        /// <summary>Resumes each coroutine whose wait is over; deactivating or destroying its owner stops it.</summary>
        static void StepCoroutines()
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                    coroutine.done = true;
                else if (coroutine.startFrame != Time.frameCount && Time.time >= coroutine.resumeAt)
                    Advance(coroutine);
            }
            _coroutines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                coroutine.done = true;
                return;
            }
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; private set; }
        public static float timeScale = 1;
        public static int frameCount { get; private set; }

        /// <summary>Time never goes back, not even across scene loads.</summary>
        internal static void Advance(float unscaledDelta)
        {
            frameCount++;
            // fixedDeltaTime simply follows each frame's scaled delta in this stub. In Unity it is
            // a fixed step (0.02 s by default) that a frame's length does not change.
            deltaTime = fixedDeltaTime = unscaledDelta * timeScale;
            time += deltaTime;
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; private set; }

        /// <summary>Records the level asked for; the host does the loading.</summary>
        public static void LoadLevel(int index)
        {
            // Only records the request, and loadedLevelName becomes the index as text ("5"). Unity
            // would load the scene and report its name.
            loadedLevel = index;
            loadedLevelName = index.ToString();
            Asked();
        }

        public static void LoadLevel(string name)
        {
            // Loading by name leaves loadedLevel unchanged here, unlike Unity, where it follows
            // the scene that loads.
            loadedLevelName = name;
            Asked();
        }

        static void Asked()
        {
            Host.LevelRequested = true;
            Debug.Log("LoadLevel " + loadedLevelName);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Warnings go to standard output just like plain logs in this stub, while Unity marks them
        /// as warnings in its console.
        /// </summary>
        public static void LogWarning(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Draws nothing, unlike Unity, which shows the line in the editor's scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here, whereas Unity reports the actual screen or window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public struct LayerMask
    {
        /// <summary>
        /// A fixed table of layer names. Unity reads them from the project's settings, so a name
        /// absent from this list gives -1 here even if the project defines it.
        /// </summary>
        static readonly string[] _layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Platforms", "OneWayPlatforms" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(_layers, layerName); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class MultilineAttribute : Attribute { }
    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}
