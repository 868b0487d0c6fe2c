/*
 * Covers survival needs: eating food and prey, deactivators, grabbing, sleep at home and forced
 * sleep, hunger, and endurance. GoTo moves the player and runs a frame so triggers register before
 * the ability acts.
 */
using UnityEngine;
using Xunit;

public class SurvivalTests : LevelTest
{
    void GoTo(Vector3 position)
    {
        player.transform.position = position;
        Host.Run(0.1f);
    }

    [Fact]
    public void EatingFoodHealsAndTheFoodRespawns()
    {
        Health health = Ability<Health>();
        EatAbility eat = Ability<EatAbility>();
        health.Value = 50f;
        GameObject meat = level.food[0];
        // Food out of range cannot be eaten.
        Assert.False(eat.CheckItem(meat));

        GoTo(new Vector3(0, 0, 10));
        // At (0, 0, 10) the meat becomes the eat target.
        Assert.Same(meat, eat.food);
        eat.Act();
        Host.Run(2.2f);
        // Eating raises health from 50 to about 61 within 2.2 seconds and hides the meat.
        Assert.InRange(health.Value, 60f, 62f);
        Assert.False(meat.GetComponent<MeshRenderer>().enabled);
        Host.Run(15f);
        Assert.True(meat.GetComponent<MeshRenderer>().enabled);
        // The meat reappears within 15 seconds at (0, 0, 12).
        Assert.Equal(new Vector3(0, 0, 12), meat.transform.position);

        GoTo(new Vector3(0, 0, -10));
        Satiety satiety = Ability<Satiety>();
        float fed = satiety.Value;
        // Eating at (0, 0, -10) raises satiety by 0.5 to 2 and leaves the source in place.
        eat.Act();
        Host.Run(2.2f);
        Assert.InRange(satiety.Value - fed, 0.5f, 2f);
        Assert.True(level.water != null);
    }

    [Fact]
    public void EatingPreyPaysAndRemovesIt()
    {
        GameObject rabbit = Spawn(Bot("Rabbit"), new Vector3(0, 0, 2));
        rabbit.GetComponent<Animal>().GetAbility<Health>().ApplyDamage(100f, true);
        Ability<Satiety>().Value = 50f;

        Ability<EatAbility>().Act();
        Host.Run(2.2f);
        // Eating the dead rabbit raises satiety from 50 to about 74, pays 5 coins, and shows "+5".
        Assert.InRange(Ability<Satiety>().Value, 73f, 75f);
        Assert.Equal(5, LANRIDOR.GameManager.Instance.money);
        Assert.Equal("+5", MoneyInfo.Instance.infoText.text);
        Host.Run(1.1f);
        // The body is removed 1.1 seconds later.
        Assert.True(rabbit == null);

        GameObject stag = Spawn(Bot("Stag"), new Vector3(30, 0, 0));
        // InstantEat on the stag pays 10 more, for 15 in all.
        Ability<EatAbility>().InstantEat(stag);
        Assert.Equal(15, LANRIDOR.GameManager.Instance.money);
    }

    [Fact]
    public void ADeactivatorHoldsAnAbilityOffWhateverActivatesIt()
    {
        GoTo(new Vector3(0, 0, 10));
        EatAbility eat = Ability<EatAbility>();
        Satiety satiety = Ability<Satiety>();
        Assert.True(eat.gameObject.activeSelf);
        // A player ability may have no button.
        eat.button = null;

        // The home, used as a deactivator, keeps eat off and satiety unchanged despite the
        // ability's own activations.
        eat.AddDeactivator(level.home);
        satiety.AddDeactivator(level.home);
        float value = satiety.Value;
        Host.Run(2f);
        Assert.False(eat.gameObject.activeSelf);
        Assert.Equal(value, satiety.Value);

        // Once the deactivator is removed, eat is back on within 1.1 seconds and satiety falls
        // again.
        eat.RemoveDeactivator(level.home);
        satiety.RemoveDeactivator(level.home);
        Host.Run(1.1f);
        Assert.True(eat.gameObject.activeSelf);
        Assert.True(satiety.Value < value);
    }

    [Fact]
    public void GrabCarriesAndDrops()
    {
        // A boss's body, food-tagged and in range first, is no grab target.
        Spawn(Bot("Rex"), new Vector3(0, 0, 2)).GetComponent<Animal>().GetAbility<Health>().ApplyDamage(10000f, true);
        GoTo(new Vector3(-12, 0, -10));
        GrabAbility grab = Ability<GrabAbility>();

        grab.Act();
        Host.Run(0.1f);
        // The egg is picked up and parented to the mouth; attack is off while carrying it.
        Assert.Same(level.egg, grab.foodInMouth);
        Assert.Same(grab.mouth, level.egg.transform.parent);
        Assert.False(Ability<AttackAbility>().gameObject.activeSelf);

        // A second Act drops the egg, clears the parent and brings attack back.
        grab.Act();
        Host.Run(0.1f);
        Assert.Null(level.egg.transform.parent);
        Assert.Null(grab.foodInMouth);
        Assert.True(Ability<AttackAbility>().gameObject.activeSelf);
    }

    [Fact]
    public void SleepingAtHomeFreezesTimeAndRestores()
    {
        Health health = Ability<Health>();
        Sleepinness sleepiness = Ability<Sleepinness>();
        health.Value = 40f;
        sleepiness.Value = 50f;
        // (10, 0, 0) is the home.
        GoTo(new Vector3(10, 0, 0));

        // Sleep takes movement away at once; within 1.6 seconds game time stops and Time.time
        // freezes.
        Ability<SleepAbility>().Act();
        Assert.False(Ability<MoveAbility>().gameObject.activeSelf);
        Host.Run(1.6f);
        Assert.Equal(0f, Time.timeScale);
        float frozen = Time.time;
        Host.Run(3f);
        Assert.Equal(frozen, Time.time);
        Host.Run(3.5f);
        // The player wakes with sleepiness full and health raised from 40 to about 91, movement
        // returns, and the fade clears 1.1 seconds later.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(100f, sleepiness.Value);
        Assert.InRange(health.Value, 90f, 92f);
        Assert.True(Ability<MoveAbility>().gameObject.activeSelf);
        Host.Run(1.1f);
        Assert.Equal(new Color(0, 0, 0, 0), UIController.Instance.fadeScreen.color);
    }

    [Fact]
    public void SleepinessForcesSleepAnywhere()
    {
        Ability<FlyAbility>().Act();
        // A value of 5.1 forces sleep even in flight and drops the player out of flight.
        Ability<Sleepinness>().Value = 5.1f;
        Host.Run(1.1f);
        Assert.False(player.rb.isKinematic);
        Assert.False(Ability<MoveAbility>().gameObject.activeSelf);
        Host.Run(8f);
        // After 8 seconds sleepiness is about 35 and movement is back.
        Assert.InRange(Ability<Sleepinness>().Value, 34f, 36f);
        Assert.True(Ability<MoveAbility>().gameObject.activeSelf);
    }

    [Fact]
    public void HungerFallsAndAtZeroHurts()
    {
        Satiety satiety = Ability<Satiety>();
        Host.Run(4f);
        // Hunger falls from 100 to 98 in 4 seconds, half a point a second.
        Assert.Equal(98f, satiety.Value, 1);

        satiety.Value = 1f;
        Host.Run(5f);
        // From 1, satiety stops at 0 and health starts to fall.
        Assert.Equal(0f, satiety.Value);
        Assert.True(Ability<Health>().Value < 99f);
    }

    [Fact]
    public void EnduranceRegeneratesByMovementAndLowValueHalvesSpeed()
    {
        Endurance endurance = Ability<Endurance>();
        MoveAbility move = Ability<MoveAbility>();

        endurance.Value = 50f;
        move.moveDirection = new Vector3(0, 1, 0);
        Host.Run(2f);
        // Moving at full input regains no endurance.
        Assert.Equal(50f, endurance.Value);

        move.moveDirection = new Vector3(0, 0.3f, 0);
        // A 0.3 input regains 10 over 2 seconds.
        Host.Run(2f);
        Assert.Equal(60f, endurance.Value, 0);

        move.moveDirection = Vector3.zero;
        // Standing still regains 20 over 2 seconds.
        Host.Run(2f);
        Assert.Equal(80f, endurance.Value, 0);

        endurance.Value = 5f;
        // At 5 or below the speed is halved; regeneration lifts endurance past that within 1
        // second.
        Assert.Equal(0.5f, move.speedMultiplyer);
        endurance.Value = 4f;
        Assert.Equal(0.5f, move.speedMultiplyer);
        Host.Run(1f);
        Assert.Equal(1f, move.speedMultiplyer);

        Ability<FlyAbility>().Act();
        endurance.Value = 50f;
        Host.Run(2.1f);
        // Flying drains endurance by about 1 a second.
        Assert.Equal(48f, endurance.Value, 0);
    }
}
