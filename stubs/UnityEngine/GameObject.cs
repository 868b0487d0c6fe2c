// Stand-in for the Unity engine (not Unity's code): GameObject and the component queries.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool activeSelfField = true;
    internal bool pending;   // made inside Host.LoadLevel's build(): no lifecycle yet
    internal bool isPrefab;
    internal bool keepOnLoad;
    Transform m_Transform;

    // With typeof(RectTransform) among the types, the object gets a RectTransform for its transform.
    public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
    {
        foreach (var t in components)
        {
            if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }
    }

    internal GameObject(string name, bool rect)
    {
        this.name = name;
        pending = Host.building;
        m_Transform = rect ? new RectTransform() : new Transform();
        m_Transform.go = this;
        components.Add(m_Transform);
        Host.objects.Add(this);
    }

    public Transform transform => m_Transform;
    public GameObject gameObject => this;
    /// <summary>
    /// Any string is accepted as a tag; Unity rejects a tag the project does not define.
    /// </summary>
    public string tag { get; set; } = "Untagged";
    public int layer { get; set; }
    public bool activeSelf => activeSelfField;
    public bool CompareTag(string t) => tag == t;

    public bool activeInHierarchy
    {
        get
        {
            for (var t = m_Transform; t is not null; t = t.parentField)
            {
                if (!t.go.activeSelfField) return false;
            }
            return true;
        }
    }

    internal bool IsLive => !pending && !isPrefab && !destroyed;

    public void SetActive(bool value)
    {
        if (activeSelfField == value) return;
        activeSelfField = value;
        Host.Activate(this);
    }

    /// <summary>
    /// Matches the name only; Unity's Find also reads a slash-separated path.
    /// </summary>
    public static GameObject Find(string name)
    {
        foreach (var go in Host.objects)
        {
            if (go.destroyed || !go.activeInHierarchy) continue;
            if (go.name == name) return go;
        }
        return null;
    }

    // A component made without any lifecycle call.
    internal Component AttachNew(Type type)
    {
        if (type == typeof(Transform)) return m_Transform;
        if (type == typeof(RectTransform))
        {
            if (!(m_Transform is RectTransform)) m_Transform = m_Transform.ReplaceWith(new RectTransform());
            return m_Transform;
        }
        if (typeof(UI.Graphic).IsAssignableFrom(type) && !(m_Transform is RectTransform)) AttachNew(typeof(RectTransform));
        var c = (Component)Activator.CreateInstance(type, true);
        c.go = this;
        components.Add(c);
        if (c is Collider col) Host.colliders.Add(col);
        return c;
    }

    public Component AddComponent(Type type)
    {
        if (destroyed) return null;
        var c = AttachNew(type);
        if (c is MonoBehaviour mb) Host.Refresh(mb);
        return c;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component GetComponent(Type type)
    {
        foreach (var c in components)
        {
            if (type.IsInstanceOfType(c)) return c;
        }
        return null;
    }

    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

    // Self, then the children depth-first; inactive objects only when asked.
    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
        var list = new List<T>();
        Collect(this, list, includeInactive, true);
        return list.Count > 0 ? list[0] : default;
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        var list = new List<T>();
        Collect(this, list, includeInactive, false);
        return list.ToArray();
    }

    static void Collect<T>(GameObject go, List<T> list, bool includeInactive, bool first)
    {
        if (!includeInactive && !go.activeInHierarchy) return;
        foreach (var c in go.components)
        {
            if (c is T t && (list.Count == 0 || !first)) list.Add(t);
        }
        foreach (var child in go.transform.children)
        {
            if (list.Count == 0 || !first) Collect(child.go, list, includeInactive, first);
        }
    }

    public T GetComponentInParent<T>()
    {
        for (var t = m_Transform; t is not null; t = t.parentField)
        {
            var c = t.go.GetComponent(typeof(T));
            if (c != null) return (T)(object)c;
        }
        return default;
    }
}
