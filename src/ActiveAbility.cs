/*
 * Switches an ability on only while it has no deactivators (a list held by the base class) and at
 * least one activator. AddActivator, RemoveActivator and ClearActivators edit the activator list
 * and re-evaluate at once, and Update re-evaluates every frame after dropping destroyed entries.
 * UpdateState then runs OnEnable or OnDisable, which show or hide the player's button, and it
 * toggles the cooldown child with the same result.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class ActiveAbility : Ability
{
	[SerializeField]
	protected List<Object> activators;
	public Button button;
	public Sprite buttonSprite;
	public float coolDown = 0f;
	btnCd buttonCoolDown;
	public bool disableButtonOnDeactivate = true;

	protected override void Awake()
	{
		base.Awake();

		// The list starts empty on every run, so entries set on the serialized list in the
		// Inspector are discarded.
		activators = new List<Object>();
	}

	protected override void Start()
	{
		base.Start();

		// The cooldown child is looked up only outside scene 0 and for the player's ability;
		// otherwise it stays null and UpdateState skips it.
		if (Application.loadedLevel != 0 && playerAbility && button)
		{
			buttonCoolDown = button.GetComponentInChildren<btnCd>(true);
		}

		UpdateState();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		if (animal == Player.Instance)
		{
			if (button)
			{
				button.interactable = true;
			}

			if (button && disableButtonOnDeactivate)
			{
				button.gameObject.SetActive(true);
			}
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		if (animal == Player.Instance)
		{
			if (button)
			{
				button.interactable = false;

				if (disableButtonOnDeactivate)
				{
					button.gameObject.SetActive(false);
				}
			} else
			{
				Debug.Log("Button missing!");
			}
		}
	}

	protected virtual void Update()
	{
		for (int i = 0; i < activators.Count; i++)
		{
			// Destroyed Unity objects compare equal to null; i-- re-checks the element that
			// shifted into the removed slot.
			if (activators[i] == null)
			{
				activators.RemoveAt(i);
				i--;
			}
		}

		for (int i = 0; i < deactivators.Count; i++)
		{
			if (deactivators[i] == null)
			{
				deactivators.RemoveAt(i);
				i--;
			}
		}

		UpdateState();
	}


	protected override void UpdateState()
	{
		// Any deactivator wins: one deactivator with three activators still gives false.
		bool activate = deactivators.Count == 0 && activators.Count > 0;

		// A false result here deactivates this GameObject, and Unity then stops calling Update, so
		// only AddActivator, RemoveActivator or ClearActivators re-evaluate after that.
		if (disableAbilityItself)
			gameObject.SetActive(activate);

		if (activate)
		{
			OnEnable();
		}
		else
		{
			OnDisable();
		}

		if (buttonCoolDown != null)
		{
			buttonCoolDown.gameObject.SetActive(activate);

		}
	}

	public void AddActivator(Object activator)
	{
		if (!activators.Contains(activator))
		{
			activators.Add(activator);

			UpdateState();
		}
	}

	public bool RemoveActivator(Object activator)
	{
		bool result = activators.Remove(activator);

		UpdateState();

		return result;
	}

	public virtual void ClearActivators()
	{
		while(activators.Count > 0)
		{
			activators.RemoveAt(0);
		}

		UpdateState();
	}
}
