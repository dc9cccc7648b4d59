// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform, with destroyed objects, Instantiate's clone, serialized fields and messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// This HideFlags has only two values. Unity's HideFlags also has values such as
    /// HideInInspector, NotEditable and DontSave.
    /// </summary>
    public enum HideFlags { None = 0, HideInHierarchy = 1 }
    public enum Space { World, Self }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class SelectionBase : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// The type given to RequireComponent is ignored here, so AddComponent adds no required
    /// components. Unity adds each missing required component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type t) { } }

    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        public HideFlags hideFlags;

        public virtual string name { get { Check(); return objectName; } set { Check(); objectName = value; } }

        internal void Check()
        {
            if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) =>
            IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj, float t = 0) { if (!IsNull(obj)) Engine.QueueDestroy(obj, t); }
        /// <summary>
        /// Any object is kept here by marking its root, so a child keeps its whole tree. Unity
        /// accepts only root GameObjects, or components on them, and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { Engine.Root(obj).kept = true; }

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Clone(original, position, rotation);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform t;
        internal bool active = true, kept;
        string objectTag = "Untagged";
        int objectLayer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            t = new Transform();
            t.owner = this;
            components.Add(t);
            Engine.Register(this);
        }

        public GameObject gameObject { get { Check(); return this; } }
        public Transform transform { get { Check(); return t; } }
        /// <summary>
        /// Any string is accepted as a tag here. Unity throws when a tag that is not defined is
        /// set.
        /// </summary>
        public string tag { get { Check(); return objectTag; } set { Check(); objectTag = value; } }
        /// <summary>
        /// Any int is accepted as a layer here. Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get { Check(); return objectLayer; } set { Check(); objectLayer = value; } }
        public bool activeSelf { get { Check(); return active; } }
        public bool activeInHierarchy { get { Check(); return InHierarchy; } }
        internal bool InHierarchy => active && (t.parentT == null || t.parentT.owner.InHierarchy);

        public void SetActive(bool value)
        {
            Check();
            if (active == value) return;
            List<GameObject> tree = Engine.Tree(this).Where(g => g.InHierarchy).ToList();
            active = value;
            if (value) { Engine.Activate(this); return; }
            Engine.deactivating.Add(this);
            try { foreach (GameObject g in tree) Engine.Deactivate(g); }
            finally { Engine.deactivating.Remove(this); }
        }

        public T GetComponent<T>() { Check(); return (T)(object)components.FirstOrDefault(c => c is T); }
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>()
        {
            Check();
            return Engine.Tree(this).Where(g => g.InHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Check();
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            Serializer.FillEmpty(c, 0);
            components.Add(c);
            Engine.Register(c);
            if (InHierarchy) Engine.Activate(this);
            return c;
        }

        /// <summary>
        /// A message that no component answers is dropped silently here. Under Unity's default
        /// SendMessageOptions.RequireReceiver, it logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            Check();
            if (InHierarchy) foreach (Component c in components.ToList()) Engine.Send(c, methodName, value);
        }

        public void BroadcastMessage(string methodName, object value = null)
        {
            Check();
            foreach (GameObject g in Engine.Tree(this).Where(g => g.InHierarchy).ToList()) g.SendMessage(methodName, value);
        }

        /// <summary>
        /// Find matches only an object whose name is exactly the given string. Unity also treats
        /// slashes as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(g => !g.destroyed && g.InHierarchy && g.name == name);
    }

    public class Component : Object
    {
        internal GameObject owner;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public GameObject gameObject { get { Check(); return owner; } }
        public Transform transform { get { Check(); return owner.t; } }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
        public void BroadcastMessage(string methodName, object value = null) => gameObject.BroadcastMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true, awoken, started, live;
        public bool enabled
        {
            get { Check(); return isEnabled; }
            set
            {
                Check();
                isEnabled = value;
                if (awoken && owner.InHierarchy && live != value) Engine.SetLive(this, value);
            }
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal string methodName;
        internal MonoBehaviour owner;
        internal object waitingFor;
        internal float resumeAt;
        internal int lastFrame;
        internal bool stopped;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            IEnumerator routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            return Engine.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this && c.methodName == methodName)) c.stopped = true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Vector3 localPosition { get { Check(); return localPos; } set { Check(); localPos = value; } }
        public Quaternion localRotation { get { Check(); return localRot; } set { Check(); localRot = value; } }
        public Vector3 localScale { get { Check(); return localScl; } set { Check(); localScl = value; } }

        Vector3 LossyScale => parentT == null ? localScl : Vector3.Scale(parentT.LossyScale, localScl);
        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public Vector3 position
        {
            get { Check(); return parentT == null ? localPos : parentT.position + parentT.rotation * Vector3.Scale(parentT.LossyScale, localPos); }
            set { Check(); localPos = parentT == null ? value : Divide(parentT.rotation.Inverse() * (value - parentT.position), parentT.LossyScale); }
        }

        public Quaternion rotation
        {
            get { Check(); return parentT == null ? localRot : parentT.rotation * localRot; }
            set { Check(); localRot = parentT == null ? value : parentT.rotation.Inverse() * value; }
        }

        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get { Check(); return parentT; } set => SetParent(value); }

        /// <summary>
        /// Reparenting here never sends Awake, OnEnable or OnDisable, even when activeInHierarchy
        /// changes. Unity sends them when a move under an active or inactive parent changes it.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Check();
            if (Deactivating(this) || Deactivating(p))
            {
                Debug.LogError("Cannot change GameObject hierarchy while activating or deactivating the parent.");
                return;
            }
            Vector3 pos = position, scale = LossyScale;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (!worldPositionStays) return;
            localScl = p == null ? scale : Divide(scale, p.LossyScale);
            position = pos;
            rotation = rot;
        }

        static bool Deactivating(Transform t)
        {
            for (; t != null; t = t.parentT) if (Engine.deactivating.Contains(t.owner)) return true;
            return false;
        }

        public int childCount { get { Check(); return children.Count; } }
        public Transform GetChild(int index) { Check(); return children[index]; }
        /// <summary>
        /// Find matches only direct children, by exact name. Unity's Transform.Find also takes a
        /// slash-separated path to a deeper descendant.
        /// </summary>
        public Transform Find(string childName) { Check(); return children.FirstOrDefault(c => c.owner.name == childName); }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.World ? translation : rotation * translation;
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 eulers) => localRotation = localRot * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
    }

    // What the engine's serializer does to a component's fields: which fields it keeps, filling the
    // empty ones, and copying them into a clone.
    static class Serializer
    {
        /// <summary>
        /// Any struct counts as serializable here, and so do nested lists such as
        /// List&lt;List&lt;int&gt;&gt;. Unity serializes a custom struct only when it is marked
        /// Serializable, and it does not serialize nested lists.
        /// </summary>
        static bool IsSerializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]))
            || IsSerializableClass(t);

        static bool IsSerializableClass(Type t) => t.IsClass && !t.IsArray && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;

        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && IsSerializable(f.FieldType))
                        yield return f;
        }

        internal static void FillEmpty(object o, int depth)
        {
            // Filling stops beyond depth 7 here, while Unity's serialization depth limit is 10.
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(o);
                if (v == null && t == typeof(string)) f.SetValue(o, "");
                else if (v == null && t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (v == null && t.IsGenericType) f.SetValue(o, Activator.CreateInstance(t));
                else if (v == null && IsSerializableClass(t) && !typeof(Object).IsAssignableFrom(t))
                {
                    object inner = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                    if (t.GetConstructor(Type.EmptyTypes) != null) inner = Activator.CreateInstance(t);
                    FillEmpty(inner, depth + 1);
                    f.SetValue(o, inner);
                }
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object clone) ? clone : o;
                case string _: return v;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList list:
                    IList l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list) l.Add(Copy(item, map));
                    return l;
            }
            if (v.GetType().IsValueType) return v;
            Type type = v.GetType();
            object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
