using UnityEngine;
using System.Collections;

/// <summary>
/// Calls Act every refreshTime seconds while its object is active and the component enabled.
/// A caller may add to delay to hold the next tick back once.
/// </summary>
public class PassiveAbility : Ability
{
	public float refreshTime = 0.1f;
	public float delay;

	Coroutine ticking;

	protected override void OnEnable()
	{
		base.OnEnable();
		ticking = StartCoroutine(Ticking());
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (ticking != null)
			StopCoroutine(ticking);
	}

	IEnumerator Ticking()
	{
		while (true)
		{
			yield return new WaitForSeconds(refreshTime);

			while (delay > 0f)
			{
				float wait = delay;
				delay = 0f;
				yield return new WaitForSeconds(wait);
			}

			Act();
		}
	}
}
