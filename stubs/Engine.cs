// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, lifecycle, coroutines, Invoke, Instantiate/Destroy, scenes and the host's frame loop (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object
    {
        string _name;
        internal bool dead;
        public virtual string name { get => _name; set => _name = value; }
        public override string ToString() => name;
        public override bool Equals(object o) => o is Object x ? this == x : o is null && dead;
        public override int GetHashCode() => base.GetHashCode();
        public static bool operator ==(Object a, Object b) => a is null ? b is null || b.dead : b is null ? a.dead : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent);
        /// <summary>
        /// The rotation argument is ignored here, whereas Unity applies it to the clone.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var c = Engine.Clone(original, null);
            Engine.Go(c).transform.position = position;
            return c;
        }
        public static void Destroy(Object obj, float t = 0f) { if (obj) Engine.kill.Add((obj, Engine.t + t)); }
        /// <summary>
        /// This stub climbs to the top-level ancestor and marks it. Unity applies DontDestroyOnLoad
        /// only to root objects and warns for a child instead of promoting its root.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var g = Engine.Go(target);
            while (g.tf.p != null) g = g.tf.p.go;
            g.ddol = true;
        }
        public static T FindObjectOfType<T>() where T : Object => Engine.All(false).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool act = true, pf, ddol;
        internal RectTransform tf;
        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            Attach(tf = new RectTransform());
        }
        public Transform transform => tf;
        public GameObject gameObject => this;
        public bool activeSelf => act;
        public bool activeInHierarchy => act && (tf.p == null || tf.p.go.activeInHierarchy);
        internal bool IsPrefab => pf || (tf.p != null && tf.p.go.IsPrefab);
        public void SetActive(bool value)
        {
            if (act == value) return;
            act = value;
            if (value) Engine.WakeTree(this);
            else foreach (var c in Engine.cos) if (c.mb && !c.mb.go.activeInHierarchy) c.done = true;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            return c;
        }
        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            if (c is Behaviour b) Engine.Add(b);
        }
        internal IEnumerable<GameObject> Tree(bool all = true)
        {
            if (!all && !activeInHierarchy) yield break;
            yield return this;
            foreach (var c in tf.children.ToArray())
                foreach (var g in c.go.Tree(all)) yield return g;
        }
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = tf; t != null; t = t.p as RectTransform)
                foreach (var c in t.go.comps.OfType<T>()) return c;
            return default;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.tf;
        public override string name { get => go?.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
        public bool isActiveAndEnabled => enabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Engine.cos) if (c.it == routine) c.done = true; }
        public void Invoke(string methodName, float time) => Engine.invs.Add((this, methodName, Engine.t + time));
        public void CancelInvoke(string methodName) => Engine.invs.RemoveAll(i => i.mb == this && i.m == methodName);
    }

    public class Transform : Component
    {
        internal Transform p;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localScale = Vector3.one, localEulerAngles;
        public Transform parent { get => p; set => SetParent(value); }
        public Vector3 position
        {
            // World position is only the sum of local positions up the parent chain. Unity also
            // applies each parent's rotation and scale, so results differ under rotated or scaled
            // parents.
            get => p == null ? localPosition : p.position + localPosition;
            set => localPosition = p == null ? value : value - p.position;
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string n)
        {
            var t = this;
            foreach (var s in n.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == s)) is null) return null;
            return t;
        }
        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var w = position;
            p?.children.Remove(this);
            p = parent;
            p?.children.Add(this);
            if (worldPositionStays) position = w;
            Engine.WakeTree(go);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), offsetMin, offsetMax, sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        /// <summary>
        /// The rect is built from sizeDelta alone around a centered pivot. In Unity it also depends
        /// on the pivot and, with stretched anchors, on the parent's size.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
        internal void CopyFrom(RectTransform o)
        {
            localPosition = o.localPosition; localScale = o.localScale; localEulerAngles = o.localEulerAngles;
            anchorMin = o.anchorMin; anchorMax = o.anchorMax; offsetMin = o.offsetMin; offsetMax = o.offsetMax; sizeDelta = o.sizeDelta;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float s;
        public WaitForSeconds(float seconds) { s = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator it;
        internal MonoBehaviour mb;
        internal bool done;
        internal object w;
        internal int f;
        internal double until;
    }

    public static class Time
    {
        public static float time => (float)Engine.t;
        /// <summary>
        /// This is fixed at one sixtieth of a second, the same step Engine.Step adds to the clock.
        /// Unity instead measures each frame's real duration.
        /// </summary>
        public static float deltaTime => 1f / 60;
        /// <summary>
        /// This equals the simulated clock here, whereas Unity reports real time since startup.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    public static class Engine
    {
        public static List<string> Log = new List<string>();
        internal static double t;
        internal static int frame, cloning;
        internal static bool inFrame, building;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Behaviour> behs = new List<Behaviour>(), made = new List<Behaviour>();
        internal static List<Coroutine> cos = new List<Coroutine>();
        internal static List<(MonoBehaviour mb, string m, double at)> invs = new List<(MonoBehaviour, string, double)>();
        internal static List<(Object o, double at)> kill = new List<(Object, double)>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string pending;
        const double Eps = 1e-6;
        const BindingFlags All_ = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Each step calls Start, Update and OnGUI once per behaviour. Unity also runs FixedUpdate
        /// and LateUpdate, and it can call OnGUI several times in one frame, once per GUI event.
        /// </summary>
        public static void Step()
        {
            inFrame = true;
            frame++;
            t += 1.0 / 60;
            Input.Begin();
            foreach (var b in behs.ToArray()) if (b.awoken && !b.started && Live(b)) { b.started = true; Call(b, "Start"); }
            foreach (var b in behs.ToArray()) if (b.started && Live(b)) Call(b, "Update");
            foreach (var c in cos.ToArray())
            {
                if (c.done) continue;
                if (!c.mb || !c.mb.go.activeInHierarchy) c.done = true;
                else if (c.w is Coroutine k ? k.done : frame > c.f && (!(c.w is WaitForSeconds) || t >= c.until - Eps)) Next(c);
            }
            cos.RemoveAll(c => c.done);
            foreach (var i in invs.ToArray())
                if (i.at <= t + Eps && invs.Remove(i) && i.mb) Call(i.mb, i.m);
            LeanTween.Tick();
            foreach (var b in behs.ToArray()) if (b.started && Live(b)) Call(b, "OnGUI");
            Reap();
            Input.End();
            inFrame = false;
            if (pending != null) { var s = pending; pending = null; LoadNow(s); }
        }

        public static void Wait(float seconds)
        {
            var end = t + seconds - Eps;
            while (t < end) Step();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void Prefab(GameObject go) => go.pf = true;
        public static void PointerDown(GameObject go) => Fire(go, "IPointerDownHandler", "OnPointerDown");
        public static void PointerEnter(GameObject go) => Fire(go, "IPointerEnterHandler", "OnPointerEnter");
        public static void PointerUp(GameObject go) => Fire(go, "IPointerUpHandler", "OnPointerUp");
        public static void PointerClick(GameObject go) => Fire(go, "IPointerClickHandler", "OnPointerClick");

        public static void ApplicationPause(bool paused)
        {
            var was = inFrame;
            inFrame = true;
            foreach (var b in behs.ToArray()) if (b.awoken && !b.dead && b.go.activeInHierarchy) Call(b, "OnApplicationPause", paused);
            inFrame = was;
        }

        public static void Quit() => PlayerPrefs.Save();

        public static void Reset()
        {
            foreach (var g in objects) { g.dead = true; foreach (var c in g.comps) c.dead = true; }
            objects.Clear(); behs.Clear(); made.Clear(); cos.Clear(); invs.Clear(); kill.Clear(); scenes.Clear();
            pending = null; t = 0; frame = 0; cloning = 0; inFrame = building = false;
            LeanTween.Reset(); GUILayout.Reset(); Input.Reset(); Log.Clear();
        }

        internal static void Load(string name)
        {
            if (inFrame) pending = name;
            else LoadNow(name);
        }

        static void LoadNow(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
            var was = inFrame;
            inFrame = true;
            foreach (var g in objects.ToArray()) if (!g.dead && g.tf.p == null && !g.ddol) Kill(g);
            building = true;
            made.Clear();
            build();
            building = false;
            var list = made.ToArray();
            made.Clear();
            foreach (var b in list) Fill(b);
            foreach (var b in list) Wake(b);
            Reap();
            inFrame = was;
        }

        static bool Live(Behaviour b) => !b.dead && b.enabled && b.go.activeInHierarchy;

        internal static GameObject Go(Object o) => o as GameObject ?? (o as Component)?.go;

        internal static IEnumerable<Object> All(bool inactive) =>
            objects.Where(g => !g.dead && !g.IsPrefab && (inactive || g.activeInHierarchy)).SelectMany(g => g.comps.Cast<Object>().Prepend(g));

        internal static void Add(Behaviour b)
        {
            behs.Add(b);
            if (building) made.Add(b);
            else Wake(b);
        }

        /// <summary>
        /// Only Awake is sent. Unlike Unity, this stub never sends OnEnable or OnDisable, either
        /// here or when a behaviour's enabled flag or its object's active state changes.
        /// </summary>
        internal static void Wake(Behaviour b)
        {
            if (cloning > 0 || building || b.awoken || b.dead || !b.go.activeInHierarchy || b.go.IsPrefab) return;
            b.awoken = true;
            Call(b, "Awake");
        }

        internal static void WakeTree(GameObject g)
        {
            if (cloning > 0 || building) return;
            foreach (var x in g.Tree(false).ToArray())
                foreach (var c in x.comps.ToArray()) if (c is Behaviour b) Wake(b);
        }

        internal static void Call(Component c, string name, params object[] args)
        {
            var key = (c.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var x = c.GetType(); m == null && x != null && x != typeof(Component); x = x.BaseType)
                    m = x.GetMethods(All_).FirstOrDefault(k => k.Name == name && k.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                if (m.Invoke(c, args.Length == 0 ? null : args) is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static void Fire(GameObject go, string iface, string method)
        {
            if (!go || !go.activeInHierarchy) return;
            var was = inFrame;
            inFrame = true;
            foreach (var c in go.comps.ToArray())
            {
                var it = c.GetType().GetInterface(iface);
                if (it == null || c.dead || c is Behaviour b && !b.enabled) continue;
                var mi = it.GetMethod(method);
                var ct = mi.GetParameters()[0].ParameterType.GetConstructors()[0];
                try { mi.Invoke(c, new[] { ct.Invoke(new object[ct.GetParameters().Length]) }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
            inFrame = was;
        }

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator e)
        {
            if (!mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { it = e, mb = mb };
            cos.Add(c);
            Next(c);
            return c;
        }

        static void Next(Coroutine c)
        {
            try
            {
                if (!c.it.MoveNext()) { c.done = true; foreach (var p in cos.ToArray()) if (!p.done && p.w == c) Next(p); return; }
            }
            catch (Exception x) { c.done = true; Debug.LogException(x); return; }
            var y = c.it.Current;
            c.f = frame;
            if (y is WaitForSeconds w) c.until = t + w.s;
            if (y is IEnumerator ie) y = Start(c.mb, ie);
            c.w = y;
        }

        static void Reap()
        {
            for (int i; (i = kill.FindIndex(k => k.at <= t + Eps)) >= 0;)
            {
                var o = kill[i].o;
                kill.RemoveAt(i);
                Kill(o);
            }
        }

        static void Kill(Object o)
        {
            if (o is null || o.dead || o is Transform) return;
            if (o is GameObject g)
            {
                var all = g.Tree().ToArray();
                foreach (var x in all) foreach (var c in x.comps.ToArray()) if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
                foreach (var x in all)
                {
                    x.dead = true;
                    objects.Remove(x);
                    foreach (var c in x.comps) { c.dead = true; if (c is Behaviour b) behs.Remove(b); }
                }
                g.tf.p?.children.Remove(g.tf);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
                c.dead = true;
                c.go?.comps.Remove(c);
                if (c is Behaviour bb) behs.Remove(bb);
            }
            else o.dead = true;
        }

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var src = Go(original);
            if (src == null) return original;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<Component>();
            cloning++;
            var root = Build(src, parent, map, pairs);
            foreach (var c in pairs) CopyFields(c, map[c], map);
            cloning--;
            root.name = src.name + "(Clone)";
            if (parent == null) root.tf.localPosition = src.tf.position;
            if (cloning == 0 && !building) foreach (var c in pairs) if (map[c] is Behaviour b) Wake(b);
            return (T)map[original];
        }

        static GameObject Build(GameObject s, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
        {
            var g = new GameObject(s.name) { act = s.act };
            g.tf.CopyFrom(s.tf);
            map[s] = g;
            map[s.tf] = g.tf;
            if (parent != null) g.tf.SetParent(parent, false);
            foreach (var c in s.comps.ToArray())
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType());
                map[c] = n;
                pairs.Add(c);
                g.Attach(n);
            }
            foreach (var ch in s.tf.children.ToArray()) Build(ch.go, g.tf, map, pairs);
            return g;
        }

        static bool Stub(Type t) => t.Assembly == typeof(Object).Assembly;

        static bool Ser(FieldInfo f) => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && SerType(f.FieldType);

        static bool SerType(Type t) =>
            t.IsArray ? t.GetArrayRank() == 1 && Elem(t.GetElementType())
            : t.IsGenericType && !t.IsValueType ? t.GetGenericTypeDefinition() == typeof(List<>) && Elem(t.GetGenericArguments()[0])
            : t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
              || t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && (Stub(t) || UserSer(t));

        static bool UserSer(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");

        static bool Elem(Type t) => !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && SerType(t);

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        static object Empty(Type t) => t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
            : t.IsValueType || typeof(Object).IsAssignableFrom(t) ? null : New(t);

        static void Fill(Behaviour b)
        {
            for (var t = b.GetType(); !Stub(t); t = t.BaseType)
                foreach (var f in t.GetFields(All_))
                    if (Ser(f) && f.GetValue(b) == null) f.SetValue(b, Empty(f.FieldType));
        }

        static void CopyFields(object s, object d, Dictionary<Object, Object> map)
        {
            for (var t = s.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(All_))
                {
                    var stub = Stub(t);
                    if (!stub && !Ser(f)) continue;
                    f.SetValue(d, Copy(f.GetValue(s), map) ?? (stub ? null : Empty(f.FieldType)));
                }
            if (s is Behaviour b) ((Behaviour)d).enabled = b.enabled;
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o)
            {
                if (map.TryGetValue(o, out var m)) return m;
                if (!(o is Component k && k.go == null)) return o;
            }
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
            var t = v.GetType();
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (var i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) n.Add(Copy(x, map));
                return n;
            }
            if (!Stub(t) && !UserSer(t)) return v;
            var c = New(t);
            CopyFields(v, c, map);
            return c;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Outside a frame the scene loads at once; inside a frame the load waits until the current
        /// Step ends. Unity completes a LoadScene call in the next frame rather than immediately.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.Load(sceneName);
    }
}
