/*
 * Covers progress: experience levels and their saving, money, ability upgrades and purchases,
 * skins, bot looks and missions. State is read back after Load to prove it was saved to
 * PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class ProgressTests : LevelTest
{
    /// <summary>
    /// Short name for the GameManager singleton.
    /// </summary>
    static LANRIDOR.GameManager Game
    {
        get { return LANRIDOR.GameManager.Instance; }
    }

    [Fact]
    public void ExperienceLevelsUpAndIsRestored()
    {
        Experience experience = Ability<Experience>();
        // 30 is not enough; another 80 makes 110 and crosses the first maximum. The value then
        // restarts at 0 rather than carrying the 10 over, and the maximum grows to 150.
        Assert.False(experience.ApplyExperience(30f));
        Assert.True(experience.ApplyExperience(80f));
        Assert.Equal(1, experience.level);
        Assert.Equal(0f, experience.Value);
        Assert.Equal(150f, experience.maxValue);
        // Level index 1 is shown as "2 level".
        Assert.Equal("2 level", experience.levelText.text);
        Assert.True(Game.shopButton.activeSelf);
        // A level-up records an ad placement and an event.
        Assert.Equal("levelup", GBNHZshow.Instance.placements[GBNHZshow.Instance.placements.Count - 1]);
        Assert.Contains("Reach XP Level 1=1", LANRIDORFlurry.Instance.events);

        // The 40 gained after levelling up is saved and restored by Load.
        experience.ApplyExperience(40f);
        Load();
        Assert.Equal(1, Ability<Experience>().level);
        Assert.Equal(40f, Ability<Experience>().Value);
    }

    [Fact]
    public void ExperiencePastLevelEightAddsToTheMaximum()
    {
        // Saving currentLevel as 10 makes the reload set the experience maximum to 2000.
        PlayerPrefs.SetInt("currentLevel", 10);
        Load();
        Assert.Equal(2000f, Ability<Experience>().maxValue);
    }

    [Fact]
    public void MoneyIsCountedShownAndSpent()
    {
        Game.AddMoney(50);
        // Every money counter shows the same amount.
        Assert.Equal("50", UIController.Instance.moneyCounters[1].text);
        // Buy subtracts the price when the money covers it; asking 100 of the remaining 20 is
        // refused and changes nothing.
        Assert.True(Game.Buy(30));
        Assert.False(Game.Buy(100));
        Assert.Equal(20, Game.money);

        Load();
        Assert.Equal("20", UIController.Instance.moneyCounters[0].text);
    }

    [Fact]
    public void UpgradeSpendsRaisesSavesAndRefills()
    {
        AbilitiesShop shop = Object.FindObjectOfType<AbilitiesShop>();
        Health health = Ability<Health>();
        health.Value = 50f;
        Game.AddMoney(1000);

        // The first health upgrade costs 100, raises the level to 1, refills health from 50 to the
        // new 120, and stores the level under this key.
        shop.Upgrade(0);
        Assert.Equal(900, Game.money);
        Assert.Equal(1, health.level);
        Assert.Equal(120f, health.Value);
        Assert.Equal(1, PlayerPrefs.GetInt("Ability_Health_level0"));
        Assert.Contains("Upgrade=Health", LANRIDORFlurry.Instance.events);
        // The bar shows the new level after a frame, and the next price reads 200.
        Host.Run(0.1f);
        Assert.True(shop.upgradableAbilities[0].bar.childsBgs[0].activeSelf);
        Assert.Equal("200", shop.upgradableAbilities[0].priceText.text);

        // Unbought abilities stay off.
        Assert.False(Ability<FireballAbility>().gameObject.activeSelf);

        // Bought for one skin only: the shop shown again follows the active skin.
        SkinsShop skins = Object.FindObjectOfType<SkinsShop>();
        // The shop refreshes when it is shown, so each skin change is followed by turning the shop
        // off and on.
        skins.SelectSkin(1);
        shop.gameObject.SetActive(false);
        shop.gameObject.SetActive(true);
        // Buys the fireball while skin 1 is active; 900 in hand covers it.
        shop.Buy(0);
        skins.SelectSkin(0);
        shop.gameObject.SetActive(false);
        shop.gameObject.SetActive(true);
        Assert.False(Ability<FireballAbility>().gameObject.activeSelf);
        skins.SelectSkin(1);
        shop.gameObject.SetActive(false);
        shop.gameObject.SetActive(true);
        Assert.True(Ability<FireballAbility>().gameObject.activeSelf);
    }

    [Fact]
    public void UpgradeFailsWithoutMoneyAndPastTheLastLevel()
    {
        AbilitiesShop shop = Object.FindObjectOfType<AbilitiesShop>();
        // With no money the upgrade does nothing.
        shop.Upgrade(1);
        Assert.Equal(0, Ability<AttackAbility>().level);

        Game.AddMoney(5000);
        // Five tries stop at level 4. The four upgrades cost 1000 in all and raise damage to 30.
        for (int i = 0; i < 5; i++)
            shop.Upgrade(1);
        Assert.Equal(4, Ability<AttackAbility>().level);
        Assert.Equal(30f, Ability<AttackAbility>().damage);
        Assert.Equal(4000, Game.money);
    }

    [Fact]
    public void SkinsAreBoughtSelectedAndSaved()
    {
        SkinsShop shop = Object.FindObjectOfType<SkinsShop>();
        CustomizeAbillity look = Ability<CustomizeAbillity>();
        Assert.Equal(3, shop.skinsItems.Length);
        Game.AddMoney(150);

        // Skin 1 costs 100 of the 150, is applied with its material, and is saved as the active
        // skin.
        shop.skinsItems[1].Select();
        Assert.Equal(1, look.selected);
        Assert.Equal(50, Game.money);
        Assert.Equal("red", look.startModel.GetComponent<Renderer>().sharedMaterials[0].name);
        Assert.Equal(1, PlayerPrefs.GetInt("activeskin"));

        // Short of money: the choice stays.
        shop.skinsItems[2].Select();
        // 50 left is not enough for skin 2.
        Assert.Equal(1, shop.selectedSkin);
        Assert.Equal("Selected", shop.skinsItems[1].stateText.text);
        Assert.Equal("Select", shop.skinsItems[2].stateText.text);

        Game.AddMoney(300);
        // With enough money, choosing skin 2 replaces the model.
        shop.SelectSkin(2);
        Assert.Equal("BigModel(Clone)", look.startModel.name);

        shop.SelectSkin(0);
        Load();
        // Skin 0 is restored after the reload, and skin 2 stays bought.
        Assert.Equal(0, Ability<CustomizeAbillity>().selected);
        Assert.True(Ability<CustomizeAbillity>().customizable[2].bought);
    }

    [Fact]
    public void BotsTakeRandomLooks()
    {
        CustomizeAbillity look = Spawn(Bot("Wolf"), new Vector3(30, 0, 0)).GetComponent<Animal>().GetAbility<CustomizeAbillity>();
        // A bot's renderer uses the material of the look it was randomly given.
        Assert.Same(look.customizable[look.selected].materials[0], look.startModel.GetComponent<Renderer>().sharedMaterials[0]);
    }

    [Fact]
    public void MissionsCountEatingAndKills()
    {
        MissionManager missions = MissionManager.Instance;
        player.transform.position = new Vector3(0, 0, -10);
        Host.Run(0.1f);
        // Eating twice at (0, 0, -10) finishes the current task.
        for (int i = 0; i < 2; i++)
        {
            Ability<EatAbility>().Act();
            Host.Run(2.2f);
        }
        Assert.Equal(TaskType.KillPeacefulAnimal, missions.CurrentTask);

        // Killing the wolf does not count toward the peaceful-animal task, but the rabbit does.
        Spawn(Bot("Wolf"), new Vector3(30, 0, 0)).GetComponent<Animal>().GetAbility<Health>().ApplyDamage(1000f, true);
        Assert.Equal(0, missions.progress);
        Spawn(Bot("Rabbit"), new Vector3(30, 0, 0)).GetComponent<Animal>().GetAbility<Health>().ApplyDamage(1000f, true);
        Assert.Equal(1, missions.progress);

        missions.Reset();
        Assert.Equal(0, missions.progress);
    }
}
