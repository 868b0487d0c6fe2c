/*
 * Regenerates endurance on each Act tick, and halves the owner's movement speed while the value is
 * low, doubling it back when it recovers.
 */
using UnityEngine;

public class Endurance : StatAbility
{
	public float regenRate = 10f;
	MoveAbility moveAbility;
	AttackAbility attackAbility;
	Rigidbody rb;

	protected override void Start()
	{
		moveAbility = GetAbility<MoveAbility>();
		attackAbility = GetAbility<AttackAbility>();
		rb = animal.GetComponent<Rigidbody>();
		
		base.Start();
	}

	public override void Act()
	{
		base.Act();

		float rate = regenRate;

		float moveForward = Mathf.Abs(moveAbility.moveDirection.y);
		// Forward input above 0.5 stops regen, and smaller input halves it (regenRate 10 with
		// input 0.3 gives 5 per unit of refreshTime); standing still while kinematic also stops
		// it.
		if (moveForward > 0f)
		{
			if (moveForward > 0.5f)
			{
				rate = 0f;
			} else
			{
				rate /= 2f;
			}
		} else if (rb.isKinematic)
		{
			rate = 0f;
		}

		Value += rate * refreshTime;
	}

	public void Change(float change)
	{
		Value += change;
	}

	protected override void OnLowValue()
	{
		base.OnLowValue();

		moveAbility.speedMultiplyer *= 0.5f;
	}

	protected override void OnNormalValue()
	{
		base.OnNormalValue();
		if (moveAbility != null)
		{
			moveAbility.speedMultiplyer *= 2f;
		}
	}
}
