/*
 * Turns a bot into an ally once SetAlly runs: the bot leaves the bot manager's list, gets a
 * deactivator placed on its peaceful ability and follows the given animal. Each Act then attacks
 * if the trigger holds an animal whose aggressive ability was active on entry. Otherwise it
 * sphere-casts around itself, steers toward an active aggressive animal, and returns to its ally
 * when the ally was not among the hits.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllyAbility : PassiveAbility
{
    public PlayerTriggerCollider triggerCollider;

    public bool isAlly;

    public bool iFuckedWithYou;

	public float allyDefenseRadius;
	public LayerMask allyDefenseMask;

    PathFindAbility pathFindAbility;
    PeacefulAbility peacefulAbility;
    AttackAbility attackAbility;
    
    Animal ally;

    List<AgressiveAbility> enemies;
    /// <summary>
    /// Objects whose aggressive ability was activated at the moment they entered the trigger; they
    /// are not rechecked later.
    /// </summary>
    List<GameObject> attackEnemies;

    protected override void Awake()
    {
        base.Awake();
        enemies = new List<AgressiveAbility>();
        attackEnemies = new List<GameObject>();
    }

    protected override void Start()
    {
        base.Start();
        pathFindAbility = this.GetAbility<PathFindAbility>();
        peacefulAbility = this.GetAbility<PeacefulAbility>();
        attackAbility = this.GetAbility<AttackAbility>();
        animal.animator.SetBool("unjump", true);
    }

    public void ForceStart()
    {
        this.Start();
    }

    public override void Act()
    {
        base.Act();
        // Nothing happens until SetAlly sets isAlly.
        if (!isAlly) return;

		// attack enemies if they are
		if (attackEnemies.Count > 0) {
			attackAbility.Act ();
		} else { 
			// stay with ally or go back to it if enemy is too far

			var allyIsNear = false;

			// The sphere of allyDefenseRadius is swept upward by the same distance, and only
			// layers in allyDefenseMask are hit.
			RaycastHit[] foundColliders = Physics.SphereCastAll (animal.transform.position, allyDefenseRadius, Vector3.up, allyDefenseRadius, allyDefenseMask);

			foreach (var foundCollider in foundColliders) {
				var foundAnimal = foundCollider.collider.GetComponent<Animal> ();
				if (foundAnimal != null) {
					var foundAgressiveAbility = foundAnimal.GetAbility<AgressiveAbility> ();

					// attack agressive bot
					if (foundAgressiveAbility != null && foundAgressiveAbility.activated) {
						// With several aggressive hits the last one in the array wins, and the
						// ally check below still overrides it.
						pathFindAbility.target = foundAnimal.transform;
                    }
					// ally is near
					else if (foundAnimal == ally)
						allyIsNear = true;
				}
			}

			// If the ally is out of range, the path finder returns to it even when an aggressive
			// animal was targeted above.
			if (!allyIsNear)
				pathFindAbility.target = ally.transform;
			
		}
    }

    public override bool CheckItem(GameObject item)
    {
        var itemAnimal = item.GetComponent<Animal>();

        if (itemAnimal != null)
        {
            var agressive = itemAnimal.GetAbility<AgressiveAbility>();

            if (agressive != null && agressive.activated)
            {
                attackEnemies.Add(item);
            }
        }

        return base.CheckItem(item);
    }

    public override void UncheckItem(GameObject item)
    {
        attackEnemies.Remove(item);

        base.UncheckItem(item);
    }

    public void SetAlly(Animal _ally)
    {
        // Swaps deactivators: this ability drops the one it holds on itself and places one on the
        // peaceful ability.
        RemoveDeactivator(this);
        BotManager.Instance.bots.Remove(animal as Bot);

        peacefulAbility.AddDeactivator(this);

        isAlly = true;
        ally = _ally;
        animal.side = Animal.Side.Ally;
        pathFindAbility.target = ally.transform;

        triggerCollider.itemCheckers.Add(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
		if (ally != null) {
			// Assumes the ally carries a GetAllysAbility.
			ally.GetAbility<GetAllysAbility> ().allies.Remove (this);
		}
    }
}
