// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, Transform and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Object
    {
        static int lastId;
        int id = Interlocked.Increment(ref lastId);
        string objName = "";
        internal bool destroyed, dying;

        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;

        // Unity's "fake null": destroyed objects and components that were never attached compare equal to null.
        internal bool Alive => !destroyed && !(this is Component c && c.go is null);
        static bool IsNull(Object o) => o is null || !o.Alive;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is null ? IsNull(this) : other is Object o && this == o;
        public override int GetHashCode() => id;
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null) return;
            Frames.destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.now + Math.Max(0f, t)));
        }
        public static void DestroyImmediate(Object obj) => Frames.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.go;
            // For a target below a root, this stub silently marks that hierarchy's root. Unity
            // logs a warning that DontDestroyOnLoad only works for root GameObjects or components
            // on root GameObjects.
            if (!(g is null)) g.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type) => Find(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Find(type).ToArray();
            var arr = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, arr, found.Length);
            return arr;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Find(typeof(T), includeInactive).Cast<T>().ToArray();
        static IEnumerable<Object> Find(Type type, bool includeInactive = false)
        {
            foreach (var g in Frames.sceneObjects.ToArray())
            {
                if (!g.Alive || !g.activeInHierarchy && !includeInactive) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray())
                    if (c.Alive && type.IsInstanceOfType(c)) yield return c;
            }
        }

        protected virtual Object CloneAsset() { var o = (Object)MemberwiseClone(); o.id = Interlocked.Increment(ref lastId); return o; }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        internal static class Cloner
        {
            internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
            {
                if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
                var srcGo = original as GameObject ?? (original as Component)?.go;
                // An original that is neither a GameObject nor a Component goes through
                // CloneAsset, whose base version is a MemberwiseClone, so lists, arrays and class
                // instances in its fields stay shared with the original. Unity copies such an
                // object's serialized fields, so in Unity the clone gets its own lists and arrays.
                if (srcGo is null) { var copy = original.CloneAsset(); copy.name = original.name + "(Clone)"; return copy; }

                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                var root = CopyTree(srcGo, map);
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, 0);
                root.name = srcGo.name + "(Clone)";
                Transform t = root.transform, st = srcGo.transform;
                if (pos.HasValue) { if (!(parent is null)) t.Attach(parent, false); t.position = pos.Value; t.rotation = rot.Value; }
                else if (parent is null) { t.localPosition = st.position; t.localRotation = st.rotation; }
                else if (worldStays) { t.localPosition = st.position; t.localRotation = st.rotation; t.localScale = st.lossyScale; t.Attach(parent, true); }
                else t.Attach(parent, false);
                if (parent is null || !parent.go.isAsset)
                {
                    var all = root.Subtree().ToList();
                    foreach (var g in all) { g.isAsset = false; Frames.Register(g); }
                    if (root.activeInHierarchy) foreach (var g in all) g.RefreshComponents();
                }
                return original is GameObject ? root : map[original];
            }

            static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
            {
                var dst = new GameObject(src.name, true) { activeSelf0 = src.activeSelf0, tag = src.tag, layer = src.layer };
                map[src] = dst;
                map[src.transform] = dst.transform;
                dst.transform.localPosition = src.transform.localPosition;
                dst.transform.localRotation = src.transform.localRotation;
                dst.transform.localScale = src.transform.localScale;
                foreach (var c in src.components)
                {
                    if (c is Transform) continue;
                    var nc = GameObject.NewComponent(c.GetType());
                    if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
                    dst.Attach(nc);
                    map[c] = nc;
                }
                foreach (var child in src.transform.children)
                    CopyTree(child.go, map).transform.Attach(dst.transform, false);
                return dst;
            }

            static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
            static readonly Dictionary<Type, bool> copyable = new Dictionary<Type, bool>();
            static readonly HashSet<Type> core = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(object) };

            internal static FieldInfo[] SerializedFields(Type type)
            {
                lock (fieldCache)
                {
                    if (fieldCache.TryGetValue(type, out var f)) return f;
                    var list = new List<FieldInfo>();
                    for (var t = type; t != null && !core.Contains(t); t = t.BaseType)
                        foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (!fi.IsInitOnly && !fi.IsDefined(typeof(NonSerializedAttribute), false) && (fi.IsPublic || fi.IsDefined(typeof(SerializeField), true)) && Copyable(fi.FieldType))
                                list.Add(fi);
                    return fieldCache[type] = list.ToArray();
                }
            }

            static Type ListItem(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

            // Which field types Unity serializes (and so copies on Instantiate).
            static bool Copyable(Type t)
            {
                lock (copyable)
                {
                    if (copyable.TryGetValue(t, out var ok)) return ok;
                    copyable[t] = false;
                    var item = t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null) : ListItem(t);
                    if (t.IsArray || ListItem(t) != null) ok = item != null && !item.IsArray && ListItem(item) == null && Copyable(item);
                    else ok = t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                        || (!t.IsGenericType && !t.IsInterface && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
                            && !(t.Namespace ?? "").StartsWith("System") && (t.IsDefined(typeof(SerializableAttribute), false)));
                    return copyable[t] = ok;
                }
            }

            static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
            {
                foreach (var f in SerializedFields(from.GetType()))
                    f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }

            static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
            {
                switch (v)
                {
                    // A null field stays null in the clone here. Unity does not keep null for
                    // fields of serializable custom classes or for arrays and lists, so after
                    // Instantiate in Unity those fields hold a default instance or an empty
                    // collection.
                    case null: return null;
                    case string _: return v;
                    case Object o: return map.TryGetValue(o, out var c) ? c : o;
                    case Array a:
                        var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                        return na;
                    case IList l when ListItem(v.GetType()) != null:
                        var nl = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var x in l) nl.Add(CopyValue(x, map, depth));
                        return nl;
                }
                var t = v.GetType();
                if (t.IsPrimitive || t.IsEnum || t.Namespace == "UnityEngine" && t.IsValueType) return v;
                if (depth >= 10) return t.IsValueType ? v : null;
                object n = t.IsValueType ? v : (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
                CopyFields(v, n, map, depth + 1);
                return n;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform tr;
        internal bool activeSelf0 = true, isAsset, keepOnLoad;

        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            tr = new Transform();
            Attach(tr);
            if (!asset) Frames.Register(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag in this stub; Unity throws a UnityException when the tag
        /// is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer here; Unity accepts only 0 to 31 and logs an error for a
        /// value outside that range.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => activeSelf0;
        public bool activeInHierarchy => activeSelf0 && (tr.parentT is null || tr.parentT.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf0 == value || destroyed) return;
            activeSelf0 = value;
            if (!isAsset) foreach (var g in Subtree().ToList()) g.RefreshComponents();
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var c in tr.children.ToArray())
                foreach (var g in c.go.Subtree()) yield return g;
        }
        internal void RefreshComponents() { foreach (var c in components.ToArray()) c.Refresh(); }

        internal void Attach(Component c) { c.go = this; components.Add(c); }
        internal static Component NewComponent(Type t)
        {
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) throw new ArgumentException("AddComponent: " + t + " is not a component type");
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? (Component)Activator.CreateInstance(t, true) : (Component)RuntimeHelpers.GetUninitializedObject(t);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) is null) AddComponent(rc.m_Type0);
            var c = NewComponent(componentType);
            Attach(c);
            if (!isAsset) { Frames.Register(c); c.Refresh(); }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && c.Alive) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.Where(c => c.Alive && c is T).Cast<T>().ToArray();

        IEnumerable<Component> InChildren(Type type, bool includeInactive) =>
            Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.ToArray()).Where(c => c.Alive && type.IsInstanceOfType(c));
        public Component GetComponentInChildren(Type type, bool includeInactive) => InChildren(type, includeInactive).FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => InChildren(type, includeInactive).ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var g in Subtree().ToList()) any |= g.Deliver(methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        bool Deliver(string methodName, object value)
        {
            if (!Alive || !activeInHierarchy) return false;
            bool any = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || !c.Alive) continue;
                var m = Frames.FindMessage(c.GetType(), methodName, value);
                if (m == null) continue;
                any = true;
                var ps = m.GetParameters();
                object arg = ps.Length == 0 ? null : value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null);
                Frames.Call(c, m, ps.Length == 0 ? null : new[] { arg });
            }
            return any;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, enableCalled, startQueued;
        Frames.Life life;
        internal readonly Action[] ticks = new Action[3];
        internal Frames.Life Life => life ?? (life = Frames.Methods(GetType()));

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go is null ? base.name : go.name; set { if (go is null) base.name = value; else go.name = value; } }

        internal virtual bool enabledFlag0 => true;

        // Brings Awake / OnEnable / OnDisable in line with the object's current state, as Unity does.
        internal void Refresh()
        {
            if (!Alive || go.isAsset) return;
            var m = Life;
            bool active = go.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                Frames.Call(this, m.Awake);
                if (!Alive) return;
                active = go.activeInHierarchy;
            }
            bool want = active && awoken && enabledFlag0;
            if (want && !enableCalled)
            {
                enableCalled = true;
                Frames.Call(this, m.OnEnable);
                if (!started && !startQueued && Alive)
                {
                    if (m.Start == null && !m.Ticks) started = true;
                    else { startQueued = true; Frames.startQueue.Add(this); }
                }
            }
            else if (!want && enableCalled)
            {
                enableCalled = false;
                Frames.Call(this, m.OnDisable);
            }
            if (!active && this is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        public T GetComponent<T>() => go is null ? default : go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);

        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal override bool enabledFlag0 => enabledFlag;
        public bool enabled
        {
            get => enabledFlag;
            set { if (enabledFlag == value) return; enabledFlag = value; Refresh(); }
        }
        public bool isActiveAndEnabled => enabledFlag && Alive && go.activeInHierarchy;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        Vector3 ApplyLocal(Vector3 p) => localPosition + localRotation * Vector3.Scale(localScale, p);
        Vector3 UnapplyLocal(Vector3 p) => Divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public Vector3 TransformPoint(Vector3 p) => parentT is null ? ApplyLocal(p) : parentT.TransformPoint(ApplyLocal(p));
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p) => UnapplyLocal(parentT is null ? p : parentT.InverseTransformPoint(p));

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT is null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 lossyScale => parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (!(t.parentT is null)) t = t.parentT; return t; } }
        public int GetChildCount() => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public bool IsChildOf(Transform p) { for (var t = this; !(t is null); t = t.parentT) if (ReferenceEquals(t, p)) return true; return false; }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t is null) return null;
            }
            return t;
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            if (!(p is null) && p.IsChildOf(this)) { Debug.LogError("Cannot make " + name + " a child of its own descendant " + p.name); return; }
            if (!(p is null) && p.go.isAsset && !go.isAsset) { foreach (var g in go.Subtree().ToList()) Frames.Unregister(g); }
            Attach(p, worldPositionStays);
            if (!go.isAsset) foreach (var g in go.Subtree().ToList()) g.RefreshComponents();
        }

        internal void Attach(Transform p, bool worldStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentT?.children.RemoveAll(c => ReferenceEquals(c, this));
            parentT = p;
            p?.children.Add(this);
            if (!worldStays) return;
            rotation = rot;
            localScale = p is null ? scale : Divide(scale, p.lossyScale);
            position = pos;
        }
    }
}
