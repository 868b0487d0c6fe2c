// Stand-in for the Unity engine (not Unity's code): ray and sphere casts, trigger pairs, Ray, RaycastHit, LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public struct Ray
{
    public Vector3 origin { get; set; }
    /// <summary>
    /// Setting direction after construction keeps the value as given in this stub; Unity's setter
    /// normalizes it.
    /// </summary>
    public Vector3 direction { get; set; }

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction.normalized;
    }
}

/// <summary>
/// This stub fills only collider and distance; Unity's RaycastHit also gives point, normal,
/// transform and rigidbody.
/// </summary>
public struct RaycastHit
{
    public Collider collider { get; internal set; }
    public float distance { get; internal set; }
}

public struct LayerMask
{
    public int value { get; set; }
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };

    // Answered from Host.LayerNames.
    public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(Host.LayerNames, name);
}

// A collider's world shape: a sphere, or an axis-aligned box.
internal struct Shape
{
    public Collider c;
    public bool box;
    public Vector3 center;
    public float radius;
    public Vector3 Min, Max;

    public Shape(Collider c, bool box, Vector3 center, float radius, Vector3 half)
    {
        this.c = c;
        this.box = box;
        this.center = center;
        this.radius = radius;
        Vector3 h = box ? half : Vector3.one * radius;
        Min = center - h;
        Max = center + h;
    }

    public Vector3 Closest(Vector3 p)
    {
        if (box) return new Vector3(Math.Clamp(p.x, Min.x, Max.x), Math.Clamp(p.y, Min.y, Max.y), Math.Clamp(p.z, Min.z, Max.z));
        Vector3 d = p - center;
        return d.magnitude <= radius ? p : center + d.normalized * radius;
    }

    public float Distance(Vector3 p) => (Closest(p) - p).magnitude;
}

public static class Physics
{
    public const int DefaultRaycastLayers = ~(1 << 2);

    internal static Dictionary<(int, int), (Collider, Collider)> pairs = new Dictionary<(int, int), (Collider, Collider)>();

    static bool Live(Collider c) => !c.destroyed && c.enabled && c.go.IsLive && c.go.activeInHierarchy;

    static List<Shape> Shapes(int mask)
    {
        Host.colliders.RemoveAll(c => c.destroyed);
        var list = new List<Shape>();
        foreach (var c in Host.colliders)
        {
            if (Live(c) && (mask & (1 << c.go.layer)) != 0) list.Add(c.GetShape());
        }
        return list;
    }

    // Each trigger against the shapes near it on x (sorted, narrow ones) and against every wide one.
    internal static void Step()
    {
        List<Shape> small = new List<Shape>(), wide = new List<Shape>();
        foreach (var s in Shapes(-1)) (s.Max.x - s.Min.x > 20 ? wide : small).Add(s);
        float width = 0;
        foreach (var s in small) width = Math.Max(width, s.Max.x - s.Min.x);
        small.Sort((a, b) => a.Min.x.CompareTo(b.Min.x));
        var now = new Dictionary<(int, int), (Collider, Collider)>();
        foreach (var list in new[] { small, wide })
        {
            foreach (var a in list)
            {
                if (!a.c.isTrigger) continue;
                int lo = 0, hi = small.Count;
                while (lo < hi)
                {
                    int mid = (lo + hi) / 2;
                    if (small[mid].Min.x < a.Min.x - width) lo = mid + 1;
                    else hi = mid;
                }
                for (int j = lo; j < small.Count && small[j].Min.x <= a.Max.x; j++) Check(a, small[j], now);
                foreach (var b in wide) Check(a, b, now);
            }
        }
        var old = pairs;
        pairs = now;
        // Exits first, then enters, each in a fixed order; a pair whose collider went away ends silently.
        Notify(old, now, "OnTriggerExit");
        // No OnTriggerStay is ever sent in this stub; Unity sends it on each physics step for
        // every pair that is still touching.
        Notify(now, old, "OnTriggerEnter");
    }

    static void Check(Shape a, Shape b, Dictionary<(int, int), (Collider, Collider)> now)
    {
        if (b.Min.x > a.Max.x || b.Max.x < a.Min.x || b.Min.y > a.Max.y || b.Max.y < a.Min.y || b.Min.z > a.Max.z || b.Max.z < a.Min.z) return;
        if (a.c.go == b.c.go || (a.box ? !b.box && a.Distance(b.center) > b.radius : b.Distance(a.center) > a.radius)) return;
        // Two colliders with no Rigidbody between them still pair in this stub; Unity sends
        // trigger messages only when at least one of the two has a Rigidbody or a
        // CharacterController.
        var body = a.c.attachedRigidbody;
        if (body != null && body == b.c.attachedRigidbody) return;
        var (p, q) = a.c.GetInstanceID() < b.c.GetInstanceID() ? (a.c, b.c) : (b.c, a.c);
        now[(p.GetInstanceID(), q.GetInstanceID())] = (p, q);
    }

    static void Notify(Dictionary<(int, int), (Collider, Collider)> from, Dictionary<(int, int), (Collider, Collider)> other, string message)
    {
        var keys = new List<(int, int)>();
        foreach (var k in from.Keys)
        {
            if (!other.ContainsKey(k)) keys.Add(k);
        }
        keys.Sort();
        foreach (var k in keys)
        {
            var (p, q) = from[k];
            if (!Live(p) || !Live(q))
            {
                pairs.Remove(k);
                continue;
            }
            Send(p, q, message);
            Send(q, p, message);
        }
    }

    // To every behaviour on the collider's own object, enabled or not.
    static void Send(Collider target, Collider other, string message)
    {
        foreach (var c in target.go.components.ToArray())
        {
            if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && !target.destroyed) Host.Send(mb, message, other);
        }
    }

    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
        Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
    {
        hitInfo = default;
        Vector3 d = direction.normalized;
        bool found = false;
        foreach (var s in Shapes(layerMask))
        {
            float t = RayShape(origin, d, s);
            if (t < 0 || t > maxDistance || found && t >= hitInfo.distance) continue;
            found = true;
            hitInfo = new RaycastHit { collider = s.c, distance = t };
        }
        return found;
    }

    // Entry distance along a unit direction, or -1; a ray starting inside a shape does not hit it (as in Unity).
    static float RayShape(Vector3 o, Vector3 d, Shape s)
    {
        if (d == Vector3.zero || s.Distance(o) == 0) return -1;
        if (!s.box)
        {
            Vector3 oc = o - s.center;
            float b = Vector3.Dot(oc, d), disc = b * b - oc.sqrMagnitude + s.radius * s.radius;
            return disc < 0 ? -1 : -b - (float)Math.Sqrt(disc);
        }
        Vector3 lo = s.Min, hi = s.Max;
        float tmin = 0, tmax = float.PositiveInfinity;
        for (int i = 0; i < 3; i++)
        {
            if (Math.Abs(d[i]) < 1e-12f)
            {
                if (o[i] < lo[i] || o[i] > hi[i]) return -1;
                continue;
            }
            float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
            tmin = Math.Max(tmin, Math.Min(t1, t2));
            tmax = Math.Min(tmax, Math.Max(t1, t2));
        }
        return tmin > tmax ? -1 : tmin;
    }

    // Each collider within `radius` of the segment, once, at the distance where the moving sphere first touches it.
    public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
    {
        Vector3 d = direction.normalized;
        float len = Math.Min(maxDistance, 1e6f);
        var hits = new List<RaycastHit>();
        foreach (var s in Shapes(layerMask))
        {
            // The distance from the moving centre to a convex shape is convex along the segment.
            float lo = 0, hi = len;
            for (int i = 0; i < 80 && hi - lo > 1e-5f; i++)
            {
                float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                if (s.Distance(origin + d * m1) <= s.Distance(origin + d * m2)) hi = m2;
                else lo = m1;
            }
            float a = 0, b = (lo + hi) / 2;
            if (s.Distance(origin + d * b) > radius + 1e-5f) continue;
            for (int i = 0; i < 80 && b - a > 1e-5f; i++)
            {
                float m = (a + b) / 2;
                if (s.Distance(origin + d * m) <= radius) b = m;
                else a = m;
            }
            if (s.Distance(origin) <= radius) b = 0;
            hits.Add(new RaycastHit { collider = s.c, distance = b });
        }
        return hits.ToArray();
    }
}
