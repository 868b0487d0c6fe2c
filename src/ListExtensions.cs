using System.Collections.Generic;

public static class ListExtensions
{
    /// <summary>
    /// A random element of an array or list, or null when it is empty.
    /// </summary>
    public static T RandomItem<T>(this IList<T> list)
    {
        if (list.Count == 0)
            return default(T);

        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
