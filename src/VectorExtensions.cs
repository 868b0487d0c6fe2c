using UnityEngine;
using System.Globalization;

public static class VectorExtensions
{
    /// <summary>
    /// x and z of the vector, y of the given point.
    /// </summary>
    public static Vector3 XZ(this Vector3 v, Vector3 point)
    {
        return new Vector3(v.x, point.y, v.z);
    }

    public static Vector3 XZ(this Transform t, Vector3 point)
    {
        return t.position.XZ(point);
    }

    public static Vector3 RandomizeXZ(this Vector3 v, float range)
    {
        return v + new Vector3(Random.Range(-range, range), 0f, Random.Range(-range, range));
    }

    /// <summary>
    /// Reads back what Vector3.ToString wrote, e.g. "(1.0, 2.5, -3.0)".
    /// </summary>
    public static Vector3 Vector3FromString(string s)
    {
        string[] parts = s.Trim('(', ')').Split(',');
        return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture),
                           float.Parse(parts[1], CultureInfo.InvariantCulture),
                           float.Parse(parts[2], CultureInfo.InvariantCulture));
    }
}
