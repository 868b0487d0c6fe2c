/*
 * Runs breeding at a home and the life of the children it produces. A trigger collider passes
 * nearby items to CheckItem and UncheckItem, where a "Home" item with an eligible ally becomes an
 * activator. Act then starts MakeChildCoroutine, which spawns child bots, takes the female out of
 * the allies and pays money. Children stay in childs until they are fed twice (AllGrowUp), grown
 * at Start (StartGrowUp) or starved (AllDie). Counts and grown-child positions live in PlayerPrefs
 * and are rebuilt in Start, and every child is added as a deactivator of this ability.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MakeChildAbility : ActiveAbility
{
	public PlayerTriggerCollider triggerCollider;
	public GameObject effectCamera;
	GameObject hearts;
	public StatBar childsTimerBar;

	GetAllysAbility getAllysAbility;
	MoveAbility moveAbility;
	Transform home;
	home homeScript;
	GrabAbility grab;
	bool isFemale;

	List<ChildAbility> childs;
	List<GrownChild> grownChilds;

	int feedTimes;
	public int childsCount;
	public int childsPerBirth = 1;

	protected override void Start()
	{
		base.Start();

		childs = new List<ChildAbility>();
		grownChilds = new List<GrownChild>();

		triggerCollider.itemCheckers.Add(this);

		getAllysAbility = GetAbility<GetAllysAbility>();
		moveAbility = GetAbility<MoveAbility>();
		grab = GetAbility<GrabAbility>();

		// Children saved only by count respawn at this animal's position, scattered by
		// RandomizeXZ(1f), with a null home and no parent female.
		childsCount = PlayerPrefs.GetInt("childsCount");

		for (int i = 0; i < childsCount; i++)
		{
			var child = MakeChild(null);

			child.animal.transform.position = child.animal.transform.position.RandomizeXZ(1f);
		}

		foreach (var item in childs)
		{
			item.ForceStart();
		}

		LoadGrownsChilds();

		// LoadGrownsChilds also puts its children into childs, so this grows them too; the
		// grownChilds check in StartGrowUp stops only the count-restored ones from being added as
		// allies.
		if(childs.Count > 0)
		{
			StartGrowUp();
		}
	}

	public override void Act()
	{
		
		base.Act();
		Debug.Log(isFemale);
		if (!isFemale && activators[0] as GameObject!=null)
		{
			home = (activators[0] as GameObject).transform;

			var ally = getAllysAbility.allies.RandomItem();
			if (homeScript!=null)
			{
				homeScript.isFemale = true;
				homeScript.female = ally;
				ally.GetAbility<FlyAbility>().isInNest = true;
			}

			if (ally == null || home == null)
			{
				ClearActivators();

				return;
			}

			ally.animal.transform.position = home.position;
			ally.animal.GetAbility<MoveAbility>().AddDeactivator(this);

			hearts = Instantiate(GamePrefabs.Instance.makeChildParticles, ally.animal.transform.position, Quaternion.identity);
			if (homeScript != null)
				ally = homeScript.female;

			StartCoroutine(MakeChildCoroutine(ally));
		}
	}

	public override bool CheckItem(GameObject item)
	{
		var isHome = item.CompareTag("Home");
		if (isHome && getAllysAbility.allies.Count > 0)
		{


			bool isEntity = false;


			homeScript = item.GetComponent<home>();
			if(homeScript!= null)
			{
				isFemale = homeScript.isFemale;

				Debug.Log(isFemale);
			}

			// An ally qualifies when its AllyAbility object is active and it has no ChildAbility,
			// so children never count.
			foreach (var ally in getAllysAbility.allies)
			{
				var allyAbility = ally.GetAbility<AllyAbility>();
				var childAbility = ally.GetAbility<ChildAbility>();

				if (allyAbility == null || !allyAbility.gameObject.activeSelf
					|| childAbility != null)
					continue;

				isEntity = true;
				break;
			}

			if (isEntity)
			{
				// A home with no female activates breeding directly, while one that already has a
				// female needs an item tagged "egg" held in the mouth.
				if (!isFemale)
				{
					AddActivator(item);
				}
				else if (grab.foodInMouth && grab.foodInMouth.CompareTag("egg"))
				{
					AddActivator(item);

				}

			}
		}

		// Returns false in every case, even when an activator was added.
		return false;
	}

	public void Restart()
	{
		// Only the three counters are zeroed; the grownChild_i strings stay, but nothing reads
		// them past a zero count.
		PlayerPrefs.SetInt("alliesCount", 0);
		PlayerPrefs.SetInt("childsCount", 0);
		PlayerPrefs.SetInt("grownChildsCount", 0);
	}

	public override void UncheckItem(GameObject item)
	{
		base.UncheckItem(item);

		if (item.CompareTag("Home"))
		{
			RemoveActivator(item);
		}
	}

	IEnumerator MakeChildCoroutine(AllyAbility female)
	{
		animal.transform.LookAt(female.transform.XZ(animal.transform.position));

		moveAbility.AddDeactivator(this);

		button.gameObject.SetActive(false);

		female.GetAbility<PathFindAbility>().target = animal.transform;

		female.AddDeactivator(this);

		effectCamera.SetActive(true);

		Destroy(hearts);
		// This uses scaled time, so the two-second pause stretches or stops with Time.timeScale.
		var startTime = Time.time + 2f;

		while (startTime > Time.time)
		{
			yield return 0;
		}

		UIController.Instance.FadeTo(Color.black, 1f);

		yield return new WaitForSeconds(4f);

		UIController.Instance.FadeTo(new Color(0f, 0f, 0f, 0f), 1f);

		// Random.Range with ints excludes the maximum, so a birth makes 1 to childsPerBirth children.
		var childsCount = Random.Range(1, childsPerBirth + 1);

		for (int i = 0; i < childsCount; i++)
		{
			MakeChild(female);
		}

		// Each birth removes the female from the allies and lowers the saved ally count by one.
		if (female != null)
		{
			getAllysAbility.allies.Remove(female);
			getAllysAbility.alliesCount--;
			PlayerPrefs.SetInt("alliesCount", getAllysAbility.alliesCount);
		}

		LANRIDOR.GameManager.Instance.AddMoney(100);
		moveAbility.RemoveDeactivator(this);

		// Removing every activator turns the ability off through UpdateState.
		while (activators.Count > 0)
		{
			RemoveActivator(activators[0]);
		}

		effectCamera.SetActive(false);
		childsTimerBar.gameObject.SetActive(true);
	}
	public void LoadGrownsChilds()
	{
		
		// Each grown child respawns at its saved "grownChild_i" position string, and MakeChild
		// also adds it to childs.
		var grownLength = PlayerPrefs.GetInt("grownChildsCount");

		for (int i = 0; i < grownLength; i++)
		{
			var positionString = PlayerPrefs.GetString("grownChild_"+i);
			var position = VectorExtensions.Vector3FromString(positionString);

			var child = MakeChild(null);

			child.ForceStart();

			child.animal.transform.position = position;

			var grownChild = new GrownChild(child, position);
			grownChilds.Add(grownChild);
		}
	}
	public void AddGrownChild(ChildAbility grownChild)
	{
		// The stored count goes up by one, and keys 0 to grownChilds.Count - 1 are all rewritten
		// from the list.
		var grownLength = PlayerPrefs.GetInt("grownChildsCount");
		var newGrownChild = new GrownChild(grownChild, grownChild.animal.transform.position);

		grownChilds.Add(newGrownChild);

		PlayerPrefs.SetInt("grownChildsCount", grownLength+1);

		for (int i = 0; i < grownChilds.Count; i++)
		{
			PlayerPrefs.SetString("grownChild_" + i, grownChilds[i].position.ToString());
		}
	}

	public void RemoveGrownChild(ChildAbility grownChild)
	{
		var grownLength = PlayerPrefs.GetInt("grownChildsCount");


		for (int i = 0; i < grownChilds.Count; i++)
		{
			if (grownChilds[i].child == grownChild)
			{
				grownChilds.RemoveAt(i);
				grownLength--;

				break;
			}
		}

		// Keys past the new count keep stale values, which LoadGrownsChilds never reads.
		PlayerPrefs.SetInt("grownChildsCount", grownChilds.Count);

		for (int i = 0; i < grownLength; i++)
		{
			PlayerPrefs.SetString("grownChild_" + i, grownChilds[i].position.ToString());
		}
	}

	ChildAbility MakeChild(AllyAbility female)
	{
		// The child spawns 0.1 above this animal, and its home is whatever Act last stored, which
		// is null before any breeding.
		var childGO = Instantiate(GamePrefabs.Instance.childBot, animal.transform.position + 0.1f * Vector3.up, Quaternion.identity);

		var childAnimal = childGO.GetComponent<Animal>();

		var childAbility = childAnimal.GetAbility<ChildAbility>();
		childs.Add(childAbility);
		childAbility.home = home;

		if (female != null)
		{
			childAbility.parentFemale = female.animal;
		}

		childAbility.parent = this;

		// As a deactivator, each child keeps breeding off until the entry leaves the list;
		// ActiveAbility.Update drops destroyed ones.
		AddDeactivator(childAbility);

		return childAbility;
	}

	public void Fed()
	{
		// Every feeding restarts each child's birth timer, and the second feeding grows them all
		// and resets the counter to 0.
		feedTimes++;

		foreach (var item in childs)
		{
			item.childsBirthTime = Time.time;
		}

		if (feedTimes > 1)
		{
			feedTimes = 0;
			AllGrowUp();
		}
	}

	public void AllGrowUp()
	{
		// Grown children are recorded with their current position but, unlike in StartGrowUp, are
		// not added as allies.
		foreach(var child in childs)
		{
			child.GrowUp();

			AddGrownChild(child);
		}

		childs.Clear();
		childsTimerBar.gameObject.SetActive(false);
	}

	public void StartGrowUp()
	{
		foreach (var child in childs)
		{
			child.GrowUp();

			var ally = child.GetAbility<AllyAbility>();

			if (ally != null)
			{
				ally.ForceStart();

				if (!grownChilds.Exists((o)=> o.child == child))
				{
					ally.SetAlly(animal);

					getAllysAbility.allies.Add(ally);
				}
			}
		}

		childs.Clear();
		childsTimerBar.gameObject.SetActive(false);
	}

	public void AllDie()
	{
		// The first child's parentFemale is treated as the mother of all children.
		getAllysAbility.allies.Remove(childs[0].parentFemale.GetAbility<AllyAbility>());
		Destroy(childs[0].parentFemale.gameObject);

		foreach (var child in childs)
		{
			child.animal.GetAbility<Health>().ApplyDamage(100000f, true);
		}
		childs.Clear();
		LANRIDOR.GameManager.Instance.ShowInfo("All your childs starved to death.");
		MissionManager.Instance.Reset();
		childsTimerBar.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Pairs a child with the position captured when the GrownChild was created.
	/// </summary>
	public class GrownChild
	{
		public ChildAbility child;
		public Vector3 position;

		public GrownChild(ChildAbility _child, Vector3 _position)
		{
			child = _child;
			position = _position;
		}
	}
}
