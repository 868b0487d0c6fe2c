using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the objects inside an animal's trigger and offers each to the abilities that check items.
/// </summary>
public class PlayerTriggerCollider : MonoBehaviour
{
	public List<Ability> itemCheckers = new List<Ability>();
	public List<GameObject> collidedObjects = new List<GameObject>();

	public void OnTriggerEnter(Collider other)
	{
		if (collidedObjects.Contains(other.gameObject))
			return;

		collidedObjects.Add(other.gameObject);
		foreach (Ability checker in itemCheckers.ToArray())
			checker.CheckItem(other.gameObject);
	}

	public void OnTriggerExit(Collider other)
	{
		collidedObjects.Remove(other.gameObject);
		foreach (Ability checker in itemCheckers.ToArray())
			checker.UncheckItem(other.gameObject);
	}
}
