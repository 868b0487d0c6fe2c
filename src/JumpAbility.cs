using UnityEngine;
using UnityEngine.UI;

public class JumpAbility : ActiveAbility
{
	public float jumpHeight = 5;
	public float jumpLength = 3;
	public float jumpMultiplier = 1;
	public float[] perLevelMultiplier;

	private Rigidbody rb;
	private MoveAbility moveAbility;
	private AttackAbility attackAbility;

	private Endurance endurance;

    override protected void Start()
	{
		base.Start(); //(!) don't remove this

		endurance = GetAbility<Endurance>();
		moveAbility = GetAbility<MoveAbility>();
		attackAbility = GetAbility<AttackAbility>();
		rb = animal.GetComponent<Rigidbody> ();
		AddActivator(moveAbility);

        UpdateLevel();
    }

	public override void Act()
	{
		base.Act ();
		// Each jump costs 10 endurance.
		endurance.Value -= 10;

		animal.transform.position = new Vector3 (animal.transform.position.x, animal.transform.position.y + 2, animal.transform.position.z);

		// Kinematic with gravity off after a 2-unit lift, the same airborne state FlyAbility uses.
		// Attacking is blocked until FlyAbility.Land.
		rb.isKinematic = true;
		rb.useGravity = false;

		attackAbility.AddDeactivator (this);
	}

	public override void UpdateLevel()
	{
		base.UpdateLevel (); //(!) don't remove this

		if(playerAbility)
        if (perLevelMultiplier != null)
        if(perLevelMultiplier.Length > 0)
        {
            // Indexed by level, so the array needs at least level + 1 entries.
            jumpMultiplier = perLevelMultiplier[level];
        }
	}
}
