/*
 * Lets an animal carry food, eggs or prey in its mouth and, for the player near children, feed
 * them. CheckItem, fed by the shared trigger collider, keeps the first acceptable item within 10
 * units as the grab target and collects nearby active children. Act alternates between picking
 * that target up and releasing what is held. While something is held, attacking is blocked; Update
 * lifts the block and sets the button sprite from what is in the mouth.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GrabAbility : ActiveAbility
{
	public PlayerTriggerCollider triggerCollider;

	public Transform mouth;
	public GameObject foodInMouth;
	public Image buttonImage;
	public Sprite grabSprite;
	public Sprite releaseSprite;
    public Sprite feedSprite;

	private EatAbility eatAbility;
	private AttackAbility attackAbility;

	private GameObject food;

    private MakeChildAbility makeChildAbility;
    private bool inHome;
    private List<ChildAbility> childs;

	override protected void Start()
	{
		base.Start(); //(!) don't remove this
		eatAbility = GetAbility<EatAbility>();
		attackAbility = GetAbility<AttackAbility>();

		triggerCollider.itemCheckers.Add(this);
        makeChildAbility = GetAbility<MakeChildAbility>();

        if (makeChildAbility != null)
        {
            // The children list exists only when a MakeChildAbility is present, and the child and
            // feeding paths check for that.
            childs = new List<ChildAbility>();
        }
	}

	public override void Act()
	{
		base.Act();

		if (foodInMouth == null) {
			if (food != null) {
				foodInMouth = food;
				attackAbility.AddDeactivator (this);

				// Held items lose their capsule collider and are frozen, so they ride with the
				// mouth instead of colliding or falling.
				if (foodInMouth.GetComponentInChildren<CapsuleCollider> ())
					foodInMouth.GetComponentInChildren<CapsuleCollider> ().enabled = false;
                if (foodInMouth.GetComponent<Rigidbody>())
                    foodInMouth.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;

                foodInMouth.transform.parent = mouth;
                // The offset places the item's MouthPoint child on the mouth. For example, a
                // MouthPoint at (0, 1, 2) on an item scaled 2 gives a local position of (0, -2,
                // -4).
                foodInMouth.transform.localPosition = -Vector3.Scale(food.transform.Find("MouthPoint").localPosition, food.transform.localScale);

                // These animals, matched by name or clone name, are turned 180 degrees; everything
                // else keeps the mouth's orientation.
                if (foodInMouth.name == "Fox" || foodInMouth.name == "Fox(Clone)" ||
                    foodInMouth.name == "Stag" || foodInMouth.name == "Stag(Clone)" ||
                    foodInMouth.name == "Wolf" || foodInMouth.name == "Wolf(Clone)")
                    foodInMouth.transform.localRotation = Quaternion.Euler(0, 180, 0);
                else
                    foodInMouth.transform.localRotation = Quaternion.identity;

                if (playerAbility) {
                    buttonImage.sprite = releaseSprite;
                    if (inHome)
                    {
                        buttonImage.sprite = feedSprite;
                    }
                }
            }
		} else {
			if (playerAbility) {
                buttonImage.sprite = grabSprite;
                if (makeChildAbility != null)
                {
                    //send child
                    if (childs.Count > 0)
                    {
                        foodInMouth.transform.position = Vector3.down * 9999;
                        makeChildAbility.Fed();
                    }
                }
			}
			foodInMouth.transform.parent = null;
			if (foodInMouth.GetComponentInChildren<CapsuleCollider> ()) {
				foodInMouth.GetComponentInChildren<CapsuleCollider> ().enabled = true;
				// The player's trigger collider is told the item left before the item becomes a
				// trigger again.
				Player.Instance.ptc.OnTriggerExit (foodInMouth.GetComponentInChildren<CapsuleCollider> ());
				foodInMouth.GetComponentInChildren<CapsuleCollider> ().isTrigger = true;
			}
            if (foodInMouth.GetComponent<Rigidbody>()) {
				foodInMouth.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
			}
			attackAbility.RemoveDeactivator (foodInMouth);
			foodInMouth = null;
			// After release, the trigger contents are rescanned until one item is accepted.
			foreach (GameObject ob in triggerCollider.collidedObjects) 
			{
				if (CheckItem(ob))
				{
					break;
				}
			}
		}
	}

	protected override void Update(){
		base.Update();

        // The attack block is lifted when the mouth is empty or the held item has been re-parented
        // away from the mouth.
        if (foodInMouth == null || foodInMouth.transform.parent != mouth) {
			attackAbility.RemoveDeactivator (this);
		} else if (playerAbility && makeChildAbility != null && childs.Count > 0) {
            buttonImage.sprite = feedSprite;
        } else if (playerAbility) {
            buttonImage.sprite = releaseSprite;
        }
    }

	public override bool CheckItem(GameObject item)
	{
		if ((transform.position - item.transform.position).sqrMagnitude > 100)
		{
			return false;
		}

		if (item.CompareTag("food") || item.CompareTag("specialFood") || item.CompareTag("food2") || item.CompareTag("egg"))
		{
			if (food == null) 
				food = item;
			if (item.GetComponent<Animal>()) {
				// Animals with a boss ability can't be grabbed, nor be the grab target.
				if (!item.GetComponent<Animal> ().GetAbility<BossAbility> ())
					AddActivator (item);
				else if (food == item)
					food = null;
			} else {
				AddActivator(item);
			}
		}
        else if(item.CompareTag("ally"))
        {
            Animal animal = item.GetComponent<Animal>();
            if (animal != null)
            {
                var childAbility = animal.GetAbility<ChildAbility>();
                // Children are tracked only when active in the hierarchy and not yet listed, so
                // repeated trigger reports do not duplicate them.
                if (childAbility != null && childs != null)
                if (childAbility.gameObject.activeInHierarchy && !childs.Contains(childAbility))
                {
                        childs.Add(childAbility);
                }
            }
        }

        return base.CheckItem(item);
	}

	public override void UncheckItem(GameObject item)
	{
        if (item.CompareTag("ally"))
        {
            Animal animal = item.GetComponent<Animal>();
            if (animal != null)
            {
                var childAbility = animal.GetAbility<ChildAbility>();
                if (childAbility != null && childs != null)
                {
                    childs.Remove(childAbility);
                }
            }
        }
        
        if (RemoveActivator(item))
        {
            if (food == null) return;
            // A target with no collider, or a disabled first collider, is kept. Otherwise it is
            // cleared and the trigger contents are rescanned for a new one.
            if (food.GetComponentInChildren<Collider>() == null || !food.GetComponentInChildren<Collider>().enabled) return;

            if (playerAbility) {
                buttonImage.sprite = grabSprite;
            }
			food = null;
			foreach (GameObject ob in triggerCollider.collidedObjects)
			{
				if (CheckItem(ob))
				{
					break;
				}
			}
		}

		// With nothing held, any attack block from this ability is lifted.
		if (foodInMouth == null)
			attackAbility.RemoveDeactivator (this);

        base.UncheckItem(item);
    }
}
