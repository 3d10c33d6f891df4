// Stand-in for the Unity engine (UnityEngine): the host's side of the engine, which Unity itself would be.
//
// Host API (for the example and the tests):
//   Engine.RegisterScene(name, setup)  a scene setup: code that builds the scene's objects. While it runs, no
//                                      Awake/OnEnable is sent; when it returns, every active object gets Awake and
//                                      OnEnable in creation order, as when Unity loads a scene (Start comes later).
//   Engine.LoadScene(name)             now: destroys the scene's objects (not DontDestroyOnLoad ones: OnDisable,
//                                      then OnDestroy), runs the setup, prints "[scene] Name".
//   Engine.Prefab(go)                  marks a root object as a prefab: kept out of the scene (no messages, not
//                                      drawn, not picked) for Instantiate to copy. Call it in the setup, or before
//                                      adding components. It is destroyed with the scene like the other objects.
//   Engine.Step()                      one frame of 0.02 s: input (OnMouseDown/Drag/Up to the collider picked at
//                                      press), pending Start, FixedUpdate (+ Rigidbody2D), Update, coroutines and
//                                      Invoke/animation events, Tick, cameras (OnPostRender with the camera's
//                                      targetTexture as RenderTexture.active), OnBecameInvisible, deferred
//                                      Destroy, pending SceneManager.LoadScene.
//   Engine.Run(seconds)                Steps for that long.
//   Engine.Find(name)                  the scene object with that name, active or not (an active one first).
//   Engine.PointerDown(world) / PointerMove(world) / PointerUp()   the pointer (world point -> screen pixels
//                                      through Camera.main) and the left button, seen by the next Step.
//   Engine.Tick, Engine.Resetting      events: once a frame after coroutines; on Reset.
//   Engine.Reset()                     for tests: destroys every object now, clears the in-memory PlayerPrefs,
//                                      time, frame and pointer; registered scenes stay; Random is not touched.
//   Engine.PlayerPrefsPath             when set, PlayerPrefs loads from and saves to that file.
// An exception thrown by a script's message is printed to stderr and the frame goes on, as in Unity.
// Notes for scene setups: adding a UI component (Text, Image, Button, Slider, ScrollRect) turns the object's
// Transform into a RectTransform (take `transform` after it); give Animator events (Animation.cs) before the
// Animator first runs; a BoxCollider2D fits the sprite (Physics.cs); Camera.main is the camera tagged
// "MainCamera"; cameras with a targetTexture do not count as views for OnBecameInvisible. Screen: 1280 x 720.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal const float FrameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<Renderer> renderers = new List<Renderer>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string activeScene = "";
        internal static long frame;
        internal static double time;
        static string pendingScene;
        static int suspended, serial;
        static GameObject pressed;

        public static event Action Tick;
        public static event Action Resetting;

        public static string PlayerPrefsPath
        {
            get { return PlayerPrefs.path; }
            set { PlayerPrefs.path = value; PlayerPrefs.Load(); }
        }

        public static void RegisterScene(string name, Action setup) { scenes[name] = setup; }

        public static void LoadScene(string name)
        {
            Action setup;
            pendingScene = null;
            if (!scenes.TryGetValue(name, out setup))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            DestroyTrees(objects.FindAll(g => g.transform.parentT == null && !g.keep));
            activeScene = name;
            suspended++;
            try
            {
                setup();
            }
            finally
            {
                suspended--;
            }
            Console.WriteLine("[scene] " + name);
            foreach (GameObject g in objects.ToArray())
            {
                if (g.transform.parentT == null) Refresh(g);
            }
        }

        internal static void LoadSceneAtEndOfFrame(string name) { pendingScene = name; }

        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            Refresh(go);
            return go;
        }

        // Host: the scene object with that name, active or not (an active one first; prefabs left out).
        public static GameObject Find(string name)
        {
            GameObject found = null;
            foreach (GameObject go in objects)
            {
                if (go.name != name || go.destroyed) continue;
                Transform t = go.transform;
                while (t != null && !t.go.prefab) t = t.parentT;
                if (t != null) continue;
                if (go.InHierarchy) return go;
                if (found == null) found = go;
            }
            return found;
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) Step();
        }

        public static void PointerDown(Vector3 world) { Input.Press(ToScreen(world)); }
        public static void PointerMove(Vector3 world) { Input.Move(ToScreen(world)); }
        public static void PointerUp() { Input.Release(); }

        static Vector3 ToScreen(Vector3 world)
        {
            Camera cam = Camera.main;
            Vector3 s = cam != null ? cam.WorldToScreenPoint(world) : world;
            return new Vector3(s.x, s.y, 0);
        }

        public static void Step()
        {
            frame++;
            time = frame * (double)FrameTime;

            Input.BeginFrame();
            if (Input.GetMouseButtonDown(0))
            {
                Camera cam = Camera.main;
                Vector3 p = Input.mousePosition;
                Collider2D hit = Physics2D.OverlapPoint(cam != null ? cam.ScreenToWorldPoint(p) : p);
                pressed = hit != null ? hit.gameObject : null;
                if (pressed != null) SendAll(pressed, "OnMouseDown");
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (pressed != null) SendAll(pressed, "OnMouseUp");
                pressed = null;
            }
            else if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0) && pressed != null)
            {
                SendAll(pressed, "OnMouseDrag");
            }

            for (int i = 0; i < startQueue.Count; i++)
            {
                MonoBehaviour m = startQueue[i];
                m.startQueued = false;
                if (m.started || !m.running || Doomed(m)) continue;
                m.started = true;
                Send(m, "Start");
            }
            startQueue.Clear();

            foreach (MonoBehaviour m in behaviours.ToArray())
            {
                if (m.running && m.started) Send(m, "FixedUpdate");
            }
            foreach (Rigidbody2D body in bodies.ToArray()) body.Simulate();
            foreach (MonoBehaviour m in behaviours.ToArray())
            {
                if (m.running && m.started) Send(m, "Update");
            }

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) co.done = true;
                else if (frame >= co.resumeFrame && time + 1e-6 >= co.resumeTime && (co.waitFor == null || co.waitFor.done)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Timer t in timers.ToArray())
            {
                if (t.dead || time + 1e-6 < t.at) continue;
                t.dead = true;
                if (Object.Alive(t.owner)) Guard(t.act);
            }
            timers.RemoveAll(t => t.dead);

            if (Tick != null)
            {
                foreach (Action a in Tick.GetInvocationList()) Guard(a);
            }

            foreach (Camera cam in cameras.ToArray())
            {
                if (!cam.IsOn) continue;
                RenderTexture before = RenderTexture.active;
                RenderTexture.active = cam.targetTexture;
                GL.material = null;
                foreach (Component c in cam.gameObject.components.ToArray())
                {
                    if (c is MonoBehaviour m && m.running) Send(m, "OnPostRender");
                }
                RenderTexture.active = before;
            }
            foreach (Renderer r in renderers.ToArray())
            {
                bool active = !r.destroyed && r.go.InHierarchy;
                bool visible = active && r.enabled && r.Seen();
                if (r.visible && !visible && active) SendAll(r.go, "OnBecameInvisible");
                r.visible = visible;
            }

            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }

            if (pendingScene != null) LoadScene(pendingScene);
        }

        public static void Reset()
        {
            // (an OnDestroy may make a new object)
            for (int pass = 0; pass < 3 && objects.Count > 0; pass++) DestroyTrees(objects.FindAll(g => g.transform.parentT == null));
            coroutines.Clear();
            timers.Clear();
            startQueue.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            activeScene = "";
            frame = 0;
            time = 0;
            suspended = 0;
            pressed = null;
            Input.Reset();
            RenderTexture.active = null;
            PlayerPrefs.Clear();
            Resetting?.Invoke();
        }

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            go.serial = ++serial;
            objects.Add(go);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour m) behaviours.Add(m);
            else if (c is Camera cam) cameras.Add(cam);
            else if (c is Renderer r) renderers.Add(r);
            else if (c is Collider2D col) colliders.Add(col);
            else if (c is Rigidbody2D body) bodies.Add(body);
        }

        static void Sweep()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(c => c.destroyed);
            cameras.RemoveAll(c => c.destroyed);
            renderers.RemoveAll(c => c.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(c => c.destroyed);
        }

        // ---- lifecycle ----

        // Brings every behaviour of the object and its children up to date: Awake the first time the object is
        // active, OnEnable/OnDisable when it starts/stops running, coroutines stopped on deactivation.
        internal static void Refresh(GameObject go)
        {
            if (suspended > 0 || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b) Refresh(b);
            }
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.go);
        }

        internal static void Refresh(Behaviour b)
        {
            if (suspended > 0 || b.destroyed || b.go == null) return;
            bool active = b.go.InHierarchy;
            MonoBehaviour m = b as MonoBehaviour;
            if (m != null)
            {
                if (active && !m.awoken)
                {
                    m.awoken = true;
                    Send(m, "Awake");
                    if (b.destroyed) return;
                    active = b.go.InHierarchy;
                }
                if (!active)
                {
                    foreach (Coroutine co in coroutines)
                    {
                        if (co.owner == (object)m) co.done = true;
                    }
                }
            }
            bool on = active && b.enabledFlag;
            if (on == b.running) return;
            b.running = on;
            if (m != null)
            {
                Send(m, on ? "OnEnable" : "OnDisable");
                if (on && !m.started && !m.startQueued)
                {
                    m.startQueued = true;
                    startQueue.Add(m);
                }
            }
            b.OnRunning(on);
        }

        static bool Doomed(Component c)
        {
            if (c.pendingDestroy) return true;
            for (Transform t = c.go.transform; t != null; t = t.parentT)
            {
                if (t.go.pendingDestroy) return true;
            }
            return false;
        }

        internal static void Destroy(Object o)
        {
            if (o == null || o.pendingDestroy) return;
            o.pendingDestroy = true;
            destroyQueue.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                DestroyTrees(new List<GameObject> { go });
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.running)
                {
                    b.running = false;
                    if (b is MonoBehaviour m) Send(m, "OnDisable");
                    b.OnRunning(false);
                }
                if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                c.go.components.Remove(c);
                c.destroyed = true;
                Sweep();
            }
            else
            {
                o.destroyed = true;
            }
        }

        // OnDisable for all, then OnDestroy for all, then the objects are gone.
        static void DestroyTrees(List<GameObject> roots)
        {
            var all = new List<GameObject>();
            foreach (GameObject r in roots)
            {
                if (r.transform.parentT != null) r.transform.parentT.children.Remove(r.transform);
                r.transform.parentT = null;
                Collect(r, all);
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is Behaviour b && b.running && !b.destroyed)
                    {
                        b.running = false;
                        if (b is MonoBehaviour m) Send(m, "OnDisable");
                        b.OnRunning(false);
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour m && m.awoken && !m.destroyed) Send(m, "OnDestroy");
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            Sweep();
        }

        static void Collect(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (Transform c in g.transform.children) Collect(c.go, all);
        }

        // ---- messages, coroutines, timers ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name), out found)) return found;
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(flags))
                {
                    if (mi.Name == name && mi.GetParameters().Length == 0 && !mi.IsAbstract && !mi.ContainsGenericParameters)
                    {
                        found = mi;
                        break;
                    }
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        // Calls the message if the script declares it; returns whether it does.
        internal static bool Send(MonoBehaviour m, string message)
        {
            MethodInfo mi = FindMethod(m.GetType(), message);
            if (mi == null) return false;
            try
            {
                mi.Invoke(m, null);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            return true;
        }

        // SendMessage: to every script on the object that declares it.
        internal static void SendAll(GameObject go, string message)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour m && !m.destroyed && go.InHierarchy) Send(m, message);
            }
        }

        internal static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        static void LogException(Exception e) { Console.Error.WriteLine(e); }

        internal static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            object y = co.routine.Current;
            co.resumeFrame = frame + 1;
            co.resumeTime = y is WaitForSeconds w ? time + w.seconds : 0;
            co.waitFor = y as Coroutine;
        }

        sealed class Timer
        {
            internal Object owner;
            internal object key;
            internal double at;
            internal Action act;
            internal bool dead;
        }

        // Runs act after delay seconds (in the coroutine phase) while owner lives.
        internal static void Schedule(Object owner, object key, float delay, Action act)
        {
            timers.Add(new Timer { owner = owner, key = key, at = time + delay, act = act });
        }

        // Drops owner's pending timers with that key (any key when null).
        internal static void Cancel(Object owner, object key)
        {
            foreach (Timer t in timers)
            {
                if (t.owner == (object)owner && (key == null || Equals(t.key, key))) t.dead = true;
            }
        }

        // ---- Instantiate ----

        // A GameObject (or a component's GameObject) is copied with its children and components: engine
        // components with their state, scripts made anew (constructor) with their serialized fields (public or
        // [SerializeField]) copied, references into the copied hierarchy pointed at the copies (also inside arrays,
        // List<T> and [Serializable] classes). The copy is a root object at the position given (else the
        // original's), named "<name>(Clone)"; if active, it gets Awake/OnEnable now and Start before its first
        // Update. Other objects (textures, materials...) are copied (a texture with its own pixels).
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                Object a = original.CloneAsset();
                a.pendingDestroy = false;
                a.name = original.name + "(Clone)";
                return a;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            suspended++;
            try
            {
                root = CopyTree(src, map);
                root.name = src.name + "(Clone)";
                root.transform.lp = position ?? src.transform.position;
                root.transform.lr = rotation ?? src.transform.rotation;
                foreach (KeyValuePair<object, object> pair in map)
                {
                    if (pair.Key is MonoBehaviour) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
                }
            }
            finally
            {
                suspended--;
            }
            Refresh(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false);
            go.activeFlag = src.activeFlag;
            go.tag = src.tag;
            map[src] = go;
            foreach (Component c in src.components)
            {
                Component copy = c.CloneComponent();
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                Transform t = CopyTree(child.go, map).transform;
                t.parentT = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (Serializable(f.FieldType)) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            Type e = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (e != null) return !e.IsArray && !typeof(IList).IsAssignableFrom(e) && Serializable(e);
            if (t.IsGenericType || t.IsInterface || t.IsAbstract || t == typeof(object) || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string) return v;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Namespace == "UnityEngine")) return v;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return copy;
            }
            if (v is IList list)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth));
                return copy;
            }
            if (depth >= 10) return null;
            object n = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, n, t, map, depth + 1);
            return n;
        }
    }
}
