/*
 * Checks game startup in three xunit tests: a first launch, a second launch that reloads a save,
 * and localized labels. Each test starts or builds the scene and advances it with script strings
 * of wait, click, toggle and quit commands. It then asserts on named scene objects, label texts,
 * the GameController and PlayerPrefs keys. The save test points PlayerPrefs at a temporary file
 * and builds the scene twice, so the second build reads what the first wrote.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartingLoadsTheGarageOnTheFirstCarAndWritesANewGame()
    {
        var gc = Play.Start("wait 1.2");
        Assert.Equal("LOADING 100%", Play.Text("LoadingText"));
        Assert.Equal(180f, gc.loadingSprite.transform.eulerAngles.z, 2);

        Play.Run("wait 0.6");
        Assert.True(GameObject.Find("Splash").activeInHierarchy);
        // After 1.2 + 0.6 + 3 = 4.8 seconds, the splash and the loading camera are gone and the
        // garage shows the first car.
        Play.Run("wait 3");
        Assert.Null(GameObject.Find("Splash"));
        Assert.Null(GameObject.Find("LoadingCamera"));
        Assert.Equal("0", Play.Text("Coins"));
        Assert.Equal("0", Play.Text("Record2"));
        var car = GameObject.Find("GarageCar1(Clone)");
        Assert.True(car.transform.FindChild("wheel_set_1").gameObject.activeSelf);
        Assert.False(car.transform.FindChild("wheel_set_2").gameObject.activeSelf);
        Assert.Equal(Color.white, car.GetComponent<PlayerCar>().carBody.material.color);
        var music = gc.GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("music0", music.clip.name);

        // A new game is written at once: car 0, rim 0 and palette-3 colour 0 are owned, index 1 of
        // each is not, and car 4 starts at speed upgrade 4.
        Assert.Equal(1, PlayerPrefs.GetInt("playerCars[0].owned"));
        Assert.Equal(0, PlayerPrefs.GetInt("playerCars[1].owned"));
        Assert.Equal(4, PlayerPrefs.GetInt("playerCars[4].upgradeSpeed"));
        Assert.Equal(1, PlayerPrefs.GetInt("rimsOwned[0]"));
        Assert.Equal(0, PlayerPrefs.GetInt("rimsOwned[1]"));
        Assert.Equal(1, PlayerPrefs.GetInt("palette3Owned[0]"));
        Assert.Equal(0, PlayerPrefs.GetInt("palette3Owned[1]"));
    }

    [Fact]
    public void ASecondStartLoadsTheSavedGame()
    {
        string file = Path.GetTempFileName();
        // Deleting the temp file leaves only its path, so no save exists when PlayerPrefs first
        // opens it.
        File.Delete(file);
        try
        {
            Engine.Reset(1);
            PlayerPrefs.Open(file);
            var gc = SceneBuilder.Build();
            Play.Run("wait 4\nclick Garage(Clone) OpenSettings\nclick Settings SteerNext\nclick Settings Close\nwait 1");
            // Saving 700 coins before the upgrade means the reload's 650 shows the speed upgrade
            // cost 50 and was stored.
            gc.coins = 700;
            gc.SaveGame();
            Play.Run("toggle btnUpgrade Garage(Clone) UpgradeClick\nwait 1\nclick UpgradePanel UpgradeSpeed\nquit");

            // Resetting and reopening the same file acts as a second launch.
            Engine.Reset(1);
            PlayerPrefs.Open(file);
            SceneBuilder.Build();
            Play.Run("wait 4");
            Assert.Equal("650", Play.Text("Coins"));
            Assert.Equal("100$", Play.Text("SpeedPrice"));
            Assert.Equal(1, GameController.i.steering);
            Assert.True(GameController.i.playerCars[0].owned);
            Assert.Equal(75f / 256f, GameController.i.playerCars[0].colorGlass.a, 4);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void LabelsShowTheirTextInTheSystemLanguageAndCase()
    {
        var culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        try
        {
            Engine.Reset(1);
            // Cleared so this build does not reuse a manager left from an earlier test.
            LocalizationManager.instance = null;
            var gc = SceneBuilder.Build();
            gc.garage.transform.FindChild("Title").GetComponent<SetLocalizedText>().StringID = "NO_SUCH_KEY";
            Play.Run("wait 4");
            Assert.Equal("LACKIEREN", Play.Text("btnPaintLabel"));
            Assert.Equal("bestleistung", Play.Text("BestScoreLabel"));
            Assert.Equal("Zurück", Play.Text("BackLabel"));
            Assert.Equal("", Play.Text("Title"));
        }
        finally
        {
            // Restored in finally so a failed assert does not leave other tests in German.
            CultureInfo.CurrentUICulture = culture;
        }
    }
}
