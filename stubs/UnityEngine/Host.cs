// Stand-in for the Unity engine (not Unity's code): the host loop, scene registry and lifecycle calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public static class Host
{
    public static string[] LayerNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
        null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
        null, null, null, null, null, null, null, null };

    // Exceptions thrown by game code in lifecycle calls: logged, and the loop goes on, as in Unity.
    public static readonly List<Exception> Errors = new List<Exception>();

    internal static bool building;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Collider> colliders = new List<Collider>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
    static readonly Queue<Object> destroyQueue = new Queue<Object>();
    static readonly List<(double due, Object obj)> delayed = new List<(double, Object)>();
    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

    public static void LoadLevel(int index, Action build)
    {
        foreach (var go in objects.ToArray())
        {
            if (go.transform.parentField is null && !go.keepOnLoad) DestroyNow(go);
        }
        FlushDestroys();
        Application.loadedLevel = index;
        building = true;
        try
        {
            build?.Invoke();
        }
        finally
        {
            building = false;
        }
        var roots = new List<GameObject>();
        foreach (var go in objects)
        {
            if (go.pending && (go.transform.parentField is null || !go.transform.parentField.go.pending)) roots.Add(go);
        }
        foreach (var go in objects) go.pending = false;
        foreach (var go in roots) Activate(go);
    }

    public static void MakePrefab(GameObject prefab)
    {
        MarkPrefab(prefab);
        foreach (var mb in prefab.GetComponentsInChildren<MonoBehaviour>(true)) Refresh(mb);
    }

    internal static void MarkPrefab(GameObject go)
    {
        go.isPrefab = true;
        go.pending = false;
        objects.Remove(go);
        foreach (var c in go.transform.children) MarkPrefab(c.go);
    }

    public static void Run(float seconds, float frame = 0.02f)
    {
        for (int i = (int)Math.Ceiling(seconds / frame - 1e-4); i > 0; i--) Frame(frame);
    }

    public static void Reset()
    {
        foreach (var go in objects)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
        }
        objects.Clear();
        colliders.Clear();
        coroutines.Clear();
        behaviours.Clear();
        startQueue.Clear();
        destroyQueue.Clear();
        delayed.Clear();
        Errors.Clear();
        Physics.pairs.Clear();
        building = false;
        Time.Reset();
        Application.loadedLevel = 0;
    }

    /// <summary>
    /// FixedUpdate runs exactly once per frame, and only while timeScale is above zero; Unity runs
    /// it zero or more times per frame on its own fixed step. LateUpdate is never sent.
    /// </summary>
    static void Frame(float frame)
    {
        Time.frameCount++;
        Time.realtime += frame;
        Time.deltaTime = frame * Time.timeScale;
        Time.now += Time.deltaTime;
        RunStarts();
        if (Time.timeScale > 0)
        {
            Tick("FixedUpdate");
            Physics.Step();
        }
        RunStarts();
        Tick("Update");
        foreach (var c in coroutines.ToArray())
        {
            if (!c.done && c.Ready) c.Step();
        }
        coroutines.RemoveAll(c => c.done);
        foreach (var d in delayed.ToArray())
        {
            if (d.due > Time.now + 1e-5 * Math.Max(1.0, Time.now)) continue;
            destroyQueue.Enqueue(d.obj);
            delayed.Remove(d);
        }
        FlushDestroys();
    }

    static void Tick(string message)
    {
        behaviours.RemoveAll(b => b.destroyed);
        foreach (var mb in behaviours.ToArray())
        {
            if (mb.started && mb.enabledCalled && !mb.destroyed) Send(mb, message);
        }
    }

    static void RunStarts()
    {
        while (startQueue.Count > 0)
        {
            var list = startQueue.ToArray();
            startQueue.Clear();
            foreach (var mb in list)
            {
                mb.queuedStart = false;
                if (mb.started || mb.destroyed || !mb.enabledCalled) continue;
                mb.started = true;
                Send(mb, "Start");
            }
        }
    }

    internal static IEnumerable<Object> FindAll(Type type)
    {
        foreach (var go in objects.ToArray())
        {
            if (go.destroyed || !go.activeInHierarchy) continue;
            if (type.IsInstanceOfType(go)) yield return go;
            foreach (var c in go.components.ToArray())
            {
                if (type.IsInstanceOfType(c)) yield return c;
            }
        }
    }

    // Brings every behaviour of the tree in line with its object's state: Awake, OnEnable, OnDisable.
    internal static void Activate(GameObject go)
    {
        if (go.destroyed || go.pending || go.isPrefab) return;
        foreach (var c in go.components.ToArray())
        {
            if (c is MonoBehaviour mb) Refresh(mb);
        }
        foreach (var child in go.transform.children.ToArray()) Activate(child.go);
    }

    internal static void Refresh(MonoBehaviour mb)
    {
        var go = mb.gameObject;
        if (mb.destroyed || go.pending) return;
        if (!mb.awoken && go.IsLive && go.activeInHierarchy)
        {
            mb.awoken = true;
            behaviours.Add(mb);
            Send(mb, "Awake");
            if (mb.destroyed) return;
        }
        bool active = go.IsLive && go.activeInHierarchy;
        bool want = active && mb.enabled && mb.awoken;
        if (want && !mb.enabledCalled)
        {
            mb.enabledCalled = true;
            if (!mb.started && !mb.queuedStart)
            {
                mb.queuedStart = true;
                startQueue.Add(mb);
            }
            Send(mb, "OnEnable");
        }
        else if (!want && mb.enabledCalled)
        {
            mb.enabledCalled = false;
            Send(mb, "OnDisable");
        }
        if (!active) mb.StopAllCoroutines();
    }

    // Calls the most derived method of that name (any access), parameterless or taking the argument.
    internal static void Send(MonoBehaviour mb, string name, Collider arg = null)
    {
        var m = Method(mb.GetType(), name);
        if (m == null) return;
        try
        {
            var r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new object[] { arg }, null);
            if (r is IEnumerator e) mb.StartCoroutine(e);
        }
        catch (Exception e)
        {
            Report(e, mb, name);
        }
    }

    static MethodInfo Method(Type type, string name)
    {
        if (methods.TryGetValue((type, name), out var found)) return found;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
        {
            if (name.StartsWith("OnTrigger", StringComparison.Ordinal)) found = t.GetMethod(name, flags, null, new[] { typeof(Collider) }, null);
            found ??= t.GetMethod(name, flags, null, Type.EmptyTypes, null);
        }
        return methods[(type, name)] = found;
    }

    internal static void Report(Exception e, Object where, string what)
    {
        Errors.Add(e);
        Console.Out.WriteLine("Exception in " + where?.GetType().Name + "." + what + ": " + e);
    }

    internal static void Destroy(Object obj, float delay)
    {
        if (obj == null) return;
        if (delay > 0) delayed.Add((Time.now + delay, obj));
        else destroyQueue.Enqueue(obj);
    }

    static void FlushDestroys()
    {
        while (destroyQueue.Count > 0) DestroyNow(destroyQueue.Dequeue());
    }

    // OnDisable on the whole tree, then OnDestroy, then the objects are gone.
    internal static void DestroyNow(Object obj)
    {
        if (obj == null || obj is Transform) return;
        var go = obj as GameObject;
        var comps = go != null ? new List<Component>(go.GetComponentsInChildren<Component>(true)) : new List<Component> { obj as Component };
        foreach (var c in comps)
        {
            if (!(c is MonoBehaviour mb)) continue;
            mb.StopAllCoroutines();
            if (!mb.enabledCalled) continue;
            mb.enabledCalled = false;
            Send(mb, "OnDisable");
        }
        foreach (var c in comps)
        {
            if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
        }
        obj.destroyed = true;
        if (go is not null)
        {
            go.transform.AttachTo(null);
            foreach (var c in comps)
            {
                c.destroyed = true;
                c.go.destroyed = true;
            }
            objects.RemoveAll(o => o.destroyed);
        }
        else if (obj is Component comp)
        {
            comp.go.components.Remove(comp);
        }
    }
}
