/*
 * Drives the garage through Play command scripts and checks the results against GameController
 * fields, scene objects and saved PlayerPrefs keys. The commands are clicks and toggles on named
 * objects, waits, and mouse and key input. The areas covered are car browsing, buying, paint,
 * rims, upgrades, settings and the mode and location menus. Prices, car count and upgrade limits
 * are asserted as literal numbers, so changing that game data means changing these tests.
 */
using UnityEngine;
using Xunit;

public class GarageTests
{
    /// <summary>
    /// Coins are set only after the 4-second start-up wait, and the GameController's garage script
    /// is returned so that tests can read its fields directly.
    /// </summary>
    static Garage Garage(int coins = 0)
    {
        var gc = Play.Start("wait 4");
        gc.coins = coins;
        return gc.garageScript;
    }

    /// <summary>
    /// In Unity GameObject.Find returns only active objects, so this stands for "is shown".
    /// </summary>
    static bool Active(string name) => GameObject.Find(name) != null;

    [Fact]
    public void BrowsingLoadsEachCarHidesTheArrowsAtTheEndsAndLocksUnownedCars()
    {
        var garage = Garage();
        Assert.False(Active("PreviousCar"));
        // With no wait between them, two NextCar clicks must still leave carSelected at 1, so a
        // click made while the car is changing does nothing.
        Play.Run("click Garage(Clone) NextCar\nclick Garage(Clone) NextCar\nwait 0.1");
        Assert.Equal(1, garage.carSelected);
        Assert.True(Active("GarageCar2(Clone)"));
        Assert.False(Active("GarageCar1(Clone)"));
        // The price text starts with a space: " 500$" for index 1 here and " 9000$" for index 8
        // below.
        Assert.Equal(" 500$", Play.Text("LockedPrice"));
        Assert.False(Active("btnPlay"));
        // Nine clicks from index 1 would reach 10, so asserting 9 shows that the last click, made
        // on the NextCar arrow that is now hidden, is ignored.
        for (int i = 0; i < 9; i++) Play.Run("click Garage(Clone) NextCar\nwait 0.1");
        Assert.Equal(9, garage.carSelected);
        Assert.False(Active("NextCar"));
        Assert.True(Active("PreviousCar"));
        Play.Run("click Garage(Clone) PreviousCar\nwait 0.1");
        Assert.Equal(" 9000$", Play.Text("LockedPrice"));
    }

    [Fact]
    public void DraggingTurnsTheCameraPivotAndItSpinsByItselfWhenIdle()
    {
        Garage();
        var pivot = GameObject.Find("CameraPivotY").transform;
        // The mouse is pressed at x 100 and released at 106 (6 pixels). Precision 1 rounds both
        // values to one decimal, so the pivot must read 5.0 degrees.
        Play.Run("mouse 100 100\nclick Garage(Clone) RotationClick\nwait 0.05\nmouse 106 100\nwait 0.02\nmouse up\nwait 0.1");
        Assert.Equal(5f, pivot.eulerAngles.y, 1);
        // The pivot holds still for 14 s after release and is turning by 16 s, so idle spin starts
        // somewhere in between.
        Play.Run("wait 14");
        Assert.Equal(5f, pivot.eulerAngles.y, 1);
        Play.Run("wait 2");
        Assert.NotEqual(5f, pivot.eulerAngles.y, 1);
    }

    [Fact]
    public void BuyingACarTakesItsPriceOrOpensTheNoMoneyDialog()
    {
        // 499 coins is one short of the 500 that car index 1 costs.
        var garage = Garage(499);
        // Play on an unowned car opens the buy dialog instead of the mode menu.
        Play.Run("click Garage(Clone) NextCar\nwait 0.1\nclick Garage(Clone) StartGame");
        Assert.True(Active("BuyCarDialog"));
        // The 0.3 s wait lets the dialog close before BuyCar; with 499 coins that click opens
        // NoMoneyDialog and leaves ownership unchanged.
        Play.Run("click BuyCarDialog CloseWindow\nwait 0.3\nclick Garage(Clone) BuyCar");
        Assert.False(Active("BuyCarDialog"));
        Assert.True(Active("NoMoneyDialog"));
        Assert.False(GameController.i.playerCars[1].owned);

        GameController.i.coins = 600;
        Play.Run("click Garage(Clone) BuyCar\nwait 0.5");
        // 600 − 500 = 100; both the ownership flag and the new balance are written to PlayerPrefs
        // at once.
        Assert.Equal(100, GameController.i.coins);
        Assert.Equal(1, PlayerPrefs.GetInt("playerCars[1].owned"));
        Assert.Equal(100, PlayerPrefs.GetInt("coins"));
        Assert.True(Active("btnPlay"));
        // Within 0.5 s the lock overlay has faded almost fully out.
        Assert.True(garage.lockedCarAlpha.GetAlpha() < 0.05f);
    }

    [Fact]
    public void PaintPanelOpensOnlyForAnOwnedCarAndClicksWhileSlidingAreUndone()
    {
        var garage = Garage();
        // A wheels toggle while the paint panel is still sliding in must be switched back off.
        Play.Run("toggle btnPaint Garage(Clone) PaintClick\ntoggle btnWheels Garage(Clone) WheelsClick");
        Assert.False(garage.btnWheels.IsOn);
        Play.Run("wait 1");
        Assert.True(garage.paintController.isShowed);
        // The second paint toggle closes the panel. After moving to unowned car 1, a further
        // toggle stays off and opens nothing.
        Play.Run("toggle btnPaint Garage(Clone) PaintClick\nwait 1\nclick Garage(Clone) NextCar\nwait 0.1\ntoggle btnPaint Garage(Clone) PaintClick\nwait 1");
        Assert.False(garage.btnPaint.IsOn);
        Assert.False(garage.paintController.isShowed);
    }

    [Fact]
    public void EachPartTogglePaintsItsOwnPartWithOwnedColoursAndSavesThem()
    {
        var garage = Garage();
        var paint = (PaintController)garage.paintController;
        // The facility toggle swaps the shown palette from palette1 to palette2, so each body part
        // has its own palette.
        Play.Run("toggle btnPaint Garage(Clone) PaintClick\nwait 1\ntoggle btnFacility PaintPanel FacilityClick\nwait 1");
        Assert.True(paint.palette2.isShowed);
        Assert.False(paint.palette1.isShowed);
        // Ownership is set directly so that setColor applies the colour instead of opening a
        // purchase.
        GameController.i.palette2Owned[3] = true;
        Play.Run("click Palette2_3 setColor\ntoggle btnRimsColor PaintPanel RimsClick\nwait 1");
        Assert.True(paint.palette4.isShowed);
        Assert.False(paint.palette2.isShowed);
        GameController.i.palette4Owned[2] = true;
        Play.Run("click Palette4_2 setColor");

        var car = GameObject.Find("GarageCar1(Clone)").GetComponent<PlayerCar>();
        // The stub Color has no Equals override, so these compare field by field with no
        // tolerance: the palette entries must hold exactly these floats.
        Color blue = new Color(0.1f, 0.3f, 0.8f), red = new Color(0.8f, 0.1f, 0.1f);
        Assert.Equal(blue, car.carBody2.material.color);
        // Only the second body part is painted; the main body keeps white.
        Assert.Equal(Color.white, car.carBody.material.color);
        foreach (Transform set in car.transform)
            if (set.name.StartsWith("wheel_set"))
                foreach (Transform rim in set) Assert.Equal(red, rim.GetComponent<Renderer>().material.color);
        // Colours are saved per car and per channel, and the selected entry is saved per palette,
        // here palette4 index 2.
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("playerCars[0].colorBody2.b"), 4);
        Assert.Equal(2, PlayerPrefs.GetInt("playerCars[0].palette4Selected"));
    }

    [Fact]
    public void AnUnownedColourIsBoughtIntoThePaletteOfTheChosenPart()
    {
        Garage(100);
        // The window toggle makes palette3 the target; its entry 5 is unowned, so the click opens
        // the buy dialog priced " 150$".
        Play.Run("toggle btnPaint Garage(Clone) PaintClick\nwait 1\ntoggle btnWindow PaintPanel WindowClick\nwait 1\nclick Palette3_5 setColor");
        Assert.Equal(" 150$", Play.Text("BuyColorDialogPrice"));
        Play.Run("click Garage(Clone) ConfirmBuyColor\nwait 0.5");
        Assert.True(Active("NoMoneyDialog"));
        Assert.False(GameController.i.palette3Owned[5]);

        GameController.i.coins = 200;
        // The second attempt clicks the colour again without closing NoMoneyDialog. 200 − 150
        // leaves 50 coins.
        Play.Run("click Palette3_5 setColor\nclick Garage(Clone) ConfirmBuyColor\nwait 0.5");
        Assert.Equal(50, GameController.i.coins);
        Assert.True(GameController.i.palette3Owned[5]);
        // Only the palette of the chosen part gains entry 5; the same index in palette1 stays
        // unowned.
        Assert.False(GameController.i.palette1Owned[5]);
        Assert.Equal(1, PlayerPrefs.GetInt("palette3Owned[5]"));
        Assert.False(Active("BuyColorDialog"));
        // The entry's color_locked child is hidden once it is bought.
        Assert.False(GameObject.Find("Palette3_5").transform.FindChild("color_locked").gameObject.activeSelf);
    }

    [Fact]
    public void OwnedRimsAreFittedAndUnownedOnesBought()
    {
        var garage = Garage(100);
        Play.Run("toggle btnWheels Garage(Clone) WheelsClick\nwait 1\nclick Rims2 setColor");
        Assert.True(garage.rimsController.isShowed);
        // Rims2 costs " 100$". After that buy 0 coins are left, so the Rims3 purchase must fail.
        Assert.Equal(" 100$", Play.Text("BuyRimsDialogPrice"));
        Play.Run("click Garage(Clone) ConfirmBuyRims\nwait 0.5\nclick Rims3 setColor\nclick Garage(Clone) ConfirmBuyRims\nwait 0.5");
        Assert.True(Active("NoMoneyDialog"));
        Assert.False(GameController.i.rimsOwned[2]);
        // rimsOwned is indexed from 0, so Rims2 is index 1 and Rims3 is index 2.
        Assert.True(GameController.i.rimsOwned[1]);

        // Clicking owned Rims2 fits it. It enables wheel_set_2, hides wheel_set_1 and saves
        // rimsSelected as 2, the rims number rather than the array index.
        Play.Run("click Rims2 setColor");
        var car = GameObject.Find("GarageCar1(Clone)").transform;
        Assert.True(car.FindChild("wheel_set_2").gameObject.activeSelf);
        Assert.False(car.FindChild("wheel_set_1").gameObject.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("playerCars[0].rimsSelected"));
        // The selected rims icon is drawn at full alpha and the others at 0.5.
        Assert.Equal(1f, GameObject.Find("Rims2").transform.GetChild(0).GetComponent<tk2dSprite>().color.a);
        Assert.Equal(0.5f, GameObject.Find("Rims1").transform.GetChild(0).GetComponent<tk2dSprite>().color.a);
    }

    [Fact]
    public void UpgradesBuyOneLevelGrowTheBarAndStopAtTheCarsLimit()
    {
        var garage = Garage(5000);
        var upgrade = (UpgradeController)garage.upgradeController;
        Play.Run("toggle btnUpgrade Garage(Clone) UpgradeClick\nwait 1\nclick UpgradePanel UpgradeSpeed\nwait 0.5");
        Assert.True(upgrade.statsController.isShowed);
        // The first speed level costs 50 (5000 → 4950), and the next level is shown as "100$".
        Assert.Equal(4950, GameController.i.coins);
        Assert.Equal(1, PlayerPrefs.GetInt("playerCars[0].upgradeSpeed"));
        Assert.Equal("100$", Play.Text("SpeedPrice"));
        // At level 1 the bar's x scale is 2/20 = 0.1, compared to four decimals.
        Assert.Equal(2f / 20, upgrade.speedProgress.scale.x, 4);

        // Nine more clicks reach level 10, the limit for car 0, where the price reads "MAX." and
        // an eleventh click changes nothing.
        for (int i = 0; i < 9; i++) Play.Run("click UpgradePanel UpgradeSpeed");
        Assert.Equal("MAX.", Play.Text("SpeedPrice"));
        Assert.Equal(10, GameController.i.playerCars[0].upgradeSpeed);
        Play.Run("click UpgradePanel UpgradeSpeed");
        Assert.Equal(10, GameController.i.playerCars[0].upgradeSpeed);

        GameController.i.coins = 10;
        // With 10 coins a braking upgrade opens NoMoneyDialog and the level stays 0.
        Play.Run("click NoMoneyDialog CloseWindow\nwait 0.3\nclick UpgradePanel UpgradeBraking");
        Assert.True(Active("NoMoneyDialog"));
        Assert.Equal(0, GameController.i.playerCars[0].upgradeBraking);
    }

    [Fact]
    public void SettingsPauseSwitchMusicAndSoundsCycleOptionsAndSaveOnEscape()
    {
        var gc = Play.Start("wait 4\nclick Garage(Clone) OpenSettings\nwait 0.5");
        Assert.True(gc.gamePaused);
        // Music off stops the controller's AudioSource, and sounds off deactivates fabricPrefab.
        Play.Run("click Settings MusicClick\nclick Settings SoundsClick\nclick Settings SteerPrevious\nclick Settings AccNext");
        Assert.False(gc.GetComponent<AudioSource>().isPlaying);
        Assert.False(gc.fabricPrefab.activeSelf);
        // Steering reads "5" after Previous and "1" after one Next, so the range is 1 to 5 and
        // wraps at both ends: the start value 1 steps back to 5, and 5 steps on to 1.
        Assert.Equal("5", Play.Text("Steering"));
        // Acceleration has two values: one Next gives "automatic" and another gives "manual"
        // again.
        Assert.Equal("automatic", Play.Text("Acceleration"));
        Play.Run("click Settings SteerNext\nclick Settings AccNext\nclick Settings MusicClick");
        Assert.Equal("1", Play.Text("Steering"));
        Assert.Equal("manual", Play.Text("Acceleration"));
        Assert.True(gc.GetComponent<AudioSource>().isPlaying);

        // Escape closes settings, unpauses and saves the switches: sounds off (0) and music,
        // switched back on, as 1.
        Play.Run("key Escape\nwait 0.5");
        Assert.False(gc.gamePaused);
        Assert.False(Active("Settings"));
        Assert.True(Active("Garage(Clone)"));
        Assert.Equal(0, PlayerPrefs.GetInt("sounds"));
        Assert.Equal(1, PlayerPrefs.GetInt("music"));
    }

    [Fact]
    public void PlayOpensTheMenusBackStepsBackAndALocationStartsTheRace()
    {
        var garage = Garage();
        Play.Run("click Garage(Clone) StartGame\nwait 0.6");
        Assert.True(garage.UIGameMode.isShowed);
        // The background is fading toward 0.8 and is past 0.7 after 0.6 s.
        Assert.True(garage.spriteBG.GetAlpha() > 0.7f);
        Play.Run("click Garage(Clone) SetGameMode2\nwait 0.6");
        Assert.True(garage.UIGameLocation.isShowed);
        Assert.False(garage.UIGameMode.isShowed);
        Play.Run("click Garage(Clone) Back\nwait 0.6");
        Assert.True(garage.UIGameMode.isShowed);
        // Escape on the top menu closes it and clears the background without asking to quit.
        Play.Run("key Escape\nwait 0.6");
        Assert.False(garage.UIGameMode.isShowed);
        Assert.Equal(0f, garage.spriteBG.GetAlpha());
        Assert.False(Engine.QuitRequested);
        // Escape from the location menu steps back one level to the mode menu, like Back.
        Play.Run("click Garage(Clone) StartGame\nwait 0.1\nclick Garage(Clone) SetGameMode1\nwait 0.6\nkey Escape\nwait 0.6");
        Assert.True(garage.UIGameMode.isShowed);
        Play.Run("key Escape\nwait 0.6");

        // SetGameMode3 stores gameMode 3, but SetLocation3 stores gameLocation 2, since locations
        // are kept from 0.
        Play.Run("click Garage(Clone) StartGame\nwait 0.6\nclick Garage(Clone) SetGameMode3\nwait 0.6\nclick Garage(Clone) SetLocation3\nwait 0.5");
        Assert.True(Active("LoadingCamera"));
        Play.Run("wait 3");
        Assert.Equal(3, GameController.i.gameMode);
        Assert.Equal(2, GameController.i.gameLocation);
        Assert.True(Active("Game(Clone)"));
        // Car 0 races as RaceCar1(Clone), and the garage object is removed once the race loads.
        Assert.True(Active("RaceCar1(Clone)"));
        Assert.False(Active("Garage(Clone)"));

        // Returning to the garage and pressing Escape at its top level asks the engine to quit.
        Play.Run("click Game(Clone) ModeGarage\nwait 3\nkey Escape");
        Assert.True(Engine.QuitRequested);
    }
}
