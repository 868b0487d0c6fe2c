/*
 * Gives a heavy area attack that spends endurance to damage every enemy animal inside a trigger
 * collider. Outside scene 0, Update offers it as active only while the attack ability's object is
 * active. Act requires the endurance cost, starts the button cooldown and animations, then damages
 * each listed opponent.
 */
using UnityEngine;

public class SuperAttackAbility : ActiveAbility {
    public float enduranceCost = 25;
    public PlayerTriggerCollider triggerCollider;

    private AttackAbility attackAbility;
    private Endurance endurance;
    private AudioSource superAttackSound;

    protected override void Start()
    {
        base.Start();
        attackAbility = GetAbility<AttackAbility>();
        endurance = GetAbility<Endurance>();
        if (Application.loadedLevel != 0)
        {
            superAttackSound =  GameObject.Find("Eagle_super_attack").GetComponent<AudioSource>();
        }
    }

    protected override void Update()
    {
        base.Update();
        if (Application.loadedLevel != 0)
        {
            if (attackAbility.gameObject.activeInHierarchy) AddActivator(this);
            else RemoveActivator(this);
        }
    }

    public override void Act()
    {
        base.Act();
        if (endurance.Value >= enduranceCost)
        {
            // Cost is paid only when endurance covers it, e.g. 30 with cost 25 leaves 5; otherwise
            // only base.Act runs.
            button.transform.GetComponentInChildren<btnCd>().SetTimer(1.2f);
            endurance.Value -= enduranceCost;
            animal.animator.SetTrigger("specialAttack");
            superAttackSound.Play();
            animal.animator.SetTrigger("attack");

            // A kill changes the trigger's list, so its objects are taken beforehand.
            GameObject[] inRange = triggerCollider.collidedObjects.ToArray();
            for (int i = 0; i < inRange.Length; i++)
            {
                GameObject o = inRange[i];
                if (o == null) {
                    continue;
                }

                Animal target = o.GetComponent<Animal>();
                if (target != null && target.side != animal.side) {
                    
                    Health health = target.GetAbility<Health>();
                    if (health != null) {
                        // Damage is 2.5 times the base attack plus half the level, e.g. damage 10
                        // at level 2 gives 26; for the player, the target's remaining health
                        // fraction is shown.
                        health.ApplyDamage(attackAbility.damage * 2.5f + level * .5f, true);
                        if (playerAbility) {
                            attackAbility.ShowEnemyHealth(health.Value / health.maxValue);
                        }
                    }
                }
            }
        }
    }
}
