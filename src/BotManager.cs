/*
 * Spawns the level's enemies, guarded ally cages and boosted leaders once at start, then each
 * frame toggles a slice of the bots list on or off by distance to the player. Start caches the
 * player and the squared distance limit, and these must be set before Update's checks run. Update
 * walks the list in fixed-size batches across frames, so each bot is re-evaluated only once per
 * full cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class BotManager : MonoBehaviour
{
    private static BotManager instance;

    public static int nextId = 0;

    /// <summary>
    /// Lazily resolves the scene's BotManager on first access and caches it in the static field.
    /// </summary>
    public static BotManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<BotManager>();
            }
            return instance;
        }
    }

    public int currentStep;

    public Transform[] wayPoints;
    public Transform[] allysPoints;
    public Transform[] obeliskPoints;
    public List<Bot> bots;
    public LayerMask lm;
    public float maxBotDistance = 30;
    public Transform botContainer;

    private RaycastHit hitOut;

    private List<Transform> pointsWithCage;

    public int maxBots = 200;
    public int allysCount = 5;

    /// <summary>
    /// Squared form of maxBotDistance, so CheckBot can compare squared lengths without a square
    /// root; 30 gives 900.
    /// </summary>
    private float sqrMaxBotDistance;

    /// <summary>
    /// Number of bots CheckBot handles per frame.
    /// </summary>
    public int botCheckStep = 10;

    private Transform player;

    void Start()
    {
        botContainer = new GameObject("Container").transform;
        botContainer.parent = transform;
        pointsWithCage = new List<Transform>();
        player = Player.Instance.transform;
        sqrMaxBotDistance = maxBotDistance * maxBotDistance;
        Initialize();
    }

    void Update()
    {
        // Round-robin batching: with 25 bots and a step of 10, frames handle indices 0-9, 10-19,
        // then 20-24, after which 30 > 25 resets currentStep to 0.
        int begin = currentStep * botCheckStep;
        for (int i = begin; i < begin + botCheckStep && i < bots.Count; i++)
        {
            CheckBot(bots[i]);
        }
        currentStep++;
        if (currentStep * botCheckStep > bots.Count)
            currentStep = 0;
    }

    void Initialize()
    {
        GameObject currentBot = null;

        for (int i =0; i < obeliskPoints.Length; i++)
        {
            // Integer Random.Range excludes the upper bound, so each obelisk gets 2 or 3 bots.
            int count = UnityEngine.Random.Range(2, 4);

            for (int j = 0; j < count; j++)
            {
                currentBot = Instantiate(GamePrefabs.Instance.bots.RandomItem(), obeliskPoints[i].position, obeliskPoints[i].rotation);
                currentBot.transform.parent = botContainer;

                // Offsets each bot 2 to 5 units on x and z in a random direction, and 2 units up.
                currentBot.transform.position = obeliskPoints[i].position + new Vector3(UnityEngine.Random.Range(2.0f, 5.0f) * RandomSign(),
                                                                                        2.0f, UnityEngine.Random.Range(2.0f, 5.0f) * RandomSign());

               currentBot.transform.rotation = Quaternion.identity;
            }

            // currentBot holds the last bot spawned for this obelisk, so only that one is enlarged
            // and given 1.5x damage and 3x max health.
            Animal animal = currentBot.GetComponent<Animal>();

            currentBot.transform.localScale *= 1.5f;

            animal.GetAbility<AttackAbility>().damage = animal.GetAbility<AttackAbility>().damage * 1.5f;
            animal.GetAbility<Health>().maxValue = animal.GetAbility<Health>().maxValue * 3.0f;
        }


        for (int i =0; i < allysCount; i++)
        {
            Transform holder = allysPoints.RandomItem();

            // Redraws until it finds a point not used yet, so no two cages share a holder.
            while (pointsWithCage.Contains(holder))
            {
                holder = allysPoints.RandomItem();
            }

            pointsWithCage.Add(holder);

            GameObject cageInstance = Instantiate(GamePrefabs.Instance.cage.RandomItem(), holder.position, Quaternion.Euler(270.0f, 0, 0));
            currentBot = Instantiate(GamePrefabs.Instance.allys.RandomItem(), holder.position, holder.rotation);

            for (int j = 0; j < UnityEngine.Random.Range(2, 4); j++)
            {
                Vector3 nextPoint = holder.position + GetRandomNearPoint();

                GameObject dino = Instantiate(GamePrefabs.Instance.dinos.RandomItem(), nextPoint, holder.rotation);
                dino.GetComponent<Bot>().isGuardian = true;
                dino.transform.parent = botContainer;
            }

            // The boss is linked to the cage through bossEnemy and gets the same size, damage and
            // health boost as the obelisk leaders.
            GameObject boss = Instantiate(GamePrefabs.Instance.dinos.RandomItem(), holder.position + GetRandomNearPoint(), holder.rotation);
            boss.GetComponent<Bot>().isGuardian = true;
            boss.transform.parent = botContainer;

            cageInstance.GetComponent<Cage>().bossEnemy = boss.GetComponent<Bot>();

            
            Animal animal = boss.GetComponent<Animal>();

            boss.transform.localScale *= 1.5f;

            animal.GetAbility<AttackAbility>().damage = animal.GetAbility<AttackAbility>().damage * 1.5f;
            animal.GetAbility<Health>().maxValue = animal.GetAbility<Health>().maxValue * 3.0f;

            // Links the caged ally and the cage both ways: the cage is added as the ally's
            // deactivator, and the cage records the ally ability it blocks.
            currentBot.GetComponent<Animal>().GetAbility<AllyAbility>().AddDeactivator(cageInstance);
            cageInstance.GetComponent<Cage>().iAmBlocking = currentBot.GetComponent<Animal>().GetAbility<AllyAbility>();

            currentBot.transform.parent = botContainer;
            cageInstance.transform.parent = botContainer;
        }
    }

    Vector3 GetRandomNearPoint()
    {
        // Horizontal offset of 3 to 5 units with a random sign on x and z, and a height of 1 to 5
        // units.
        return new Vector3(UnityEngine.Random.Range(3.0f, 5.0f) * RandomSign(),
                                                                         UnityEngine.Random.Range(1.0f, 5.0f), UnityEngine.Random.Range(3.0f, 5.0f) * RandomSign());   
    }

    int RandomSign()
    {
        // Range(0, 2) yields 0 or 1, so -1 and 1 are equally likely.
        return UnityEngine.Random.Range(0, 2) < 1 ? -1 : 1;
    }

    void InstantiateBots()
    {
        // Spawns bots at random waypoints, in the amount by which bots.Count falls short of
        // maxBots.
        for (int i = 0; i < maxBots - bots.Count; i++)
        {
            GameObject currentBot = Instantiate(GamePrefabs.Instance.bots.RandomItem(), wayPoints.RandomItem().position, Quaternion.identity);
            currentBot.transform.parent = botContainer;
        }
    }

    void CheckBot(Bot bot)
    {
        float sqrDist = (player.position - bot.transform.position).sqrMagnitude;

       
        // Bots farther than maxBotDistance are deactivated unless notHide is set; all others are
        // reactivated.
        if (sqrDist > sqrMaxBotDistance && !bot.GetComponent<Bot>().notHide)
        {
            bot.gameObject.SetActive(false);
        }
        else
        {
            bot.gameObject.SetActive(true);
        }
    }
}
