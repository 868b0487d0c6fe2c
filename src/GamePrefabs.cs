/*
 * Holds the prefab objects the code instantiates, reached through a lazily found and cached scene
 * instance.
 */
using UnityEngine;

/// <summary>
/// The prefabs the code instantiates.
/// </summary>
public class GamePrefabs : MonoBehaviour
{
    private static GamePrefabs instance;

    public static GamePrefabs Instance
    {
        get
        {
            // If the scene has no GamePrefabs, null is returned and the search repeats on the next
            // access.
            if (instance == null)
            {
                instance = FindObjectOfType<GamePrefabs>();
            }
            return instance;
        }
    }

    public GameObject[] allys;
    public GameObject[] bots;
    public GameObject[] dinos;
    public GameObject[] cage;

    public GameObject childBot;
    public GameObject dragonAdult;
    public GameObject mapMark;
    public GameObject makeChildParticles;
    public GameObject childGrowUpParticles;
}
