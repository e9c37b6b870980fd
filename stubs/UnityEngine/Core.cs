// Stand-in for the Unity engine, written for this project: objects, components, their lifecycle,
// coroutines, time, and the Engine calls by which a host loads a scene, runs frames and clicks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        public virtual string name { get; set; }

        public static GameObject Instantiate(GameObject original) => Instantiate(original, null);

        /// <summary>
        /// Copies the tree with its components; references into the tree point at the copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                // Every instance field is copied, private and non-serialized ones included.
                // Unity's Instantiate copies only serialized fields and leaves the others at their
                // initial values.
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            }
            copy.transform.Attach(parent);
            Engine.Refresh(copy);
            return copy;
        }

        private static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform) { tag = original.tag };
            copy.active = original.active;
            copy.transform.CopyLocal(original.transform);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Skip(1))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            for (int i = 0; i < original.transform.childCount; i++)
                Clone(original.transform.GetChild(i).gameObject, map).transform.Attach(copy.transform);
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            }
            if (from is Behaviour b)
                ((Behaviour)to).enabledFlag = b.enabledFlag;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object copy) ? copy : o;
            Type type = value?.GetType();
            // Arrays are returned as they are, without remapping their elements. Lists of other
            // item types, and all other reference values, end up shared by the original and the
            // copy. Unity's serialization instead gives the copy its own copies and remaps
            // references inside arrays too.
            if (type == null || !type.IsGenericType || type.GetGenericTypeDefinition() != typeof(List<>))
                return value;
            Type item = type.GetGenericArguments()[0];
            if (item != typeof(GameObject) && !typeof(Component).IsAssignableFrom(item))
                return value;
            var list = (IList)Activator.CreateInstance(type);
            foreach (object element in (IList)value)
                list.Add(Remap(element, map));
            return list;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        /// <summary>
        /// As in Unity: typeof(RectTransform) among the types gives the object a RectTransform.
        /// </summary>
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
        {
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
            }
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            Attach(rect ? new RectTransform() : new Transform());
        }

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                    return found;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            if (c is Behaviour b)
                Engine.Refresh(b);
            return c;
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is Transform t)
                transform = t;
            else
                Engine.components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// A tag that is not defined simply gives false here, unlike Unity, which reports an error.
        /// </summary>
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool awoken, running, started;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                Engine.Refresh(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine at once up to its first yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                Engine.Stop(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this).ToList())
                Engine.Stop(c);
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal long frame;
        internal double time;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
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
        public static float time => (float)Engine.Now;
        /// <summary>
        /// Always the fixed frame length of 0.02 seconds, whereas Unity's deltaTime varies from
        /// frame to frame.
        /// </summary>
        public static float deltaTime => Engine.FrameTime;
    }

    /// <summary>
    /// The host's side of the engine: scene loading, frames and the mouse.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        private const double Epsilon = 1e-4;

        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool loaded;
        private static long frame;

        public static int Generation { get; private set; }
        public static bool QuitRequested { get; internal set; }
        internal static bool Clicked { get; private set; }
        internal static double Now => frame * (double)FrameTime;

        public static void Reset()
        {
            components.Clear();
            coroutines.Clear();
            loaded = false;
            frame = 0;
            Clicked = false;
            Input.mousePosition = Vector3.zero;
            QuitRequested = false;
            Generation++;
        }

        /// <summary>
        /// Awake then OnEnable of each behaviour on an active object, in creation order.
        /// </summary>
        public static void Load()
        {
            loaded = true;
            for (int i = 0; i < components.Count; i++)
            {
                if (components[i] is Behaviour b)
                    Refresh(b);
            }
        }

        public static void Step()
        {
            frame++;
            Behaviour[] behaviours = components.OfType<Behaviour>().ToArray();
            foreach (Behaviour b in behaviours)
            {
                if (b.running && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (Behaviour b in behaviours)
            {
                if (b.running && b.started)
                    Call(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && frame >= c.frame && Now >= c.time - Epsilon)
                    Advance(c);
            }
            Clicked = false;
        }

        public static void Run(float seconds)
        {
            double end = Now + seconds;
            while (Now < end - Epsilon && !QuitRequested)
                Step();
        }

        public static void Click(Vector3 screenPoint)
        {
            Input.mousePosition = screenPoint;
            Clicked = true;
        }

        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b)
                    Refresh(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        /// <summary>
        /// Brings the behaviour's lifecycle in line with its object's activity and its enabled flag.
        /// </summary>
        internal static void Refresh(Behaviour b)
        {
            if (!b.gameObject.activeInHierarchy && b is MonoBehaviour m)
                m.StopAllCoroutines();
            if (!loaded)
                return;
            if (!b.awoken && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            bool run = b.awoken && b.enabled && b.gameObject.activeInHierarchy;
            if (run != b.running)
            {
                b.running = run;
                Call(b, run ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Advance(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                Stop(c);
                return;
            }
            if (c.done)
                return;
            c.frame = frame + 1;
            // Yielding anything other than WaitForSeconds resumes on the next frame, including a
            // yielded Coroutine or nested IEnumerator. Unity instead waits for such a nested
            // routine to finish.
            c.time = c.routine.Current is WaitForSeconds wait ? Now + wait.seconds : 0;
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        private static void Call(Behaviour b, string name)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(Behaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = method;
            }
            // An exception from Awake, Start, Update or another lifecycle method propagates out of
            // the engine call that caused it and skips the rest of that frame. Unity logs the
            // exception and carries on with the other behaviours.
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
