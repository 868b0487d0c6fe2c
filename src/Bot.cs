/*
 * Chooses a movement direction for the bot on every frame and hands it to its MoveAbility. Start
 * caches its abilities, registers the bot with BotManager under the next id and creates a colored
 * map marker; OnDestroy unregisters it. Update picks the direction in priority order: a guardian
 * that is not chasing the player stands still, a kinematic ally turns toward the player, an active
 * path finder supplies its move direction, and otherwise the direction comes from the player's
 * position in local space. Dead bots that touch the ground are frozen in place.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIDOR;

public class Bot : Animal
{
    private MoveAbility moveAbility;
    private FlyAbility flyAbility;
    private PathFindAbility pathFindAbility;
    private AgressiveAbility agressiveAbility;
    private AllyAbility allyAbility;
    public bool mustLookOnTarget;
    private Health health;
    public bool isGuardian;
    private CapsuleCollider capsuleCollider;
    private Rigidbody rb;
    public bool notHide = false;

    // Use this for initialization
    void Start()
    {
        capsuleCollider = GetComponent<CapsuleCollider>();
        rb = GetComponent<Rigidbody>();
        moveAbility = GetAbility<MoveAbility>();
        flyAbility = GetAbility<FlyAbility>();
        pathFindAbility = GetAbility<PathFindAbility>();
        agressiveAbility = GetAbility<AgressiveAbility>();
        allyAbility = GetAbility<AllyAbility>();
        BotManager.Instance.bots.Add(this);
        id = BotManager.nextId;
        BotManager.nextId++;
        // A guardian targets its own transform, so its path target is the spot where it already
        // stands.
        if (isGuardian)
        {
            pathFindAbility.target = gameObject.transform;
        }

        CreateMark();
        health = GetAbility<Health>();
    }

    /// <summary>
    /// A bot that is re-enabled while its body is kinematic plays the jump animation.
    /// </summary>
    void OnEnable()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb.isKinematic)
        {
            animator.SetTrigger("jump");
        }
    }

    private void CreateMark()
    {
        // Allies get a green marker if they also have a ChildAbility and a yellow one otherwise,
        // and bosses get red. Other bots get no marker, which leaves mapMark null so the base
        // Update skips it.
        if (GetAbility<AllyAbility>())
        {
            GameObject prefab = GamePrefabs.Instance.mapMark;
            mapMark = Instantiate(prefab, transform.position, prefab.transform.rotation);
            mapMark.transform.parent = GameManager.Instance.mapMarksContainer;
            Renderer renderer = mapMark.GetComponentInChildren<Renderer>();
            // Reading renderer.material gives this marker its own material instance, so the color
            // change does not affect other markers.
            Material material = renderer.material;
            if (GetAbility<ChildAbility>())
                material.color = Color.green;
            else
                material.color = Color.yellow;
        }
        else if (GetAbility<BossAbility>())
        {
            GameObject prefab = GamePrefabs.Instance.mapMark;
            mapMark = Instantiate(prefab, transform.position, prefab.transform.rotation);
            mapMark.transform.parent = GameManager.Instance.mapMarksContainer;
            Renderer renderer = mapMark.GetComponentInChildren<Renderer>();
            Material material = renderer.material;
            material.color = Color.red;
        }
    }

    protected override void Update()
    {
        base.Update();
        Vector3 direction;
        // A guardian that is not chasing the player stands still.
        if (isGuardian && agressiveAbility.pathFinder.target != agressiveAbility.player)
        {
            direction = Vector3.zero;
        }
        else if (GetComponent<Rigidbody>().isKinematic && GetAbility<AllyAbility>() && GetAbility<AllyAbility>().isAlly)
        {
            Vector3 AnimalToPlayer = Player.Instance.transform.position - transform.position;
            direction = Vector3.zero;
            // Forward input is the distance to the player capped at 1. Turn input is the yaw
            // difference in quarter turns, with 4 added to negative values. For example, a target
            // yaw of 30 and an own yaw of 300 give (30 - 300) / 90 = -3, which becomes 1, or 90
            // degrees.
            direction.z = Mathf.Clamp(AnimalToPlayer.magnitude, 0, 1);
            Quaternion lookRotation = Quaternion.LookRotation(AnimalToPlayer, new Vector3(0, 1, 0));
            Quaternion rotation = Quaternion.Slerp(transform.rotation, lookRotation, 99999);
            direction.x = (rotation.eulerAngles.y - transform.rotation.eulerAngles.y) / 90;
            if (direction.x < 0)
            {
                direction.x = direction.x + 4;
            }
            print(rotation.eulerAngles.y + "  " + transform.rotation.eulerAngles.y + " " + direction.x * 90);
            Debug.DrawLine(transform.position, transform.position + lookRotation * Vector3.forward * 5, Color.black);
            Debug.DrawLine(transform.position, transform.position + rotation * Vector3.forward * 5);
        }
        else if (pathFindAbility.active)
            direction = transform.InverseTransformDirection(pathFindAbility.moveDirection);
        else
        {
            direction = transform.InverseTransformPoint(Player.Instance.gameObject.transform.position);
            direction = new Vector3(direction.x, direction.z, direction.y);
        }

        // The 2D move input is built from the x and z of whichever direction was chosen above.
        moveAbility.moveDirection = new Vector3(direction.x, direction.z);
        // The bot turns to face its target only while it is alive and has reached that target.
        if (mustLookOnTarget && pathFindAbility.TargetReached && health.Value > 0)
        {
            transform.LookAt(pathFindAbility.target.position.XZ(transform.position));
        }

        if (flyAbility != null)
        {
            // A flying bot in its nest is frozen completely and held in the sitting pose. Outside
            // the nest only its rotation stays frozen, so physics can still move it.
            if (flyAbility.isInNest)
            {
                animator.SetBool("ForceSit", true);
                rb.constraints = RigidbodyConstraints.FreezeAll;
            }
            else
            {
                animator.SetBool("ForceSit", false);
                rb.constraints = RigidbodyConstraints.FreezeRotation;
            }
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Ground"))
        {
            Debug.Log("triggered");
            // When a dead bot touches the ground, its collider stops being a trigger and its body
            // is frozen, so the corpse rests on the ground instead of passing through it.
            if (health && health.Value <= 0)
            {
                if (capsuleCollider)
                    capsuleCollider.isTrigger = false;

                if (rb)
                    rb.constraints = RigidbodyConstraints.FreezeAll;
            }

        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Guards against BotManager or its list already being gone when this bot is destroyed.
        if (BotManager.Instance != null && BotManager.Instance.bots != null)
        {
            BotManager.Instance.bots.Remove(this);
        }
    }
}
