/*
 * Moves the animal on each Act tick in one of two modes, chosen by Rigidbody.isKinematic. When it
 * is not kinematic, moveDirection.y moves the animal forward and x turns it. In kinematic (flying)
 * mode, z drives vertical movement, bots climb or sink toward the player's height, and sprint and
 * low endurance override the input. The body is also banked and pitched, and each step is taken
 * only if World.CheckInWorld allows it. Update drains one endurance point per second of kinematic
 * time.
 */
using UnityEngine;

public class MoveAbility : PassiveAbility
{
	public Vector3 moveDirection;
	public float moveSpeed = 1f;
	public float speedMultiplyer = 1f;
	public float rotateSpeed = 90f;

	public float jumpMultiplier = 1f;
	Rigidbody rb;
	public float maxMoveBackSpeed = 0.3f;
	World world;

	Endurance endurance;

	public AudioSource fly;

	float timeInFlight = 0f;

	protected override void Start()
	{
		rb = animal.GetComponent<Rigidbody>();
	    
		base.Start();

        endurance = GetAbility<Endurance>();

        world = FindObjectOfType<World>();

		if(Application.loadedLevel != 0 && playerAbility)
		{
			fly = GameObject.Find("griffin_fly_2").GetComponent<AudioSource>();
		}
    }

	void Update()
	{
		if (rb.isKinematic)
		{
			timeInFlight += Time.deltaTime;

			// Time past the full second is dropped at each reset, so 1.3 s counts as 1 and
			// restarts from 0.
			if (timeInFlight >= 1f)
			{
				timeInFlight = 0f;
				if (endurance)
					endurance.Value -= 1;
			}
		}
	}

	public override void Act()
	{
		base.Act();

        // Diagonal input (1, 1, 0) has length 1.41 and becomes (0.71, 0.71, 0), while shorter
        // input is kept as is.
        if (moveDirection.magnitude > 1f) moveDirection.Normalize();


		if (!rb.isKinematic)
		{
			Vector3 translate = Vector3.forward * moveDirection.y * moveSpeed * speedMultiplyer * refreshTime;
		    animal.transform.Translate(translate);
			animal.transform.Rotate(Vector3.up * moveDirection.x * rotateSpeed * refreshTime);

			animal.animator.SetFloat("moveForward", moveDirection.y * speedMultiplyer);
			animal.animator.SetFloat("rotate", moveDirection.x);
		} else
		{
			var bot = animal.GetComponent<Bot>();
			if (bot)
			{
				bool canMove = false;

				if (GetAbility<AgressiveAbility>())
				{
					canMove = GetAbility<AgressiveAbility>().activated;
				}

				// An ally can always adjust height, but an aggressive bot only while its ability
				// is activated.
				if (GetAbility<AllyAbility>())
					canMove = true;

				if (canMove)
				{
					var difference = animal.transform.position.y - Player.Instance.transform.position.y;
					if (Mathf.Abs(difference) > 0.5f)
					{
						// More than 0.5 below the player gives z = 0.2 (climb), and more than 0.5
						// above gives -0.2; normalizing then scales the whole vector to length 1,
						// so (0, 0, 0.2) becomes (0, 0, 1).
						moveDirection.z = difference < 0f ? 0.2f : -0.2f;
						moveDirection.Normalize();
					}
				}
			}

          

			if (GetAbility<SprintAbility>() && GetAbility<SprintAbility>().active)
			{
				moveDirection.y += 1;
				moveDirection.Normalize();
			}


			if (endurance != null && endurance.Value <= 5f )
			{
				// Endurance at or under 5 forces descent by clamping z into -1 to -0.5 before
				// normalizing.
				moveDirection.z = Mathf.Clamp(moveDirection.z, -1f, -0.5f);
				moveDirection.Normalize();
			}

				var rot = Quaternion.Euler(0f, animal.transform.rotation.eulerAngles.y, 0f);
				// Yaw is kept, turning input rolls the body by -5° per unit, and forward input
				// pitches it by 15°.
				rot *= Quaternion.Euler(Vector3.forward * moveDirection.x * -5f);
				rot *= Quaternion.Euler(Vector3.left * moveDirection.y * 15f);

				animal.transform.rotation = rot;

				// Vertical steps are 5× and forward steps 3× the base speed. Each is checked, along the
				// animal's own axes, against the world on its own, so one can move while the other is blocked.
				var moveVector = Vector3.up * moveDirection.z * moveSpeed * speedMultiplyer* refreshTime * 5f;
				if(world.CheckInWorld(animal.transform.position + animal.transform.TransformDirection(moveVector)))
				animal.transform.Translate(Vector3.up * moveDirection.z * moveSpeed * speedMultiplyer * refreshTime * 5f);

				moveVector = Vector3.forward * moveDirection.y * moveSpeed * speedMultiplyer * refreshTime * 3f;
			if (world.CheckInWorld(animal.transform.position + animal.transform.TransformDirection(moveVector)))
				animal.transform.Translate(Vector3.forward * moveDirection.y * moveSpeed * speedMultiplyer * refreshTime * 3f);

				animal.transform.Rotate(Vector3.up * moveDirection.x * rotateSpeed * refreshTime);

				animal.animator.SetFloat("moveForward", moveDirection.y * speedMultiplyer);
				animal.animator.SetFloat("rotate", moveDirection.x);
		}
    }
}
