using UnityEngine;

/// <summary>
/// Wanders: once the path finder has reached its target, a random way point is taken.
/// </summary>
public class PeacefulAbility : PassiveAbility
{
	PathFindAbility pathFinder;

	protected override void Start()
	{
		base.Start();

		pathFinder = GetAbility<PathFindAbility>();
	}

	public override void Act()
	{
		base.Act();

		if (pathFinder.TargetReached)
			pathFinder.target = BotManager.Instance.wayPoints.RandomItem();
	}
}
