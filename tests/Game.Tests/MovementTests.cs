/*
 * Covers the player's movement: walking and turning, flight within the world's bounds, landing
 * alone and with allies, jumping, sprinting and falling out of the world. As the assertions show,
 * the y of moveDirection drives forward motion and x turns; while flying, z climbs or descends.
 */
using UnityEngine;
using Xunit;

public class MovementTests : LevelTest
{
    [Fact]
    public void WalksTurnsAndFliesWithinTheWorld()
    {
        MoveAbility move = Ability<MoveAbility>();
        // Forward input moves about 5 units along z in one second and sets moveForward to its full
        // value of 1.
        move.moveDirection = new Vector3(0, 1, 0);
        Host.Run(1f);
        Assert.InRange(player.transform.position.z, 4f, 6f);
        Assert.Equal(1f, player.animator.GetFloat("moveForward"));

        // Sideways input turns the player, leaving a yaw between 60 and 100 degrees.
        move.moveDirection = new Vector3(1, 0, 0);
        Host.Run(1f);
        Assert.InRange(player.transform.eulerAngles.y, 60f, 100f);

        Ability<FlyAbility>().Act();
        move.moveDirection = new Vector3(0, 1, 1);
        // After the turn, forward is roughly +x, and the upward component lifts the player above
        // 20 within 2 seconds.
        Host.Run(2f);
        Assert.True(player.transform.position.x > 10f && player.transform.position.y > 20f);
        Host.Run(18f);
        World world = Object.FindObjectOfType<World>();
        Assert.True(player.transform.position.y > 35f);
        Assert.True(world.CheckInWorld(player.transform.position));
        // 20 seconds of flight cost between 10 and 30 endurance.
        Assert.InRange(Ability<Endurance>().Value, 70f, 90f);

        // Flying on level: the world's edge stops it.
        move.moveDirection = new Vector3(0, 1, -0.15f);
        Host.Run(8f);
        // After 8 more seconds the player is still flying, is held inside the world, and is past x
        // = 90.
        Assert.True(player.rb.isKinematic);
        Assert.True(world.CheckInWorld(player.transform.position));
        Assert.True(player.transform.position.x > 90f);
    }

    [Fact]
    public void TakesOffAndLandsWithItsAllies()
    {
        PlayerPrefs.SetInt("alliesCount", 1);
        Load();
        Rigidbody ally = Ability<GetAllysAbility>().allies[0].animal.GetComponent<Rigidbody>();
        FlyAbility fly = Ability<FlyAbility>();

        fly.Act();
        // The ally flies up from afar: its trigger touching the player's Lander ends no flight.
        ally.transform.position = new Vector3(8, 0, 0);
        Host.Run(6f);
        // The ally is drawn within 2.8 units and made kinematic alongside the player.
        Assert.True(Vector3.Distance(ally.transform.position, player.transform.position) < 2.8f);
        Assert.True(player.rb.isKinematic && !player.rb.useGravity);
        Assert.True(ally.isKinematic);
        Assert.True(fly.landButton.gameObject.activeSelf);

        // More than 10 units over the ground, the land button hides.
        player.transform.position = new Vector3(0, 15, 0);
        Host.Run(0.6f);
        Assert.False(fly.landButton.gameObject.activeSelf);

        // Land hands both bodies back to physics and hides the button.
        fly.Land();
        Host.Run(0.5f);
        Assert.False(player.rb.isKinematic || ally.isKinematic);
        Assert.False(fly.landButton.gameObject.activeSelf);
    }

    [Fact]
    public void LandsOnTouchingTheGround()
    {
        Ability<FlyAbility>().Act();
        Host.Run(0.5f);
        Assert.True(player.rb.isKinematic);

        // Flying down into the ground lands the player without a call to Land.
        Ability<MoveAbility>().moveDirection = new Vector3(0, 0, -1);
        Host.Run(1f);
        Assert.False(player.rb.isKinematic);
    }

    [Fact]
    public void JumpLiftsCostsEnduranceAndHoldsAttack()
    {
        Ability<JumpAbility>().Act();
        Host.Run(0.1f);
        // The jump lifts the player to y = 2 and costs 10 endurance; attack is off while airborne.
        Assert.Equal(2f, player.transform.position.y, 2);
        Assert.Equal(90f, Ability<Endurance>().Value, 0);
        Assert.False(Ability<AttackAbility>().gameObject.activeSelf);

        Ability<MoveAbility>().moveDirection = new Vector3(0, 0, -1);
        Host.Run(1f);
        // Landing restores physics and attack.
        Assert.False(player.rb.isKinematic);
        Assert.True(Ability<AttackAbility>().gameObject.activeSelf);
    }

    [Fact]
    public void SprintMultipliesSpeedDrainsEnduranceAndEndsOnLanding()
    {
        MoveAbility move = Ability<MoveAbility>();
        Ability<FlyAbility>().Act();
        SprintAbility sprint = Ability<SprintAbility>();
        // Sprint doubles the speed multiplier.
        sprint.Enable();
        Assert.Equal(2f, move.speedMultiplyer);

        Host.Run(2f);
        Assert.True(sprint.active);
        Assert.True(Ability<Endurance>().Value < 90f);
        // Sprint ends by itself within 5.2 seconds, and the multiplier returns to 1.
        Host.Run(3.2f);
        Assert.False(sprint.active);
        Assert.Equal(1f, move.speedMultiplyer);

        sprint.Enable();
        // Landing while sprinting ends the sprint at once.
        Ability<FlyAbility>().Land();
        Host.Run(0.1f);
        Assert.False(sprint.active);
        Assert.Equal(1f, move.speedMultiplyer);
    }

    [Fact]
    public void FallingOutOfTheWorldRemovesTheParent()
    {
        GameObject parent = new GameObject("Falling");
        GameObject child = new GameObject("Check");
        child.transform.parent = parent.transform;
        // selfDestr on the child destroys the parent once it falls to y = -11.
        child.AddComponent<selfDestr>();
        Host.Run(0.1f);
        Assert.True(parent != null);

        parent.transform.position = new Vector3(0, -11, 0);
        Host.Run(0.1f);
        Assert.True(parent == null);
    }
}
