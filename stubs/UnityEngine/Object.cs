// Stand-in for the game engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, ScriptableObject): plain objects run by Host; no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0); }

        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Host.ScheduleDestroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go == null) return;
            go = go.transform.root.gameObject;
            foreach (var t in go.transform.Subtree()) t.gameObject.sceneData = Host.KeptScene;
        }

        public static T FindObjectOfType<T>() where T : class { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : class
        {
            // Only components are searched, so asking for GameObject gives an empty array here,
            // where Unity returns the active GameObjects; T may also be an interface here, which
            // Unity's generic form, constrained to Object, does not allow.
            return Host.Objects.Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            // An array of the asked type, as the engine gives, so `as T[]` works on it.
            var found = FindObjectsOfType<Component>().Where(type.IsInstanceOfType).ToArray();
            var result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, null, null, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, position, rotation);
        }

        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays = true)
        {
            var source = original is Component oc ? oc.gameObject : original as GameObject;
            // A null original falls through to CloneAsset on null and throws a
            // NullReferenceException here, whereas Unity's Instantiate throws an ArgumentException
            // saying the object to instantiate is null.
            if (source == null) return original.CloneAsset();
            var map = new Dictionary<Object, Object>();
            GameObject copy = Host.Build(() =>
            {
                var root = CopyTree(source, null, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                if (parent != null) root.transform.SetParent(parent, worldPositionStays);
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
                return root;
            });
            copy.name = source.name + "(Clone)";
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.SetActive(source.activeSelf);
            map[source] = go;
            var t = source.transform;
            map[t] = go.transform;
            go.transform.localPosition = t.localPosition;
            go.transform.localRotation = t.localRotation;
            go.transform.localScale = t.localScale;
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var c in source.components)
                if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
            foreach (var child in t.Children()) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            // Every instance field below the engine base types is copied here, private, readonly,
            // delegate and non-serialized ones included; Unity's Instantiate copies only
            // serialized fields (public or marked SerializeField, and not NonSerialized), so other
            // fields keep whatever the new object's initializers gave them.
            for (var type = from.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case UnityEventBase e: return e.CloneFor(d => (Delegate)Remap(d, map));
                case Delegate d:
                    return d.Target is Object target && map.TryGetValue(target, out var t) ? Delegate.CreateDelegate(d.GetType(), t, d.Method) : d;
            }
            var type = value.GetType();
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace == "System") return value;
            var clone = type.IsValueType ? value : Activator.CreateInstance(type, true);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(clone, Remap(f.GetValue(value), map));
            return clone;
        }

        internal virtual Object CloneAsset()
        {
            var copy = (Object)Activator.CreateInstance(GetType(), true);
            CopyFields(this, copy, new Dictionary<Object, Object>());
            copy.name = name + "(Clone)";
            return copy;
        }
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;
        internal bool isAsset;
        bool active = true;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Host.Added(this);
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Host.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1 })
                    if (t != null && GetComponent(t) == null && !t.IsAbstract) AddComponent(t);
            Host.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.Subtree().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // Parents are walked whether they are active or not; Unity's GetComponentInParent
            // without an includeInactive argument returns only components on active GameObjects.
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>
        /// A tag that is not defined simply compares unequal in this stub, unlike Unity, which logs
        /// an error for it.
        /// </summary>
        public bool CompareTag(string value) { return tag == value; }

        static IEnumerable<GameObject> Live() { return Host.Objects.Where(g => !g.destroyed && g.activeInHierarchy); }

        /// <summary>A name, or a path of names; a leading '/' asks for a root object.</summary>
        public static GameObject Find(string name)
        {
            var parts = name.TrimStart('/').Split('/');
            foreach (var go in Live().Where(g => g.name == parts[0] && (!name.StartsWith("/") || g.transform.parent == null)))
            {
                var found = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindWithTag(string tag) { return Live().FirstOrDefault(g => g.tag == tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public bool CompareTag(string value) { return go.CompareTag(value); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) Host.Enabled(this, value);
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal bool done;
    }

    public class YieldInstruction { }

    public class CustomYieldInstruction : IEnumerator
    {
        readonly Func<bool> keepWaiting;
        protected CustomYieldInstruction(Func<bool> keepWaiting) { this.keepWaiting = keepWaiting; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting(); }
        public void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public WaitForSecondsRealtime(float time) : base(Until(Time.unscaledTime + time)) { }
        static Func<bool> Until(float end) { return () => Time.unscaledTime < end; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        readonly List<Coroutine> coroutines = new List<Coroutine>();
        readonly List<Invocation> invokes = new List<Invocation>();

        class Invocation { public string method; public float at; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // As the engine: none starts on a destroyed or inactive object, an error is logged.
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive or destroyed");
                return null;
            }
            var co = new Coroutine();
            co.stack.Push(routine);
            coroutines.Add(co);
            Host.Guard(() => Step(co));
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; coroutines.Remove(routine); } }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => c.stack.Contains(routine)).ToList()) StopCoroutine(co);
        }

        public void StopAllCoroutines() { foreach (var co in coroutines.ToList()) StopCoroutine(co); }

        internal void StopCoroutinesOnDisable() { if (!gameObject.activeInHierarchy || destroyed) StopAllCoroutines(); }

        internal void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || destroyed || !gameObject.activeInHierarchy) continue;
                if (Waiting(co.waitingFor)) continue;
                Host.Guard(() => Step(co));
            }
        }

        static bool Waiting(object wait)
        {
            switch (wait)
            {
                case float end: return Time.time < end;
                case Coroutine other: return !other.done;
                case AsyncOperation op: return !op.isDone;
                case IEnumerator custom: return custom.MoveNext();
                default: return false;
            }
        }

        void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is WaitForSeconds w) { co.waitingFor = Time.time + w.seconds; return; }
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.waitingFor = y;
                if (y is CustomYieldInstruction || y is Coroutine || y is AsyncOperation)
                {
                    if (Waiting(y)) return;
                    continue;
                }
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new Invocation { method = methodName, at = Time.time + time });
        }


        internal void RunInvokes()
        {
            foreach (var inv in invokes.ToList())
            {
                if (inv.at > Time.time || destroyed) continue;
                invokes.Remove(inv);
                Host.Call(this, inv.method);
            }
        }

        public static void print(object message) { Debug.Log(message); }
    }
}
