// Stand-in for what the Unity player does around the game's scripts: the object registry, the frame loop calling the
// message methods by reflection, coroutines, level loading through registered builders, Instantiate's copy, and the
// host's part (EngineHost) that tests and the example use to step frames and give input.
//
// Rules of this frame loop (one Frame call = one frame):
//  1. Input given since the last frame takes effect (mouse down/up and key presses are true for this one frame,
//     the button is held from down to up; touches set by SetTouches last this one frame).
//  2. A level asked for by Application.LoadLevel/LoadLevelAsync loads: every root object not kept by DontDestroyOnLoad
//     is destroyed (OnDestroy called), loadedLevelName/loadedLevel are set, timeSinceLevelLoad restarts, and the builder
//     registered for that name (matched without regard to case) runs.
//  3. Time advances by dt * timeScale (deltaTime, time, timeSinceLevelLoad, frameCount).
//  4. Awake, then Start: components not yet awoken get Awake here, at the start of the frame after they were added (so a
//     builder's `new GameObject` + AddComponent + field settings are all in place before Awake and Start run); then every
//     awoken, enabled one not yet started gets Start. Only Instantiate calls Awake at once, on the copy, as Unity does.
//     Components on inactive objects wait until the object is active.
//  5. FixedUpdate runs in fixed steps of Time.fixedDeltaTime (0.02) while fixedTime is behind time, as in Unity: with
//     dt = 1/60 that is one step in five frames out of six.
//  6. Update, then coroutines resume (null: next frame; WaitForSeconds: game time; Coroutine or nested IEnumerator:
//     when it ends; AsyncOperation: when isDone; WWW: the frame waits up to 10 s of real time for the answer, so a
//     download resumes its coroutine on the next frame), then LateUpdate, then OnGUI.
//  7. Objects passed to Destroy are destroyed (OnDestroy called) and from then on compare equal to null.
// Message methods may be public or private and declared on the class or a base; one returning IEnumerator runs as a
// coroutine. Disabled behaviours and inactive objects get no Update/FixedUpdate/LateUpdate/OnGUI. An exception thrown
// by a message method or coroutine is logged and kept in EngineHost.Exceptions, and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> fresh = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static (string name, AsyncOperation op)? pendingLevel;
        static readonly List<(string name, Action build)> levels = new List<(string, Action)>();
        static readonly List<Action> inputQueue = new List<Action>();
        static Touch[] pendingTouches;
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        // Exceptions thrown by the game's message methods and coroutines (logged, and the frame went on).
        public static readonly List<Exception> Exceptions = new List<Exception>();
        // The on-screen keyboard the game opened last (the host types into its text and clears active to close it).
        public static iPhoneKeyboard Keyboard => iPhoneKeyboard.opened;

        internal static List<GameObject> Scene() => objects.Where(g => !g.destroyed).ToList();

        public static void Reset(string persistentDataPath)
        {
            foreach (var g in objects) { g.destroyed = true; g.comps.ForEach(c => c.destroyed = true); }
            objects.Clear(); fresh.Clear(); destroyQueue.Clear(); coroutines.Clear(); levels.Clear(); inputQueue.Clear();
            Exceptions.Clear();
            pendingLevel = null; pendingTouches = null;
            Time.now = Time.levelTime = Time.fixedNow = 0; Time.frameDelta = Time.smooth = 0; Time.inFixedStep = false;
            Time.frameCount = Time.renderedFrameCount = 0; Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
            Input.down = Input.held = Input.up = false; Input.button = 0; Input.mouse = Vector3.zero; Input.touchList = new Touch[0];
            Input.keysDown.Clear(); Input.acceleration = Vector3.zero; Input.deviceOrientation = DeviceOrientation.Unknown;
            Screen.width = 480; Screen.height = 320; Screen.orientation = ScreenOrientation.LandscapeLeft;
            Application.platform = RuntimePlatform.WindowsPlayer; Application.isEditor = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.loadedLevelName = ""; Application.loadedLevel = -1; Application.openedURLs.Clear(); Application.quitRequested = false;
            iPhoneSettings.generation = iPhoneGeneration.Unknown; QualitySettings.currentLevel = QualityLevel.Good; iPhoneKeyboard.opened = null;
            Random.rng = new System.Random(0);
            Application.persistentDataPath = persistentDataPath;
        }

        // Index = order of registration; a level loaded without a builder gets the next index then.
        public static void RegisterLevel(string name, Action build)
        {
            int i = LevelIndex(name);
            if (i >= 0) levels[i] = (name, build); else levels.Add((name, build));
        }

        static int LevelIndex(string name) => levels.FindIndex(l => string.Equals(l.name, name, StringComparison.OrdinalIgnoreCase));

        internal static string LevelName(int index) => index >= 0 && index < levels.Count ? levels[index].name : null;

        public static void LoadLevelNow(string name) { Application.LoadLevel(name); Frame(); }

        // Takes a built object tree out of the scene, as a prefab asset: it gets no messages, is not found, hit or
        // unloaded, and Instantiate copies it into the scene.
        public static GameObject Prefab(GameObject root)
        {
            foreach (var t in Tree(root.transform))
            {
                t.gameObject.asset = true;
                objects.Remove(t.gameObject);
                fresh.RemoveAll(mb => mb.go == t.gameObject);
            }
            return root;
        }

        public static void Frame(float dt = 1f / 60f)
        {
            Input.down = Input.up = false; Input.keysDown.Clear();
            Input.touchList = pendingTouches ?? new Touch[0]; pendingTouches = null;
            foreach (var a in inputQueue.ToList()) a();
            inputQueue.Clear();

            if (pendingLevel is var (name, op) && op != null) { pendingLevel = null; LoadLevel(name); op.isDone = true; }

            float d = dt * Time.timeScale;
            Time.frameDelta = Time.smooth = d;
            Time.now += d; Time.levelTime += d; Time.frameCount++;

            AwakeAndStart();
            while (Time.fixedNow < Time.now - 1e-5)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try { Broadcast("FixedUpdate", null, true); } finally { Time.inFixedStep = false; }
            }
            Broadcast("Update", null, true);
            RunCoroutines();
            Broadcast("LateUpdate", null, true);
            Broadcast("OnGUI", null, true);
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToList();
                destroyQueue.Clear();
                batch.ForEach(DestroyNow);
            }
            Time.renderedFrameCount++;
        }

        public static void Frames(int n, float dt = 1f / 60f) { for (int i = 0; i < n; i++) Frame(dt); }

        public static bool RunUntil(Func<bool> done, int maxFrames = 2000, float dt = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++) { if (done()) return true; Frame(dt); }
            return done();
        }

        public static void MouseDown(Vector3 screenPos, int button = 0) => inputQueue.Add(() => { Input.mouse = screenPos; Input.button = button; Input.down = Input.held = true; });
        public static void MouseMove(Vector3 screenPos) => inputQueue.Add(() => Input.mouse = screenPos);
        public static void MouseUp(Vector3 screenPos, int button = 0) => inputQueue.Add(() => { Input.mouse = screenPos; Input.button = button; Input.up = true; Input.held = false; });
        public static void Click(Vector3 screenPos) { MouseDown(screenPos); Frame(); MouseUp(screenPos); Frame(); }
        public static void PressKey(KeyCode key) => inputQueue.Add(() => Input.keysDown.Add(key));
        public static void SetTouches(params Touch[] touches) => pendingTouches = touches;
        public static Vector3 WorldToScreen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

        // The player going to the background (true) or coming back (false): OnApplicationPause on every script.
        public static void ApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);

        static void LoadLevel(string name)
        {
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
            int i = LevelIndex(name);
            if (i < 0) { levels.Add((name, null)); i = levels.Count - 1; }
            Application.loadedLevelName = levels[i].name;
            Application.loadedLevel = i;
            Time.levelTime = 0;
            levels[i].build?.Invoke();
        }

        static void AwakeAndStart()
        {
            for (int pass = 0; pass < 10 && fresh.Count > 0; pass++)
            {
                var batch = fresh.ToList();
                bool any = false;
                foreach (var mb in batch.Where(mb => mb && !mb.awoken && mb.go.active))
                {
                    mb.awoken = any = true;
                    Message(mb, "Awake", null, false);
                }
                foreach (var mb in batch.Where(mb => mb && mb.awoken && !mb.started && mb.go.active && mb.enabled))
                {
                    mb.started = any = true;
                    Message(mb, "Start", null, false);
                }
                fresh.RemoveAll(mb => mb.started || mb.destroyed);
                if (!any) break;
            }
        }

        // Frame messages go to started, enabled behaviours of active objects; application messages to every awoken one.
        internal static void Broadcast(string message, object arg, bool frame = false)
        {
            foreach (var mb in Scene().Where(g => g.active).SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList())
                if (mb && mb.go.active && (frame ? mb.started && mb.enabled : mb.awoken)) Message(mb, message, arg, arg != null);
        }

        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name, withArg), out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var named = t.GetMethods(flags).Where(m => m.Name == name && m.GetParameters().Length <= 1);
                found = named.OrderBy(m => m.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1).FirstOrDefault();
            }
            return methods[(type, name, withArg)] = found;
        }

        // Calls a message method by reflection; true when the behaviour has one.
        internal static bool Message(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            var m = FindMethod(mb.GetType(), name, withArg);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (ArgumentException e) { Report(e); }
            return true;
        }

        static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { Report(e); c.done = true; return; }
            var y = c.routine.Current;
            if (y is IEnumerator nested) y = StartCoroutine(c.owner, nested);
            if (y is WaitForSeconds w) c.resumeAt = Time.now + w.seconds - 1e-6;
            c.wait = y;
        }

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.go.active) { c.done = true; continue; }
                if (c.frame == Time.frameCount) continue;
                bool ready = c.wait switch
                {
                    WaitForSeconds _ => Time.now >= c.resumeAt,
                    Coroutine k => k.done,
                    AsyncOperation a => a.isDone,
                    WWW w => w.Wait(),
                    _ => true,
                };
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static IEnumerable<Transform> Tree(Transform t) => new[] { t }.Concat(t.kids.ToList().SelectMany(Tree));

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var k in g.transform.kids.ToList()) DestroyNow(k.gameObject);
                foreach (var mb in g.comps.OfType<MonoBehaviour>().ToList()) if (mb.awoken) Message(mb, "OnDestroy", null, false);
                objects.Remove(g);
                g.transform.par?.kids.Remove(g.transform);
                g.comps.ForEach(c => c.destroyed = true);
                g.destroyed = true;
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the Transform component is not permitted."); return; }
                if (c is MonoBehaviour mb && mb.awoken) Message(mb, "OnDestroy", null, false);
                c.go.comps.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        internal static Type TypeNamed(string name)
        {
            if (!typesByName.TryGetValue(name, out var type))
                typesByName[name] = type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
            return type;
        }

        // Instantiate: copies the whole tree of the original's object with all components (every instance field, public
        // or private, except the engine's own bookkeeping), re-points references into the tree at the copies, and calls
        // Awake on the copy.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject Build(GameObject s, Transform parent)
            {
                var d = new GameObject(s.name) { tag = s.tag, active = s.active };
                map[s] = d; map[s.transform] = d.transform;
                if (parent != null) { d.transform.par = parent; parent.kids.Add(d.transform); }
                foreach (var c in s.comps.Skip(1)) map[c] = d.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                foreach (var k in s.transform.kids.ToList()) Build(k.gameObject, d.transform);
                return d;
            }
            var root = Build(src, null);
            object Remap(object v)
            {
                if (v is Object o && map.TryGetValue(o, out var copy)) return copy;
                if (v is Array a && a.Rank == 1)
                {
                    var b = (Array)a.Clone();
                    for (int i = 0; i < b.Length; i++) b.SetValue(Remap(b.GetValue(i)), i);
                    return b;
                }
                return v;
            }
            foreach (var pair in map.Where(p => p.Key is Component))
                for (var t = pair.Key.GetType(); t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
#pragma warning disable SYSLIB0050 // [NonSerialized] marks what Unity does not copy
                        if (!f.IsNotSerialized) f.SetValue(pair.Value, Remap(f.GetValue(pair.Key)));
#pragma warning restore SYSLIB0050
            root.name = src.name + "(Clone)";
            root.transform.localPosition = position ?? src.transform.position;
            root.transform.localRotation = rotation ?? src.transform.rotation;
            foreach (var t in Tree(root.transform).Where(t => t.gameObject.active))
                foreach (var mb in t.gameObject.comps.OfType<MonoBehaviour>().ToList())
                    if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake", null, false); }
            return map[original];
        }
    }
}
