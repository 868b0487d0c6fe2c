/*
 * Plays the block animation whenever this ability acts.
 */
using UnityEngine;

public class BlockAbility : ActiveAbility
{
	public override void Act ()
	{
		base.Act ();
        animal.animator.SetTrigger("block");
    }
}
