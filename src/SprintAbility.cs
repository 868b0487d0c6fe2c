/*
 * Gives a timed speed boost. Enable multiplies MoveAbility.speedMultiplyer by the current level's
 * factor, and Disable divides by the same factor, so the level must not change between the two
 * calls. Act counts the boost down and drains endurance. Update shows the button only while the
 * player's rigidbody is kinematic and cancels a boost otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class SprintAbility : PassiveAbility
{
	public Button button;
	public float[] perLevelSpeedMultipliers;
	public TrailRenderer[] trailRenderers;
	MoveAbility moveAbility;
	Endurance endurance;
	public float enduranceDecrease = 5f;
    public float activeTime = 5f;

	float startTime;


	protected override void Start()
	{
		base.Start();
		AddDeactivator(this);

		moveAbility = GetAbility<MoveAbility>();
		endurance = GetAbility<Endurance>();
	}

    public void Enable()
	{
		// With a factor of 1.5 and a multiplier of 1, Enable gives 1.5 and Disable returns it to
		// 1.
		if (!active && endurance.Value > 0f && button.interactable)
		{
			moveAbility.speedMultiplyer *= perLevelSpeedMultipliers[level];
			activeTime = 5f;
			print("enable");

			Active(true);
		}
	}

	public void Disable()
	{
		if (active)
		{
			moveAbility.speedMultiplyer /= perLevelSpeedMultipliers[level];
			print("disable");
			Active(false);
		}
	}

	public override void Act()
	{
		base.Act();

		if (active)
		{
            // The duration counts down by refreshTime, as the endurance drain does.
            activeTime -= refreshTime;

		    if (activeTime < 0f)
		    {
                Disable();
		    }

            // At the default 5 per unit, a full 5-unit boost drains 25 endurance.
            endurance.Value -= enduranceDecrease * refreshTime;
        }

		if (endurance.Value <= 0f)
		{
			button.interactable = false;
			Disable();
		} else
		{
			button.interactable = true;
		}
	}

	public void Update()
	{
		button.gameObject.SetActive(Player.Instance.rb.isKinematic);

		if (active && !Player.Instance.rb.isKinematic)
            Disable();
    }

    public void Active(bool act)
	{
		active = act;

		for (int i = 0; i < trailRenderers.Length; i++)
		{
			trailRenderers[i].gameObject.SetActive(act);
		}
	}
}
