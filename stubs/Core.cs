// Stand-in for Unity, not the engine: objects, components, their life cycle, the frame loop, time,
// coroutines, logging and JSON, written from what the game's scripts call (see README.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // As in Unity, a destroyed object compares equal to null and tests false.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        // Destruction waits for the end of the frame, as in Unity.
        public static void Destroy(Object obj)
        {
            if (!(obj is null)) Engine.doomed.Add(obj);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject original is handled here. A Component cast to GameObject is null,
            // while Unity's Instantiate clones the component's whole GameObject and returns the
            // matching component on the clone.
            return (T)(Object)Engine.Clone(original as GameObject, parent);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }

        // There is one scene and no scene loading, so nothing is ever unloaded.
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool live;

        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; }
        public Transform transform { get; }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            transform = (Transform)Attach(typeof(Transform));
            all.Add(this);
            activeSelf = active;
            Engine.Refresh(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Attach(typeof(T));
            // Unity's serializer gives every serialized list and [Serializable] field an instance.
            foreach (FieldInfo field in Engine.SerializedFields(typeof(T)))
            {
                Type type = field.FieldType;
                bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
                bool serializable = type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly;
                if (field.GetValue(component) == null && (list || serializable) && type.GetConstructor(Type.EmptyTypes) != null)
                    field.SetValue(component, Activator.CreateInstance(type));
            }
            if (live) Engine.Wake(component);
            return component;
        }

        internal Component Attach(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found && !c.destroyed) return found;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            if (!activeInHierarchy) return new T[0];
            return components.OfType<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Behaviour : Component
    {
        [SerializeField] bool isEnabled = true;
        internal bool awoken, enabledLive, started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                if (!gameObject.live || !awoken) return;
                if (value) Engine.Wake(this);
                else Engine.Sleep(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this)) c.done = true;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs here, while Unity also sends Awake and OnEnable to a new
        /// ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int resumeFrame;
        internal double resumeTime;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        internal static double now;
        /// <summary>
        /// Fixed at 0.02 for every frame in this stub, unlike Unity, where deltaTime is the
        /// measured time of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time => (float)now;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// Unity's persistentDataPath is read-only and names a folder for the company and product.
        /// Here it is a "unity3d" folder under the user's application data, and the setter lets the
        /// host move it.
        /// </summary>
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "unity3d");

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }

        // Sends OnApplicationQuit, then ends the scene: every object is destroyed and time starts again.
        public static void Quit()
        {
            foreach (Behaviour b in Engine.LiveBehaviours()) Engine.Send(b, "OnApplicationQuit");
            foreach (GameObject root in GameObject.all.Where(g => g.transform.parent == null).ToList())
                Engine.DestroyNow(root);
            Engine.coroutines.Clear();
            Engine.doomed.Clear();
            Time.now = 0;
            Time.frameCount = 0;
            InputSystem.Keyboard.current = new InputSystem.Keyboard();
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft here writes public properties and dictionaries and leaves out private
        /// [SerializeField] fields. Unity's JsonUtility writes public and [SerializeField] fields,
        /// and no properties or dictionaries.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    // What Unity's player loop does, driven by the host: one RunFrame call is one frame.
    public static class Engine
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void RunFrame()
        {
            Time.frameCount++;
            Time.now = (Time.frameCount - 1) * (double)Time.deltaTime;
            foreach (Behaviour b in Running())
            {
                if (b.started || !b.enabledLive) continue;
                b.started = true;
                Send(b, "Start");
            }
            foreach (Behaviour b in Running())
                if (b.started && b.enabledLive && !b.destroyed) Send(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || !c.owner.gameObject.live || c.owner.destroyed) c.done = true;
                else if (Time.frameCount >= c.resumeFrame && Time.now >= c.resumeTime - 1e-6) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            Physics.SendTriggerMessages();
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static List<Behaviour> LiveBehaviours() => GameObject.all.Where(g => g.live).SelectMany(g => g.components.OfType<Behaviour>()).ToList();
        static List<Behaviour> Running() => LiveBehaviours().Where(b => b.enabledLive).ToList();

        internal static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogError(e);
                return;
            }
            c.resumeFrame = Time.frameCount + 1;
            // Only WaitForSeconds sets a wait. Any other yielded value resumes on the next frame,
            // including a Coroutine or IEnumerator that Unity would wait on until it ends.
            c.resumeTime = c.routine.Current is WaitForSeconds wait ? Time.now + wait.seconds : 0;
        }

        // Messages are found by name, private ones too, as Unity finds them.
        internal static void Send(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList()) Send(b, message, arg);
        }

        // Brings an object and all below it in line with activeInHierarchy: Awake and OnEnable, or OnDisable.
        internal static void Refresh(GameObject go)
        {
            if (go.activeInHierarchy && !go.live)
            {
                go.live = true;
                foreach (Component c in go.components.ToList())
                {
                    if (!go.live) break;
                    Wake(c);
                }
            }
            else if (!go.activeInHierarchy && go.live)
            {
                go.live = false;
                foreach (Behaviour b in go.components.OfType<Behaviour>().ToList()) Sleep(b);
                foreach (Coroutine c in coroutines.Where(c => c.owner.gameObject == go)) c.done = true;
            }
            foreach (Transform child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.enabledLive && b.gameObject.live && !b.destroyed)
            {
                b.enabledLive = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Sleep(Behaviour b)
        {
            if (!b.enabledLive) return;
            b.enabledLive = false;
            Send(b, "OnDisable");
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                go.activeSelf = false;
                Refresh(go);
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                go.transform.Link(null);
                foreach (Component c in go.components) c.destroyed = true;
                GameObject.all.Remove(go);
            }
            else if (o is Component component)
            {
                if (component is Behaviour b) Sleep(b);
                component.gameObject.components.Remove(component);
            }
            o.destroyed = true;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
        }

        // Instantiate: the whole hierarchy, its serialized fields, and references inside it pointed at the clones.
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = Copy(original, map);
            root.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Transform || !(pair.Key is Component)) continue;
                foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
                {
                    object value = f.GetValue(pair.Key);
                    if (value is Object o && map.TryGetValue(o, out Object inside)) value = inside;
                    // Lists and [Serializable] objects end up shared between original and clone
                    // here, where Unity's Instantiate gives the clone its own copies.
                    f.SetValue(pair.Value, value);
                }
            }
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is GameObject source) ((GameObject)pair.Value).activeSelf = source.activeSelf;
            root.transform.Link(parent);
            Refresh(root);
            return root;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name, false) { tag = original.tag, layer = original.layer };
            map[original] = copy;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
                if (!(c is Transform)) map[c] = copy.Attach(c.GetType());
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, map).transform.Link(copy.transform);
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // The game has one scene, so nothing here is called; the type lets the scripts' using compile.
    public static class SceneManager
    {
    }
}
