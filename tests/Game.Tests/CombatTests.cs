/*
 * Covers combat on a freshly loaded level: the plain attack, the area super attack, the bought
 * fireball, bot aggression, what a death leaves behind, the player's own death and health
 * regeneration. Each test spawns bots by prefab name through the LevelTest helpers and acts
 * through the player's abilities. It then advances the game with Host.Run before reading health,
 * endurance and UI state.
 */
using UnityEngine;
using Xunit;

public class CombatTests : LevelTest
{
    [Fact]
    public void AttackHurtsTheFirstAnimalOfAnotherSide()
    {
        // A saved count of one ally makes the reload place an ally beside the player, so the test
        // can check that the attack spares its own side.
        PlayerPrefs.SetInt("alliesCount", 1);
        Load();
        Health ally = Ability<GetAllysAbility>().allies[0].GetAbility<Health>();
        // A body killed by another's hit re-enters the trigger; the press passes over it.
        Spawn(Bot("Wolf"), new Vector3(1.2f, 0, -1.4f)).GetComponent<Animal>().GetAbility<Health>().ApplyDamage(9999, true);
        Host.Run(0.1f);
        Health wolf = Spawn(Bot("Wolf"), new Vector3(0, 0, 2)).GetComponent<Animal>().GetAbility<Health>();

        AttackAbility attack = Ability<AttackAbility>();
        attack.Act();

        // A wolf spawns with 40 health, as the cost test below shows, so one hit of 10 leaves 30.
        Assert.Equal(30f, wolf.Value);
        Assert.Equal(ally.maxValue, ally.Value);
        // One attack costs 5 endurance, leaving 95.
        Assert.Equal(95f, Ability<Endurance>().Value);
        // Right after an attack, movement waits 0.3 seconds.
        Assert.Equal(0.3f, Ability<MoveAbility>().delay, 3);
        Assert.Contains("attack", player.animator.triggers);
        Assert.True(attack.attackSound.isPlaying);
        Assert.True(attack.enemyHealthBar.gameObject.activeSelf);
        // 30 of 40 health left gives a fill of 0.75.
        Assert.Equal(0.75f, attack.enemyHealthBar.FillAmount, 3);
        // With no further hit, the enemy bar hides within 3.5 seconds.
        Host.Run(3.5f);
        Assert.False(attack.enemyHealthBar.gameObject.activeSelf);
    }

    [Fact]
    public void SuperAttackHurtsEveryEnemyInRangeAndCoolsDown()
    {
        // The rabbit walks in: its trigger meets the player's before its body does.
        Health rabbit = Spawn(Bot("Rabbit"), new Vector3(5, 0, 0)).GetComponent<Animal>().GetAbility<Health>();
        rabbit.animal.transform.position = new Vector3(2, 0, 0);
        Health wolf = Spawn(Bot("Wolf"), new Vector3(0, 0, 2)).GetComponent<Animal>().GetAbility<Health>();
        SuperAttackAbility superAttack = Ability<SuperAttackAbility>();

        superAttack.Act();
        Host.Run(0.1f);
        // The super attack deals 25 to every enemy in range: the wolf drops from 40 to 15, and the
        // rabbit, which has less health, drops to 0.
        Assert.Equal(15f, wolf.Value);
        Assert.Equal(0f, rabbit.Value);
        // It costs 25 endurance, leaving 75.
        Assert.Equal(75f, Ability<Endurance>().Value, 0);
        // The button stays off during the cooldown and is back on within 1.6 seconds.
        Assert.False(superAttack.button.interactable);
        Host.Run(1.5f);
        Assert.True(superAttack.button.interactable);
    }

    [Fact]
    public void SuperAttackBelowItsCostDoesNothing()
    {
        Health wolf = Spawn(Bot("Wolf"), new Vector3(0, 0, 2)).GetComponent<Animal>().GetAbility<Health>();
        // 20 is below the 25 cost, so the act does nothing: no damage is dealt and no endurance is
        // spent.
        Ability<Endurance>().Value = 20f;

        Ability<SuperAttackAbility>().Act();
        Assert.Equal(40f, wolf.Value);
        Assert.Equal(20f, Ability<Endurance>().Value);
    }

    [Fact]
    public void FireballIsBoughtAimsAtTheNearestVisibleEnemyAndHurtsIt()
    {
        AbilitiesShop shop = Object.FindObjectOfType<AbilitiesShop>();
        // The fireball costs 500, so with 499 Buy leaves it unbought and the ability off.
        Assert.Equal("500", shop.buyableAbilities[0].priceText.text);
        LANRIDOR.GameManager.Instance.AddMoney(499);
        shop.Buy(0);
        Assert.False(shop.buyableAbilities[0].bought);
        Assert.False(Ability<FireballAbility>().gameObject.activeSelf);
        // The last coin makes the price exact, and money falls to 0.
        LANRIDOR.GameManager.Instance.AddMoney(1);
        shop.Buy(0);
        Assert.Equal(0, LANRIDOR.GameManager.Instance.money);
        Assert.True(Ability<FireballAbility>().gameObject.activeSelf);

        // After a reload the purchase is kept, but the button stays hidden until a target is
        // found.
        Load();
        GameObject button = GameObject.Find("Canvas").transform.Find("FireballButton").gameObject;
        Assert.False(button.activeSelf);
        Health behind = Spawn(Bot("Wolf"), new Vector3(0, 0, -6)).GetComponent<Animal>().GetAbility<Health>();
        GameObject ahead = Spawn(Bot("Stag"), new Vector3(0, 0, 12));
        // The wolf at 6 is closer but behind the player, so the target marker settles on the stag
        // 12 ahead.
        ahead.GetComponent<Animal>().side = Animal.Side.Enemie;
        Host.Run(0.6f);
        Assert.True(Vector3.Distance(ahead.transform.position, GameObject.Find("FireballTarget").transform.position) < 1f);
        Assert.True(button.activeSelf);

        Ability<FireballAbility>().Shoot();
        // A shot costs 35 endurance, leaving 65.
        Assert.Equal(65f, Ability<Endurance>().Value, 0);
        Host.Run(1f);
        Assert.Equal(10f, ahead.GetComponent<Animal>().GetAbility<Health>().Value);
        // The wolf behind keeps its full 40.
        Assert.Equal(40f, behind.Value);
    }

    [Fact]
    public void AnAggressiveBotShootsThePlayer()
    {
        GameObject raptor = Spawn(Bot("Raptor"), new Vector3(0, 0, 19));
        Host.Run(3f);
        // Within 3 seconds the raptor has hurt the player while staying more than 6 units away.
        Assert.True(Ability<Health>().lastDamage > 0f);
        Assert.True(Vector3.Distance(raptor.transform.position, player.transform.position) > 6f);
    }

    [Fact]
    public void DeathLeavesFoodAndExperience()
    {
        GameObject rabbit = Spawn(Bot("Rabbit"), new Vector3(0, 0, 2));
        Health health = rabbit.GetComponent<Animal>().GetAbility<Health>();
        Assert.DoesNotContain("die", rabbit.GetComponent<Animator>().triggers);
        Assert.DoesNotContain("die", player.animator.triggers);

        // A 25-point hit kills the rabbit, and ApplyDamage returns true for the killing hit.
        Assert.True(health.ApplyDamage(25f, true));
        Assert.True(rabbit.GetComponent<Animator>().GetBool("dead"));
        Assert.False(rabbit.GetComponent<Animal>().GetAbility<MoveAbility>().gameObject.activeSelf);
        // The body turns into food: its tag changes and it becomes the player's eat target.
        Assert.Equal("specialFood", rabbit.tag);
        // The kill gives the player 10 experience.
        Assert.Equal(10f, Ability<Experience>().Value);
        Assert.Same(rabbit, Ability<EatAbility>().food);

        // A dead animal takes no more hits and gives no more experience.
        Assert.False(health.ApplyDamage(25f, true));
        Assert.Equal(10f, Ability<Experience>().Value);

        GameObject far = Spawn(Bot("Wolf"), new Vector3(30, 0, 0));
        far.GetComponent<Animal>().GetAbility<Health>().ApplyDamage(100f, true);
        // A kill 30 units away leaves the body out of the player's list of collided objects.
        Assert.DoesNotContain(far, player.ptc.collidedObjects);
    }

    [Fact]
    public void ThePlayersDeathLosesTheGameAndResurrectRestores()
    {
        Health health = Ability<Health>();
        health.ApplyDamage(1000f, false);
        Assert.True(GameObject.Find("Canvas").transform.Find("LoseScreen").gameObject.activeSelf);
        // The player's death stops game time and takes movement away.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Ability<MoveAbility>().gameObject.activeSelf);

        health.Resurrect();
        // Resurrect refills health to its maximum and gives movement back.
        Assert.Equal(health.maxValue, health.Value);
        Assert.True(Ability<MoveAbility>().gameObject.activeSelf);
    }

    [Fact]
    public void RegenerationHeals()
    {
        Health health = Ability<Health>();
        health.ApplyDamage(20f, false);
        Host.Run(4f);
        // After a 20-point hit, the test expects about two points back over four seconds.
        Assert.InRange(health.Value, 81.5f, 82.5f);
    }
}
