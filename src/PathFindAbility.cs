using UnityEngine;

/// <summary>
/// Steers straight toward the target on the ground plane: moveDirection is the world direction to
/// it, zero once it is reached. No navigation mesh is used.
/// </summary>
public class PathFindAbility : PassiveAbility
{
	public Transform target;
	public Vector3 moveDirection;
	public float reachDistance = 1.5f;
	public bool needToLookAtTarget;

	public bool TargetReached
	{
		get
		{
			return target == null || (target.position - animal.transform.position).XZ(Vector3.zero).sqrMagnitude <= reachDistance * reachDistance;
		}
	}

	public override void Act()
	{
		base.Act();

		if (TargetReached)
		{
			moveDirection = Vector3.zero;
			if (target != null && needToLookAtTarget)
				animal.transform.LookAt(target.position.XZ(animal.transform.position));
			return;
		}

		moveDirection = (target.position - animal.transform.position).XZ(Vector3.zero).normalized;
	}
}
