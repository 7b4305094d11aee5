// Test helper: every test starts from a reset engine, empty PlayerPrefs and the start's scene.
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>Builds the scene on a reset engine and plays the commands, as the start does.</summary>
    public static GameController Start(string commands = "wait 3", int seed = 1)
    {
        Engine.Reset(seed);
        CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        LocalizationManager.instance = null;
        var gc = SceneBuilder.Build();
        Run(commands);
        return gc;
    }

    public static void Run(string commands) => Commands.Run(new StringReader(commands));

    public static string Text(string objectName) => GameObject.Find(objectName).GetComponent<tk2dTextMesh>().text;
}

public static class Race
{
    /// <summary>From the garage: Play, a mode, a location, then the loading; returns the race.</summary>
    public static Game Start(int mode, int location, string before = "", int seed = 1) =>
        From(Play.Start("wait 4\n" + before, seed), mode, location);

    /// <summary>From the garage as it is now: Play, a mode, a location, then the loading.</summary>
    public static Game From(GameController gc, int mode, int location)
    {
        Play.Run($"click Garage(Clone) StartGame\nwait 0.7\nclick Garage(Clone) SetGameMode{mode}\nwait 0.7\nclick Garage(Clone) SetLocation{location + 1}\nwait 3");
        return gc.gameScript;
    }

    public static PlayerCarLow Car
    {
        get
        {
            foreach (Transform child in GameObject.Find("Game(Clone)").transform)
                if (child.GetComponent<PlayerCarLow>() != null) return child.GetComponent<PlayerCarLow>();
            return null;
        }
    }

    public static Rigidbody Player => Car.GetComponent<Rigidbody>();

    /// <summary>A pooled traffic car, woken in a lane at a distance ahead of the player.</summary>
    public static TrafficCar Traffic(Game game, int lane, float ahead)
    {
        foreach (Transform child in game.transform)
        {
            var car = child.GetComponent<TrafficCar>();
            if (car == null || child.gameObject.activeSelf) continue;
            child.gameObject.SetActive(true);
            car.SetDirection(lane);
            child.position = new Vector3(-4.5f + 3 * lane, 0.1f, Player.transform.position.z + ahead);
            return car;
        }
        return null;
    }
}
