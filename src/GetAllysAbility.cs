/*
 * Recruits nearby unallied animals into the player's group and rebuilds the group at start. The
 * saved counts alliesCount and childsCount drive the rebuild: existing child animals are
 * re-allied, and random ally prefabs fill the gap up to alliesCount. Candidates come from the
 * shared trigger through CheckItem. Act recruits the current candidate, saves the new counts, and
 * refuses once the group reaches its level cap.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetAllysAbility : ActiveAbility
{
	public PlayerTriggerCollider triggerCollider;
	public AllyAbility ally;
	public List<AllyAbility> allies;

	public int alliesCount;
    private MakeChildAbility makeChildAbility;

    public int alliesPerLevel = 1;

    override protected void Start()
	{
		base.Start();

		allies = new List<AllyAbility>();
		triggerCollider.itemCheckers.Add(this);

        makeChildAbility = GetAbility<MakeChildAbility>();

        SpawnAllies();
	}

    void SpawnAllies()
    {
        //spawn child next to animal
        alliesCount = PlayerPrefs.GetInt("alliesCount");

        if (makeChildAbility != null)
        {
            ChildAbility[] childs = GameObject.FindObjectsOfType<ChildAbility>();
            foreach(ChildAbility child in childs)
            {
                var childAlly = child.GetAbility<AllyAbility>();
                if (childAlly != null)
                {
                    childAlly.SetAlly(animal);
                    allies.Add(childAlly);
                }
            }
        }

        var childrenCount = PlayerPrefs.GetInt("childsCount");
        // Spawns alliesCount minus childsCount animals. For example, 5 saved allies with 2
        // children spawns 3, for i = 2, 3 and 4. None are spawned when the children equal or
        // exceed the total.
        for (int i = childrenCount; i < alliesCount; i++)
        {
            var newAlly = Instantiate(GamePrefabs.Instance.allys.RandomItem(), animal.transform.position, animal.transform.rotation);
            var newAnimal = newAlly.GetComponent<Animal>();
            var newAllyAbility = newAnimal.GetAbility<AllyAbility>();
            newAllyAbility.ForceStart();
            newAllyAbility.SetAlly(animal);
            allies.Add(newAllyAbility);
        }
    }

	public override void Act()
	{
		base.Act();

        // The cap is level × alliesPerLevel + 1. With level 2 and 1 per level, recruiting stops
        // once the group holds 3.
        if (allies.Count >= level * alliesPerLevel + 1)
        {
            Debug.Log("Allies overflow");
            LANRIDOR.GameManager.Instance.ShowInfo("Upgrade your group ability in shop to get more animals!");
            return;
        }

		if (ally != null)
		if (!ally.isAlly)
		{
			ally.SetAlly(animal);
			alliesCount++;
            PlayerPrefs.SetInt("alliesCount", alliesCount);
            RemoveActivator(ally.animal.gameObject);
			allies.Add(ally); 
            LANRIDOR.GameManager.Instance.ShowInfo("You've got a new animal in your group!");

            // A recruited child also counts toward childsCount and is removed from the grown-child
            // tracking in MakeChildAbility.
            if (ally.GetAbility<ChildAbility>() != null)
            {
                makeChildAbility.childsCount++;
                PlayerPrefs.SetInt("childsCount", makeChildAbility.childsCount);
                makeChildAbility.RemoveGrownChild(ally.GetAbility<ChildAbility>());
            }
		}
	}

	public override bool CheckItem(GameObject item)
	{
        if (item.CompareTag("ally"))
        {
            Animal animal = item.GetComponent<Animal>();
			if (animal != null) {
				AllyAbility allyAbility = animal.GetAbility<AllyAbility>();
				// Any ally-tagged item returns true unless its AllyAbility object is inactive.
				// Only a living, not yet allied, non-child animal becomes the candidate.
				if (!allyAbility.gameObject.activeInHierarchy)
				{
                    return false;
				}

				ChildAbility childAbility = animal.GetAbility<ChildAbility>();
				Health health = animal.GetAbility<Health>();
				if (!allyAbility.isAlly && health.Value > 0) 
				{
					// A child whose ChildAbility object is switched off counts as a regular animal
					// here.
					if (childAbility == null || !childAbility.gameObject.activeSelf)
					{
						AddActivator (item);
						ally = allyAbility;
					}
				}
			}

            return true;
        }

		return false;
	}

	public void UncheckEnemyItem(GameObject item)
	{
		for (int i = 0; i < allies.Count; i++) 
		{
			allies [i].UncheckItem (item);
		}
	}

	public override void UncheckItem(GameObject item)
	{
		if (item.CompareTag("ally"))
		{
			RemoveActivator(item);
			ally = null;

            // The next candidate is the first remaining activator that is not already an ally.
            // Each activator is treated as a GameObject carrying an Animal.
            foreach (Object obj in activators)
            {
                AllyAbility allyAbility = ((GameObject)obj).GetComponent<Animal>().GetAbility<AllyAbility>();
                if (allyAbility != null)
                    if (!allyAbility.isAlly)
                    {
                        ally = allyAbility;
                        break;
                    }
            }
		}
	}
}
