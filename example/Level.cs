/*
 * Builds level 1 as a scene in code. Load names the two layers and hands Build to Host.LoadLevel,
 * and Build creates the ground, world bounds, sound objects, player, UI, world items, managers and
 * bot prefabs. The Canvas made inside BuildPlayer is shared by everything built after it.
 * BuildManagers also looks up UI objects that BuildUI creates, so the build calls must keep their
 * order. Each component goes on its own child object named after its type, and UI objects are
 * found again by name under the canvas root. Private fields are written through reflection in Set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LANRIDOR;

/// <summary>
/// Level 1 made in code: what the scene and its prefabs would hold, with the fields set as the
/// inspector would. Nothing is played here; the game's own classes run it.
/// </summary>
public class Level
{
    /// <summary>
    /// Layer indexes used both for the names registered in Load and on the objects themselves; the
    /// allies' defense mask is derived from AnimalLayer.
    /// </summary>
    public const int GroundLayer = 8;
    public const int AnimalLayer = 9;

    /// <summary>
    /// These fields are set only when Build runs; until then they are null and food is empty.
    /// </summary>
    public Player player;
    public GameObject home;
    public GameObject egg;
    public GameObject water;
    /// <summary>
    /// Holds the meat, fish and golden apple; water and egg come from the same Food helper but are
    /// kept in their own fields.
    /// </summary>
    public List<GameObject> food = new List<GameObject>();
    public Canvas canvas;

    /// <summary>
    /// Returns the level at once, but its fields are filled only when Host invokes the Build
    /// callback passed here.
    /// </summary>
    public static Level Load()
    {
        Level level = new Level();
        Host.LayerNames[GroundLayer] = "Ground";
        Host.LayerNames[AnimalLayer] = "Animal";
        Host.LoadLevel(1, level.Build);
        return level;
    }

    void Build()
    {
        // The box is 1 high and centred at y -0.5, so its top face lies at y 0, where the capsule
        // bodies' bases rest. At 220 wide it reaches 10 past each world bound of -100 and 100.
        GameObject ground = Obj("Ground", null, new Vector3(0, 0, 0));
        ground.tag = "Ground";
        ground.layer = GroundLayer;
        BoxCollider groundBox = ground.AddComponent<BoxCollider>();
        groundBox.center = new Vector3(0, -0.5f, 0);
        groundBox.size = new Vector3(220, 1, 220);

        World world = Obj("World", null, Vector3.zero).AddComponent<World>();
        world.minX = -100; world.maxX = 100; world.minZ = -100; world.maxZ = 100; world.maxY = 40;

        // One object per name, each with an AudioSource and no clip set here.
        foreach (string sound in new[] { "Eagleattack_mp3cut", "botattack", "Eagle_super_attack", "griffin_fly_2", "griffin_fly_liftup", "botGethit", "botdead" })
            Obj(sound, null, Vector3.zero).AddComponent<AudioSource>();
        Obj("FireballTarget", null, Vector3.zero);

        // BuildPlayer creates the canvas and the player that BuildUI reads, and BuildUI creates
        // the InfoText, LoseScreen and ShopButton objects that BuildManagers finds by name.
        player = BuildPlayer();
        BuildUI();
        BuildWorldItems();
        BuildManagers();
    }

    Player BuildPlayer()
    {
        GameObject root = Obj("Player", null, Vector3.zero);
        // The UI comes after the player, so a cooldown overlay's Update follows the abilities'.
        canvas = new Canvas();
        root.tag = "Player";
        // The Animal layer, the only one the allies' defense mask selects.
        root.layer = AnimalLayer;
        Player p = root.AddComponent<Player>();
        p.side = Animal.Side.Ally;
        p.unitType = MissionManager.UnitType.Player;
        p.rb = root.AddComponent<Rigidbody>();
        Body(root);
        // A radius 3 trigger on a child object; the same PlayerTriggerCollider is handed to
        // attack, super attack, eat, grab, sleep, get allies, make child and open.
        p.ptc = Trigger(root, 3f);
        GameObject model = Obj("Model", root.transform, Vector3.zero);
        model.AddComponent<MeshRenderer>().sharedMaterial = Mat("green", Color.green);
        // One up and 0.8 forward of the root; it serves as the fireball's start position and as
        // grab's mouth.
        Transform mouth = Obj("Mouth", root.transform, new Vector3(0, 1, 0.8f)).transform;

        MoveAbility move = Ability<MoveAbility>(root);
        move.moveSpeed = 5f;
        move.refreshTime = 0.05f;

        FlyAbility fly = Ability<FlyAbility>(root);
        fly.button = canvas.Button("FlyButton");
        fly.landButton = canvas.Button("LandButton");
        // The per-level arrays differ in length: one entry for fly, two for jump, three for sprint
        // and five damages for attack.
        fly.perLevelMultiplier = new float[] { 1f };
        fly.disableAbilityItself = false;

        JumpAbility jump = Ability<JumpAbility>(root);
        jump.button = canvas.Button("JumpButton");
        jump.perLevelMultiplier = new float[] { 1f, 1.2f };

        SprintAbility sprint = Ability<SprintAbility>(root);
        sprint.button = canvas.Button("SprintButton");
        sprint.perLevelSpeedMultipliers = new float[] { 2f, 2.5f, 3f };
        sprint.trailRenderers = new[] { Obj("Trail", root.transform, Vector3.zero).AddComponent<TrailRenderer>() };
        sprint.disableAbilityItself = false;

        AttackAbility attack = Ability<AttackAbility>(root);
        attack.button = canvas.Button("AttackButton");
        attack.trigger = p.ptc;
        attack.perLevelDamage = new float[] { 10, 15, 20, 25, 30 };
        attack.enemyHealthBar = canvas.Bar("EnemyHealthBar", 1f);

        SuperAttackAbility superAttack = Ability<SuperAttackAbility>(root);
        superAttack.button = canvas.Button("SuperAttackButton");
        superAttack.triggerCollider = p.ptc;
        superAttack.disableAbilityItself = false;

        Ability<BlockAbility>(root).button = canvas.Button("BlockButton");

        FireballAbility fireball = Ability<FireballAbility>(root);
        // These FireballAbility fields are private, so Set writes them by reflection, and each
        // name must match a field declared on FireballAbility itself.
        Set(fireball, "fireballPrefab", FireballPrefab());
        Set(fireball, "fireballStartPosition", mouth);
        Set(fireball, "fireballDamage", 20f);
        Set(fireball, "button", canvas.Button("FireballButton"));
        // The button is hidden from the start; the abilities shop built in BuildUI lists this
        // ability as buyable for 500.
        canvas.Find<Button>("FireballButton").gameObject.SetActive(false);
        fireball.refreshTime = 0.5f;

        EatAbility eat = Ability<EatAbility>(root);
        eat.button = canvas.Button("EatButton");
        eat.trigger = p.ptc;
        eat.eatBar = canvas.Bar("EatBar", 8f);
        eat.eatTime = 2f;

        GrabAbility grab = Ability<GrabAbility>(root);
        grab.button = canvas.Button("GrabButton");
        // The Image that canvas.Button added on the button's own object.
        grab.buttonImage = grab.button.GetComponent<Image>();
        grab.triggerCollider = p.ptc;
        grab.mouth = mouth;
        grab.grabSprite = Sprite("grab");
        grab.releaseSprite = Sprite("release");
        grab.feedSprite = Sprite("feed");

        SleepAbility sleep = Ability<SleepAbility>(root);
        sleep.button = canvas.Button("SleepButton");
        sleep.triggerCollider = p.ptc;
        sleep.sleepSprite = Sprite("sleep");

        // Stat sets a 1 second refresh and a starting max of 100, the first of the five per-level
        // values.
        Health health = Stat<Health>(root, 1f, 100, 120, 140, 160, 180);
        health.gameObject.AddComponent<AdsDamageCounter>();
        Stat<Satiety>(root, 1f, 100);
        Stat<Endurance>(root, 0.5f, 100, 125, 150, 175, 200);
        Stat<Sleepinness>(root, 1f, 100);
        Experience experience = Stat<Experience>(root, 1f, 100, 150, 200, 300, 400, 500, 600, 800, 1000);
        experience.levelText = canvas.Text("LevelText");

        RegenerationAbility regeneration = Ability<RegenerationAbility>(root);
        regeneration.speed = 0.5f;
        regeneration.refreshTime = 1f;

        GetAllysAbility getAllys = Ability<GetAllysAbility>(root);
        getAllys.button = canvas.Button("GetAllysButton");
        getAllys.triggerCollider = p.ptc;

        MakeChildAbility makeChild = Ability<MakeChildAbility>(root);
        makeChild.button = canvas.Button("MakeChildButton");
        makeChild.triggerCollider = p.ptc;
        // A top-level object, not under the player, and inactive from the start.
        makeChild.effectCamera = Obj("EffectCamera", null, Vector3.zero);
        makeChild.effectCamera.SetActive(false);
        makeChild.childsTimerBar = canvas.Bar("ChildsTimerBar", 1f);
        makeChild.childsPerBirth = 2;

        Open open = Ability<Open>(root);
        open.button = canvas.Button("OpenButton");
        open.trigger = p.ptc;
        open.openProgress = Sprite("open");

        Lander lander = Ability<Lander>(root);
        lander.refreshTime = 1f;
        // Lander gets its own radius 0.3 trigger sphere on its child object, apart from the
        // player's radius 3 trigger.
        Sphere(lander.gameObject, 0.3f, true);

        CustomizeAbillity customize = Ability<CustomizeAbillity>(root);
        customize.startModel = model;
        // Three looks priced 0, 100 and 300; Look sets changeModel only for the blue one, the one
        // given a model prefab.
        customize.customizable = new[]
        {
            Look(0, Mat("green", Color.green), null),
            Look(100, Mat("red", Color.red), null),
            Look(300, Mat("blue", Color.blue), ModelPrefab())
        };
        return p;
    }

    void BuildUI()
    {
        // Hidden at start; GameManager.ButtonShop switches it on and off.
        canvas.Button("ShopButton").gameObject.SetActive(false);
        canvas.Bar("ProgressBar", 1f);
        canvas.Image("ProgressBarIcon");
        // Both faders start fully transparent, one black and one white.
        canvas.Image("FadeScreen").color = new Color(0, 0, 0, 0);
        canvas.Image("DamageFader").color = new Color(1, 1, 1, 0);
        canvas.Text("InfoText");
        canvas.Obj("LoseScreen").SetActive(false);

        // The Find calls below succeed because these names were just created as direct children of
        // the canvas root.
        UIController ui = canvas.Obj("UIController").AddComponent<UIController>();
        ui.moneyCounters = new[] { canvas.Text("MoneyText"), canvas.Text("ShopMoneyText") };
        ui.statsUpgrades = new StatUpgrade[0];
        ui.fadeScreen = canvas.Find<Image>("FadeScreen");
        ui.damageFader = canvas.Find<Image>("DamageFader");
        ui.progressBar = canvas.Find<StatBar>("ProgressBar");
        ui.progressBarIcon = canvas.Find<Image>("ProgressBarIcon");

        MoneyInfo moneyInfo = canvas.Obj("MoneyInfo").AddComponent<MoneyInfo>();
        moneyInfo.infoText = canvas.Text("MoneyInfoText");

        // The shops come after the player, whose abilities they switch off in their Awake.
        Transform shops = Obj("Shops", null, Vector3.zero).transform;

        // The ability shop: four upgradable abilities and the fireball to buy, levels per skin.
        AbilitiesShop shop = Obj("AbilitiesShop", shops, Vector3.zero).AddComponent<AbilitiesShop>();
        // Each upgrade has four prices; Health, for one, has five max values, the starting one
        // plus four more. GetComponentInChildren reaches each ability on its child object under
        // the player.
        shop.upgradableAbilities = new[]
        {
            Upgradable(player.GetComponentInChildren<Health>(), 100, 200, 300, 400),
            Upgradable(player.GetComponentInChildren<AttackAbility>(), 100, 200, 300, 400),
            Upgradable(player.GetComponentInChildren<Endurance>(), 100, 200, 300, 400),
            Upgradable(player.GetComponentInChildren<GetAllysAbility>(), 200, 400, 800, 1600)
        };
        BuyableAbility fireball = new BuyableAbility();
        fireball.ability = player.GetComponentInChildren<FireballAbility>();
        fireball.container = canvas.Obj("FireballItem");
        fireball.price = 500;
        fireball.priceText = canvas.Text("FireballPrice");
        shop.buyableAbilities = new[] { fireball };

        SkinsShop skins = Obj("SkinsShop", shops, Vector3.zero).AddComponent<SkinsShop>();
        skins.customize = player.GetComponentInChildren<CustomizeAbillity>();
        // Three skins, as many as the looks set on CustomizeAbillity.
        skins.skins = new[] { Skin("Green", "The first look"), Skin("Red", "A red coat"), Skin("Blue", "A new body") };
        skins.pushSelectedSkinImages = new[] { canvas.Image("SelectedSkinImage") };
        GameObject list = Obj("SkinsList", shops, Vector3.zero);
        // One item object serves as the shop's templateSkin, with child objects Price, State,
        // Name, Description and Image for its fields.
        SkinShopItem item = Obj("SkinItem", list.transform, Vector3.zero).AddComponent<SkinShopItem>();
        item.priceText = Child<Text>(item.gameObject, "Price");
        item.stateText = Child<Text>(item.gameObject, "State");
        item.skinName = Child<Text>(item.gameObject, "Name");
        item.descriptionText = Child<Text>(item.gameObject, "Description");
        item.skinImage = Child<Image>(item.gameObject, "Image");
        item.selectedOutline = item.gameObject.AddComponent<Outline>();
        item.shop = skins;
        skins.templateSkin = item;
    }

    void BuildWorldItems()
    {
        // Tagged Home with a radius 2 trigger, 12 along x from the origin.
        home = Obj("Home", null, new Vector3(12, 0, 0));
        home.tag = "Home";
        home.AddComponent<home>();
        Sphere(home, 2f, true);

        // Only meat and fish get a FoodRespawner; the items sit 12 apart around the origin.
        food.Add(Food("Meat", "food", new Vector3(0, 0, 12), true));
        food.Add(Food("Fish", "food2", new Vector3(-12, 0, 12), true));
        food.Add(Food("Golden apple", "specialFood", new Vector3(12, 0, 12), false));
        water = Food("Water", "water", new Vector3(0, 0, -12), false);
        egg = Food("Egg", "egg", new Vector3(-12, 0, -12), false);
    }

    void BuildManagers()
    {
        // These lookups need the objects BuildUI made; a name absent from the canvas makes Find
        // fail.
        GameManager gameManager = Obj("GameManager", null, Vector3.zero).AddComponent<GameManager>();
        gameManager.mapMarksContainer = Obj("MapMarks", null, Vector3.zero).transform;
        gameManager.infoText = canvas.Find<Text>("InfoText");
        gameManager.loseScreen = canvas.Find<Transform>("LoseScreen").gameObject;
        gameManager.shopButton = canvas.Find<Button>("ShopButton").gameObject;

        MissionManager missions = Obj("MissionManager", null, Vector3.zero).AddComponent<MissionManager>();
        // tasks and goals are read by the same index: eat 2 times, kill 3 peaceful animals, 3
        // predators and 1 boss.
        missions.tasks = new[] { TaskType.Eat, TaskType.KillPeacefulAnimal, TaskType.KillPredator, TaskType.KillBoss };
        missions.goals = new[] { 2, 3, 3, 1 };

        Obj("AdsControl", null, Vector3.zero).AddComponent<AdsControl>();

        GamePrefabs prefabs = Obj("GamePrefabs", null, Vector3.zero).AddComponent<GamePrefabs>();
        // Bot takes health, money and experience in that order: the dragon has 50 health and gives
        // no reward.
        GameObject dragon = Bot("Dragon", "ally", Animal.Side.Neutral, MissionManager.UnitType.PeacefulAnimal, 50, 0, 0);
        Ally(dragon);
        Ability<PeacefulAbility>(dragon);
        Ability<FlyAbility>(dragon).disableAbilityItself = false;
        prefabs.allys = new[] { Prefab(dragon) };
        // dragonAdult is the same object as allys[0].
        prefabs.dragonAdult = dragon;

        // An enemy predator with 40 health that gives 20 money and 30 experience.
        GameObject wolf = Bot("Wolf", "Untagged", Animal.Side.Enemie, MissionManager.UnitType.Predator, 40, 20, 30);
        Agressive(wolf);
        Ability<PeacefulAbility>(wolf);
        GameObject deer = Bot("Stag", "Untagged", Animal.Side.Neutral, MissionManager.UnitType.PeacefulAnimal, 30, 10, 20);
        Ability<FearfulAbility>(deer);
        GameObject rabbit = Bot("Rabbit", "Untagged", Animal.Side.Neutral, MissionManager.UnitType.PeacefulAnimal, 20, 5, 10);
        Ability<PeacefulAbility>(rabbit);
        prefabs.bots = new[] { Prefab(wolf), Prefab(deer), Prefab(rabbit) };

        GameObject raptor = Bot("Raptor", "Untagged", Animal.Side.Enemie, MissionManager.UnitType.Predator, 60, 30, 50);
        Agressive(raptor);
        FireballAbility fireball = Ability<FireballAbility>(raptor);
        // FireballPrefab builds a new prefab on each call, so the raptor's is separate from the
        // player's; its damage is 5 against the player's 20.
        Set(fireball, "fireballPrefab", FireballPrefab());
        // transform.Find with a plain name looks only at direct children, which matches the Mouth
        // that Bot placed on the root.
        Set(fireball, "fireballStartPosition", raptor.transform.Find("Mouth"));
        Set(fireball, "fireballDamage", 5f);
        fireball.refreshTime = 2f;
        // The boss: 100 health, 100 money, 150 experience.
        GameObject rex = Bot("Rex", "Untagged", Animal.Side.Enemie, MissionManager.UnitType.Boss, 100, 100, 150);
        Agressive(rex);
        Ability<BossAbility>(rex);
        prefabs.dinos = new[] { Prefab(raptor), Prefab(rex) };

        GameObject cage = Obj("Cage", null, Vector3.zero);
        cage.tag = "cage";
        cage.AddComponent<MeshCollider>();
        cage.AddComponent<Cage>();
        prefabs.cage = new[] { Prefab(cage) };

        GameObject child = Bot("DragonChild", "ally", Animal.Side.Neutral, MissionManager.UnitType.PeacefulAnimal, 20, 0, 0);
        Ally(child);
        Ability<PeacefulAbility>(child);
        // GetComponentInChildren finds the PlayerTriggerCollider on the Trigger child that Bot
        // made, whose tag Ally has already set to ally.
        Ability<ChildAbility>(child).triggerCollider = child.GetComponentInChildren<PlayerTriggerCollider>();
        prefabs.childBot = Prefab(child);

        GameObject mark = Obj("MapMark", null, Vector3.zero);
        Obj("Icon", mark.transform, Vector3.zero).AddComponent<MeshRenderer>().sharedMaterial = Mat("mark", Color.white);
        prefabs.mapMark = Prefab(mark);
        prefabs.makeChildParticles = Prefab(Obj("Hearts", null, Vector3.zero));
        prefabs.childGrowUpParticles = Prefab(Obj("GrowUpSparks", null, Vector3.zero));

        BotManager bots = Obj("BotManager", null, Vector3.zero).AddComponent<BotManager>();
        // Starts empty; Program reads this list every simulated second.
        bots.bots = new List<Bot>();
        // The bots live away from the player's start, so nothing meets it unless it goes there.
        bots.maxBotDistance = 70;
        bots.allysCount = 3;
        // Eight waypoints on a circle of radius 20 around (0,0,60) lie 40 to 80 from the origin;
        // obelisks use radius 25 around the same centre, and ally points lie 80 from the origin.
        bots.wayPoints = Points("WayPoint", 8, new Vector3(0, 0, 60), 20);
        bots.obeliskPoints = Points("Obelisk", 3, new Vector3(0, 0, 60), 25);
        bots.allysPoints = Points("AllyPoint", 4, Vector3.zero, 80);
    }

    // ---- animals and items ----

    GameObject Bot(string name, string tag, Animal.Side side, MissionManager.UnitType unitType, float health, int money, int experience)
    {
        // Gives every bot the same frame: rigidbody, capsule body, a radius 2.5 trigger, model,
        // Mouth, MouthPoint, move speed 3, pathfinding, health, attack damage 5 and three looks.
        // Callers then add behaviour abilities.
        GameObject root = Obj(name, null, Vector3.zero);
        root.tag = tag;
        root.layer = AnimalLayer;
        Bot bot = root.AddComponent<Bot>();
        bot.side = side;
        bot.unitType = unitType;
        bot.money = money;
        bot.experience = experience;
        root.AddComponent<Rigidbody>();
        Body(root);
        PlayerTriggerCollider trigger = Trigger(root, 2.5f);
        GameObject model = Obj("Model", root.transform, Vector3.zero);
        model.AddComponent<MeshRenderer>().sharedMaterial = Mat(name, Color.white);
        Obj("Mouth", root.transform, new Vector3(0, 1, 0.8f));
        Obj("MouthPoint", root.transform, new Vector3(0, 0.5f, 0));

        MoveAbility move = Ability<MoveAbility>(root);
        move.moveSpeed = 3f;
        move.refreshTime = 0.05f;
        Ability<PathFindAbility>(root);
        // Added with Ability rather than Stat, so only maxValue and refreshTime are set and
        // perLevelMaxValue is left unset.
        Health h = Ability<Health>(root);
        h.maxValue = health;
        h.refreshTime = 1f;
        AttackAbility attack = Ability<AttackAbility>(root);
        attack.damage = 5f;
        attack.trigger = trigger;
        CustomizeAbillity customize = Ability<CustomizeAbillity>(root);
        customize.startModel = model;
        // All three looks cost 0 and only swap the material.
        customize.customizable = new[] { Look(0, Mat("brown", new Color(0.5f, 0.3f, 0.1f)), null), Look(0, Mat("grey", new Color(0.5f, 0.5f, 0.5f)), null), Look(0, Mat("black", Color.black), null) };
        return root;
    }

    void Agressive(GameObject bot)
    {
        AgressiveAbility agressive = Ability<AgressiveAbility>(bot);
        // The trigger is the one on the bot's Trigger child.
        agressive.triggerCollider = bot.GetComponentInChildren<PlayerTriggerCollider>();
        agressive.refreshTime = 0.5f;
    }

    void Ally(GameObject bot)
    {
        AllyAbility ally = Ability<AllyAbility>(bot);
        ally.triggerCollider = bot.GetComponentInChildren<PlayerTriggerCollider>();
        // The trigger child takes the bot's own tag, ally for both the dragon and its child.
        ally.triggerCollider.tag = bot.tag;
        ally.allyDefenseRadius = 10f;
        // 1 << 9 is 512, a mask that selects the Animal layer alone.
        ally.allyDefenseMask = 1 << AnimalLayer;
        ally.refreshTime = 0.5f;
    }

    void Body(GameObject root)
    {
        CapsuleCollider body = root.AddComponent<CapsuleCollider>();
        // Centred at y 1 with height 2, the capsule spans y 0 to 2, so its base rests on the
        // ground's top face.
        body.center = new Vector3(0, 1, 0);
        body.radius = 0.5f;
        body.height = 2f;
        root.AddComponent<Animator>();
    }

    PlayerTriggerCollider Trigger(GameObject root, float radius)
    {
        GameObject trigger = Obj("Trigger", root.transform, Vector3.zero);
        Sphere(trigger, radius, true);
        // The component sits on the child object, which is why callers reach it through
        // GetComponentInChildren.
        return trigger.AddComponent<PlayerTriggerCollider>();
    }

    GameObject Food(string name, string tag, Vector3 position, bool respawns)
    {
        GameObject item = Obj(name, null, position);
        item.tag = tag;
        Sphere(item, 0.5f, true);
        item.AddComponent<MeshRenderer>().sharedMaterial = Mat(name, Color.white);
        item.AddComponent<Rigidbody>();
        // 0.3 forward of the item's centre.
        Obj("MouthPoint", item.transform, new Vector3(0, 0, 0.3f));
        // Only items built with respawns get a FoodRespawner.
        if (respawns)
            item.AddComponent<FoodRespawner>();
        return item;
    }

    GameObject FireballPrefab()
    {
        // Each call creates and registers a new object, so every caller gets its own fireball
        // prefab.
        GameObject fireball = Obj("Fireball", null, Vector3.zero);
        fireball.AddComponent<Fireball>();
        return Prefab(fireball);
    }

    GameObject ModelPrefab()
    {
        GameObject model = Obj("BigModel", null, Vector3.zero);
        model.AddComponent<MeshRenderer>().sharedMaterial = Mat("blue", Color.blue);
        return Prefab(model);
    }

    Transform[] Points(string name, int count, Vector3 center, float radius)
    {
        Transform[] points = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            // With count 8 the step is a quarter pi; for i 2 the angle is half pi, the offset
            // (0,0,20), so with centre (0,0,60) and radius 20 WayPoint2 lands at (0,0,80).
            float angle = i * Mathf.PI * 2f / count;
            points[i] = Obj(name + i, null, center + new Vector3(Mathf.Cos(angle) * radius, 0, Mathf.Sin(angle) * radius)).transform;
        }
        return points;
    }

    UpgradableAbility Upgradable(Ability ability, params int[] prices)
    {
        // The item object goes under the canvas, named from the ability type, for example
        // HealthUpgrade.
        UpgradableAbility item = canvas.Obj(ability.GetType().Name + "Upgrade").AddComponent<UpgradableAbility>();
        item.ability = ability;
        item.levelsPrices = prices;
        // Every upgrade gets the same three-entry max and start arrays, whatever its price count.
        item.levelsMax = new[] { 4, 4, 4 };
        item.levelsStart = new[] { 0, 0, 0 };
        item.buyButton = Obj("Buy", item.transform, Vector3.zero);
        item.priceText = Child<Text>(item.gameObject, "Price");
        item.bar = Obj("Bar", item.transform, Vector3.zero).AddComponent<Bar>();
        // One bar child per price, so four prices give Level0 to Level3.
        item.bar.childsBgs = new GameObject[prices.Length];
        for (int i = 0; i < prices.Length; i++)
            item.bar.childsBgs[i] = Obj("Level" + i, item.bar.transform, Vector3.zero);
        return item;
    }

    // ---- plain helpers ----

    static GameObject Obj(string name, Transform parent, Vector3 position)
    {
        GameObject go = new GameObject(name);
        // The parent is set before localPosition, so the position is relative to the parent, or a
        // world position when the parent is null.
        go.transform.parent = parent;
        go.transform.localPosition = position;
        return go;
    }

    static T Ability<T>(GameObject animal) where T : Ability
    {
        // The component lands on a child named after its type, for example MoveAbility.
        return Obj(typeof(T).Name, animal.transform, Vector3.zero).AddComponent<T>();
    }

    static T Stat<T>(GameObject animal, float refreshTime, params float[] perLevelMaxValue) where T : StatAbility
    {
        T stat = Ability<T>(animal);
        stat.refreshTime = refreshTime;
        // At least one value is needed, since an empty list throws here; the first value becomes
        // the starting max.
        stat.maxValue = perLevelMaxValue[0];
        stat.perLevelMaxValue = perLevelMaxValue;
        return stat;
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        return Obj(name, parent.transform, Vector3.zero).AddComponent<T>();
    }

    static void Sphere(GameObject go, float radius, bool isTrigger)
    {
        SphereCollider sphere = go.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.isTrigger = isTrigger;
    }

    static GameObject Prefab(GameObject go)
    {
        // Host registers the object and the same object is returned.
        Host.MakePrefab(go);
        return go;
    }

    static Material Mat(string name, Color color)
    {
        Material material = new Material();
        material.name = name;
        material.color = color;
        return material;
    }

    static Sprite Sprite(string name)
    {
        Sprite sprite = new Sprite();
        sprite.name = name;
        return sprite;
    }

    static Customizable Look(int price, Material material, GameObject model)
    {
        Customizable look = new Customizable();
        look.price = price;
        // Every look swaps the material; changeModel is true only when a model is given.
        look.changeMaterial = true;
        look.materials = new[] { material };
        look.changeModel = model != null;
        look.model = model;
        return look;
    }

    static SkinsShop.Skin Skin(string name, string description)
    {
        SkinsShop.Skin skin = new SkinsShop.Skin();
        skin.sprite = Sprite(name);
        skin.name = name;
        skin.description = description;
        return skin;
    }

    // Private serialized fields are set as the inspector would.
    static void Set(object target, string field, object value)
    {
        // GetField with NonPublic and Instance finds only fields declared on the runtime type, not
        // private fields of base classes. An unknown name yields null, and SetValue then throws.
        target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);
    }

    /// <summary>
    /// The UI root: its objects are found again by name.
    /// </summary>
    public class Canvas
    {
        /// <summary>
        /// The root is created along with each Canvas, which happens inside BuildPlayer.
        /// </summary>
        public GameObject root = Level.Obj("Canvas", null, Vector3.zero);

        public GameObject Obj(string name)
        {
            // Every UI object becomes a direct child of root, which Find depends on.
            return Level.Obj(name, root.transform, Vector3.zero);
        }

        public T Find<T>(string name) where T : Component
        {
            // Transform.Find with a plain name searches direct children only; a missing name or a
            // missing component makes the caller fail.
            return root.transform.Find(name).GetComponent<T>();
        }

        public Text Text(string name)
        {
            return Obj(name).AddComponent<Text>();
        }

        public Image Image(string name)
        {
            return Obj(name).AddComponent<Image>();
        }

        // A button with its cooldown overlay.
        public Button Button(string name)
        {
            GameObject go = Obj(name);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            // Each button gets a Cooldown child whose btnCd points back to the button and has its
            // own Image.
            btnCd cooldown = Child<btnCd>(go, "Cooldown");
            cooldown.button = button;
            cooldown.image = cooldown.gameObject.AddComponent<Image>();
            return button;
        }

        public StatBar Bar(string name, float maxValue)
        {
            StatBar bar = Obj(name).AddComponent<StatBar>();
            // The bar's Image is added on the bar's own object.
            bar.image = bar.gameObject.AddComponent<Image>();
            bar.maxValue = maxValue;
            return bar;
        }
    }
}
