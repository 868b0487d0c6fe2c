// Stand-in for the Unity engine (not Unity's code): Transform and RectTransform (local pose, parents, world maths).
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum Space
{
    /// <summary>
    /// Only Self exists in this stub; Unity also has Space.World, and there Self has the value 1
    /// rather than 0.
    /// </summary>
    Self
}

public class Transform : Component
{
    internal Transform parentField;
    internal readonly List<Transform> children = new List<Transform>();

    internal Transform()
    {
    }

    [field: SerializeField] public Vector3 localPosition { get; set; }
    [field: SerializeField] public Quaternion localRotation { get; set; } = Quaternion.identity;
    [field: SerializeField] public Vector3 localScale { get; set; } = Vector3.one;

    public Vector3 position
    {
        get { return parentField is null ? localPosition : parentField.TransformPoint(localPosition); }
        set { localPosition = parentField is null ? value : parentField.InverseTransformPoint(value); }
    }

    public Quaternion rotation
    {
        get { return parentField is null ? localRotation : parentField.rotation * localRotation; }
        set { localRotation = parentField is null ? value : Quaternion.Inverse(parentField.rotation) * value; }
    }

    public Vector3 eulerAngles
    {
        get { return rotation.eulerAngles; }
        set { rotation = Quaternion.Euler(value); }
    }

    public Vector3 lossyScale => parentField is null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);

    public Transform parent
    {
        get { return parentField; }
        set { SetParent(value, true); }
    }

    public Transform root
    {
        get
        {
            var t = this;
            while (t.parentField is not null) t = t.parentField;
            return t;
        }
    }

    public Transform Find(string path)
    {
        var t = this;
        foreach (var part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            t = t.children.Find(c => c.go.name == part);
            if (t is null) return null;
        }
        return t;
    }

    public bool IsChildOf(Transform p)
    {
        for (var t = this; t is not null; t = t.parentField)
        {
            if (t == p) return true;
        }
        return false;
    }

    public void SetParent(Transform p, bool worldPositionStays)
    {
        if (p is null || p.destroyed) p = null;
        if (p == parentField || (p != null && p.IsChildOf(this))) return;
        Vector3 pos = position, scale = lossyScale;
        Quaternion rot = rotation;
        AttachTo(p);
        if (worldPositionStays)
        {
            position = pos;
            rotation = rot;
            Vector3 ps = p == null ? Vector3.one : p.lossyScale;
            localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }
        if (p != null && p.go.isPrefab) Host.MarkPrefab(go);
        Host.Activate(go);
    }

    static float Div(float a, float b) => b == 0 ? a : a / b;

    internal void AttachTo(Transform p)
    {
        parentField?.children.Remove(this);
        parentField = p;
        p?.children.Add(this);
    }

    internal Transform ReplaceWith(Transform t)
    {
        t.go = go;
        t.localPosition = localPosition;
        t.localRotation = localRotation;
        t.localScale = localScale;
        t.parentField = parentField;
        if (parentField is not null) parentField.children[parentField.children.IndexOf(this)] = t;
        foreach (var c in children)
        {
            c.parentField = t;
            t.children.Add(c);
        }
        children.Clear();
        parentField = null;
        go.components[go.components.IndexOf(this)] = t;
        destroyed = true;
        return t;
    }

    public void Translate(Vector3 v) => Translate(v, Space.Self);

    public void Translate(Vector3 v, Space space)
    {
        position += space == Space.Self ? rotation * v : v;
    }

    public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

    public void Rotate(Vector3 eulers, Space space)
    {
        if (space == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
        else rotation = Quaternion.Euler(eulers) * rotation;
    }

    public void LookAt(Vector3 target)
    {
        Vector3 d = target - position;
        if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d);
    }

    public Vector3 TransformPoint(Vector3 p)
    {
        Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
        return parentField is null ? v : parentField.TransformPoint(v);
    }

    public Vector3 InverseTransformPoint(Vector3 p)
    {
        if (parentField is not null) p = parentField.InverseTransformPoint(p);
        Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
        return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
    }

    public Vector3 TransformDirection(Vector3 d) => rotation * d;
    public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
}

public class RectTransform : Transform
{
    public Vector2 sizeDelta = new Vector2(100, 100);

    internal RectTransform()
    {
    }
}
