/*
 * Drives the main menu from a first launch and checks its screens, settings, crate shop, armory,
 * tutorial flow and ads. Buttons are pressed with click commands on MenuManager. A second Load of
 * Menu stands for opening the menu again. Seeded Random rolls and cut-down crate lists fix
 * outcomes that would otherwise hang on chance.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game
{
    /// <summary>
    /// Weapon numbers start at 1, so weapon n has its display at index n - 1.
    /// </summary>
    static string Equip(int weapon) => Menu.weaponDisplays[weapon - 1].GetComponent<SpawnDisplay>().equipText.text;

    [Fact]
    public void FirstLaunchSavesTheDefaultsAndALaterLoadKeepsWhatIsSaved()
    {
        // A first launch saves 5, 2 and 3 as owned weapons, a 0.25 look sensitivity and one crate,
        // and counts one menu opening. A reload shows saved values and counts a second opening.
        Assert.Equal(new[] { 5, 2, 3 }, Menu.unlockedWeapons);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("LookSensitivity"));
        Assert.Equal(1, Pref("MenuOpenAmount"));
        Assert.Equal("0", Text("MoneyText"));
        Assert.Equal("1", Text("CrateAmountText"));
        Assert.Equal("Best: 0", Text("HighScoreText"));

        Run("pref Money 500", "pref Highscore 7");
        Load("Menu");
        Assert.Equal("500", Text("MoneyText"));
        Assert.Equal("Best: 7", Text("HighScoreText"));
        Assert.Equal(2, Pref("MenuOpenAmount"));
        Assert.Equal(new[] { 5, 2, 3 }, Menu.unlockedWeapons);
    }

    [Fact]
    public void AWonLevelShowsTheWinScreenOnce()
    {
        // Setting the GameManager flag before the load makes the menu open on the win screen. The
        // later load, without setting it again, no longer shows it.
        GameManager.Instance.loadLevelWinScreen = true;
        Load("Menu");
        Assert.True(Shown("WinScreen"));
        Assert.False(Shown("MainMenu"));
        Run("click MenuManager ExitWinScreen");
        Assert.True(Shown("MainMenu"));
        Assert.False(Shown("WinScreen"));
        Load("Menu");
        Assert.False(Shown("WinScreen"));
    }

    [Theory]
    [InlineData("EnablelevelSelect", "LevelSelect")]
    [InlineData("EnableSurvivorSelect", "SurvivorSelect")]
    [InlineData("EnableSurvivalSelect", "SurvivalSelect")]
    [InlineData("EnableGraphics", "GraphicsMenu")]
    [InlineData("EnableArmory", "Armory")]
    [InlineData("EnableArmoryNoReset", "Armory")]
    [InlineData("EnableCrateOpen", "CrateScene(Clone)")]
    [InlineData("EnableInAppPurchasesScreen 2", "PurchaseScreenCrateOpen")]
    public void EachScreenShowsInPlaceOfTheMainMenu(string click, string screen)
    {
        // The number given to EnableInAppPurchasesScreen picks the page: 0 the main one, 1 the
        // armory one and 2 the crate one, as this and the next test show.
        Run("click MenuManager " + click);
        Assert.True(Shown(screen));
        Assert.False(Shown("MainMenu"));
    }

    [Fact]
    public void PurchaseScreenShowsOnePageAndWithAdsOffTheNoAdsButtonsReadPurchased()
    {
        Run("click MenuManager EnableInAppPurchasesScreen 1");
        Assert.True(Shown("PurchaseScreenArmory"));
        Assert.False(Shown("PurchaseScreen"));
        Assert.Equal("Remove ads", Text("NoAdsText"));

        // ToggleAds turns ads off from the first-launch state, which marks the no-ads purchase as
        // done and locks its button.
        Run("click MenuManager ToggleAds", "click MenuManager EnableInAppPurchasesScreen 0");
        Assert.True(Shown("PurchaseScreen"));
        Assert.False(Shown("PurchaseScreenArmory"));
        Assert.Equal("Purchased", Text("NoAdsText"));
        Assert.False(GameObject.Find("NoAdsButton").GetComponent<Button>().interactable);
    }

    [Theory]
    [InlineData(0, false, false, false)]
    [InlineData(1, true, false, false)]
    [InlineData(2, true, true, false)]
    [InlineData(3, true, true, true)]
    public void GraphicsQualitySetsTheEffectsAndIsSaved(int quality, bool grading, bool bloom, bool occlusion)
    {
        Run("click MenuManager SetGraphicsQuality " + quality);
        var profile = Menu.postProccessing;
        // Colour grading is on from quality 1, bloom and vignette from 2, and ambient occlusion
        // only at 3. The engine level is always one above the saved value.
        Assert.Equal(new[] { grading, bloom, occlusion, bloom }, new[] { profile.colorGrading.enabled, profile.bloom.enabled, profile.ambientOcclusion.enabled, profile.vignette.enabled });
        Assert.Equal(quality + 1, QualitySettings.GetQualityLevel());
        Assert.Equal(quality, Pref("GraphicsQuality"));
    }

    [Fact]
    public void ACrateCosts350AndShortMoneyOpensThePurchasePage()
    {
        // From 400, one crate costs 350 and leaves 50, taking the first-launch crate count from 1
        // to 2.
        Run("pref Money 400", "click MenuManager EnableCrateOpen", "click MenuManager BuyCrate");
        Assert.Equal(50, Pref("Money"));
        Assert.Equal("2", Text("CrateAmountTextOpenCrate"));

        // With 50 left, short of 350, money and crates stay as they are and the crate purchase
        // page opens instead.
        Run("click MenuManager BuyCrate");
        Assert.Equal(50, Pref("Money"));
        Assert.Equal(2, Pref("Crates"));
        Assert.True(Shown("PurchaseScreenCrateOpen"));
    }

    [Fact]
    public void TheFirstCrateUnlocksItsNewWeaponThenAnOwnedOnePaysGemsForItsRarity()
    {
        // Every rarity list is cut to the first common display, so which display a roll picks no
        // longer matters.
        Menu.crateDisplaysCommon = Menu.crateDisplaysRare = Menu.crateDisplaysEpic = new[] { Menu.crateDisplaysCommon[0] };
        Run("pref Crates 2", "click MenuManager EnableCrateOpen", "click MenuManager OpenCrate");
        Assert.Contains(1, Menu.unlockedWeapons);
        Assert.Equal(1, Pref("Crates"));
        // The first crate unlocks weapon 1, the Rifle, spends one of the two crates and counts one
        // opening.
        Assert.Equal(1, Pref("CratesOpened"));
        Assert.EndsWith(" Rifle", Text("OpenCrateWeaponText"));
        Assert.False(Shown("OpenCrateConfirmButton"));
        Run("wait 0.65");
        Assert.True(Shown("OpenCrateConfirmButton"));

        // ResetCrates clears the shown displays. The Rifle is now owned, so the next crate pays
        // gems by its rolled rarity instead: 150 common, 450 rare, 750 epic. The gems reach Money
        // only after 0.65 seconds.
        Run("click MenuManager ResetCrates");
        Assert.Empty(Menu.crateDisplayHolder);
        int money = Pref("Money");
        Run("click MenuManager OpenCrate");
        string reward = Text("OpenCrateWeaponText");
        int gems = reward.StartsWith("COMMON ") ? 150 : reward.StartsWith("RARE ") ? 450 : 750;
        Assert.EndsWith(" " + gems + " GEMS", reward);
        Assert.Equal(money, Pref("Money"));
        Run("wait 0.65");
        Assert.Equal(money + gems, Pref("Money"));
        Assert.Equal(0, Pref("FirstCrate"));

        // Both crates set at the start are used, so this third OpenCrate leaves CratesOpened at 2.
        // Leaving for the main menu clears the displays.
        Run("click MenuManager OpenCrate", "click MenuManager EnableMainMenu");
        Assert.Equal(2, Pref("CratesOpened"));
        Assert.Empty(Menu.crateDisplayHolder);
    }

    [Fact]
    public void TheArmoryEquipsOwnedWeaponsAndBuysLockedOnes()
    {
        // Weapon 5 starts equipped. The secondary page shows the owned pistol without a price,
        // while locked weapon 6 shows its 600 price on the page and in the buy menu.
        Run("click MenuManager EnableArmory");
        Assert.Equal("EQUIPPED", Equip(5));
        Run("click MenuManager SwitchArmoryClass 1");
        Assert.True(Shown("SecondaryMenu"));
        Assert.False(Shown("PrimaryMenu"));
        Assert.True(Shown("Pistol"));
        Assert.False(Shown("Price"));

        Run("pref Money 1000", "click MenuManager DisplayWeapon 6", "click MenuManager EquipWeapon 6");
        Assert.True(Shown("Price"));
        Assert.Equal("600", Text("PriceText"));
        Assert.Equal("600", Text("BuyCost"));
        // Confirming with 1000 equips weapon 6 as the secondary and leaves 1000 - 600 = 400. The
        // owned count rises from three to 4.
        Run("click BuyMenu Confirm");
        Assert.False(Shown("BuyMenu"));
        Assert.Equal(6, Pref("SecondaryWeapon"));
        Assert.Equal(400, Pref("Money"));
        Assert.Equal(4, Pref("UnlockedWeapons_Count"));
        Assert.Equal("EQUIPPED", Equip(6));

        Run("click MenuManager EquipWeapon 2");
        Assert.Equal(2, Pref("SecondaryWeapon"));
        Assert.Equal("EQUIP", Equip(6));

        Menu.unlockWeapon(6);
        Assert.Equal(4, Pref("UnlockedWeapons_Count"));

        // With only 100, equipping locked weapon 1 opens the armory purchase page and leaves the
        // secondary weapon as it was.
        Run("pref Money 100", "click MenuManager EquipWeapon 1");
        Assert.True(Shown("PurchaseScreenArmory"));
        Assert.Equal(2, Pref("SecondaryWeapon"));
    }

    [Fact]
    public void TheTutorialIsOfferedBeforeTheFirstLevel()
    {
        // Before the tutorial is done, PlayGame offers it and stays in the menu.
        // PlayGameFromTutorial then goes on to Survival.
        Run("click MenuManager PlayGame Survival");
        Assert.True(Shown("TutorialMenu"));
        Assert.Equal("Menu", Scene);
        Run("click MenuManager PlayGameFromTutorial");
        Assert.Equal("Survival", Scene);
        Assert.True(Shown("LoadingScreen"));
        Run("wait 0.1");
        Assert.False(Shown("LoadingScreen"));
    }

    [Fact]
    public void AfterTheTutorialPlayGameLoadsTheLevel()
    {
        // Playing the tutorial marks it done, so a later PlayGame loads Level1 straight away.
        Run("click MenuManager PlayTutorial");
        Assert.Equal("Tutorial", Scene);
        Assert.True(Shown("LoadingScreen"));
        Load("Menu");
        Run("click MenuManager PlayGame Level1");
        Assert.Equal("Level1", Scene);
    }

    [Fact]
    public void NormalAdsPlayMoreOftenAfterThreeMenuOpeningsAndOnlyWithAdsOn()
    {
        // Seed 1 rolls 0.25: no ad at the 10% chance, an ad at 30%.
        Random.InitState(1);
        Run("click MenuManager RequestAd");
        Assert.DoesNotContain("[ad]", output.ToString());
        // With MenuOpenAmount at 4, above three, the same seeded roll now plays an ad.
        Run("pref MenuOpenAmount 4");
        Random.InitState(1);
        Run("click MenuManager RequestAd");
        Assert.Contains("[ad]", output.ToString());

        Run("click MenuManager ToggleAds");
        output.GetStringBuilder().Clear();
        Random.InitState(1);
        Run("click MenuManager RequestAd");
        Assert.DoesNotContain("[ad]", output.ToString());
    }

    [Fact]
    public void AWatchedRewardedAdGivesACrate()
    {
        // A watched rewarded ad adds one crate to the one from the first launch.
        Run("click MenuManager FreeAd");
        Assert.Equal("2", Text("CrateAmountText"));
    }

    [Fact]
    public void ClearCacheWipesWhatIsSaved()
    {
        Run("click MenuManager ClearCache");
        Assert.False(PlayerPrefs.HasKey("FirstTimeSetup"));
        Assert.Equal(0, Pref("Money"));
    }
}
