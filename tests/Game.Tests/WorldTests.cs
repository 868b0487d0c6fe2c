/*
 * Tests for the level's world, each run against a scene loaded by the LevelTest base. The first
 * test checks the starting population: cage guardians, scaled bots, activation by distance to the
 * player, and map marks. The middle tests spawn one bot each, wolf, stag or rabbit, and use
 * Host.Run between assertions to check chasing, fleeing and wandering. The last test moves the
 * player near each cage in turn and checks that active guardians neither move nor turn.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WorldTests : LevelTest
{
    [Fact]
    public void BotManagerPopulatesTheWorld()
    {
        List<Bot> bots = BotManager.Instance.bots;
        Cage[] cages = Object.FindObjectsOfType<Cage>();
        Assert.Equal(3, cages.Length);
        foreach (Cage cage in cages)
        {
            // Each cage must hold a guardian scaled to 1.5 on x, checked to three decimals.
            Bot boss = cage.bossEnemy;
            Assert.True(boss.isGuardian);
            Assert.Equal(1.5f, boss.transform.localScale.x, 3);
            // Stripping Unity's "(Clone)" suffix from the boss name gives the name of its base
            // bot, whose max health must be a third of the boss's.
            Assert.Equal(Bot(boss.name.Replace("(Clone)", "")).GetComponent<Animal>().GetComponentInChildren<Health>().maxValue * 3f, boss.GetAbility<Health>().maxValue);
            Assert.True(cage.iAmBlocking.animal.CompareTag("ally"));
        }
        // Besides the guardians, exactly three other bots must be scaled above 1.4.
        Assert.Equal(3, bots.FindAll(b => !b.isGuardian && b.transform.localScale.x > 1.4f).Count);

        foreach (Bot bot in bots)
            Assert.Equal(Vector3.Distance(bot.transform.position, player.transform.position) <= 70f, bot.gameObject.activeSelf);

        List<Color> marks = new List<Color>();
        // The true argument also collects renderers on inactive marks.
        foreach (Renderer mark in LANRIDOR.GameManager.Instance.mapMarksContainer.GetComponentsInChildren<Renderer>(true))
            marks.Add(mark.material.color);
        Assert.Equal(3, marks.FindAll(c => c == Color.yellow).Count);
        // There must be one red mark for each bot with a BossAbility.
        Assert.Equal(bots.FindAll(b => b.GetAbility<BossAbility>() != null).Count, marks.FindAll(c => c == Color.red).Count);
    }

    [Fact]
    public void AggressiveBotsChaseAttackAndLetGo()
    {
        GameObject wolf = Spawn(Bot("Wolf"), new Vector3(0, 0, -10));
        AgressiveAbility agressive = wolf.GetComponent<Animal>().GetAbility<AgressiveAbility>();
        Host.Run(4f);
        Assert.True(agressive.activated);
        Assert.True(Ability<Health>().Value < Ability<Health>().maxValue);

        // After the player moves away, the wolf must drop its attack and stop targeting the
        // player.
        player.transform.position = new Vector3(0, 0, 40);
        Host.Run(1f);
        Assert.False(agressive.activated);
        Assert.NotSame(player.transform, agressive.pathFinder.target);
    }

    [Fact]
    public void FearfulBotsFleeWhenHurt()
    {
        GameObject stag = Spawn(Bot("Stag"), new Vector3(0, 0, 4));
        PathFindAbility pathFinder = stag.GetComponent<Animal>().GetAbility<PathFindAbility>();
        stag.GetComponent<Animal>().GetAbility<Health>().ApplyDamage(5f, true);
        Host.Run(0.1f);
        // Once hurt, the stag's path target must be one of the manager's waypoints.
        Assert.Contains(pathFinder.target, BotManager.Instance.wayPoints);
        Host.Run(3f);
        Assert.True(Vector3.Distance(stag.transform.position, player.transform.position) > 6f);
    }

    [Fact]
    public void PeacefulBotsWander()
    {
        GameObject rabbit = Spawn(Bot("Rabbit"), new Vector3(30, 0, 0));
        Host.Run(1f);
        Assert.Contains(rabbit.GetComponent<Animal>().GetAbility<PathFindAbility>().target, BotManager.Instance.wayPoints);
        Host.Run(2f);
        Assert.True(Vector3.Distance(rabbit.transform.position, new Vector3(30, 0, 0)) > 3f);
    }

    [Fact]
    public void GuardiansStayAtTheirPost()
    {
        foreach (Cage cage in Object.FindObjectsOfType<Cage>())
        {
            // Scaling by 50/80 puts the player on the line from the origin to the cage, so a cage
            // 80 from the origin leaves the player 30 from it, inside the 70 activation range.
            player.transform.position = cage.transform.position * (50f / 80f);
            Host.Run(0.5f);
            Assert.True(cage.bossEnemy.gameObject.activeSelf);
            List<Bot> guards = BotManager.Instance.bots.FindAll(b => b.isGuardian && b.gameObject.activeSelf);
            List<Vector3> posts = guards.ConvertAll(b => b.transform.position);
            List<float> headings = guards.ConvertAll(b => b.transform.eulerAngles.y);
            Host.Run(5f);
            for (int i = 0; i < guards.Count; i++)
            {
                // Positions and headings are taken after a short run so that only guardians
                // already active are compared.
                Assert.True(Vector3.Distance(posts[i], guards[i].transform.position) < 0.1f);
                Assert.Equal(headings[i], guards[i].transform.eulerAngles.y, 1);
            }
        }
    }
}
