/*
 * Makes an animal chase the player once the player comes within agressiveRadius, and gives up when
 * the player gets more than letItGoRadius from the spot where the chase began. While chasing, it
 * places a deactivator on the peaceful ability, points the path finder at the player and registers
 * with the trigger collider. Animals reported by that trigger are collected, and any collected
 * animal makes each Act also run the attack.
 */
using UnityEngine;
using System.Collections.Generic;

public class AgressiveAbility : PassiveAbility
{
    public float agressiveRadius = 20;
    public float letItGoRadius = 30;
    public PlayerTriggerCollider triggerCollider;

    /// <summary>
    /// Squared radii are cached in Start so Act can compare against sqrMagnitude without a square
    /// root; changing the public radii after Start has no effect.
    /// </summary>
    private float agressiveRadiusSquared;
    private float letItGoRadiusSquared;

    public Transform player;
    PeacefulAbility peaceful;
    public PathFindAbility pathFinder;
    AttackAbility attackAbility;

    public bool activated = false;
    /// <summary>
    /// The give-up test measures the player from this spot, not from the animal: with the defaults,
    /// a chase that starts with the player 19 units away ends once the player is more than 30 units
    /// from here.
    /// </summary>
    Vector3 agressiveStartPos;

    List<Animal> otherAnimals; 

    protected override void Start()
    {
        base.Start();
        agressiveRadiusSquared = agressiveRadius * agressiveRadius;
        letItGoRadiusSquared = letItGoRadius * letItGoRadius;
        otherAnimals = new List<Animal>();
        player = Player.Instance.transform;
        peaceful = this.GetAbility<PeacefulAbility>();
        pathFinder = this.GetAbility<PathFindAbility>();
        attackAbility = this.GetAbility<AttackAbility>();
        pathFinder.needToLookAtTarget = true;
    }

    public override void Act()
    {
        base.Act();
        if (!activated)
        {
            var sqrDistanceToPlayer = (animal.transform.position - player.position).sqrMagnitude;
            if (sqrDistanceToPlayer < agressiveRadiusSquared)
            {
                activated = true;
                agressiveStartPos = animal.transform.position;

                if (peaceful != null)
                    peaceful.AddDeactivator(this);
                pathFinder.target = player;
                triggerCollider.itemCheckers.Add(this);
            }
        }
        else
        {
            var sqrStartToPlayer = (agressiveStartPos - player.position).sqrMagnitude;
            if (sqrStartToPlayer > letItGoRadiusSquared)
            {
                activated = false;

                if (peaceful != null)
                    peaceful.RemoveDeactivator(this);
                // Pointing the path finder back at the animal itself replaces the player as its
                // target.
                pathFinder.target = animal.transform;
                triggerCollider.itemCheckers.Remove(this);
                // Cleared so animals collected during this chase can't trigger attacks in a later
                // one.
                otherAnimals.Clear();
            }
        }

        if (activated && otherAnimals.Count > 0)
        {
            attackAbility.Act();
        }
    }

    public override bool CheckItem(GameObject item)
    {
        // Only objects carrying an Animal are recorded; the base result is returned either way.
        var itemAnimal = item.GetComponent<Animal>();

        if (itemAnimal != null)
            otherAnimals.Add(itemAnimal);
        return base.CheckItem(item);
    }

    public override void UncheckItem(GameObject item)
    {
        var itemAnimal = item.GetComponent<Animal>();
        if (itemAnimal != null)
            otherAnimals.Remove(itemAnimal);
        base.UncheckItem(item);
    }
}
