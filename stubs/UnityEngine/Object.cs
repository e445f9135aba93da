// Stand-in for Unity's UnityEngine.Object: names, identity, fake null, deferred Destroy, Instantiate (deep copy of a hierarchy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] internal int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return id; }

        // Takes effect at the end of the frame, as in Unity.
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj) && !Engine.destroyQueue.Contains(obj)) Engine.destroyQueue.Add(obj);
        }

        public static void DestroyObject(Object obj) { Destroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Given a child object, this stub marks its whole root hierarchy to be kept; Unity
            // keeps nothing in that case and logs a warning that only root GameObjects, or
            // components on them, can be kept.
            if (!IsNull(go)) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) return g;
                foreach (Component c in go.components) if (c is T t) return t;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Clone(original, null);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t is object) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        // Every component is copied field by field; references into the copied hierarchy point at the copies.
        // Awake/OnEnable run on the copy at once when it is active. With a parent the local pose is kept.
        static Object Clone(Object original, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Cloner.CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<(object, object)>();
            GameObject root = CloneTree(source, map, pairs);
            foreach (var (s, d) in pairs) Cloner.CopyFields(s, d, map);
            root.name = source.name + "(Clone)";
            if (parent is object) root.transform.Attach(parent);
            else
            {
                root.transform.lp = source.transform.position;
                root.transform.lr = source.transform.rotation;
            }
            if (root.activeInHierarchy) Engine.Activate(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(object, object)> pairs)
        {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            dst.self = src.activeSelf;
            if (src.transform is RectTransform) Engine.SwapToRect(dst);
            map[src] = dst;
            for (int i = 0; i < src.components.Count; i++)
            {
                Component c = src.components[i];
                Component d = i == 0 ? dst.transform : Engine.Create(c.GetType(), dst);
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, map, pairs).transform.Attach(dst.transform);
            return dst;
        }
    }

    // Field copy for Instantiate, kept close to what Unity's serializer carries over: values, references (remapped),
    // arrays and lists (new ones), [Serializable] classes (copied). Delegates, [NonSerialized] fields and other
    // classes keep what the new object's constructor gave them.
    static class Cloner
    {
        static readonly object Keep = new object();
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    // Every instance field that is not [NonSerialized] is copied in this stub,
                    // including private fields without [SerializeField], readonly fields and
                    // fields of structs that are not [Serializable]; Unity's Instantiate carries
                    // over only serialized fields, so in Unity those keep the values the new
                    // object's constructor gave them.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    object v = Map(f.GetValue(src), map, depth);
                    if (v != Keep) f.SetValue(dst, v);
                }
            }
        }

        static object Map(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object c) ? c : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate || depth > 8) return Keep;
            if (t.IsValueType)
            {
                CopyFields(v, v, map, depth + 1);
                return v;
            }
            if (v is Array a)
            {
                if (!Copyable(t.GetElementType())) return Keep;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Inner(a.GetValue(i), map, depth), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (!Copyable(t.GetGenericArguments()[0])) return Keep;
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) list.Add(Inner(x, map, depth));
                return list;
            }
            if (!UserSerializable(t)) return Keep;
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        static object Inner(object v, Dictionary<object, object> map, int depth)
        {
            object r = Map(v, map, depth + 1);
            return r == Keep ? v : r;
        }

        static bool Copyable(Type e)
        {
            if (e.IsArray) return Copyable(e.GetElementType());
            if (e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(e.GetGenericArguments()[0]);
            return e.IsValueType || e == typeof(string) || typeof(Object).IsAssignableFrom(e) || UserSerializable(e);
        }

        static bool UserSerializable(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
                && !typeof(Delegate).IsAssignableFrom(t);
        }
    }
}
