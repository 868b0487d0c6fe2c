/*
 * Sleep stat that falls by decreaseSpeed times refreshTime on each Act tick and forces the
 * SleepAbility to sleep whenever it is 5 or lower; Regen raises it again.
 */
using UnityEngine;

public class Sleepinness : StatAbility
{

    private SleepAbility sleepAbility;

    public float decreaseSpeed = 0.3f;

    protected override void Start()
    {
        base.Start();
        sleepAbility = GetAbility<SleepAbility>();
    }

    public override void Act()
    {
        base.Act();
        Value -= decreaseSpeed * refreshTime;
        if (Value <= 5)
        {
            sleepAbility.ForcedSleep();
        }
    }

    public void Regen(float regen)
    {
        Value += regen;
    }
}
