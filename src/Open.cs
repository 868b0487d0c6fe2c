/*
 * Opens cages. The trigger collider reports items, and a "cage" item becomes an activator and is
 * remembered. Act then marks that cage as opening, removes it as an activator and shows a full
 * progress bar with the open icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class Open : ActiveAbility
{
	public PlayerTriggerCollider trigger;
	Cage openingCage;
	public Sprite openProgress;

	protected override void Start()
	{
		base.Start();

		trigger.itemCheckers.Add(this);
	}

	public override void Act()
	{
		base.Act();

		openingCage.isOpening = true;
		// Removing the activator right away switches the ability off again through UpdateState,
		// unless another cage is still listed.
		RemoveActivator(openingCage.gameObject);
		UIController.Instance.progressBar.FillRaw(1f);
		UIController.Instance.progressBarIcon.sprite = openProgress;
		UIController.Instance.progressBar.gameObject.SetActive(true);
	}

	public override bool CheckItem(GameObject item)
	{
		if (item.gameObject.CompareTag("cage"))
		{
				AddActivator(item);

			openingCage = item.GetComponent<Cage>();

			return true;
		}

		return false;
	}

	public override void UncheckItem(GameObject item)
	{
		base.UncheckItem(item);

		if (item.gameObject.CompareTag("cage"))
		{
			RemoveActivator(item.gameObject);

			// A cage may leave (its boss died) while none was stored.
			if (openingCage != null)
				openingCage.isOpening = false;
			openingCage = null;

		}
	}
}
