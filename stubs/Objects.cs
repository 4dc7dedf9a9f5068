// Plain stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines,
// Instantiate/Destroy and SceneManager. The lifecycle itself runs in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objName;
        internal bool destroyed;
        internal bool destroyQueued;

        public virtual string name { get => objName; set => objName = value; }
        static int nextId;
        internal readonly int id = ++nextId;
        /// <summary>
        /// Uses the short type name, so a GameObject prints as "Box (GameObject)"; Unity prints the
        /// full type name, as in "Box (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        internal static bool Dead(Object o) => (object)o == null || o.destroyed;
        // as Unity's: a destroyed object equals null; two real references compare as references
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null) return Dead(b);
            if ((object)b == null) return Dead(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o == null ? Dead(this) : ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) => Engine.QueueDestroy(obj);

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, default, default);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool selfActive = true;
        internal bool prefab;

        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.Register(this);
            tr = new Transform();
            tr.go = this;
            comps.Add(tr);
            if (components != null) foreach (var t in components) AddComponent(t);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => selfActive && !destroyed && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Only compares strings, so a tag that was never defined just gives false in this stub;
        /// Unity logs an error for an undefined tag.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            Engine.Refresh(this);
        }

        internal bool IsPrefabPart()
        {
            for (var t = tr; t != null; t = t.parentT) if (t.go.prefab) return true;
            return false;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform)) tr.ReplaceWith(new RectTransform());
                return tr;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Serialized.FillDefaults(c);
            Engine.Refresh(this, false);
            return c;
        }
        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            Engine.RegisterComponent(c);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in comps) if (c is T t) l.Add(t);
            return l.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(l, includeInactive);
            return l.ToArray();
        }
        void Collect<T>(List<T> l, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in comps) if (c is T t) l.Add(t);
            foreach (var ch in tr.children) ch.go.Collect(l, includeInactive);
        }
        /// <summary>
        /// Compares the whole string with each object's own name, so a path such as "Parent/Child"
        /// finds nothing here, whereas Unity's Find follows such a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Engine.LiveObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        // lifecycle state, driven by Engine
        internal bool awoken, started, live;

        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        internal virtual bool WantsEnabled => true;
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set { if (enabledFlag == value) return; enabledFlag = value; if (go != null) Engine.Refresh(go, false); }
        }
        internal override bool WantsEnabled => enabledFlag;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartRoutine(this, routine);
        }
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object waitFor;      // what the last yield returned
        internal double resumeAt;     // for the waits on time
        internal int frame;           // frame of the last yield: it resumes on a later frame
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }
}

namespace UnityEngine.SceneManagement
{
    // Nothing in the game calls it; this type only makes the namespace the game imports exist.
    public static class SceneManager { }
}

namespace UnityEngine
{
    using System.Reflection;

    // What Unity's serializer would hold for a component: the fields it copies on Instantiate and the empty values
    // it gives to null serialized fields.
    static class Serialized
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsBase(Type t) => t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component)
            || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform);

        // Engine types: every field but [NonSerialized] ones (their inspector state). Game types: public and [SerializeField] fields of serializable types.
        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var t = type; !IsBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (t.Assembly == engine) { l.Add(f); continue; }
                    if (f.IsInitOnly) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (Serializable(f.FieldType)) l.Add(f);
                }
            return cache[type] = l.ToArray();
        }

        static bool IsEvent(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.FullName == "UnityEngine.Events.UnityEventBase") return true;
            return false;
        }
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool SerializableClass(Type t) => t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && (t.IsDefined(typeof(SerializableAttribute), false) || IsEvent(t));
        internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        static bool Serializable(Type t)
        {
            // Only the element type is checked, so arrays of arrays and lists of lists (int[][],
            // List<List<int>>) count as serializable here and get copied and filled; Unity's
            // serializer skips such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.IsPrimitive || t.IsEnum || t.Assembly == engine || t.IsDefined(typeof(SerializableAttribute), false);
            return t == typeof(string) || typeof(Object).IsAssignableFrom(t) || SerializableClass(t);
        }

        // ---- empty values for null serialized fields (game types only; the engine's own types set theirs) ----
        internal static void FillDefaults(object o, int depth = 0)
        {
            if (o == null || depth > 7) return;
            foreach (var f in Fields(o.GetType()))
            {
                if (f.DeclaringType.Assembly == engine) continue;
                var v = f.GetValue(o);
                var nv = Filled(v, f.FieldType, depth);
                if (!ReferenceEquals(nv, v)) f.SetValue(o, nv);
            }
        }
        static object Filled(object v, Type t, int depth)
        {
            if (t == typeof(string)) return v ?? "";
            if (t.IsArray)
            {
                var a = (Array)v ?? Array.CreateInstance(t.GetElementType(), 0);
                for (int i = 0; i < a.Length; i++) a.SetValue(Filled(a.GetValue(i), t.GetElementType(), depth + 1), i);
                return a;
            }
            if (IsList(t))
            {
                var l = (System.Collections.IList)(v ?? Activator.CreateInstance(t));
                var et = t.GetGenericArguments()[0];
                for (int i = 0; i < l.Count; i++) { var e = l[i]; var ne = Filled(e, et, depth + 1); if (!ReferenceEquals(e, ne)) l[i] = ne; }
                return l;
            }
            if (SerializableClass(t))
            {
                if (v == null) v = New(t);
                if (!IsEvent(t)) FillDefaults(v, depth + 1);
            }
            return v;
        }

        // ---- copies for Instantiate: new lists, arrays and [Serializable] values; references into the clone remapped ----
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
        }
        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Delegate d: return Rebind(d, map);
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                    return na;
            }
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (IsList(t))
            {
                var l = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (var e in (System.Collections.IList)v) l.Add(Copy(e, map, depth + 1));
                return l;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) // engine types' own state
            {
                var dn = (System.Collections.IDictionary)Activator.CreateInstance(t);
                foreach (System.Collections.DictionaryEntry e in (System.Collections.IDictionary)v) dn[Copy(e.Key, map, depth + 1)] = Copy(e.Value, map, depth + 1);
                return dn;
            }
            if (SerializableClass(t) && depth < 10)
            {
                var n = New(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
        // listeners aimed at the template's parts call the clone's parts, as Unity's persistent calls do
        static Delegate Rebind(Delegate d, Dictionary<object, object> map)
        {
            Delegate r = null;
            foreach (var one in d.GetInvocationList())
            {
                var part = one.Target != null && map.TryGetValue(one.Target, out var nt) ? Delegate.CreateDelegate(one.GetType(), nt, one.Method) : one;
                r = Delegate.Combine(r, part);
            }
            return r;
        }
    }

    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Serialized.New(original.GetType());
                Serialized.CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Engine.BeginBuild();
            try
            {
                root = Tree(srcGo, map);
                foreach (var kv in map)
                    if (kv.Key is Component sc && !(sc is Transform))
                    {
                        var dc = (Component)kv.Value;
                        Serialized.CopyFields(sc, dc, map);
                        if (sc is Behaviour sb) ((Behaviour)dc).enabledFlag = sb.enabledFlag;
                        Serialized.FillDefaults(dc);
                    }
                root.name = srcGo.name + "(Clone)";
                var rt = root.tr;
                if (parent != null) rt.SetParent(parent, false);
                if (placed) { rt.position = position; rt.rotation = rotation; }
                else if (parent == null) { rt.position = srcGo.tr.position; rt.rotation = srcGo.tr.rotation; }
            }
            finally { Engine.EndBuild(); }
            Engine.Refresh(root);
            return (Object)map[original];
        }

        static GameObject Tree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name) { tag = src.tag };
            dst.selfActive = src.selfActive;
            map[src] = dst;
            foreach (var c in src.comps)
            {
                if (c is Transform st)
                {
                    if (st is RectTransform sr)
                    {
                        var dr = new RectTransform { sizeDelta = sr.sizeDelta, pivot = sr.pivot, anchorMin = sr.anchorMin, anchorMax = sr.anchorMax };
                        dst.tr.ReplaceWith(dr);
                    }
                    dst.tr.localPosition = st.localPosition; dst.tr.localRotation = st.localRotation; dst.tr.localScale = st.localScale;
                    map[st] = dst.tr;
                    continue;
                }
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(nc);
                map[c] = nc;
            }
            foreach (var ch in src.tr.children)
            {
                var d = Tree(ch.go, map);
                d.tr.parentT = dst.tr;
                dst.tr.children.Add(d.tr);
            }
            return dst;
        }
    }
}
