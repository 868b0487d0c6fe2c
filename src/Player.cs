/*
 * Caches a Player found with FindObjectOfType, searching again whenever the cached one is null.
 */
using UnityEngine;

public class Player : Animal
{
	private static Player instance;

	public static Player Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<Player>();
			}
			return instance;
		}
	}

	public PlayerTriggerCollider ptc;
	public Rigidbody rb;
}
