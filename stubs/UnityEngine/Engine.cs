// Stand-in for the engine's player loop: the frame (Start, physics, Update, Invoke, coroutines,
// LateUpdate, destruction, scene loading), scenes registered by the host, and the pointer it sets.
// Only the host calls the public members of Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        // The objects whose SetActive(false) is running: their hierarchy can't change meanwhile.
        internal static readonly List<GameObject> deactivating = new List<GameObject>();
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool building;
        static int? pendingScene;
        internal static int frame;
        internal static Scene activeScene;
        internal static string[] layerNames = new string[32];
        internal static Vector2 pointer;
        internal static bool pressed, wasPressed;
        internal static GameObject pointerOverUI;

        /// <summary>Set when the game calls Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void SetLayerNames(params string[] names) { Array.Copy(names, layerNames, names.Length); }

        public static void RegisterScene(int buildIndex, string name, Action build) { scenes[buildIndex] = (name, build); }

        /// <summary>Presses, moves or lifts the pointer; a press may be on a UI object.</summary>
        public static void SetPointer(float x, float y, bool isPressed, GameObject overUI = null)
        {
            pointer = new Vector2(x, y);
            pressed = isPressed;
            pointerOverUI = isPressed ? overUI : null;
        }

        /// <summary>Loads a scene now, as if a frame had ended with its load pending.</summary>
        public static void LoadScene(int buildIndex) { pendingScene = buildIndex; LoadPending(); }

        public static void Run(float seconds)
        {
            for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds * 60)); i < n && !QuitRequested; i++) Step();
        }

        /// <summary>One frame of 1/60 s.</summary>
        public static void Step()
        {
            frame++;
            // Each frame advances by exactly Time.fixedDeltaTime times timeScale. In Unity,
            // deltaTime is the measured length of the last frame.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.down = pressed && !wasPressed;
            Input.up = !pressed && wasPressed;

            for (int i = 0; i < Components.Count; i++)
                if (Components[i] is Behaviour b && b.live && !b.started && !b.destroyed) { b.started = true; Send(b, "Start", null); }

            Physics2D.Step();
            foreach (Behaviour b in Running()) Send(b, "Update", null);
            foreach (Invocation inv in invokes.ToList())
            {
                if (!invokes.Contains(inv) || Time.time < inv.due - 1e-4f) continue;
                // A repeat rate shorter than one step, including 0, is raised to one step here, so
                // the call comes once a frame. Unity throws when InvokeRepeating gets a rate of 0.
                if (inv.repeat >= 0) inv.due += Math.Max(inv.repeat, Time.fixedDeltaTime); else invokes.Remove(inv);
                Call(inv.owner, FindMethod(inv.owner.GetType(), inv.method, 0), null);
            }
            foreach (Coroutine c in coroutines.ToList())
                if (!c.stopped && c.lastFrame < frame && Time.time >= c.resumeAt - 1e-4f) Advance(c);
            coroutines.RemoveAll(c => c.stopped);
            foreach (Behaviour b in Running()) Send(b, "LateUpdate", null);
            ProcessDestroys();
            LoadPending();
            wasPressed = pressed;
        }

        static List<Behaviour> Running() => Components.OfType<Behaviour>().Where(b => b.live && b.started && !b.destroyed).ToList();

        internal static void Register(GameObject g) => Objects.Add(g);
        internal static void Register(Component c) => Components.Add(c);

        internal static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (Transform c in g.t.children.ToList())
                foreach (GameObject d in Tree(c.owner)) yield return d;
        }

        internal static GameObject Root(Object o)
        {
            GameObject g = o is Component c ? c.gameObject : (GameObject)o;
            while (g.t.parentT != null) g = g.t.parentT.owner;
            return g;
        }

        internal static void Activate(GameObject g)
        {
            if (building) return;
            foreach (GameObject d in Tree(g).ToList())
            {
                foreach (Behaviour b in d.components.OfType<Behaviour>().ToList())
                {
                    if (b.destroyed || !d.InHierarchy) continue;
                    if (!b.awoken) { b.awoken = true; Send(b, "Awake", null); }
                    if (b.isEnabled && !b.live && d.InHierarchy && !b.destroyed) SetLive(b, true);
                }
            }
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (Behaviour b in g.components.OfType<Behaviour>().Where(b => b.live).ToList()) SetLive(b, false);
            foreach (Coroutine c in coroutines.Where(c => c.owner.owner == g)) c.stopped = true;
        }

        internal static void SetLive(Behaviour b, bool live)
        {
            b.live = live;
            Send(b, live ? "OnEnable" : "OnDisable", null);
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                MethodInfo[] declared = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).ToArray();
                if (declared.Length == 0) continue;
                found = declared.FirstOrDefault(m => m.GetParameters().Length == args) ?? declared.FirstOrDefault(m => m.GetParameters().Length == 0);
                break;
            }
            return methods[(type, name, args)] = found;
        }

        internal static void Send(Component c, string name, object arg)
        {
            if (c is MonoBehaviour mb && !c.destroyed) Call(mb, FindMethod(c.GetType(), name, arg == null ? 0 : 1), arg);
        }

        static object Call(MonoBehaviour target, MethodInfo m, object arg)
        {
            if (m == null || target.destroyed) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        static void LogException(Exception e)
        {
            string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + (at == null ? "" : " " + at));
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine { routine = routine, methodName = name, owner = owner };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.lastFrame = frame;
            try
            {
                if (c.owner.destroyed || !c.routine.MoveNext()) { c.stopped = true; return; }
            }
            catch (Exception e) { LogException(e); c.stopped = true; return; }
            // Only WaitForSeconds delays a coroutine here. Any other yielded value, including a
            // nested IEnumerator or a Coroutine, resumes it on the next frame, while Unity waits
            // for that routine to finish.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        internal static void QueueDestroy(Object obj, float t) => destroys.Add((obj, Time.time + t));

        static void ProcessDestroys()
        {
            foreach (var d in destroys.Where(d => Time.time >= d.due - 1e-4f).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.live) SetLive(b, false);
                Send(c, "OnDestroy", null);
                c.owner.components.Remove(c);
                c.destroyed = true;
                return;
            }
            GameObject g = obj is Transform tr ? tr.owner : (GameObject)obj;
            List<GameObject> tree = Tree(g).ToList();
            foreach (GameObject d in tree.Where(d => d.InHierarchy)) Deactivate(d);
            foreach (GameObject d in tree) foreach (Behaviour b in d.components.OfType<Behaviour>().Where(b => b.awoken)) Send(b, "OnDestroy", null);
            g.t.parentT?.children.Remove(g.t);
            foreach (GameObject d in tree)
            {
                d.destroyed = true;
                foreach (Component k in d.components) k.destroyed = true;
            }
            Objects.RemoveAll(o => o.destroyed);
            Components.RemoveAll(k => k.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
            foreach (Coroutine k in coroutines.Where(k => k.owner.destroyed)) k.stopped = true;
        }

        /// <summary>
        /// For a name that no scene was registered under, First throws InvalidOperationException
        /// here. Unity logs an error that the scene can't be loaded and loads nothing.
        /// </summary>
        internal static void LoadScene(string name) => pendingScene = scenes.First(s => s.Value.name == name).Key;
        internal static void RequestScene(int buildIndex) => pendingScene = buildIndex;

        static void LoadPending()
        {
            if (pendingScene == null) return;
            int index = pendingScene.Value;
            pendingScene = null;
            foreach (GameObject g in Objects.Where(g => g.t.parentT == null && !g.kept && !g.destroyed).ToList()) DestroyNow(g);
            activeScene = new Scene(index, scenes[index].name);
            int first = Objects.Count;
            building = true;
            try { scenes[index].build(); }
            finally { building = false; }
            foreach (GameObject g in Objects.Skip(first).ToList())
                if (!g.destroyed && g.InHierarchy) Activate(g);
            ProcessDestroys();
        }

        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            // Only a GameObject or a component can be cloned here, since any other Object fails
            // this cast. Unity's Instantiate also copies other Objects, such as ScriptableObjects.
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            foreach (GameObject g in Tree(source).ToList())
            {
                GameObject copy = new GameObject(g == source ? g.name + "(Clone)" : g.name) { tag = g.tag, layer = g.layer, hideFlags = g.hideFlags };
                copy.active = g.active;
                map[g] = copy;
                map[g.t] = copy.t;
                if (g != source) copy.t.SetParent((Transform)map[g.t.parentT], false);
                copy.t.localPosition = g.t.localPosition;
                copy.t.localRotation = g.t.localRotation;
                copy.t.localScale = g.t.localScale;
                foreach (Component c in g.components.Where(c => !(c is Transform)))
                {
                    Component k = (Component)Activator.CreateInstance(c.GetType(), true);
                    k.owner = copy;
                    if (k is Behaviour kb) kb.isEnabled = ((Behaviour)c).isEnabled;
                    copy.components.Add(k);
                    Register(k);
                    map[c] = k;
                    pairs.Add((c, k));
                }
            }
            foreach (var (from, to) in pairs) Serializer.CopyFields(from, to, map);
            GameObject root = (GameObject)map[source];
            root.t.position = position ?? source.t.position;
            root.t.rotation = rotation ?? source.t.rotation;
            if (root.InHierarchy) Activate(root);
            return (T)map[original];
        }

        /// <summary>Ends every object, timer and scene, as a fresh start of the engine.</summary>
        internal static void Reset()
        {
            foreach (GameObject g in Objects.Where(g => g.t.parentT == null).ToList()) DestroyNow(g);
            Objects.Clear(); Components.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear(); scenes.Clear();
            pendingScene = null;
            Time.time = 0; Time.timeScale = 1;
            pressed = wasPressed = false; pointerOverUI = null;
            QuitRequested = false;
        }
    }
}
