/*
 * Puts the animal to sleep at a home or on demand. "Home" items become activators, and Act (when
 * not already asleep) or ForcedSleep runs SleepCoroutine. The coroutine turns off every other
 * active ability, fades out and freezes time; afterward it restores sleepiness, adds half of max
 * health and turns those abilities back on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class SleepAbility : ActiveAbility
{
	
	public Sprite sleepSprite;
	FlyAbility flyAbility;
	public PlayerTriggerCollider triggerCollider;
	Sleepinness sleepiness;
	Health health;
	GameObject home;
	public float sleepTime = 5f;
	public float forcedSleepRegen = 30f;

	List<Ability> disabledAbilities;

	bool sleep;

	protected override void Start()
	{
		base.Start();

		health = GetAbility<Health>();
		flyAbility = GetAbility<FlyAbility>();
		sleepiness = GetAbility<Sleepinness>();
		triggerCollider.itemCheckers.Add(this);

		// The ability starts hidden, and AddActivator re-runs UpdateState, which reactivates it
		// when disableAbilityItself is set.
		gameObject.SetActive(false);

		sleep = false;
	}

	public override void Act()
	{
		if (!sleep)
		{
			base.Act();

		    // Act passes a sleepiness regen of 10000, while ForcedSleep passes forcedSleepRegen.
		    StartCoroutine(SleepCoroutine(10000f));
		}
	}

	public override bool CheckItem(GameObject item)
	{
		if (item.CompareTag("Home"))
		{
			AddActivator(item);

			return true;
		}
		return false;
	}

	public override void UncheckItem(GameObject item)
	{
		if (item.CompareTag("Home"))
		{
			RemoveActivator(item);
		}
	}

	public void ForcedSleep()
	{
		// Adding itself as an activator keeps the ability on for the whole sleep, and the
		// coroutine removes it at the end.
		AddActivator(this);

	    if (animal.GetComponent<Rigidbody>().isKinematic)
	    {
			flyAbility.Land();
	    }

		StartCoroutine(SleepCoroutine(forcedSleepRegen));
    }

	IEnumerator SleepCoroutine(float sleepinnessRegen)
	{
	    sleep = true;



	    disabledAbilities = new List<Ability>();

        foreach (var ability in animal.abilities)
		{
		    if (ability == this)
		        continue;
            
			// Only abilities that were active are recorded, so the others stay off afterward.
			if (ability.gameObject.activeSelf == false)
				continue;

		    disabledAbilities.Add(ability);
			ability.gameObject.SetActive(false);
        }

		UIController.Instance.FadeTo(Color.black, 1f);

		button.gameObject.SetActive(false);

		yield return new WaitForSeconds(1.5f);

		button.gameObject.SetActive(false);
		Time.timeScale = 0f;

		UIController.Instance.ShowProgressBar(sleepSprite, 0f, 1f, 5f, true);

		float startTime = Time.realtimeSinceStartup;

		// With timeScale at 0, scaled waits would never finish, so the 6 seconds are measured in
		// real time.
		while (startTime + 6f > Time.realtimeSinceStartup)
		{
			yield return 0;
		}

		Time.timeScale = 1f;
		UIController.Instance.FadeTo(new Color(0f, 0f, 0f, 0f), 1f);

		sleepiness.Regen(sleepinnessRegen);

		health.Value += health.maxValue / 2f;

	    foreach (var ability in disabledAbilities)
	    {
		    ability.gameObject.SetActive(true);
	    }

		sleep = false;

		RemoveActivator(this);
	}
}
