// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour,
// coroutines and the script attributes. The lifecycle itself is driven by Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed, pendingDestroy;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        // A destroyed object compares equal to null ("fake null").
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null)) return !Alive(b);
            if (ReferenceEquals(b, null)) return !Alive(a);
            return false;
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && !Alive(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }

        // A GameObject or a Component: deep copy of the whole object (see Engine.Clone). Other objects are copied.
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, position, rotation);
        }

        // At the end of the frame.
        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // In Unity, a target that is neither a root object nor on one is left alone with a
            // warning. This stub instead marks the root above it, so the whole hierarchy is kept.
            if (go != null) go.transform.root.gameObject.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true, keep, prefab;
        internal int serial;
        string tagValue = "Untagged";

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            Engine.Register(this);
            if (withTransform) Attach(new Transform());
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeFlag; } }

        public string tag
        {
            get { return tagValue; }
            // Any string is accepted here, unlike Unity, which throws when the tag is not defined
            // in the project's tag list.
            set { tagValue = value; }
        }

        // Active itself and all its parents, and not a prefab (see Engine.Prefab).
        internal bool InHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT)
                {
                    GameObject g = t.go;
                    if (!g.activeFlag || g.destroyed || g.prefab) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            activeFlag = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        // This object first, then the children depth first; active objects only.
        public T GetComponentInChildren<T>()
        {
            if (!InHierarchy) return default(T);
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // The components named by [RequireComponent] are added first; Awake/OnEnable run now on an active object.
        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            if (type == typeof(RectTransform))
            {
                if (!(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            c.OnAdded();
            Engine.Refresh(this);
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            Engine.Register(c);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }

        public override string name
        {
            get { return go != null ? go.name : base.name; }
            set { if (go != null) go.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        internal virtual void OnAdded() { }

        // Copy for Instantiate: engine components copy all their state; MonoBehaviours are made new (Engine.Clone).
        internal virtual Component CloneComponent()
        {
            var c = (Component)MemberwiseClone();
            c.go = null;
            c.pendingDestroy = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true, running;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                Engine.Refresh(this);
            }
        }

        public bool isActiveAndEnabled { get { return IsOn; } }

        internal bool IsOn { get { return enabledFlag && !destroyed && go != null && go.InHierarchy; } }

        // Called when the behaviour starts or stops running (enabled on an active object).
        internal virtual void OnRunning(bool on) { }

        internal override Component CloneComponent()
        {
            var c = (Behaviour)base.CloneComponent();
            c.running = false;
            return c;
        }
    }

    // Messages (Awake, OnEnable, Start, Update, ...) are found by name by reflection: any access, most-derived only.
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, startQueued;

        // Runs up to the first yield now; `null` resumes next frame, WaitForSeconds after that time.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go == null || !go.InHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }

        // Stops the coroutines driven by that enumerator; it can be started again and goes on where it was.
        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            foreach (Coroutine co in Engine.coroutines)
            {
                if (co.owner == (object)this && co.routine == routine) co.done = true;
            }
        }

        // Calls the method by name (any access) after that many seconds.
        public void Invoke(string methodName, float time)
        {
            Engine.Schedule(this, methodName, time, () => Engine.Send(this, methodName));
        }

        // Drops the pending Invoke calls of that method.
        public void CancelInvoke(string methodName)
        {
            Engine.Cancel(this, methodName);
        }

        public static void print(object message) { Debug.Log(message); }

        internal override Component CloneComponent()
        {
            var c = (MonoBehaviour)Activator.CreateInstance(GetType(), true);
            c.enabledFlag = enabledFlag;
            return c;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal long resumeFrame;
        internal double resumeTime;
        internal Coroutine waitFor;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped, unlike Unity, which keeps it in a public header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The limits are dropped, unlike Unity, which keeps them in public min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type is held, unlike Unity, whose other constructors also take a
        /// second and a third type.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
