/*
 * Covers the player's group: recruiting allies up to a cap set by the ability level, choosing the
 * candidate, following and defending, freeing caged allies, and raising children. Allies persist
 * through counts in PlayerPrefs. Several tests therefore save a count and call Load to start with
 * an ally, or call Load at the end to check what comes back. MakeChildren is the shared setup for
 * both child tests.
 */
using UnityEngine;
using Xunit;

public class GroupTests : LevelTest
{
    /// <summary>
    /// Spawns the Dragon prefab and returns its AllyAbility, which the group code works with.
    /// </summary>
    AllyAbility Dragon(Vector3 position)
    {
        return Spawn(Bot("Dragon"), position).GetComponent<Animal>().GetAbility<AllyAbility>();
    }

    [Fact]
    public void RecruitsAnAllyThatIsSavedAndRespawned()
    {
        AllyAbility dragon = Dragon(new Vector3(0, 0, 2));
        GetAllysAbility getAllys = Ability<GetAllysAbility>();

        getAllys.Act();
        Assert.True(dragon.isAlly);
        Assert.Equal(Animal.Side.Ally, dragon.animal.side);
        // Recruiting takes the animal off BotManager's bot list and saves the ally count.
        Assert.DoesNotContain(dragon.animal as Bot, BotManager.Instance.bots);
        Assert.Equal(1, PlayerPrefs.GetInt("alliesCount"));

        // The cap at level 0 is one ally.
        AllyAbility second = Dragon(new Vector3(2, 0, 0));
        getAllys.Act();
        Assert.False(second.isAlly);
        // A refused recruit is reported through the info text.
        Assert.Equal("Upgrade your group ability in shop to get more animals!", LANRIDOR.GameManager.Instance.infoText.text);

        // Hits on the player until the 10% rule kills the ally: the count drops for good.
        while (dragon.GetAbility<Health>().Value > 0)
            Ability<Health>().ApplyDamage(1, true);
        // 200 pays for upgrading shop slot 3, which raises the cap, so the second dragon joins
        // now. The count reads 1 again because the dead ally was taken off it.
        LANRIDOR.GameManager.Instance.AddMoney(200);
        Object.FindObjectOfType<AbilitiesShop>().Upgrade(3);
        getAllys.Act();
        Assert.True(second.isAlly);
        Assert.Equal(1, PlayerPrefs.GetInt("alliesCount"));

        // The reload rebuilds exactly one ally from the saved count.
        Load();
        Assert.Single(Ability<GetAllysAbility>().allies);
        Assert.True(Ability<GetAllysAbility>().allies[0].isAlly);
    }

    [Fact]
    public void TheNextCandidateTakesThePlaceOfOneThatLeaves()
    {
        AllyAbility first = Dragon(new Vector3(0, 0, 2));
        AllyAbility second = Dragon(new Vector3(2, 0, 0));
        GetAllysAbility getAllys = Ability<GetAllysAbility>();
        // With two dragons in range, the one spawned second is the offered candidate.
        Assert.Same(second, getAllys.ally);

        // Moving it 30 units away takes it out of range, and within 0.1 seconds the first dragon
        // takes its place.
        second.animal.transform.position = new Vector3(30, 0, 0);
        Host.Run(0.1f);
        Assert.Same(first, getAllys.ally);
    }

    [Fact]
    public void AnAllyFollowsItsLeaderAndDefendsIt()
    {
        PlayerPrefs.SetInt("alliesCount", 1);
        Load();
        Transform ally = Ability<GetAllysAbility>().allies[0].animal.transform;

        // The leader jumps to x = -15, and within 4 seconds the ally has followed past x = -5.
        player.transform.position = new Vector3(-15, 0, 0);
        Host.Run(4f);
        Assert.True(ally.position.x < -5f);

        // A wolf spawned beside the leader has taken damage within five seconds.
        Health wolf = Spawn(Bot("Wolf"), new Vector3(-15, 0, 6)).GetComponent<Animal>().GetAbility<Health>();
        Host.Run(5f);
        Assert.True(wolf.Value < wolf.maxValue);
    }

    [Fact]
    public void OpeningACageFreesItsAlly()
    {
        Cage cage = Object.FindObjectOfType<Cage>();
        // The caged ally stays inactive until it is released.
        AllyAbility ally = cage.iAmBlocking;
        Assert.False(ally.gameObject.activeSelf);
        player.transform.position = cage.transform.position + new Vector3(2, 0, 0);
        Host.Run(0.1f);

        // Opening shows a progress bar. It is about half full after 2.5 seconds, so opening takes
        // about 5 seconds.
        Ability<Open>().Act();
        Assert.True(UIController.Instance.progressBar.gameObject.activeSelf);
        Host.Run(2.5f);
        Assert.InRange(UIController.Instance.progressBar.FillAmount, 0.4f, 0.6f);
        Host.Run(2.6f);
        // Unity's overloaded equality makes a destroyed object compare equal to null.
        Assert.True(cage == null);
        Assert.True(ally.gameObject.activeSelf);
        Assert.False(UIController.Instance.progressBar.gameObject.activeSelf);
    }

    [Fact]
    public void TheBossDyingFreesItsCagedAlly()
    {
        Cage cage = Object.FindObjectOfType<Cage>();
        // Killing the boss destroys its cage without anyone opening it.
        cage.bossEnemy.GetAbility<Health>().ApplyDamage(10000f, true);
        Host.Run(0.1f);
        Assert.True(cage == null);
        // The destroyed cage's fields can still be read, so the check reaches the freed ally; no
        // errors must be logged.
        Assert.True(cage.iAmBlocking.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Loads with one saved ally, optionally strips the home script, and moves the player to the
    /// home at (10, 0, 0). It then sets the children per birth, starts a birth and waits 7 seconds
    /// for it to finish.
    /// </summary>
    MakeChildAbility MakeChildren(int childsPerBirth, bool homeScript)
    {
        PlayerPrefs.SetInt("alliesCount", 1);
        Load();
        if (!homeScript)
        {
            // Object.Destroy takes effect only at the end of the frame, hence the short run after
            // it.
            Object.Destroy(level.home.GetComponent<home>());
            Host.Run(0.1f);
        }
        player.transform.position = new Vector3(10, 0, 0);
        Host.Run(0.1f);
        MakeChildAbility makeChild = Ability<MakeChildAbility>();
        makeChild.childsPerBirth = childsPerBirth;
        makeChild.Act();
        Host.Run(7f);
        return makeChild;
    }

    [Fact]
    public void ChildrenAreBornGrowWhenFedTwiceAndAreRestored()
    {
        MakeChildAbility makeChild = MakeChildren(2, true);
        int born = Object.FindObjectsOfType<ChildAbility>().Length;
        Assert.InRange(born, 1, 2);
        // The birth uses up the saved ally and pays out 100, starting from 0.
        Assert.Equal(0, PlayerPrefs.GetInt("alliesCount"));
        Assert.Equal(100, LANRIDOR.GameManager.Instance.money);
        Assert.True(makeChild.childsTimerBar.gameObject.activeSelf);

        GrabAbility grab = Ability<GrabAbility>();
        // Each round puts the egg next to the player, picks it up and drops it.
        for (int feed = 0; feed < 3; feed++)
        {
            level.egg.transform.position = player.transform.position + new Vector3(1, 0, 0);
            Host.Run(0.1f);
            grab.Act();
            grab.Act();
            Host.Run(0.1f);
        }
        // Once grown, the third drop is no feeding.
        Assert.True(level.egg.transform.position.y > -1f);
        Host.Run(0.2f);
        Assert.Empty(Object.FindObjectsOfType<ChildAbility>());
        // Every child has grown, and the count is saved under grownChildsCount.
        Assert.Equal(born, PlayerPrefs.GetInt("grownChildsCount"));

        // The mother and the children's triggers were destroyed in range; a super attack passes them.
        Health wolf = Spawn(Bot("Wolf"), player.transform.position + new Vector3(0, 0, -2)).GetComponent<Animal>().GetAbility<Health>();
        Ability<SuperAttackAbility>().Act();
        // The wolf drops from 40 to 15, the same as with nothing else in range.
        Assert.Equal(15f, wolf.Value);

        Load();
        // After a reload each grown child comes back as one ally.
        Assert.Equal(born, Object.FindObjectsOfType<AllyAbility>().Length);
    }

    [Fact]
    public void ChildrenStarveWhenTheirTimeRunsOut()
    {
        // At a home without its script, one child a birth by default.
        MakeChildAbility makeChild = MakeChildren(1, false);
        // Mission progress is set to 1 so the test can see it reset when the children die.
        MissionManager.Instance.progress = 1;
        ChildAbility[] children = Object.FindObjectsOfType<ChildAbility>();
        Assert.Single(children);
        foreach (ChildAbility child in children)
            child.childsBirthTime -= 181f;
        Host.Run(0.2f);
        foreach (ChildAbility child in children)
            Ability<EatAbility>().InstantEat(child.animal.gameObject);
        Host.Run(1.1f);
        Assert.Equal(0, PlayerPrefs.GetInt("childsCount"));

        Assert.Empty(Object.FindObjectsOfType<ChildAbility>());
        Assert.Empty(Ability<GetAllysAbility>().allies);
        Assert.Equal("All your childs starved to death.", LANRIDOR.GameManager.Instance.infoText.text);
        // Losing every child resets mission progress and hides the child timer bar.
        Assert.Equal(0, MissionManager.Instance.progress);
        Assert.False(makeChild.childsTimerBar.gameObject.activeSelf);
    }
}
