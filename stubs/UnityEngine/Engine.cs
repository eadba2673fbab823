// Stand-in for the Unity engine's player loop, scene loading and contact messages; not the engine:
// the small part that runs the game's scripts here. The example and the tests drive it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60;
        internal record Invocation(MonoBehaviour owner, string method, double at);

        /// <summary>The objects of the loaded scene, children included; prefabs are kept out.</summary>
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static readonly List<(string scene, AsyncOperation op)> loads = new List<(string, AsyncOperation)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static double clock, fixedClock;
        static int frameCount;

        public static string ActiveScene { get; private set; } = "";
        /// <summary>Called with the name of each scene once it has loaded.</summary>
        public static event Action<string> SceneLoaded;

        /// <summary>Empties the scene and the engine's state, as at a new start of the game.</summary>
        public static void Reset()
        {
            Objects.Clear(); invokes.Clear(); coroutines.Clear(); scenes.Clear(); destroys.Clear(); loads.Clear();
            SceneLoaded = null;
            ActiveScene = "";
            clock = fixedClock = 0;
            Time.time = 0;
            Time.timeScale = 1;
            Input.Clear();
            PlayerPrefs.All.Clear();
            Application.quitRequested = false;
            Steamworks.SteamUserStats.Set.Clear();
            Steamworks.SteamUserStats.Stored.Clear();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Takes an object and its children out of the scene: it gets no messages until Instantiate copies it in.</summary>
        public static T Prefab<T>(T obj) where T : Object
        {
            var root = obj as GameObject ?? (obj as Component).gameObject;
            foreach (var g in Subtree(root)) { g.isPrefab = true; Objects.Remove(g); }
            return obj;
        }

        /// <summary>Any object of the scene by name, inactive ones too.</summary>
        public static GameObject Find(string name) => Objects.FirstOrDefault(g => g.name == name);

        internal static bool IsLive(GameObject g) => !loading && !g.isPrefab && !g.destroyed;

        internal static IEnumerable<GameObject> Subtree(GameObject g) =>
            new[] { g }.Concat(g.transform.Cast<Transform>().SelectMany(t => Subtree(t.gameObject)));

        // ---- scenes ----

        internal static AsyncOperation RequestLoad(string name)
        {
            var op = new AsyncOperation();
            if (!scenes.ContainsKey(name)) Debug.Log($"Scene '{name}' couldn't be loaded because it is not registered");
            else loads.Add((name, op));
            return op;
        }

        /// <summary>Destroys every object of the scene, builds the named one, then wakes its active objects.</summary>
        public static void LoadScene(string name)
        {
            foreach (var g in Objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            Objects.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear(); loads.Clear();
            ActiveScene = name;
            loading = true;
            try { scenes[name](); }
            finally { loading = false; }
            WakeActive(Objects);
            SceneLoaded?.Invoke(name);
        }

        // ---- the frame loop ----

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n; i++) Frame();
        }

        /// <summary>One frame: Start, FixedUpdate every 0.02 s of scaled time, Update, Invokes and
        /// coroutines, LateUpdate, then the destroys and scene loads that are due.</summary>
        public static void Frame()
        {
            frameCount++;
            Input.BeginFrame();
            float dt = FrameTime * Time.timeScale;
            clock += dt;
            Time.time = (float)clock;
            Time.deltaTime = dt;
            foreach (var c in Behaviours(false).Where(c => !c.started)) { c.started = true; Send(c, "Start"); }
            Time.deltaTime = Time.fixedDeltaTime;
            for (fixedClock += dt; fixedClock >= Time.fixedDeltaTime - 1e-6; fixedClock -= Time.fixedDeltaTime) Broadcast("FixedUpdate");
            Time.deltaTime = dt;
            Broadcast("Update");
            foreach (var i in invokes.Where(i => i.at <= clock + 1e-6).ToList())
            {
                if (!invokes.Remove(i) || i.owner.destroyed) continue;
                if (!Send(i.owner, i.method)) Debug.Log($"Trying to Invoke method: {i.owner.GetType().Name}.{i.method} couldn't be called.");
            }
            foreach (var c in coroutines.Where(c => c.frame < frameCount && c.wakeAt <= clock + 1e-6).ToList())
                if (coroutines.Contains(c)) Step(c);
            Broadcast("LateUpdate");
            foreach (var d in destroys.Where(d => d.at <= clock + 1e-6).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
            Input.EndFrame();
            var load = loads.FirstOrDefault(l => l.op.allowSceneActivation);
            if (load.scene != null) LoadScene(load.scene);
        }

        static IEnumerable<MonoBehaviour> Behaviours(bool started) =>
            Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>()
                .Where(c => c.enabled && c.awoken && (!started || c.started)).ToList();

        static void Broadcast(string message)
        {
            foreach (var c in Behaviours(true))
                if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy) Send(c, message);
        }

        /// <summary>Awake and OnEnable for the components not yet awoken of the active objects among these.</summary>
        static void WakeActive(IEnumerable<GameObject> objects)
        {
            foreach (var g in objects.ToList())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components.ToList())
                        if (!c.awoken) Wake(c);
        }

        internal static void Wake(Component c)
        {
            c.awoken = true;
            Send(c, "Awake");
            if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
        }

        /// <summary>Calls the named method of the script, private ones too; false when it has none.
        /// An exception is printed and the game goes on, as in the engine.</summary>
        internal static bool Send(Component c, string name, params object[] args)
        {
            var type = c.GetType();
            var m = Method(type, name);
            if (m == null) return false;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args.Take(1).ToArray()); }
            catch (TargetInvocationException e) { Console.Error.WriteLine($"{e.InnerException.GetType().Name} in {type.Name}.{name}: {e.InnerException.Message}"); }
            return true;
        }

        /// <summary>The script's method of that name with at most one parameter, private ones too; null when it has none.</summary>
        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var m))
                methods[(type, name)] = m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            return m;
        }

        internal static void Step(Coroutine c)
        {
            c.frame = frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Console.Error.WriteLine($"{e.GetType().Name} in {c.owner.GetType().Name} coroutine: {e.Message}"); more = false; }
            if (!more) { coroutines.Remove(c); return; }
            c.wakeAt = c.routine.Current is WaitForSeconds w ? clock + w.seconds : 0;
        }

        // ---- copies and destroys ----

        internal static T Clone<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = position.HasValue ? rotation : source.transform.rotation;
            // References into the copied object are pointed at the copy, as the engine does.
            foreach (var c in Subtree(copy).SelectMany(g => g.components))
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
            if (IsLive(copy)) WakeActive(Subtree(copy));
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            if (parent != null) g.transform.Attach(parent);
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (var c in source.components.Where(c => c is not Transform))
            {
                var copy = (Component)c.Copy();
                copy.gameObject = g;
                copy.awoken = copy.started = false;
                copy.OnCopied();
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform) CopyTree(child.gameObject, g.transform, map);
            return g;
        }

        internal static void Destroy(Object obj, float delay) => destroys.Add((obj, clock + delay));

        static void DestroyNow(Object obj)
        {
            if (obj == null || obj.destroyed) return;
            if (obj is Component comp && comp is not Transform)
            {
                if (comp.awoken && comp is Behaviour b && b.enabled && comp.gameObject.activeInHierarchy) Send(comp, "OnDisable");
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                invokes.RemoveAll(i => i.owner == comp);
                coroutines.RemoveAll(c => c.owner == comp);
                return;
            }
            var root = obj as GameObject ?? (obj as Component).gameObject;
            var all = Subtree(root).ToList();
            foreach (var g in all.Where(g => g.activeInHierarchy))
                foreach (var c in g.components.OfType<Behaviour>().Where(c => c.awoken && c.enabled).ToList()) Send(c, "OnDisable");
            root.transform.Detach();
            foreach (var g in all)
            {
                g.destroyed = true;
                Objects.Remove(g);
                foreach (var c in g.components) c.destroyed = true;
                invokes.RemoveAll(i => i.owner.gameObject == g);
                coroutines.RemoveAll(c => c.owner.gameObject == g);
            }
        }

        // ---- contacts, as the physics engine would send them ----

        static bool CanTouch(GameObject g)
        {
            var c = g.GetComponent<Collider>();
            return Objects.Contains(g) && g.activeInHierarchy && c != null && c.enabled;
        }

        /// <summary>Sends OnTriggerEnter or OnTriggerStay to both objects; false, and nothing sent,
        /// when one of them is inactive or has no enabled collider.</summary>
        public static bool Trigger(GameObject a, GameObject b, string message)
        {
            if (!CanTouch(a) || !CanTouch(b)) return false;
            SendAll(a, message, b.GetComponent<Collider>());
            SendAll(b, message, a.GetComponent<Collider>());
            return true;
        }

        /// <summary>Sends OnCollisionEnter to both objects, with the contact at a.</summary>
        public static bool Collide(GameObject a, GameObject b)
        {
            if (!CanTouch(a) || !CanTouch(b)) return false;
            var point = a.transform.position;
            SendAll(a, "OnCollisionEnter", new Collision(b.GetComponent<Collider>(), point));
            SendAll(b, "OnCollisionEnter", new Collision(a.GetComponent<Collider>(), point));
            return true;
        }

        // Contacts reach disabled scripts too, as in the engine.
        static void SendAll(GameObject g, string message, object arg)
        {
            foreach (var c in g.components.OfType<MonoBehaviour>().ToList()) Send(c, message, arg);
        }
    }
}
