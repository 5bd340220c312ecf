// Stand-in for the Unity engine's object model: UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        [NonSerialized] internal int id = ++lastId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;

        static bool Alive(Object o) => !(o is null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object b ? this == b : o == null && !Alive(this);
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static Object Instantiate(Object original) => EngineHost.Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => EngineHost.Clone(original, position, rotation);
        public static void Destroy(Object obj) { if (obj) EngineHost.destroyQueue.Add(obj); }
        public static void DestroyObject(Object obj) => Destroy(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keep = true;
        }
        public static Object FindObjectOfType(Type type) =>
            EngineHost.Scene().Where(g => g.active).SelectMany(g => g.comps).FirstOrDefault(c => type.IsInstanceOfType(c) && c);
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> comps = new List<Component>();
        [NonSerialized] internal bool keep, asset;
        public string tag = "Untagged";
        /// <summary>
        /// A plain field in this stub, so setting it runs no code, whereas Unity's active setter
        /// deactivates the object at once and calls OnDisable on its scripts.
        /// </summary>
        public bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            EngineHost.objects.Add(this);
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));
        public Collider collider => (Collider)GetComponent(typeof(Collider));
        public Renderer renderer => (Renderer)GetComponent(typeof(Renderer));
        public Camera camera => (Camera)GetComponent(typeof(Camera));
        public GUIText guiText => (GUIText)GetComponent(typeof(GUIText));

        internal Component Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour mb && !asset) EngineHost.fresh.Add(mb);
            return c;
        }

        public Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type, true));
        public Component AddComponent(string className) => AddComponent(EngineHost.TypeNamed(className));
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c) && c);
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        internal Component[] GetComponents(Type type) => comps.Where(c => type.IsInstanceOfType(c) && c).ToArray();

        IEnumerable<Component> InChildren(Type type)
        {
            if (!active) return Enumerable.Empty<Component>();
            return GetComponents(type).Concat(transform.kids.ToList().SelectMany(k => k.gameObject.InChildren(type)));
        }
        public Component GetComponentInChildren(Type type) => InChildren(type).FirstOrDefault();
        public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));
        public Component[] GetComponentsInChildren(Type type) => InChildren(type).ToArray();
        public T[] GetComponentsInChildren<T>() where T : Component => InChildren(typeof(T)).Cast<T>().ToArray();

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (var k in transform.kids.ToList()) k.gameObject.SetActiveRecursively(state);
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!active) return;
            bool received = false;
            foreach (var mb in comps.OfType<MonoBehaviour>().ToList())
                if (mb && EngineHost.Message(mb, methodName, value, true)) received = true;
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Find by name, or by path such as "/Root/Child" (leading '/' means a root object).
        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            var first = rooted ? parts[1] : parts[0];
            foreach (var g in EngineHost.Scene())
            {
                if (!g.active || g.name != first || (rooted && g.transform.parent != null)) continue;
                var t = g.transform;
                for (int i = rooted ? 2 : 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
                if (t != null && t.gameObject.active) return t.gameObject;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// a UnityException for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.Scene().Where(g => g.active && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public Rigidbody rigidbody => go.rigidbody;
        public Collider collider => go.collider;
        public Renderer renderer => go.renderer;
        public Camera camera => go.camera;
        public GUIText guiText => go.guiText;
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
        public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
        public Component[] GetComponentsInChildren(Type type) => go.GetComponentsInChildren(type);
        public T[] GetComponentsInChildren<T>() where T : Component => go.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub, so assigning it calls nothing, whereas in Unity setting
        /// enabled calls the script's OnEnable or OnDisable at once.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = EngineHost.FindMethod(GetType(), methodName, false);
            return EngineHost.StartCoroutine(this, (IEnumerator)m.Invoke(this, null));
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform par;
        [NonSerialized] internal List<Transform> kids = new List<Transform>();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 lossyScale => par == null ? ls : Vector3.Scale(par.lossyScale, ls);

        // World values follow the parent chain: position = parent.position + parent.rotation * (parent scale * local).
        public Vector3 position
        {
            get => par == null ? lp : par.position + par.rotation * Vector3.Scale(par.lossyScale, lp);
            set => lp = par == null ? value : Divide(Quaternion.Inverse(par.rotation) * (value - par.position), par.lossyScale);
        }
        public Quaternion rotation
        {
            get => par == null ? lr : par.rotation * lr;
            set => lr = par == null ? value : Quaternion.Inverse(par.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 up => rotation * Vector3.up;

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        // Setting the parent keeps the world position, rotation and scale, as Unity does.
        public Transform parent
        {
            get => par;
            set
            {
                Vector3 p = position, s = lossyScale; Quaternion r = rotation;
                par?.kids.Remove(this);
                par = value;
                par?.kids.Add(this);
                position = p; rotation = r;
                ls = par == null ? s : Divide(s, par.lossyScale);
            }
        }
        public Transform root => par == null ? this : par.root;

        public void Rotate(float x, float y, float z) => lr = lr * Quaternion.Euler(x, y, z);

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.par) if (t == parent) return true;
            return false;
        }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (var part in name.Split('/'))
                if ((t = t?.kids.FirstOrDefault(k => k && k.name == part)) == null) return null;
            return t;
        }
    }
}
