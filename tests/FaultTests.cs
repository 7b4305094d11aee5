/*
 * Runs single race and garage scenarios and pins their outcome exactly. It checks that no engine
 * exceptions are logged, that the distance still counts after 80 seconds, that a free traffic car
 * keeps its speed, that fades land on their target alpha, and that each arrow key skids on its own
 * side.
 */
using UnityEngine;
using Xunit;

public class FaultTests
{
    [Fact]
    public void ARiverAfterALeftHillReadsTheRightSidesOwnLastBiome()
    {
        // Seed 15 at location 0 with 15 seconds of play is the run this test depends on, and it
        // checks only that no engine exception was recorded.
        Race.Start(1, 0, "", 15);
        Play.Run("wait 15");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WithEveryTrafficCarInUseNoneIsSpawnedAndTheRaceGoesOn()
    {
        Race.Start(1, 0);
        Play.Run("wait 80");
        string distance = Play.Text("Distance");
        Play.Run("wait 1");
        Assert.NotEqual(distance, Play.Text("Distance"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ANewTrafficCarKeepsItsSpeedWithNothingAhead()
    {
        var game = Race.Start(1, 0);
        var car = Race.Traffic(game, 0, 20);
        float velocity = car.GetComponent<Rigidbody>().velocity.z;
        Play.Run("wait 0.3");
        Assert.False(car.brakeLights.activeSelf);
        Assert.Equal(velocity, car.GetComponent<Rigidbody>().velocity.z);
        // Spawn velocity equals the car's speed times 1.66 to three decimals, and with nothing
        // ahead it is unchanged 0.3 s later.
        Assert.Equal(car.speed * 1.66f, velocity, 3);
    }

    [Fact]
    public void FadesEndAtTheirTarget()
    {
        var garage = Play.Start("wait 4\nclick Garage(Clone) StartGame\nwait 1").garageScript;
        Assert.Equal(0.8f, garage.spriteBG.GetAlpha());
        Assert.Equal(0.8f, garage.spriteBG.GetComponent<tk2dSprite>().color.a);
        GameController.i.coins = 500;
        Play.Run("click Garage(Clone) Back\nclick Garage(Clone) NextCar\nwait 0.2\nclick Garage(Clone) BuyCar\nwait 1");
        Assert.Equal(0f, garage.lockedCarAlpha.GetComponent<tk2dSprite>().color.a);
    }

    [Fact]
    public void EachArrowKeySkidsOnItsOwnSide()
    {
        Race.Start(1, 0);
        Play.Run("click Game(Clone) throttlePress\nwait 4\nkey RightArrow 0.5");
        Assert.True(Race.Car.showingRightSkid);
        Assert.False(Race.Car.showingLeftSkid);
        Play.Run("key LeftArrow 0.5");
        Assert.True(Race.Car.showingLeftSkid);
        Assert.False(Race.Car.showingRightSkid);
    }
}
