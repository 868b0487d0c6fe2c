// Stand-in for the Unity engine (not Unity's code): Rigidbody, colliders, renderers, Material, Sprite, Animator, AudioSource.
using System;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// Unity's per-axis freeze flags are absent; only these three values exist.
/// </summary>
[Flags]
public enum RigidbodyConstraints
{
    None = 0,
    FreezeRotation = 112,
    FreezeAll = 126
}

/// <summary>
/// Plain fields only; Unity's velocity and force methods are absent.
/// </summary>
public class Rigidbody : Component
{
    public bool isKinematic;
    public bool useGravity = true;
    public float mass = 1f;
    public RigidbodyConstraints constraints;
}

public class Collider : Component
{
    [field: SerializeField] public bool enabled { get; set; } = true;
    public bool isTrigger;
    public Rigidbody attachedRigidbody => go?.GetComponentInParent<Rigidbody>();

    // The world shape: a sphere scaled by the largest axis of lossyScale (a mesh is a unit sphere).
    internal virtual Shape GetShape() => Sphere(Vector3.zero, 1f);

    internal Shape Sphere(Vector3 center, float radius)
    {
        Vector3 s = transform.lossyScale;
        float k = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        return new Shape(this, false, transform.TransformPoint(center), radius * k, default);
    }
}

public class SphereCollider : Collider
{
    public Vector3 center;
    public float radius = 0.5f;

    internal override Shape GetShape() => Sphere(center, radius);
}

public class CapsuleCollider : Collider
{
    public Vector3 center;
    public float radius = 0.5f;
    public float height = 2f;

    /// <summary>
    /// A capsule becomes a sphere: radius 0.5 and height 2 give radius max(0.5, 1) = 1, unlike
    /// Unity's capsule.
    /// </summary>
    internal override Shape GetShape() => Sphere(center, Math.Max(radius, height / 2));
}

public class MeshCollider : Collider
{
}

// An axis-aligned box (rotation ignored), scaled per axis by lossyScale.
public class BoxCollider : Collider
{
    public Vector3 center;
    public Vector3 size = Vector3.one;

    internal override Shape GetShape()
    {
        Vector3 s = transform.lossyScale;
        Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
        return new Shape(this, true, transform.TransformPoint(center), 0, half);
    }
}

public class Material : Object
{
    public Color color = Color.white;

    public Material()
    {
    }

    public Material(Material source)
    {
        name = source.name;
        color = source.color;
    }
}

public class Sprite : Object
{
}

public class Renderer : Component
{
    [SerializeField] Material[] m_Materials = new Material[0];
    bool instanced;

    [field: SerializeField] public bool enabled { get; set; } = true;

    public Material sharedMaterial
    {
        get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
        set
        {
            if (m_Materials.Length == 0) m_Materials = new Material[1];
            m_Materials[0] = value;
            instanced = false;
        }
    }

    public Material[] sharedMaterials
    {
        get { return (Material[])m_Materials.Clone(); }
        set
        {
            m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
            instanced = false;
        }
    }

    // The first read makes this renderer's own copies of its materials.
    public Material material
    {
        get
        {
            if (m_Materials.Length == 0) m_Materials = new[] { new Material { name = "Default-Material" } };
            Instance();
            return m_Materials[0];
        }
        set { sharedMaterial = value; }
    }

    public Material[] materials
    {
        get
        {
            Instance();
            return (Material[])m_Materials.Clone();
        }
        set { sharedMaterials = value; }
    }

    void Instance()
    {
        if (instanced) return;
        for (int i = 0; i < m_Materials.Length; i++)
        {
            if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
        }
        instanced = true;
    }
}

public class MeshRenderer : Renderer
{
}

public class TrailRenderer : Renderer
{
}

public class Animator : Behaviour
{
    // Every trigger set, in order.
    [NonSerialized] public List<string> triggers = new List<string>();
    readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

    public void SetBool(string name, bool value) => parameters[name] = value;
    public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
    public void SetFloat(string name, float value) => parameters[name] = value;
    public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;

    /// <summary>
    /// Triggers stay set and are only listed; no state machine consumes them as Unity's transitions
    /// do.
    /// </summary>
    public void SetTrigger(string name)
    {
        triggers.Add(name);
        parameters[name] = true;
    }
}

public class AudioSource : Behaviour
{
    public bool isPlaying { get; private set; }

    /// <summary>
    /// Stays true until Stop, since no clip plays; Unity turns it false when the clip ends.
    /// </summary>
    public void Play() => isPlaying = true;

    public void Stop() => isPlaying = false;
}
