/*
 * Ends the animal's flight when its trigger touches any collider not tagged Player, ally,
 * specialFood or Border.
 */
using UnityEngine;

public class Lander : PassiveAbility
{
    FlyAbility flyAbility;

    protected override void Start()
    {
        base.Start();

        flyAbility = GetAbility<FlyAbility>();
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag != "Player")
        if (col.tag != "ally")
        if (col.tag != "specialFood")
        if (col.tag != "Border")
        {
            print("lander "+col.name+" "+col.tag);
            flyAbility.Land();
        }
    }

    void OnTriggerExit()
    {
    }
}
