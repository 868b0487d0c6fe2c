/*
 * Makes an animal roam between random way points or stand still, and flee once hurt.
 */
using UnityEngine;

public class FearfulAbility : PassiveAbility
{
	public float standPossibility = 0.5f;

	private float fearfulRadiusSquared;
	public float feafulRadius = 30;

	PathFindAbility pathFinder;
	Health health;

	private bool scared = false;

	protected override void Start()
	{
		base.Start();

		pathFinder = this.GetAbility<PathFindAbility>();
		health = this.GetAbility<Health>();

		fearfulRadiusSquared = feafulRadius * feafulRadius;
	}

	public override void Act()
	{
		base.Act();
		if (Application.loadedLevel != 0)
		{
			// An unhurt animal stands still with probability 1 minus standPossibility, e.g. even
			// odds at 0.5; otherwise, or when hurt, it heads for a random way point.
			if (Random.value > standPossibility && health.Value == health.maxValue)
			{
				pathFinder.target = animal.transform;
			}
			else
			{
				pathFinder.target = BotManager.Instance.wayPoints.RandomItem();
			}
		}
	}

	void Update()
	{
		// Once hurt, picks a new way point the first time and again each time the current one is
		// reached.
		if (!scared || pathFinder.TargetReached)
			if (health.Value < health.maxValue)
			{
				scared = true;
				pathFinder.target = BotManager.Instance.wayPoints.RandomItem();
			}
	}
}
