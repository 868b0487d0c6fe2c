/*
 * Heals the animal by speed × refreshTime through Health.Regen on every Act tick.
 */
using UnityEngine;

public class RegenerationAbility : PassiveAbility
{
	[SerializeField, Header("Regeneration")]
	public float speed;

	protected override void Start()
	{
		base.Start();
	}

	public override void Act()
	{
		base.Act();

		GetAbility<Health>().Regen(speed * refreshTime);
	}
}
