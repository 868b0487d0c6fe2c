/*
 * Fires homing fireballs: each spawned fireball is given this ability's damage and a target
 * transform, and each shot costs 35 endurance. For the player, Act only aims. It picks the nearest
 * living enemy bot in a forward cone, moves the scene marker named FireballTarget onto it, and
 * shows the shoot button when endurance exceeds 35. For a bot, the target is the player, and Act
 * shoots whenever its AgressiveAbility is activated and the player is closer than 350 units.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FireballAbility : PassiveAbility
{
    [SerializeField]
    [Header("Fireball")]
    private Object fireballPrefab = null;
    [SerializeField]
    private Transform fireballStartPosition = null;
    [SerializeField]
    private float fireballDamage;

    [SerializeField]
    private UnityEngine.UI.Button button;

    private BotManager botManager;
    private Transform aimPoint;
    private Transform target = null;

    private Endurance endurance;

    override protected void Start()
    {
        base.Start(); //(!) don't remove this

        // Bots always aim at the player; the player's target is chosen later, in each Act.
        if (animal.GetComponent<Bot>())
        {
            target = Player.Instance.transform;
        } else
        {
            target = null;
        }
        botManager = FindObjectOfType<BotManager>();
        aimPoint = GameObject.Find("FireballTarget").transform;

        endurance = GetAbility<Endurance>();
    }

    public override void Act()
    {
        base.Act();

        //if player set aim
        if (playerAbility)
        {
            target = GetNearestBot();
            if (target)
            {
                aimPoint.position = target.position;
            }
            else
            {
                // With no target, the marker is parked at the world origin.
                aimPoint.position = Vector3.zero;
            }
            button.gameObject.SetActive(target != null && endurance.Value > 35);

        } else if (GetAbility<AgressiveAbility>().activated)
        {
            if (target != null)
            {
                var dist = (animal.transform.position - target.position).magnitude;
                // This check uses plain distance, unlike the squared distance in GetNearestBot.
                if(dist < 350f)
                {
                    Shoot();
                }
            }
            aimPoint.position = Vector3.zero;
        }

    }

	public void Shoot(){

        // Without a target, nothing is spawned and no endurance is spent.
        if (target)
        {
            //spawn firebal
            var fb = Instantiate(fireballPrefab, fireballStartPosition.position, Quaternion.identity) as GameObject;

            fb.GetComponent<Fireball>().damage = fireballDamage;
            fb.GetComponent<Fireball>().target = target;

            if (endurance)
            {
                endurance.Change(-35);
            }
        }
	}

    //wait until fireball passes
    IEnumerator Firebreath()
    {
        yield return new WaitForSeconds(0.1f);
    }

    Transform GetNearestBot()
    {
        Transform nearestBot = null;

        if (botManager.bots.Count > 0)
        {
            // Distances are compared squared, so 1000 limits the search to about 31.6 units. The
            // limit then shrinks to each bot accepted, which leaves the closest bot in view.
            float nearestDist = 1000;
            foreach (Bot bot in botManager.bots)
            {
                // Only enemy-side bots with health above zero are considered.
                if (bot.side == Animal.Side.Enemie)
                    if (bot.GetAbility<Health>().Value > 0)
                    {
                        Vector3 botToAnimal = animal.transform.position - bot.transform.position;
                        float dist = botToAnimal.sqrMagnitude;

                        if (dist < nearestDist)
                        {
                            Quaternion lookAtRotation = Quaternion.LookRotation(botToAnimal, Vector3.up);
                            // botToAnimal points from the bot to this animal, so facing the bot gives a
                            // difference near 180. The window keeps ±40°. Adding 720 keeps the
                            // value positive before the modulo. Example: yaw 10 and look yaw 190
                            // give (10-190+720)%360 = 180.
                            float DifAngle = (animal.transform.rotation.eulerAngles.y - lookAtRotation.eulerAngles.y + 720) % 360;
                            if (140 < DifAngle && DifAngle < 220)
                            {
                                //enemy is visible
                                nearestDist = dist;
                                nearestBot = bot.transform;
                            }
                        }
                    }
            }
        }

        if (nearestBot != null)
        {
            // Debug line to the chosen bot, visible in the editor for one second.
            Debug.DrawLine(animal.transform.position, nearestBot.transform.position, Color.red, 1);
        }

        return nearestBot;
    }
}
