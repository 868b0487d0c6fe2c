/*
 * Drives a young animal. On start it deactivates its own peaceful and ally abilities, moves at a
 * quarter speed and, when it has a mother, deactivates her ally and peaceful abilities and sends
 * her path finder after it. Each Act it heads for a random point near home. FixedUpdate counts
 * down 180 seconds from birth and then calls the parent's AllDie. GrowUp spawns the adult prefab
 * and destroys the child and the mother.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChildAbility : PassiveAbility
{
    public float eatFoodRadius = 0.5f;
    public PlayerTriggerCollider triggerCollider;

    public Transform home;

    public Animal parentFemale;
    public MakeChildAbility parent;

    public LayerMask foodLayerMask;

    public bool grown;

    EatAbility eatAbility;
    PathFindAbility pathFindAbility;
    PeacefulAbility peacefulAbility;
    AllyAbility allyAbility;
    MoveAbility moveAbility;

    /// <summary>
    /// Helper object placed at home, giving the path finder a movable target; it is destroyed with
    /// the child.
    /// </summary>
    Transform runTargetTransform;

    PeacefulAbility parentPeacefulAbility;
    AllyAbility parentAllyAbility;
    PathFindAbility parentPathFindAbility;

    CustomizeAbillity customizibleAbility;

	Health healthAbility;

    public float childsBirthTime = 0;

    protected override void Start()
    {
        base.Start();

        pathFindAbility = this.GetAbility<PathFindAbility>();
		peacefulAbility = this.GetAbility<PeacefulAbility>();
        allyAbility = this.GetAbility<AllyAbility>();
        moveAbility = this.GetAbility<MoveAbility>();

        customizibleAbility = this.GetAbility<CustomizeAbillity>();

		healthAbility = this.GetAbility<Health>();

        if (parentFemale != null)
        {
            parentAllyAbility = parentFemale.GetAbility<AllyAbility>();
            parentAllyAbility.AddDeactivator(this);

            parentPeacefulAbility = parentFemale.GetAbility<PeacefulAbility>();
            parentPeacefulAbility.AddDeactivator(this);

            parentPathFindAbility = parentFemale.GetAbility<PathFindAbility>();
            parentPathFindAbility.target = transform;
        }

        peacefulAbility.AddDeactivator(this);
        allyAbility.AddDeactivator(this);

        // The null check keeps ForceStart, which reruns Start, from creating a second helper.
        if (home != null && runTargetTransform == null)
        {
            runTargetTransform = new GameObject("childRunTarget").transform;
            runTargetTransform.position = home.position;
        }

        moveAbility.speedMultiplyer = 0.25f;

        childsBirthTime = Time.time;
        triggerCollider.itemCheckers.Add(this);
    }

    public void ForceStart()
    {
        Start();
    }

    public override void Act()
    {
        base.Act();

        // Each offset lies between -eatFoodRadius and eatFoodRadius, so 0.5 gives a point inside a
        // 1 by 1 square centred on home.
        var xRand = Random.Range(-1f, 1f) * eatFoodRadius;
        var zRand = Random.Range(-1f, 1f) * eatFoodRadius;

        // Requires home, since the helper exists only when home was set in Start.
        runTargetTransform.position = home.position + new Vector3(xRand, 0, zRand);
        pathFindAbility.target = runTargetTransform;
    }

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		if (runTargetTransform != null)
			Destroy (runTargetTransform.gameObject);
		// The count is lowered and saved only for a counted (allied) child destroyed while inactive
		// with health exactly 0.
		if (!gameObject.activeInHierarchy && healthAbility.Value == 0f && allyAbility.isAlly) {
			parent.childsCount--;
    		// Saved so the lowered count persists through PlayerPrefs.
    		PlayerPrefs.SetInt("childsCount", parent.childsCount);
    	} 
	}

	public void GrowUp ()
	{
        // Lifts the deactivator this child placed on the parent's MakeChildAbility.
        parent.RemoveDeactivator(this);
        triggerCollider.itemCheckers.Remove(this);

        allyAbility.RemoveDeactivator(this);

        AddDeactivator(this);

        moveAbility.speedMultiplyer = 1f;

        animal.transform.localScale = Vector3.one * 0.75f;

        customizibleAbility.startModel.transform.localScale = Vector3.one;

        // The adult is a fresh prefab instance; the child itself is destroyed below.
        Instantiate(GamePrefabs.Instance.dragonAdult, animal.transform.position, Quaternion.identity);

        if (parentFemale != null)
        {
            GrowUpShow(GamePrefabs.Instance.childGrowUpParticles);
            // The mother is removed a tenth of a second later.
            Destroy(parentFemale.gameObject, 0.1f);
        }

		// Reports the capsule as leaving the player's trigger, as Unity raises no exit event for a
		// destroyed object.
		Player.Instance.ptc.OnTriggerExit(animal.GetComponent<CapsuleCollider>());
		Destroy (animal.gameObject);
	}

    public void GrowUpShow(GameObject growParticles)
    {
       var particles = Instantiate(growParticles, animal.transform.position, Quaternion.identity);
		
		Destroy (particles, 3f);
    }

    void FixedUpdate()
    {
        // The bar runs from 1 at birth to 0 after 180 seconds, e.g. 45 seconds in gives 0.75.
        parent.childsTimerBar.FillAmount = 1 - (Time.time - this.childsBirthTime) / 180;
        if (this.childsBirthTime + 180 < Time.time) {
            // Called on every fixed step once 180 seconds pass, until the child is gone.
            parent.AllDie();
        }
    }
}
