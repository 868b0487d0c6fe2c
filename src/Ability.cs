/*
 * Base ability component whose on/off state is a set of deactivator objects: it is active only
 * while that set is empty, and by default its own game object is switched off along with it. Start
 * records whether it belongs to the player or runs in scene 0, then applies the state. Subclasses
 * hook in through the virtual Act, CheckItem, UncheckItem and UpdateLevel.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ability : MonoBehaviour
{
	public Animal animal;
	public bool active;

	[HideInInspector]
	public bool playerAbility;
    [HideInInspector]
    public bool inMenu;

    [SerializeField]
    protected List<Object> deactivators;

    public int level;

	public bool disableAbilityItself = true;

    virtual protected void Awake()
	{
		// Starts the ability with an empty deactivator set and discards whatever was serialized.
		deactivators = new List<Object>();
	}

	virtual protected void Start()
	{
		if (animal == Player.Instance)
			playerAbility = true;
        if (Application.loadedLevel == 0)
            inMenu = true;

		UpdateState ();
	}

    virtual protected void OnEnable()
    {

    }

    virtual protected void OnDisable()
    {

    }

    virtual protected void UpdateState()
	{
		active = deactivators.Count == 0;
		if (disableAbilityItself)
			gameObject.SetActive(deactivators.Count == 0);
	}

	public void AddDeactivator(Object deactivator)
	{
		if (!deactivators.Contains(deactivator))
		{
			deactivators.Add(deactivator);
			UpdateState();
		}
	}

	public bool RemoveDeactivator(Object deactivator)
	{
		bool ret = deactivators.Remove(deactivator);
		UpdateState();
		return ret;
	}

	public virtual void Act()
	{

	}

    public T GetAbility<T>() where T : Ability
    {
        return animal.GetAbility<T>();
    }

	public virtual bool CheckItem(GameObject item)
	{
		return true;
	}

	public virtual void UncheckItem(GameObject item)
	{
	}

	public virtual void UpdateLevel()
	{
		
	}

    virtual protected void OnDestroy()
    {

    }
}
