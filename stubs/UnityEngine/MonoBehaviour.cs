// Stand-in for the Unity engine (not Unity's code): Component, Behaviour, MonoBehaviour and coroutine handles.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Component : Object
{
    internal GameObject go;

    public GameObject gameObject => go;
    public Transform transform => go?.transform;

    public override string name
    {
        get { return go?.name; }
        set { if (go != null) go.name = value; }
    }

    public string tag
    {
        get { return go?.tag; }
        set { go.tag = value; }
    }

    /// <summary>
    /// A plain string comparison in this stub; Unity's CompareTag also reports an error when the
    /// tag is not defined.
    /// </summary>
    public bool CompareTag(string t) => go.tag == t;
    public T GetComponent<T>() => go.GetComponent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
}

public class Behaviour : Component
{
    [SerializeField] bool m_Enabled = true;

    public bool enabled
    {
        get { return m_Enabled; }
        set
        {
            if (m_Enabled == value) return;
            m_Enabled = value;
            if (this is MonoBehaviour mb && !destroyed) Host.Refresh(mb);
        }
    }
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken;
    internal bool started;
    internal bool enabledCalled;
    internal bool queuedStart;
    internal readonly List<Coroutine> coroutines = new List<Coroutine>();

    public static void print(object message) => Debug.Log(message);

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (routine == null) return null;
        if (destroyed || go == null || go.destroyed || !go.activeInHierarchy || go.isPrefab)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return null;
        }
        var c = new Coroutine(this, routine);
        coroutines.Add(c);
        Host.coroutines.Add(c);
        c.Step();
        return c;
    }

    public void StopCoroutine(Coroutine routine)
    {
        if (routine != null && routine.owner == this) routine.Stop();
    }

    public void StopAllCoroutines()
    {
        foreach (var c in coroutines.ToArray()) c.Stop();
    }
}

public sealed class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public sealed class Coroutine
{
    internal readonly MonoBehaviour owner;
    internal readonly IEnumerator routine;
    internal bool done;
    int yieldFrame;
    double resumeTime = double.NegativeInfinity;
    Coroutine waitFor, waiter;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        this.owner = owner;
        this.routine = routine;
    }

    internal bool Ready =>
        waitFor != null ? waitFor.done :
        Time.frameCount > yieldFrame && (resumeTime == double.NegativeInfinity ||
            (Time.timeScale > 0 && Time.now + 1e-5 * Math.Max(1.0, Time.now) >= resumeTime));

    internal void Stop()
    {
        done = true;
        owner.coroutines.Remove(this);
    }

    // Runs the routine up to its next yield.
    internal void Step()
    {
        while (!done)
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Host.Report(e, owner, "coroutine");
                more = false;
            }
            if (done) return;
            if (!more)
            {
                // One that waited for this goes on at once, as in Unity.
                Stop();
                if (waiter != null && !waiter.done && waiter.waitFor == this) waiter.Step();
                return;
            }
            object y = routine.Current;
            waitFor = null;
            resumeTime = double.NegativeInfinity;
            yieldFrame = Time.frameCount;
            if (y is WaitForSeconds w) resumeTime = Time.now + w.seconds;
            else if (y is Coroutine c) waitFor = c;
            else if (y is IEnumerator e) waitFor = owner.StartCoroutine(e);
            if (waitFor == null || !waitFor.done)
            {
                if (waitFor != null) waitFor.waiter = this;
                return;
            }
        }
    }
}
