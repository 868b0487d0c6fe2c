/*
 * Puts an animal into flight by lifting it 2 units and making its rigidbody kinematic without
 * gravity. Landing restores physics and levels the rotation to yaw only. The ability deactivates
 * itself while airborne, and Land removes that entry. Allied bots mirror the player: while the
 * player flies they stop path-finding and take off, and when the player is grounded they resume
 * following and land. For the player, a land button appears only when ground lies within 10 units
 * below.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyAbility : ActiveAbility
{
	public float[] perLevelMultiplier;

    public Button landButton;

    private Rigidbody rb;
	private MoveAbility moveAbility;
	private AttackAbility attackAbility;
	private PathFindAbility pathFindingAbility;
	private AllyAbility allyAbility;
	private SuperAttackAbility attackSuperAbility;
    private Open openAbility;
    public bool isInNest;

    private Endurance endurance;

    AudioSource liftUpSound;
    float checkGround;

    public float jumpHeight = 5;
    public float jumpLength = 3;
    public float jumpMultiplier = 1;

    override protected void Start()
	{
		base.Start(); //(!) don't remove this

        if (Application.loadedLevel != 0)
        {
            liftUpSound = GameObject.Find("griffin_fly_liftup").GetComponent<AudioSource>();
        }

        endurance = GetAbility<Endurance>();
		moveAbility = GetAbility<MoveAbility>();
		attackAbility = GetAbility<AttackAbility>();
		attackSuperAbility = GetAbility<SuperAttackAbility>();
		pathFindingAbility = GetAbility<PathFindAbility>();
		allyAbility = GetAbility<AllyAbility>();
        openAbility = GetAbility<Open>();

        rb = animal.GetComponent<Rigidbody> ();
		AddActivator(moveAbility);

        if (playerAbility)
        {
            landButton.gameObject.SetActive(false);
        }

        UpdateLevel();
	}

	public override void Act()
	{
		base.Act ();

        if (rb.isKinematic)
        {
            animal.animator.SetTrigger("jump");
        }

        // Adding itself as a deactivator marks the ability inactive until Land removes the same
        // entry.
        AddDeactivator(this);

        Fly();

        liftUpSound.Play();
    }

	protected override void Update(){

        base.Update();

        if (!playerAbility)
        {
            if (!isInNest)
            {
                if (allyAbility && allyAbility.isAlly)
                {
                    // A kinematic player rigidbody is read as the player flying.
                    if (Player.Instance.rb.isKinematic)
                    {
                        //stop follow player
                        GetAbility<PathFindAbility>().AddDeactivator(this);
                        // Act runs only when the ally is not already airborne, so it takes off
                        // once rather than every frame.
                        if (!rb.isKinematic)
                        {
                            Act();
                        }
                    }
                    else
                    {
                        //follow player
                        GetAbility<PathFindAbility>().RemoveDeactivator(this);

                        if (rb.isKinematic)
                        {
                            Land();
                        }
                    }
                }

            }
        }

        // The ground check is throttled to once every 0.5 seconds of flight. It casts 10 units
        // down from the player, on the Ground layer only.
        if (rb.isKinematic && playerAbility)
        {
            checkGround += Time.deltaTime;
            if (checkGround > 0.5f)
            {
                checkGround = 0;
                Ray ray = new Ray(Player.Instance.transform.position, Vector3.down);
                RaycastHit hit;
                landButton.gameObject.SetActive((Physics.Raycast(ray, out hit, 10, 1 << LayerMask.NameToLayer("Ground"))));
            }
        }
    }

    public void Fly(){

        animal.animator.SetBool ("unjump", false);
		animal.animator.SetTrigger ("jump");
		animal.transform.position = new Vector3 (animal.transform.position.x, animal.transform.position.y + 2, animal.transform.position.z);

		rb.isKinematic = true;
		rb.useGravity = false;

        if (playerAbility)
        {
            landButton.gameObject.SetActive(true);
        }
    }

	public void Land(){

        // Keeps only the yaw, so any pitch or roll from flight is dropped on landing.
        animal.transform.rotation = Quaternion.Euler(0, animal.transform.rotation.eulerAngles.y, 0);

        RemoveDeactivator(this);

        if (playerAbility)
        {
            moveAbility.fly.Stop();
            // Clears the attack block that JumpAbility.Act adds.
            attackAbility.RemoveDeactivator(GetAbility<JumpAbility>());
        }

        if (rb != null)
        {
            rb.useGravity = true;
            rb.isKinematic = false;
        }

		animal.animator.SetBool ("unjump", true);

        if (playerAbility)
        {
            landButton.gameObject.SetActive(false);
        }
	}

	public override void UpdateLevel()
	{
		base.UpdateLevel (); //(!) don't remove this

		if (playerAbility)
        if (perLevelMultiplier != null)
        if (perLevelMultiplier.Length > 0)
        {
            // level indexes the array directly, so it must stay below perLevelMultiplier.Length.
            moveAbility.jumpMultiplier = perLevelMultiplier[level];
        }
	}
}
