// Stand-in for the Unity engine: the host's side of it. The program that loads the scene (example/)
// builds objects, marks prefabs, starts the scene, presses keys and runs frames through this class.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool mouse, running;
        internal static int frame;

        public static bool HasQuit { get; internal set; }

        // Ends the loaded scene: its objects are destroyed and the clock starts again.
        public static void Reset()
        {
            foreach (GameObject go in scene)
                go.destroyed = true;
            scene.Clear();
            keys.Clear();
            mouse = running = HasQuit = false;
            frame = 0;
            Time.time = 0f;
        }

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            scene.Add(go);
        }

        // A prefab or asset stays outside the scene: no messages, not found by FindObjectOfType.
        public static void Prefab(GameObject root)
        {
            foreach (GameObject go in Tree(root))
            {
                go.inScene = false;
                scene.Remove(go);
            }
        }

        // Awake and OnEnable for what the host built, in the order it built it.
        public static void StartScene()
        {
            running = true;
            foreach (GameObject go in scene.ToArray())
                foreach (Behaviour behaviour in go.components.OfType<Behaviour>().ToArray())
                    Sync(behaviour);
        }

        // A key or the mouse button counts as down only in the next frame.
        public static void Press(KeyCode key) { keys.Add(key); }

        public static void Tap() { mouse = true; }

        // One frame: the clock, pending Starts, the host's click, FixedUpdate, Update, coroutines, clips.
        public static void Frame(Action click = null)
        {
            frame++;
            Time.time += Time.deltaTime;
            Animator[] animators = Live<Animator>();
            foreach (Animator animator in animators)
                animator.TakeQueued();
            RunStarts();
            click?.Invoke();
            foreach (Behaviour behaviour in Live<Behaviour>())
                if (behaviour.live && behaviour.started)
                    behaviour.Send("FixedUpdate");
            foreach (Behaviour behaviour in Live<Behaviour>())
                if (behaviour.live && behaviour.started)
                    behaviour.Send("Update");
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>(true))
                foreach (Coroutine coroutine in behaviour.routines.ToArray())
                    if (coroutine.startFrame < frame && behaviour.routines.Contains(coroutine) && !coroutine.routine.MoveNext())
                        behaviour.routines.Remove(coroutine);
            foreach (Animator animator in animators)
                if (animator.live)
                    animator.PlayDue();
            keys.Clear();
            mouse = false;
        }

        static void RunStarts()
        {
            Behaviour[] pending;
            while ((pending = Live<Behaviour>().Where(b => !b.started).ToArray()).Length > 0)
                foreach (Behaviour behaviour in pending)
                    if (behaviour.live && !behaviour.started)
                    {
                        behaviour.started = true;
                        behaviour.Send("Start");
                    }
        }

        internal static void SendToAll(string message)
        {
            foreach (Behaviour behaviour in Live<Behaviour>())
                behaviour.Send(message);
        }

        // Behaviours of the scene's active objects; enabled ones unless disabled ones are asked for.
        static T[] Live<T>(bool withDisabled = false) where T : Behaviour
        {
            return scene.Where(go => !go.destroyed && go.activeInHierarchy).SelectMany(go => go.components.OfType<T>())
                .Where(b => !b.IsDestroyed && (b.live || (withDisabled && b.awoken))).ToArray();
        }

        static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
                foreach (GameObject go in Tree(child.go))
                    yield return go;
        }

        internal static void Refresh(GameObject root)
        {
            foreach (GameObject go in Tree(root).ToArray())
                foreach (Behaviour behaviour in go.components.OfType<Behaviour>().ToArray())
                    Sync(behaviour);
        }

        // Awake when an object first becomes active in the running scene; OnEnable and OnDisable as
        // it turns live or not. A deactivated object's coroutines stop.
        internal static void Sync(Behaviour behaviour)
        {
            if (!running || !behaviour.go.inScene || behaviour.IsDestroyed)
                return;
            bool active = behaviour.go.activeInHierarchy;
            if (active && !behaviour.awoken)
            {
                behaviour.awoken = true;
                behaviour.Send("Awake");
            }
            bool live = behaviour.go.activeInHierarchy && behaviour.enabled && behaviour.awoken && !behaviour.IsDestroyed;
            if (live != behaviour.live)
            {
                behaviour.live = live;
                behaviour.Send(live ? "OnEnable" : "OnDisable");
            }
            if (!behaviour.go.activeInHierarchy && behaviour is MonoBehaviour mono)
                mono.routines.Clear();
        }

        internal static T Find<T>() where T : Object
        {
            foreach (GameObject go in scene)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component component in go.components)
                        if (component is T found && !component.IsDestroyed)
                            return found;
            return null;
        }

        /// <summary>
        /// Objects go at once and get neither OnDisable nor OnDestroy, both of which Unity sends
        /// when it destroys an object.
        /// </summary>
        internal static void DestroyTree(GameObject root)
        {
            foreach (GameObject go in Tree(root).ToArray())
            {
                go.destroyed = true;
                scene.Remove(go);
            }
            root.transform.SetParent(null);
        }

        // Copies the original's whole hierarchy with its components and field values. References into
        // the copied hierarchy point to the copies; assets stay shared. The copy joins the scene.
        internal static T Clone<T>(T original) where T : Object
        {
            GameObject root = original is GameObject go ? go : ((Component)(Object)original).go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(root, null, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            Refresh(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject from, Transform parent, Dictionary<object, object> map)
        {
            // The copy keeps the original's name, where Unity's Instantiate appends (Clone) to it.
            GameObject to = new GameObject(from.name) { activeSelf = from.activeSelf };
            map[from] = to;
            map[from.transform] = to.transform;
            to.transform.CopyLocal(from.transform);
            if (!(parent is null))
            {
                to.transform.parentTransform = parent;
                parent.children.Add(to.transform);
            }
            foreach (Component component in from.components)
                if (!(component is Transform))
                {
                    Component c = (Component)Activator.CreateInstance(component.GetType(), true);
                    c.go = to;
                    to.components.Add(c);
                    map[component] = c;
                }
            foreach (Transform child in from.transform.children)
                CopyTree(child.go, to.transform, map);
            return to;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour behaviour)
                ((Behaviour)to).isEnabled = behaviour.isEnabled;
            // Every instance field is copied, private and non-serialized ones too, where Unity's
            // Instantiate copies only serialized fields.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var field in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    field.SetValue(to, Remap(field.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object && map.TryGetValue(value, out object copy))
                return copy;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array result = (Array)array.Clone();
                for (int i = 0; i < result.Length; i++)
                    result.SetValue(Remap(result.GetValue(i), map), i);
                return result;
            }
            // Other references, lists among them, are shared with the original rather than
            // duplicated, where Unity's Instantiate gives the copy its own serialized lists.
            return value;
        }
    }
}
