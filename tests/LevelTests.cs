/*
 * Plays each level through Game's commands and checks how it uses saved settings and how it
 * handles damage, death, points, scripted events and weapon switching. Each test calls Play, which
 * skips the tutorial offer and loads the scene. It then sends click, enter, wait and key commands
 * and reads widgets by object name. Some tests set script fields directly to reach a state
 * quickly.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Game
{
    /// <summary>
    /// Prefs saved before Play must reach the level's scripts. A saved graphics quality of 0 gives
    /// quality level 1, one above the saved value as in MenuTests, and leaves colour grading off.
    /// </summary>
    [Fact]
    public void SavedSettingsApplyInTheLevel()
    {
        Run("pref LookSensitivity 0.5", "pref PrimaryWeapon 1", "pref AimSensitivity 0.3", "pref TargetFps 30", "pref GraphicsQuality 0");
        Play("Survival");
        Assert.Equal(0.5f, GameObject.Find("Player").GetComponent<RigidbodyFirstPersonController>().mouseLook.YSensitivity);
        Assert.Equal(new[] { 0, 1, 2, 3 }, Shoot.equippedWeapons);
        Assert.True(Shown("Rifle"));
        Assert.False(Shown("Hands"));
        Assert.Equal("30", Text("AmmoText"));
        Assert.Equal(0.3f, Shoot.aimSensitivityMultiplier);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.False(GameObject.Find("PlayerInitilization").GetComponent<PlayerInitilization>().postProccessing.colorGrading.enabled);
    }

    /// <summary>
    /// Mode 1 is automatic fire and mode 2 semi-automatic. The shoot joystick is shown in modes 0
    /// and 2 but hidden in mode 1.
    /// </summary>
    [Theory]
    [InlineData(1, true, false, false)]
    [InlineData(2, false, true, true)]
    [InlineData(0, false, false, true)]
    public void TheShootingModeComesFromTheSavedSetting(int mode, bool automatic, bool semiAutomatic, bool joystick)
    {
        Run("pref AutomaticShoot " + mode);
        Play("Survival");
        Assert.Equal(automatic, Shoot.automaticShoot);
        Assert.Equal(semiAutomatic, Shoot.semiAutomaticShoot);
        Assert.Equal(joystick, Shown("ShootJoystick"));
    }

    [Fact]
    public void HealthRegeneratesOnlyAfterTheDelayWithoutDamage()
    {
        Play("Survival");
        Run("click Player TakeDamage 30");
        Assert.Equal("70", Text("HealthText"));
        // Health starts at 100, so the bar reads 70 / 100 = 0.7, checked to three decimal places.
        Assert.Equal(0.7f, GameObject.Find("HealthBar").GetComponent<Image>().fillAmount, 3);
        // The second hit restarts the wait. By now 5.8 seconds have passed since the first hit but
        // only 2.9 since the last, so health stays at 60. Another 2.2 seconds, 5.1 after the last
        // hit, bring it back to 100.
        Run("wait 2.9", "click Player TakeDamage 10", "wait 2.9");
        Assert.Equal("60", Text("HealthText"));
        Run("wait 2.2");
        Assert.Equal("100", Text("HealthText"));

        // With regeneration turned off on the Player script, health stays at 90 for the whole five
        // seconds.
        Player.regenerateHealth = false;
        Run("click Player TakeDamage 10", "wait 5");
        Assert.Equal("90", Text("HealthText"));
    }

    [Theory]
    [InlineData(16, "+0X", 0)]
    [InlineData(17, "+1X", 1)]
    public void DeathShowsTheStatisticsAndRollsACrateByWave(int wave, string cratesEarned, int crates)
    {
        Play("Survival");
        GameObject.Find("ZombieSpawnerManager").GetComponent<ZombieSpawnerManager>().wave = wave;
        Player.zombiesKilled = 10;
        Player.headShots = 9;
        // Seed 33 rolls 50 for the crate: under wave 17's 51, not under wave 16's 48.
        Random.InitState(33);
        Run("click Player TakeDamage 100");
        Assert.Equal("Kills: 10", Text("StatisticsText1"));
        // Waves shows one less than the wave reached, and on a first launch that same value
        // becomes the best score.
        Assert.Equal("Waves: " + (wave - 1), Text("StatisticsText2"));
        Assert.Equal("Best: " + (wave - 1), Text("StatisticsText3"));
        // Ten kills and nine headshots pay 6, which is saved to Money.
        Assert.Equal("+6", Text("MoneyEarnedText"));
        Assert.Equal(cratesEarned, Text("CratesEarnedText"));
        Assert.Equal(6, Pref("Money"));
        // A first launch starts with one crate, so the saved count is that crate plus any rolled
        // one.
        Assert.Equal(1 + crates, Pref("Crates"));
        Assert.True(Shown("Hands"));
        Assert.False(Shoot.enabled);

        Run("click Player TakeDamage 100");
        Assert.Equal("0", Text("HealthText"));
    }

    [Fact]
    public void ALevelPlayerFailsAndTheTutorialAlwaysGivesOneCrate()
    {
        Play("Level1");
        Run("click Player TakeDamage 100");
        // Outside survival, the death screen shows FAILure and the headshot count in place of the
        // best score and the wave count.
        Assert.Equal("FAILure", Text("StatisticsText3"));
        Assert.Equal("Headshots: 0", Text("StatisticsText2"));

        // Crates is set to 0 first so that the single crate from the tutorial death can be
        // counted. Ten kills there still pay no money.
        Run("pref Crates 0", "click Player ReturnToMenu", "click MenuManager PlayTutorial");
        Player.zombiesKilled = 10;
        Run("click Player TakeDamage 100");
        Assert.Equal("+1X", Text("CratesEarnedText"));
        Assert.Equal("+0", Text("MoneyEarnedText"));
        Assert.Equal(1, Pref("Crates"));
    }

    [Fact]
    public void KillsInAdaptiveSurvivalGivePointsThatOpenTheBarricade()
    {
        Play("AdaptiveSurvival");
        // Entering the barricade trigger shows its price of 5 points. Trying to open it with no
        // points leaves its button up.
        Run("enter Barricade");
        Assert.Equal("5 Points", Text("PointText"));
        Run("click Player OpenBarricade");
        Assert.True(Shown("BaricadeButton"));

        for (int i = 0; i < 5; i++) Run("click Player UpdatePoints");
        Assert.Equal("5", Text("PointsText"));
        // Opening spends all 5 points, shows a -5 popup and hides the button. The barricade stays
        // for two seconds before it goes, and addPointsHolder is then empty.
        Run("click Player OpenBarricade");
        Assert.Equal("0", Text("PointsText"));
        Assert.Equal("-5", Text("SubtractPoint(Clone)"));
        Assert.False(Shown("BaricadeButton"));
        Assert.True(Shown("Barricade"));
        Run("wait 2");
        Assert.False(Shown("Barricade"));
        Assert.Empty(Player.addPointsHolder);
    }

    [Fact]
    public void KillsOutsideAdaptiveSurvivalGiveNoPoints()
    {
        Play("Survival");
        Run("click Player UpdatePoints");
        Assert.Equal(0, Player.points);
    }

    [Fact]
    public void TheScriptedStepsMoveTheObjectiveOn()
    {
        Play("Level1");
        Assert.True(Shown("Hands"));
        Assert.Equal("Open the garage", Text("ObjectiveText"));
        Run("enter GarageEvent");
        Assert.True(Shown("OpenGarageButton"));
        Run("exit GarageEvent");
        Assert.False(Shown("OpenGarageButton"));
        // Opening the garage turns off the door's collider, removes the trigger and sets the next
        // objective.
        Run("enter GarageEvent", "click Player OpenGarage");
        Assert.False(GameObject.Find("GarageDoor").GetComponent<BoxCollider>().enabled);
        Assert.False(Shown("GarageEvent"));
        Assert.Equal("Take the shotgun", Text("ObjectiveText"));

        // Picking up the shotgun puts weapon 4 in slot 1, selects that slot and shows the shoot
        // button.
        Run("enter WeaponEvent", "click Player PickupWeapon");
        Assert.Equal(4, Shoot.equippedWeapons[1]);
        Assert.Equal(1, Shoot.currentWeaponSlot);
        Assert.True(Shown("Shotgun"));
        Assert.True(Shown("ShootButton"));
        Assert.False(Shown("PickupWeaponButton"));
        Assert.Equal("Take the ladder", Text("ObjectiveText"));

        // Carrying the ladder shows the hands and hides the switch button. Entering
        // DropLadderEvent drops the ladder and brings back the shotgun and the button.
        Run("enter LadderEvent", "click Player PickUpLadder true");
        Assert.True(Shown("Ladder"));
        Assert.True(Shown("Hands"));
        Assert.False(Shown("SwitchWeaponButton"));
        Run("enter DropLadderEvent");
        Assert.False(Shown("Ladder"));
        Assert.True(Shown("DroppedLadder"));
        Assert.True(Shown("Shotgun"));
        Assert.True(Shown("SwitchWeaponButton"));

        Run("enter HelpEvent", "click Player CallForHelp");
        Assert.True(Shown("Radio"));
        Assert.False(Shown("HelpEvent"));
        Assert.Equal("Climb onto the roof", Text("ObjectiveText"));
        Run("enter RoofEvent");
        Assert.Equal("Wait for the helicopter", Text("ObjectiveText"));
        Run("enter DefendEvent");
        Assert.True(Shown("Horde"));
        Assert.Equal("HOLD OFF THE HORDE", Text("ObjectiveText"));
        Run("wait 10");
        Assert.Equal("Get to the helicopter", Text("ObjectiveText"));
    }

    [Fact]
    public void TheSwitchButtonCyclesSlotsOneToThree()
    {
        Play("Survival");
        // One press from the start shows the pistol with its 12 rounds. Two more reach the SMG,
        // and the knife is not shown.
        Run("click Player NextWeapon");
        Assert.True(Shown("Pistol"));
        Assert.Equal("12", Text("AmmoText"));
        Run("click Player NextWeapon", "click Player NextWeapon");
        Assert.True(Shown("Smg"));
        Assert.False(Shown("Knife"));
    }

    [Fact]
    public void ResetAndReturnGoThroughAnAdAndKeepWhatTheLevelEarned()
    {
        Play("AdaptiveSurvival");
        Run("click Player TakeDamage 100", "click Player ResetLevel");
        Assert.Contains("[ad]", output.ToString());
        Assert.Equal("AdaptiveSurvival", Scene);
        Assert.Equal("100", Text("HealthText"));
        // Back in the menu, the crate count and best score include what this run saved.
        Run("click Player ReturnToMenu");
        Assert.Equal("2", Text("CrateAmountText"));
        Assert.Equal("Best: 39", Text("HighScoreText"));
    }

    [Fact]
    public void KeyJKeepsWhatIsSavedOutsideADevelopmentBuild()
    {
        Play("Survival");
        Run("key J");
        Assert.True(PlayerPrefs.HasKey("FirstTimeSetup"));
    }
}
