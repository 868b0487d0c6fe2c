using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine and empty PlayerPrefs, with level 1 loaded as the example
/// loads it and run for a moment so every Start has run.
/// </summary>
public abstract class LevelTest
{
    protected Level level;
    protected Player player;

    protected LevelTest()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        Random.InitState(7);
        Load();
    }

    // Loads the level again, as the next start of the game would, keeping PlayerPrefs.
    protected void Load()
    {
        level = Level.Load();
        Host.Run(0.1f);
        player = level.player;
    }

    protected T Ability<T>() where T : Ability
    {
        return player.GetAbility<T>();
    }

    protected static GameObject Spawn(GameObject prefab, Vector3 position)
    {
        GameObject go = Object.Instantiate(prefab, position, Quaternion.identity);
        Host.Run(0.1f);
        return go;
    }

    protected static GameObject Bot(string name)
    {
        foreach (GameObject[] prefabs in new[] { GamePrefabs.Instance.bots, GamePrefabs.Instance.dinos, GamePrefabs.Instance.allys })
            foreach (GameObject prefab in prefabs)
                if (prefab.name == name)
                    return prefab;
        return null;
    }
}
