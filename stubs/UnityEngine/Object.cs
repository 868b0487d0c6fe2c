// Stand-in for the Unity engine (not Unity's code): Object with Unity's null rules, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class Object
{
    static int nextId;
    int id = ++nextId;
    string m_Name = "";
    internal bool destroyed;

    public virtual string name
    {
        get { return m_Name; }
        set { m_Name = value; }
    }

    public int GetInstanceID() => id;
    internal void NewId() => id = ++nextId;

    public static bool operator ==(Object a, Object b)
    {
        bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
        if (an || bn) return an && bn;
        return ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
    /// <summary>
    /// Plain reference identity in this stub; Unity's Equals follows the same rule as ==, so there
    /// a destroyed object equals null.
    /// </summary>
    public override bool Equals(object o) => ReferenceEquals(this, o);
    /// <summary>
    /// Unity returns the instance ID as the hash code; this stub hashes the reference instead.
    /// </summary>
    public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
    public override string ToString() => name + " (" + GetType().FullName + ")";

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
        Cloner.Instantiate(original, position, rotation);

    public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, null);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
        (T)Cloner.Instantiate(original, position, rotation);

    public static void Destroy(Object obj) => Host.Destroy(obj, 0f);
    public static void Destroy(Object obj, float t) => Host.Destroy(obj, t);

    public static void DontDestroyOnLoad(Object target)
    {
        GameObject go = target as GameObject ?? (target as Component)?.gameObject;
        // In this stub a child object marks its root as kept; Unity applies DontDestroyOnLoad only
        // to root objects and warns when it is given a child.
        if (go != null) go.transform.root.gameObject.keepOnLoad = true;
    }

    // Components (enabled or not) of active scene objects; prefabs are not in the scene.
    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    public static T[] FindObjectsOfType<T>() where T : Object => new List<Object>(Host.FindAll(typeof(T))).ConvertAll(o => (T)o).ToArray();

    public static Object FindObjectOfType(Type type)
    {
        foreach (var o in Host.FindAll(type)) return o;
        return null;
    }
}

// Instantiate: clones a GameObject tree, copying fields by Unity's serialization rule.
static class Cloner
{
    static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

    public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
    {
        if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
        GameObject source = original as GameObject ?? (original as Component)?.gameObject;
        if (source is null)
        {
            // An object not on a GameObject gets a shallow field copy in this stub, whereas Unity
            // copies it through serialization.
            var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            copy.NewId();
            copy.name = original.name + "(Clone)";
            return copy;
        }
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        GameObject root = CloneTree(source, map);
        foreach (var pair in map)
        {
            if (pair.Key is Component c) CopyFields(c, pair.Value, map, 0);
        }
        root.name = source.name + "(Clone)";
        root.transform.localPosition = position ?? source.transform.position;
        root.transform.localRotation = rotation ?? source.transform.rotation;
        Host.Activate(root);
        return map[original];
    }

    // The objects and components, each made by its constructor, with no lifecycle call yet.
    static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
    {
        var go = new GameObject(src.name, src.transform is RectTransform) { tag = src.tag, layer = src.layer };
        go.activeSelfField = src.activeSelf;
        map[src] = go;
        foreach (var c in src.components) map[c] = go.AttachNew(c.GetType());
        foreach (var child in src.transform.children) CloneTree(child.go, map).transform.AttachTo(go.transform);
        return go;
    }

    // Instance fields that are public or [SerializeField], not [NonSerialized], static or readonly, of a type Unity serializes.
    static FieldInfo[] SerializedFields(Type type)
    {
        if (fieldCache.TryGetValue(type, out var cached)) return cached;
        var list = new List<FieldInfo>();
        for (var t = type; t != typeof(Object) && t != typeof(object); t = t.BaseType)
        {
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) &&
                    Serialized(f.FieldType, true)) list.Add(f);
            }
        }
        return fieldCache[type] = list.ToArray();
    }

    static bool Serialized(Type t, bool collection)
    {
        if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
        if (t.IsArray) return collection && t.GetArrayRank() == 1 && Serialized(t.GetElementType(), false);
        if (t.IsGenericType) return collection && t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0], false);
        if (t.IsAbstract || t.IsInterface || t.Namespace != null && t.Namespace.StartsWith("System")) return false;
        return t.IsValueType && t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
    }

    static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
    {
        foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, Map(f.GetValue(src), f.FieldType, map, depth));
    }

    // Objects inside the clone point at their copies; collections and [Serializable] classes are copied anew.
    static object Map(object v, Type type, Dictionary<Object, Object> map, int depth)
    {
        if (v is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
        // A null field of a [Serializable] class type stays null in the copy here, whereas Unity's
        // serializer fills such a field with a new instance.
        if (v is null || v is string || type.IsPrimitive || type.IsEnum || type.IsValueType && type.Assembly == typeof(Object).Assembly) return v;
        if (depth > 10) return type.IsValueType ? v : null;
        if (v is Array a)
        {
            var na = Array.CreateInstance(type.GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++) na.SetValue(Map(a.GetValue(i), type.GetElementType(), map, depth + 1), i);
            return na;
        }
        if (v is IList l)
        {
            var nl = (IList)Activator.CreateInstance(type, l.Count);
            foreach (var item in l) nl.Add(Map(item, type.GetGenericArguments()[0], map, depth + 1));
            return nl;
        }
        var rt = v.GetType();
        object n = rt.IsValueType ? v : rt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(rt, true) : RuntimeHelpers.GetUninitializedObject(rt);
        CopyFields(v, n, map, depth + 1);
        return n;
    }
}
