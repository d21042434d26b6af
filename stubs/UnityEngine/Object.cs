// Stand-in for the Unity engine: its object model (Object, GameObject, components, transforms).
// Written from the project's calls; the host in example/ drives it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool IsDestroyed { get { return destroyed; } }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.IsDestroyed, bNull = b is null || b.IsDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original); }

        /// <summary>
        /// Takes effect at once, unlike Unity, which destroys at the end of the current frame; no
        /// OnDisable or OnDestroy is sent.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                Engine.DestroyTree(go);
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.go.components.Remove(component);
            }
            else
                obj.destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return Engine.Find<T>(); }
    }

    public class ScriptableObject : Object
    {
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool inScene;

        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            Engine.Register(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parentTransform is null || transform.parentTransform.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.go = this;
            components.Add(component);
            if (component is Behaviour behaviour)
                Engine.Sync(behaviour);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found)
                    return found;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in transform.children)
            {
                found = child.go.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        internal override bool IsDestroyed { get { return destroyed || (!(go is null) && go.destroyed); } }

        public override string name { get { return go.name; } set { go.name = value; } }

        public GameObject gameObject { get { return go; } }

        public Transform transform { get { return go.transform; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal bool isEnabled = true, awoken, started, live;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                Engine.Sync(this);
            }
        }

        // Calls a message (Awake, Update, an animation event...) by name, private or not, as Unity does.
        internal bool Send(string message)
        {
            Type type = GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, message)] = method;
            }
            if (method == null)
                return false;
            try
            {
                // Only parameterless methods are found and the result is dropped, so an
                // IEnumerator Start, which Unity runs as a coroutine, only builds its iterator
                // here.
                method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }
    }

    public sealed class Coroutine
    {
        internal readonly IEnumerator routine;
        internal readonly int startFrame;

        internal Coroutine(IEnumerator routine, int startFrame)
        {
            this.routine = routine;
            this.startFrame = startFrame;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        // Runs to the first yield now, then resumes once a frame.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine, Engine.frame);
            if (routine.MoveNext())
                routines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            routines.RemoveAll(c => c.routine == routine);
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 local;
        Quaternion localRot = Quaternion.identity;

        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition { get { return local; } set { local = value; } }

        public Transform parent { get { return parentTransform; } }

        // A child's world position follows its parent's position and rotation.
        public Vector3 position
        {
            // Parent scale is left out, unlike Unity, where a child's world position is also
            // scaled by its parents' scale.
            get { return parentTransform is null ? local : parentTransform.position + parentTransform.rotation * local; }
            set { local = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform is null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        // Keeps the world position and rotation, as Unity's SetParent does by default.
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (!(parentTransform is null))
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (!(newParent is null))
                newParent.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
            Engine.Refresh(go);
        }

        internal void CopyLocal(Transform from)
        {
            local = from.local;
            localRot = from.localRot;
            localScale = from.localScale;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// A stored value only, unlinked to position, unlike Unity, where setting it moves the
        /// transform.
        /// </summary>
        public Vector2 anchoredPosition;
    }
}
