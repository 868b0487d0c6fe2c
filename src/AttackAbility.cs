/*
 * Damages animals found in the trigger, skipping same-side pairs and bodies with zero health, then
 * plays the attack animation, delays movement and drains endurance. For the player, each hit shows
 * the target's health fraction on a bar that hides itself three seconds after the latest hit, and
 * damage is taken from perLevelDamage by level.
 */
using System.Collections;
using UnityEngine;

public class AttackAbility : ActiveAbility
{
    public float damage = 10;
    public float animationDuration = 0.3f;

    public float[] perLevelDamage;

    public bool singeAnimalPerAttack = true;

    public PlayerTriggerCollider trigger;
	public StatBar enemyHealthBar;
    public AudioSource attackSound;

    MoveAbility moveAbility;
	Endurance endurance;
	
	Coroutine showEnemiesHealthCoroutine;

    protected override void Awake()
    {
        base.Awake();
        // The ability registers itself as its own activator.
        AddActivator(this);
    }

	protected override void Start ()
    {
		base.Start();
		moveAbility = this.GetAbility<MoveAbility>();
		endurance = this.GetAbility<Endurance>();

        // Scene 0 skips the sound lookup and keeps the assigned source.
        if (Application.loadedLevel != 0)
        {
            if (playerAbility) attackSound = GameObject.Find("Eagleattack_mp3cut").GetComponent<AudioSource>();
            else attackSound = GameObject.Find("botattack").GetComponent<AudioSource>();
        }
			
		if (playerAbility && !inMenu)
			enemyHealthBar.gameObject.SetActive(false);
	}

    public void Act()
    {
        // With singeAnimalPerAttack the loop stops after the first animal damaged or found without
        // Health; skipped animals don't count.
        foreach (var o in trigger.collidedObjects)
        {
            Animal enemieAnimal = null;
            if (o != null)
                enemieAnimal = o.GetComponent<Animal>();

            if (enemieAnimal != null)
            {
                // The sound plays for every Animal met, including ones skipped below.
                attackSound.Play();

                // Only Ally–Ally and Enemie–Enemie pairs are skipped; any other side pairing is
                // attacked.
                var targetIsAlly = animal.side == Animal.Side.Ally && enemieAnimal.side == Animal.Side.Ally;
                var enemieAndAlly = animal.side == Animal.Side.Enemie && enemieAnimal.side == Animal.Side.Enemie;

                if (targetIsAlly || enemieAndAlly)
                    continue;

                var health = enemieAnimal.GetAbility<Health>();
                // A body is passed over like an ally.
                if (health != null && health.Value == 0)
                    continue;
                if (health != null)
                {
                    var died = health.ApplyDamage(damage, true);

                    if (died)
						trigger.collidedObjects.Remove(enemieAnimal.gameObject);

                    // For example 30 of 100 health left fills the bar to 0.3.
                    if (playerAbility)
                        ShowEnemyHealth(health.Value / health.maxValue);
                }
                else
                    Debug.Log("There is no Health on " + enemieAnimal.name + ". Make sure everything is fine.");

                if (singeAnimalPerAttack)
                    break;
            }
        }

        // Animation, move delay and endurance cost apply even when nothing was hit.
        animal.animator.SetTrigger("attack");
        // Adds to any pending delay, so two quick attacks at 0.3 stack to 0.6 seconds.
        moveAbility.delay += animationDuration; //prevent moving while attack

		if (endurance != null) {
			endurance.Change(-5);
		}
    }

	public void ShowEnemyHealth (float amount)
	{
		if (playerAbility) {
			enemyHealthBar.FillAmount = amount;
			// Restarting the coroutine makes the three seconds count from the latest hit.
			if (showEnemiesHealthCoroutine != null) {
				StopCoroutine (showEnemiesHealthCoroutine);
			}
			showEnemiesHealthCoroutine = StartCoroutine (ShowEnemiesHealthCoroutine());
		}
	}

	IEnumerator ShowEnemiesHealthCoroutine ()
	{
		enemyHealthBar.gameObject.SetActive(true);

		int seconds = 3;
		yield return new WaitForSeconds(seconds);

		enemyHealthBar.gameObject.SetActive(false);
	}

    public override void UpdateLevel()
    {
        base.UpdateLevel();
        if (playerAbility)
        {
            // level must be a valid index into perLevelDamage.
            damage = perLevelDamage[level];
        }
    }
}
