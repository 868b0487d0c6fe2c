/*
 * Lets a food item be eaten and return: beEaten puts it back under its starting parent, position
 * and rotation, hides it and disables its collider, and Update shows it again after 15 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FoodRespawner : MonoBehaviour {

	private const float RespawnTime = 15f;
	private bool needResp;
	private SphereCollider sphereCollider;
	private MeshRenderer meshRenderer;
	private Vector3 initPosition;
	private Quaternion initRotation;
	/// <summary>
	/// Captured in Start, so beEaten must not run before Start.
	/// </summary>
	private Transform myParent;
	private Rigidbody rb;

	private float timeToRespawn = RespawnTime;
	private PlayerTriggerCollider trigger;

	// Use this for initialization
	void Start () 
	{
		trigger = Player.Instance.ptc;

		rb = GetComponent<Rigidbody>();
		sphereCollider = GetComponent<SphereCollider>();
		meshRenderer = GetComponent<MeshRenderer>();
		myParent = transform.parent;
		initPosition = transform.position;
		initRotation = transform.rotation;
	}
	
	public void beEaten(){
		transform.parent = myParent;
		// Reports the collider as leaving the player's trigger before disabling it, since
		// disabling raises no exit event.
		trigger.OnTriggerExit(sphereCollider);
		transform.position = initPosition;
		transform.rotation = initRotation;
		sphereCollider.enabled = false;
		meshRenderer.enabled = false;
		needResp = true;
	}

	IEnumerator stopColide(){
		yield return new WaitForSeconds(0.1f);
		sphereCollider.enabled = false;
	}

	private void beUnEaten(){
		sphereCollider.enabled = true;
		meshRenderer.enabled = true;
		needResp = false;
		// Resetting the timer makes the next eating wait the full 15 seconds.
		timeToRespawn = RespawnTime;
	}
	void Update () 
	{
		if (needResp) {
			timeToRespawn -= Time.deltaTime;					// вычисляем время до респаунга
			if (timeToRespawn <= 0) {
				beUnEaten();
			}
		}
	}

}
