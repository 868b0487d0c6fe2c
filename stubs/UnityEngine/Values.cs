// Stand-in for the Unity engine (not Unity's code): Random, Time, PlayerPrefs, Debug, Application, attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class Random
{
    static System.Random rng = new System.Random();

    public static void InitState(int seed)
    {
        rng = new System.Random(seed);
    }

    // 0..1, both ends included.
    public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

    public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

    public static float Range(float min, float max) => min + (max - min) * value;
}

public static class Time
{
    internal static double now;
    internal static double realtime;

    public static float time => (float)now;
    public static float deltaTime { get; internal set; }
    public static float realtimeSinceStartup => (float)realtime;
    public static float timeScale { get; set; } = 1f;
    public static int frameCount { get; internal set; }

    internal static void Reset()
    {
        now = 0;
        realtime = 0;
        deltaTime = 0;
        timeScale = 1f;
        frameCount = 0;
    }
}

// Kept in memory for the whole process.
public static class PlayerPrefs
{
    static readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public static int GetInt(string key, int defaultValue = 0) =>
        values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static string GetString(string key, string defaultValue = "") =>
        values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static void SetInt(string key, int value) => values[key] = value;
    public static void SetString(string key, string value) => values[key] = value ?? "";
    public static void DeleteAll() => values.Clear();
}

public static class Debug
{
    public static void Log(object message) => Console.Out.WriteLine(message);
    public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);

    /// <summary>
    /// Draws nothing in this stub, unlike Unity, which draws the line in the Scene view.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true)
    {
    }
}

public static class Application
{
    public static int loadedLevel { get; internal set; }
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute
{
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class HideInInspector : Attribute
{
}

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class HeaderAttribute : Attribute
{
    /// <summary>
    /// The header text is dropped in this stub, whereas Unity keeps it in a public header field.
    /// </summary>
    public HeaderAttribute(string header)
    {
    }
}
