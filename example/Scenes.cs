// The scenes, built in code as the scene files would hold them. Names, costs and ammunition are
// placeholder data, and art is left out.
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Fills Engine.scenes with one builder per scene; each builder makes the scene's objects in code
/// and links them into the scripts' fields before the load wakes them.
/// </summary>
public static class Scenes
{
    // Weapon ids start at 1; class 0 is primary, 1 secondary, 2 melee.
    static readonly string[] weaponNames = { "Rifle", "Pistol", "Knife", "Shotgun", "Smg", "Revolver" };
    /// <summary>
    /// Costs and classes run parallel to weaponNames, indexed by id minus one: the Shotgun, id 4,
    /// costs weaponCosts[3] = 800 and has class 0.
    /// </summary>
    static readonly int[] weaponCosts = { 1200, 300, 200, 800, 1500, 600 };
    static readonly int[] weaponClasses = { 0, 1, 2, 0, 0, 1 };
    /// <summary>
    /// Ammunition is indexed by the id itself, with index 0 for empty hands, so it has one entry
    /// more than weaponNames: the Shotgun's count is ammo[4] = 8.
    /// </summary>
    static readonly int[] ammo = { 0, 30, 12, 0, 8, 25, 6 };

    // The post-processing profile is an asset that the menu and the levels share.
    static readonly PostProcessingProfile profile = new PostProcessingProfile();

    /// <summary>
    /// Tutorial is the common level with tutorialNow set, and Level1 is the story level; a scene
    /// name missing here cannot be loaded.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["Tutorial"] = () => Level().tutorialNow = true;
        Engine.scenes["Level1"] = Story;
        Engine.scenes["Survival"] = Survival;
        Engine.scenes["AdaptiveSurvival"] = AdaptiveSurvival;
    }

    /// <summary>
    /// An object made inactive is not woken by the load, since Engine.Wake skips objects not active
    /// in the hierarchy; a child under an inactive parent stays asleep as well.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        var o = new GameObject(name) { tag = tag };
        if (parent) o.transform.parent = parent.transform;
        o.SetActive(active);
        return o;
    }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() =>
        Obj(name, parent, active).AddComponent<T>();

    static Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        Text label = Add<Text>(name, parent, active);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Takes the object and its children out of the scene's object list, so the load neither wakes
    /// it nor lets frames update it; it only serves as the original for copies.
    /// </summary>
    static GameObject Prefab(GameObject prefab)
    {
        Engine.Prefab(prefab);
        return prefab;
    }

    /// <summary>
    /// The name and weaponId come from the same id: CrateDisplay(4) gives ShotgunCrate with
    /// weaponId 4.
    /// </summary>
    static GameObject CrateDisplay(int weaponId)
    {
        GameObject display = Obj(weaponNames[weaponId - 1] + "Crate");
        RotateItem item = display.AddComponent<RotateItem>();
        item.weaponId = weaponId;
        item.weaponName = weaponNames[weaponId - 1];
        return Prefab(display);
    }

    /// <summary>
    /// GameManager and AdManager are made again each time the menu loads; their Awake destroys the
    /// newer copy, so only the first one lives through the loads.
    /// </summary>
    static void Menu()
    {
        GameObject game = Obj("GameManager");
        // The loading screen starts hidden under GameManager; GameManager.Loading shows it while a
        // scene loads and hides it once the load is done.
        game.AddComponent<GameManager>().loadingScreen = Label("LoadingScreen", game, "Loading...", false).gameObject;
        Obj("AdManager").AddComponent<AdManager>();

        GameObject canvas = Obj("MenuManager");
        MenuManager m = canvas.AddComponent<MenuManager>();
        // The same profile object goes to the menu and to each level's PlayerInitilization, so
        // effects switched in one scene stay switched in the other.
        m.postProccessing = profile;
        m.lights = Obj("Lights");
        m.defaultColour = Color.white;
        m.viewColour = Color.blue;
        m.equippedColour = Color.magenta;
        m.background = Obj("Background", canvas);
        m.mainMenu = Obj("MainMenu", canvas);
        m.moneyText = Label("MoneyText", m.mainMenu);
        m.crateAmountText = Label("CrateAmountText", m.mainMenu);
        m.highScoreText = Label("HighScoreText", m.mainMenu);
        // Every menu screen except the main menu and the background starts inactive.
        m.levelSelect = Obj("LevelSelect", canvas, false);
        m.survivorSelect = Obj("SurvivorSelect", canvas, false);
        m.survivalSelect = Obj("SurvivalSelect", canvas, false);
        m.winScreen = Obj("WinScreen", canvas, false);
        m.graphicsMenu = Obj("GraphicsMenu", canvas, false);
        m.tutorialMenu = Obj("TutorialMenu", canvas, false);
        m.successMenu = Obj("SuccessMenu", canvas, false);

        m.armory = Obj("Armory", canvas, false);
        m.armoryDropdown = Add<Dropdown>("ArmoryDropdown", m.armory);
        m.primaryMenu = Obj("PrimaryMenu", m.armory);
        m.secondaryMenu = Obj("SecondaryMenu", m.armory);
        m.meleeMenu = Obj("MeleeMenu", m.armory);
        // The order matches the class numbers, so weaponClasses[i] picks the menu: the Revolver,
        // class 1, gets its button in SecondaryMenu.
        GameObject[] classMenus = { m.primaryMenu, m.secondaryMenu, m.meleeMenu };
        m.firstOfWeaponClass = new int[3];
        m.priceObject = Obj("Price", m.armory);
        m.priceText = Label("PriceText", m.priceObject);
        m.weaponDisplays = new GameObject[weaponNames.Length];
        m.weaponButtons = new Image[weaponNames.Length];
        for (int i = 0; i < weaponNames.Length; i++)
        {
            // Displays are built inactive and named after their weapon; index i of weaponDisplays
            // and weaponButtons holds the weapon with id i + 1.
            SpawnDisplay display = Add<SpawnDisplay>(weaponNames[i], m.armory, false);
            display.cost = weaponCosts[i];
            display.equipButton = Add<Image>("EquipButton", display.gameObject);
            display.equipText = Label("EquipText", display.equipButton.gameObject);
            m.weaponDisplays[i] = display.gameObject;
            m.weaponButtons[i] = Add<Image>(weaponNames[i] + "Button", classMenus[weaponClasses[i]]);
        }
        m.buyMenu = Obj("BuyMenu", canvas, false);
        BuyConfirm buy = m.buyMenu.AddComponent<BuyConfirm>();
        buy.menuManager = m;
        // BuyConfirm writes its cost into costText from OnEnable, so costText has to be set before
        // the buy menu is first shown.
        buy.costText = Label("BuyCost", m.buyMenu);

        m.crateOpen = Obj("CrateOpen", canvas, false);
        m.buyCrateMenu = Obj("BuyCrateMenu", m.crateOpen);
        m.crateCostText = Label("CrateCostText", m.buyCrateMenu, "350");
        m.crateAmountTextOpenCrate = Label("CrateAmountTextOpenCrate", m.crateOpen);
        m.openCrateText = Label("OpenCrateText", m.crateOpen);
        m.openCrateButton = Obj("OpenCrateButton", m.crateOpen);
        m.backButtonOpenCrate = Obj("BackButtonOpenCrate", m.crateOpen);
        m.openCrateConfirmButton = Obj("OpenCrateConfirmButton", m.crateOpen, false);
        m.openCrateWeaponText = Label("OpenCrateWeaponText", m.crateOpen);
        // Crate tiers by weapon id: common holds Rifle and Pistol, rare Revolver and Knife, epic
        // Shotgun and Smg, and legendary none.
        m.crateDisplaysCommon = new[] { CrateDisplay(1), CrateDisplay(2) };
        m.crateDisplaysRare = new[] { CrateDisplay(6), CrateDisplay(3) };
        m.crateDisplaysEpic = new[] { CrateDisplay(4), CrateDisplay(5) };
        m.crateDisplaysLegendary = new GameObject[0];
        m.coinObject = Prefab(Obj("Coin"));
        // The crate scene is built inactive with its crate animator and gun holder, then taken out
        // of the scene as a prefab together with those children.
        GameObject crateScene = Obj("CrateScene", null, false);
        OpenCrateSceneInfo info = crateScene.AddComponent<OpenCrateSceneInfo>();
        info.crateAnimator = Add<Animator>("Crate", crateScene);
        info.CrateGunHolder = Obj("GunHolder", crateScene).transform;
        m.openCrateScenePrefab = Prefab(crateScene);

        m.inAppPurchasesGlobal = Obj("InAppPurchases", canvas, false);
        m.inAppPurchasesScreen = Obj("PurchaseScreen", m.inAppPurchasesGlobal);
        m.inAppPurchasesScreenArmory = Obj("PurchaseScreenArmory", m.inAppPurchasesGlobal);
        m.inAppPurchasesCrateOpen = Obj("PurchaseScreenCrateOpen", m.inAppPurchasesGlobal);
        GameObject noAds = Obj("NoAdsButton", m.inAppPurchasesGlobal, true, "NoAdsButton");
        noAds.AddComponent<Button>();
        Label("NoAdsText", noAds, "Remove ads").gameObject.tag = "NoAdsText";
    }

    /// <summary>What every level holds: the Player with its canvas, PlayerInitilization and the lights.</summary>
    static Player Level()
    {
        Obj("Lights", null, true, "Lights");
        Obj("PlayerInitilization").AddComponent<PlayerInitilization>().postProccessing = profile;

        GameObject body = Obj("Player", null, true, "Player");
        Player p = body.AddComponent<Player>();
        PlayerShoot shoot = p.playerShoot = body.AddComponent<PlayerShoot>();
        // Only the movement controller and PlayerShoot are listed to be turned off on death.
        p.disableOnDeath = new Behaviour[] { body.AddComponent<RigidbodyFirstPersonController>(), shoot };
        p.playerRb = body.AddComponent<Rigidbody>();
        body.AddComponent<BoxCollider>();
        p.playerAnimator = body.AddComponent<Animator>();
        p.hurtSource = body.AddComponent<AudioSource>();
        // Four empty hurt clips fill the slots; no sound data is loaded.
        p.maleHurt = new[] { new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip() };
        p.deathMusic = Add<AudioSource>("DeathMusic", body);
        p.playerHeadAnimator = Add<Animator>("Head", body);
        shoot.healAnimator = Add<Animator>("HealKit", body);
        p.ladder = Obj("Ladder", body, false);
        shoot.ammo = ammo;
        // weapons gets one object per ammo entry: index 0 is Hands and the only active one, and
        // index i holds weaponNames[i - 1], so weapons[id] is the object for weapon id, as
        // PlayerShoot.SwitchWeapon expects.
        shoot.weapons = new GameObject[ammo.Length];
        for (int i = 0; i < ammo.Length; i++)
        {
            shoot.weapons[i] = Obj(i == 0 ? "Hands" : weaponNames[i - 1], body, i == 0);
        }

        p.playerCanvas = Add<Canvas>("Canvas", body);
        GameObject ui = p.playerCanvas.gameObject;
        p.canvasAnimator = ui.AddComponent<Animator>();
        p.healthText = Label("HealthText", ui);
        p.healthBar = Add<Image>("HealthBar", ui);
        p.objectiveText = Label("ObjectiveText", ui, "", false);
        shoot.ammoText = Label("AmmoText", ui);
        p.shootJoystick = Obj("ShootJoystick", ui);
        shoot.shootButton = Add<Button>("ShootButton", ui);
        shoot.switchWeaponButton = Obj("SwitchWeaponButton", ui);
        p.openGarageButton = Add<Button>("OpenGarageButton", ui, false);
        p.pickupWeaponButton = Add<Button>("PickupWeaponButton", ui, false);
        p.pickupLadderButton = Add<Button>("PickupLadderButton", ui, false);
        p.callForHelpButton = Add<Button>("CallForHelpButton", ui, false);
        p.baricadeButton = Obj("BaricadeButton", ui, false);
        p.pointText = Label("PointText", p.baricadeButton);
        p.pointsIndicator = Obj("PointsIndicator", ui, false);
        p.pointsText = Label("PointsText", p.pointsIndicator);
        p.addPointsHolder = Obj("PointsHolder", ui).transform;
        // The point pop-ups are made without a parent and then taken out of the scene as prefabs.
        p.addPointsPrefab = Prefab(Label("AddPoint", null, "+1").gameObject);
        p.subtractPointPrefab = Prefab(Label("SubtractPoint", null).gameObject);

        // The game over screen, which the canvas animator brings in on death.
        GameObject gameOver = Obj("GameOver", ui);
        p.statisticsText1 = Label("StatisticsText1", gameOver);
        p.statisticsText2 = Label("StatisticsText2", gameOver);
        p.statisticsText3 = Label("StatisticsText3", gameOver);
        p.moneyEarnedText = Label("MoneyEarnedText", gameOver);
        p.cratesEarnedText = Label("CratesEarnedText", gameOver);
        return p;
    }

    /// <summary>
    /// Only a step with no previous step starts active; each later one starts inactive and becomes
    /// the previous step's nextEvent, which chains the steps: Step("WeaponEvent", ..., garage)
    /// leaves it off and sets garage.nextEvent to it.
    /// </summary>
    static PlayerEvent Step(string name, string objective, GameObject previous)
    {
        PlayerEvent step = Add<PlayerEvent>(name, null, previous == null);
        // This collider is what the enter and exit commands pass to the player's OnTriggerEnter
        // and OnTriggerExit.
        step.gameObject.AddComponent<BoxCollider>();
        step.objectiveDesc = objective;
        if (previous) previous.GetComponent<PlayerEvent>().nextEvent = step.gameObject;
        return step;
    }

    /// <summary>The story level: a chain of scripted steps, each turned on by the one before.</summary>
    static void Story()
    {
        // Slot 0 is empty hands, and the shoot and switch buttons stay hidden until the weapon
        // step, whose activate flags are set below.
        PlayerShoot shoot = Level().playerShoot;
        shoot.levelPlayer = true;
        shoot.currentWeaponSlot = 0;
        shoot.shootButton.gameObject.SetActive(false);
        shoot.switchWeaponButton.SetActive(false);
        GameObject door = Obj("GarageDoor", null, true, "GarageDoor");
        door.AddComponent<BoxCollider>();
        door.AddComponent<Animator>();

        PlayerEvent garage = Step("GarageEvent", "Open the garage", null);
        garage.openGarageDoor = true;
        PlayerEvent weapon = Step("WeaponEvent", "Take the shotgun", garage.gameObject);
        weapon.weaponPickup = true;
        // Weapon 4 is the Shotgun by weaponNames order, and weaponType 1 is PlayerShoot's primary
        // slot.
        weapon.weapon = 4;
        weapon.weaponType = 1;
        weapon.activateShootButton = true;
        weapon.activateSwitchButton = true;
        PlayerEvent ladder = Step("LadderEvent", "Take the ladder", weapon.gameObject);
        ladder.pickupLadder = true;
        PlayerEvent drop = Step("DropLadderEvent", "Put the ladder at the wall", ladder.gameObject);
        drop.dropLadder = true;
        drop.dropLadderGameObject = Obj("DroppedLadder", drop.gameObject, false);
        PlayerEvent help = Step("HelpEvent", "Call for help", drop.gameObject);
        help.callForHelp = true;
        help.objectToActivate = Obj("Radio", null, false);
        PlayerEvent roof = Step("RoofEvent", "Climb onto the roof", help.gameObject);
        roof.onCollide = true;
        PlayerEvent defend = Step("DefendEvent", "Wait for the helicopter", roof.gameObject);
        defend.activateObject = true;
        // The radio and the horde are inactive objects of their own, which their steps hold in
        // objectToActivate.
        defend.objectToActivate = Obj("Horde", null, false);
        defend.delayedObjectiveIdentifier = true;
        defend.delayedText = "Get to the helicopter";
    }

    static void Survival()
    {
        // Each survival mode gets a spawner tagged with its own name and starting at a set wave:
        // 12 here, 40 in adaptive survival.
        Obj("ZombieSpawnerManager", null, true, "ZombieSpawnerManager").AddComponent<ZombieSpawnerManager>().wave = 12;
        Level().regenerateHealth = true;
    }

    static void AdaptiveSurvival()
    {
        Obj("AdaptiveZombieSpawnerManager", null, true, "AdaptiveZombieSpawnerManager").AddComponent<AdaptiveZombieSpawnerManager>().wave = 40;
        Level().adaptiveSurvivalPlayer = true;
        // The barricade is tagged SurvivalBaricade and costs 5 points to open, with a collider
        // that the trigger commands can pass on.
        GameObject barricade = Obj("Barricade", null, true, "SurvivalBaricade");
        barricade.AddComponent<BoxCollider>();
        barricade.AddComponent<Barricade>().cost = 5;
    }
}
