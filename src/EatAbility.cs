/*
 * Lets an animal consume nearby food or water. The shared trigger collider reports items to
 * CheckItem, which keeps the last matching one as the target, and Act runs a timed eating
 * coroutine that ends in CalcFood. CalcFood pays out money when the eaten object is an animal,
 * adds health and satiety for the player only, and removes or recycles the food according to its
 * tag. InstantEat skips the wait.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using LANRIDOR;

public class EatAbility : ActiveAbility
{
	[Header("Eat")]
	public PlayerTriggerCollider trigger;
	public GameObject food;

    [Header("EatBar")]
	public StatBar eatBar;
	public float eatTime;

	private Health health;
	private Satiety satiety;
	private Experience experience;

    public int specialFoodReward = 200;

    override protected void Start()
	{
		base.Start(); //(!) don't remove this

		health = GetAbility<Health>();
        satiety = GetAbility<Satiety>();
		experience = GetAbility<Experience>();

		trigger.itemCheckers.Add(this);
	}

    IEnumerator Eating()
    {
        // Mass is raised 100-fold and movement is disabled for the whole meal. Both are restored
        // only after the last step of the loop.
        animal.GetComponent<Rigidbody>().mass *= 100;
        GetAbility<MoveAbility>().enabled = false;
        eatBar.gameObject.SetActive(true);
        eatBar.FillRaw(1);
        animal.animator.SetFloat("moveForward", 0);
        for (int i = 0; i < 20; i++)
        {
            // The bar counts down in 20 steps of eatTime/20 seconds, from 8 at i = 0 through 4 at
            // i = 10 to 0.4 at i = 19.
            eatBar.FillAmount = (1 - (float)i / 20) * 8;
            yield return new WaitForSeconds(eatTime / 20);
        }
        GetAbility<MoveAbility>().enabled = true;
        eatBar.gameObject.SetActive(false);
        button.gameObject.SetActive(false);
        animal.GetComponent<Rigidbody>().mass /= 100;
        MissionManager.Instance.CheckProgress(animal.gameObject, animal.unitType);
        CalcFood();
    }

    public override void Act()
	{
		base.Act();
        StartCoroutine(Eating());
	}

    public void InstantEat(GameObject _food)
    {
        food = _food;
        CalcFood();
    }

    void CalcFood()
    {
        Animal animal = food != null ? food.GetComponent<Animal>() : null;
        if (animal != null)
        {
            GameManager.Instance.AddMoney(animal.money);
            MoneyInfo.Instance.PostInfo(animal.money.ToString());
        }

        float healthGain = 0;
        float satietyGain = 0;

        if (food != null)
        {
            // Only the player gains health and satiety; bots still use up the food. The
            // checks run in order, so a later matching tag would overwrite earlier values.
            if (playerAbility)
            {
                if (food.CompareTag("specialFood"))
                {
                    healthGain = 25; satietyGain = 25;
                }
                if (food.CompareTag("food"))
                {
                    healthGain = 10; satietyGain = 0;
                }
                if (food.CompareTag("food2"))
                {
                    healthGain = 20; satietyGain = 0;
                }
                if (food.CompareTag("water"))
                {
                    healthGain = 2; satietyGain = 2;
                }
            }

            if (food.CompareTag("specialFood"))
            {
                food.transform.parent = null;
                // Vector3.down times -999999 is (0, 999999, 0), so the item is sent far above the
                // scene before it is destroyed a second later.
                food.transform.position = Vector3.down * -999999;
                Destroy(food, 1f);
            }
            else if (food.CompareTag("food") || food.CompareTag("food2"))
            {
                food.transform.parent = null;
                food.transform.position = Vector3.down * -999999;
                // Regular food is not destroyed here; its FoodRespawner handles it after it has
                // been moved away.
                food.GetComponent<FoodRespawner>().beEaten();
            }

            if (health != null)
                health.Value += healthGain;

            if (satiety != null)
            {
                satiety.Value += satietyGain;
                int randPoints = Random.Range(10, 25);
            }
        
        }
    }

	public override bool CheckItem(GameObject item)
	{
		bool ret = base.CheckItem(item);

		// A squared distance over 100 means the item is farther than 10 units, and such items are
		// refused.
		if ((transform.position - item.transform.position).sqrMagnitude > 100)
		{
			return false;
		}
		// Each matching tag registers the item as an activator and makes it the current food, so a
		// newer item replaces the previous target.
		if (item.CompareTag("food"))
		{
			AddActivator(item);
			food = item;
			ret = true;
		}

		if (item.CompareTag("specialFood"))
		{
			AddActivator(item);
			food = item;
			ret = true;
		}
        if (item.CompareTag("food2"))
        {
            AddActivator(item);
            food = item;
            ret = true;
        }

        if (item.CompareTag("water"))
		{
			AddActivator(item);
			food = item;
			ret = true;
		}

		base.CheckItem(item);
		return ret;
	}

	public override void UncheckItem(GameObject item)
	{
		// Only when the item was an activator are the remaining collided objects rescanned, and
		// the first one CheckItem accepts becomes the target.
		if (RemoveActivator(item))
		{
			foreach (GameObject fo in trigger.collidedObjects) 
			{
				if (fo != null)
					if (CheckItem(fo))
					{
						return;
					}
			}
		}
	}
}
