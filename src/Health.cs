/*
 * Keeps an animal's health and handles damage, death and resurrection. ApplyDamage lowers Value;
 * for the player it also flashes the damage fader and may kill an ally, and it calls Die once
 * Value reaches zero or below. Die plays the death animation and deactivates the animal's other
 * abilities with this as deactivator. It rewards the player for non-player deaths and ends the
 * game when the player dies. Resurrect removes those deactivators and restores full value.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Health : StatAbility {
    private Coroutine damageFadeCoroutine;
    private GetAllysAbility getAllysAbility;
    private AudioSource hitSound;
    private AudioSource deathSound;
    public float lastDamage;
    private PlayerTriggerCollider ptc;
    private CapsuleCollider animalCollider;

    protected override void Start()
    {
        base.Start();
        getAllysAbility = GetAbility<GetAllysAbility>();
        ptc = Player.Instance.ptc;
        animalCollider = animal.gameObject.GetComponent<CapsuleCollider>();
        // Hit and death sounds are looked up only for non-player animals outside scene 0, and
        // ApplyDamage and Die play them only for those animals.
        if (Application.loadedLevel != 0)
        {
            if (playerAbility == false)
            {
                hitSound = GameObject.Find("botGethit").GetComponent<AudioSource>();
                deathSound = GameObject.Find("botdead").GetComponent<AudioSource>();
            }
        }
    }

    public void Resurrect()
    {
        // Clears this deactivator from every ability, undoing the ones Die added, and sets the
        // rigidbody to freeze rotation only before refilling to maxValue.
        animal.animator.SetBool("dead", false);
        animal.animator.SetTrigger("attack");

        foreach (var a in animal.abilities)
        {
            a.RemoveDeactivator(this);
        }
        Rigidbody r = animal.GetComponent<Rigidbody>();
        r.constraints = RigidbodyConstraints.FreezeRotation;
       
        Value = maxValue;
    }

    public bool ApplyDamage(float damage, bool isAttack)
    {
        // An animal already at exactly zero takes no damage and reports no kill; the return is
        // true only on the hit that calls Die.
        if (Value == 0) return false;
        if (playerAbility == false)
        {
            hitSound.Play();
        } else {
            GetComponent<AdsDamageCounter>().Act();
        }
        Value -= damage;


        if (playerAbility)
        {
            // Each attack hit on the player has a 10% chance to kill one random ally, and the
            // group's ally count drops by one, kept within 0 to 10, and is saved.
            if (getAllysAbility != null && isAttack && Random.value < .1f)
            {
                AllyAbility ally = getAllysAbility.allies.RandomItem();
                if (ally != null)
                {
                    ally.GetAbility<Health>().ApplyDamage(9999, true);
                    getAllysAbility.alliesCount = Mathf.Clamp(getAllysAbility.alliesCount - 1, 0, 10);
                    PlayerPrefs.SetInt("alliesCount", getAllysAbility.alliesCount);
                }
            }

            lastDamage = Time.time;
            if (damageFadeCoroutine != null) StopCoroutine(damageFadeCoroutine);
            damageFadeCoroutine = StartCoroutine(DamageFadeCoroutine());
        }

        if (Value <= 0)
        {
            Die();
            return true;
        }
        return false;
    }

    public void Regen(float regen)
    {
        
        Value += regen;
        
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // An animal re-enabled with no health shows the death animation again.
        if (Value <= 0)
        {
            animal.animator.SetBool("dead", true);
            animal.animator.SetTrigger("die");
        }
    }
    
    private void Die()
    {
        Rigidbody r = animal.GetComponent<Rigidbody>();

        animal.animator.SetBool("dead", true);
        animal.animator.SetTrigger("die");
        if (playerAbility == false)
        {
            deathSound.Play();
            Player.Instance.GetAbility<GetAllysAbility>().UncheckEnemyItem(animal.gameObject);
        }


        if (playerAbility == false)
        {
            animal.gameObject.tag = "specialFood";
            animal.gameObject.layer = 26;
            MissionManager.Instance.CheckProgress(animal.gameObject, animal.GetComponent<Animal>().unitType);
            // A kinematic body is eaten at once by the player; experience goes to the player only
            // when it has an Experience ability.
            if (r.isKinematic) Player.Instance.GetAbility<EatAbility>().InstantEat(animal.gameObject);
            if (Player.Instance.GetAbility<Experience>() != null) Player.Instance.GetAbility<Experience>().ApplyExperience(animal.experience);
        }

        foreach (var a in animal.abilities)
        {
            if (a != this)
            {
                a.AddDeactivator(this);
            }
        }
       
        Transform t = this.animal.transform.Find("questMark");
        if (t) Destroy(t.gameObject);
        // A body inside the player's trigger collider exits and enters again, so it is taken in
        // again with its new tag and layer.
        if (ptc.collidedObjects.Contains(animalCollider.gameObject))
        {
            ptc.OnTriggerExit(animalCollider);
            ptc.OnTriggerEnter(animalCollider);
        }
        if (playerAbility)
        {
            LANRIDOR.GameManager.Instance.Lose();
        }
    }

    private IEnumerator DamageFadeCoroutine()
    {
        // Fades the damage overlay's alpha from 1 to 0 over 0.3 seconds, e.g. 0.15 s after the hit
        // the alpha is 0.5; a new player hit stops this and restarts it from full.
        var t = Time.time + .3f;
        Color fadeColor = Color.white;
        fadeColor.a = 1;
        while (t > Time.time && fadeColor.a > 0)
        {
            float progress = (Time.time - (t - .3f)) / .3f;
            fadeColor.a = 1 - progress;
            UIController.Instance.damageFader.color = fadeColor;
            yield return 0;
        }
        fadeColor.a = 0;
        UIController.Instance.damageFader.color = fadeColor;
    }
}
