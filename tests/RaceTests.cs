/*
 * Plays races through the Race and Play helpers, switching to Engine.Step where frame-exact timing
 * matters. It checks driving, the track, traffic, collisions, results, pause and calibration.
 * Race.Start takes the mode as the button number and the location as a 0-based index. Most traffic
 * checks take pooled cars with Race.Traffic, place them at x = −4.5 + 3 × lane, and set Rigidbody
 * velocities so a situation arises within a second.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RaceTests
{
    /// <summary>
    /// Takes the first Fabric parameter whose key pairs the name RPM, whatever it is paired with,
    /// and gives 0 before any is set.
    /// </summary>
    static float Rpm()
    {
        foreach (var p in Fabric.EventManager.Instance.Parameters)
            if (p.Key.Item2 == "RPM") return p.Value;
        return 0;
    }

    [Fact]
    public void DrivingTakesTheChosenCarThrottleBrakeAndTiltAndShowsTheHud()
    {
        var gc = Play.Start("wait 4");
        gc.palette1Owned[2] = true;
        Play.Run("toggle btnPaint Garage(Clone) PaintClick\nwait 1\nclick Palette1_2 setColor");
        var game = Race.From(gc, 1, 0);
        // Palette1 index 2 paints the race car's body the same red the garage chose, so the choice
        // carries into the race.
        Assert.Equal(new Color(0.8f, 0.1f, 0.1f), Race.Car.body.material.color);
        Play.Run("wait 1");
        // Without throttle the car cruises near 10 m/s, and the speed text reads about twice that
        // (19 to 22).
        Assert.InRange(Race.Player.velocity.z, 9.5f, 11f);
        Assert.InRange(int.Parse(Play.Text("Speed")), 19, 22);

        Play.Run("click Game(Clone) throttlePress\nwait 4");
        Assert.True(Race.Player.velocity.z > 35);
        Assert.True(Rpm() > 5000);
        Assert.Contains("Level_Tier1_Engine", Fabric.EventManager.Instance.Posted);
        Assert.NotEqual("0", Play.Text("Distance"));
        // FPS reads 60, the frame rate the Engine.Step loops here also assume (600 steps for about
        // 10 s).
        Assert.Equal("FPS 60", Play.Text("FPS"));

        Play.Run("click Game(Clone) throttlerelease\nclick Game(Clone) brakePress\nwait 0.05");
        Assert.Equal(1f, game.skidAudio.volume);
        // Braking starts skid audio at full volume and the first skid trail within 0.05 s.
        Assert.True(game.skids[0].activeTrail);
        Play.Run("wait 3");
        // After 3 s of braking the speed returns to the 9.5–11 cruise band rather than dropping to
        // zero.
        Assert.InRange(Race.Player.velocity.z, 9.5f, 11f);

        Play.Run("click Game(Clone) brakeRelease\ntilt 0.2\nwait 0.5");
        Assert.True(Race.Player.velocity.x > 1);
    }

    [Fact]
    public void AutomaticThrottleStartsAfterThreeSecondsAndSteeringScalesTilt()
    {
        // AccNext sets automatic acceleration and SteerNext moves steering from 1 to 2 before the
        // race.
        var game = Race.Start(1, 0, "click Garage(Clone) OpenSettings\nclick Settings AccNext\nclick Settings SteerNext\nclick Settings Close\nwait 1\n");
        // Automatic mode hides the throttle button, and the throttle is still off when the race
        // has just loaded.
        Assert.False(game.btnThrottle.activeSelf);
        Assert.False(game.throttle);
        Play.Run("wait 3");
        Assert.True(game.throttle);

        GameController.i.accCalibarationVal = -0.05f;
        Play.Run("tilt 0.1\nwait 0.5");
        Assert.True(Race.Player.velocity.x > 0);
        // A tilt of 0.05 against a calibration value of −0.05 must cancel to no sideways speed, to
        // one decimal.
        Play.Run("tilt 0.05\nwait 1");
        Assert.Equal(0f, Race.Player.velocity.x, 1);
    }

    [Fact]
    public void SegmentsAreAddedAheadAndRecycledBehind()
    {
        var game = Race.Start(1, 1);
        Play.Run("wait 30");
        var segments = new List<Segment>();
        foreach (Transform child in game.transform)
            if (child.gameObject.activeSelf && child.GetComponent<Segment>() != null) segments.Add(child.GetComponent<Segment>());
        // After 30 s of location 1, 4 to 10 segments are active. None of them lies more than 30
        // units behind the camera, and one has reached z 300 or beyond.
        Assert.InRange(segments.Count, 4, 10);
        foreach (var s in segments)
        {
            Assert.True(s.transform.position.z >= game.cameraTransform.position.z - 30);
            Assert.False(s.objHillLeft.activeSelf || s.objHouseLeft.activeSelf || s.objHillRight.activeSelf || s.objHouseRight.activeSelf);
            // Hills and houses stay off on both sides, and a river shows on both sides or on
            // neither.
            Assert.Equal(s.objRiverLeft.activeSelf, s.objRiverRight.activeSelf);
        }
        Assert.Contains(segments, s => s.transform.position.z >= 300);
        var decor = new List<bool>();
        foreach (var s in segments)
            foreach (Transform biome in s.transform)
                if (biome.gameObject.activeSelf && biome.FindChild("Windmill") != null) decor.Add(biome.FindChild("Windmill").gameObject.activeSelf);
        Assert.Contains(true, decor);
        // Windmills are shown in some active biomes and hidden in others.
        Assert.Contains(false, decor);
        Assert.Equal(game.borderColor[1], game.borderSprite[0].color);
        Assert.False(game.dustParticles.activeSelf);
    }

    [Fact]
    public void DesertRaisesDustAndSnowFallsInTheSnow()
    {
        Assert.True(Race.Start(1, 2).dustParticles.activeSelf);
        // Each Race.Start resets the engine, so the desert run (location 2) and the snow run
        // (location 3) do not share state.
        var game = Race.Start(1, 3);
        Assert.True(game.snowParticles.activeSelf);
        Assert.Equal(Color.white, game.borderSprite[1].color);
    }

    [Fact]
    public void TrafficComesInOtherLanesEachTimeAndOncomingInTheLeftLanesOfModeTwo()
    {
        var game = Race.Start(2, 0);
        var seen = new Dictionary<TrafficCar, float>();
        int lastLane = -1, spawns = 0;
        // 600 frames, about 10 s at 60 steps per second.
        for (int f = 0; f < 600; f++)
        {
            Engine.Step();
            foreach (Transform child in game.transform)
            {
                var car = child.GetComponent<TrafficCar>();
                // Each car is counted once, the first time it is seen active, so a car reused from
                // the pool later is not counted again.
                if (car == null || !child.gameObject.activeSelf || seen.ContainsKey(car)) continue;
                seen[car] = child.position.z;
                Assert.NotEqual(lastLane, car.lane);
                lastLane = car.lane;
                spawns++;
                // Lanes 0 and 1 are oncoming, with direction −1 and turned 180 degrees; lanes 2
                // and 3 run forward with direction 1 and 0 degrees.
                Assert.Equal(car.lane < 2 ? -1 : 1, car.direction);
                Assert.Equal(car.lane < 2 ? 180f : 0f, child.eulerAngles.y, 1);
            }
        }
        Assert.InRange(spawns, 5, 15);
    }

    [Fact]
    public void TrafficFollowsASlowerCarOrChangesLaneAndIsRemovedBehindTheCamera()
    {
        var game = Race.Start(1, 0);
        // Both cars are in lane 2 (x 1.5): the front one 25 ahead at 15, the one behind 10 ahead
        // at 20.
        var front = Race.Traffic(game, 2, 25);
        var behind = Race.Traffic(game, 2, 10);
        front.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 15);
        behind.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 20);
        Play.Run("wait 0.3");
        Assert.True(behind.brakeLights.activeSelf);
        Play.Run("wait 3");
        // Within 3 s the follower slows to at most 0.9 × 15 + 0.1 = 13.6.
        Assert.True(behind.GetComponent<Rigidbody>().velocity.z <= front.GetComponent<Rigidbody>().velocity.z * 0.9f + 0.1f);
        front.GetComponent<Rigidbody>().velocity = Vector3.zero;
        // A stopped car placed 5 behind the player is deactivated within 4 s.
        front.transform.position = new Vector3(1.5f, 0.1f, Race.Player.transform.position.z - 5);
        Play.Run("wait 4");
        Assert.False(front.gameObject.activeSelf);

        game = Race.Start(3, 0);
        var slow = Race.Traffic(game, 3, 25);
        slow.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 15);
        // In mode 3, a car in lane 3 at 16.5 behind one at 15 signals left and moves to lane 2, x
        // 1.5, within 240 frames.
        var fast = Race.Traffic(game, 3, 8);
        fast.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 16.5f);
        bool blinked = false;
        for (int f = 0; f < 240; f++)
        {
            Engine.Step();
            blinked |= fast.blinkerLeft.activeSelf;
        }
        Assert.True(blinked);
        Assert.Equal(2, fast.lane);
        Assert.Equal(1.5f, fast.transform.position.x, 1);
    }

    [Fact]
    public void ACrashedTrafficCarShowsItsHazardLights()
    {
        var game = Race.Start(1, 0);
        var a = Race.Traffic(game, 0, 40);
        var b = Race.Traffic(game, 0, 50);
        Play.Run("wait 1");
        // Placing a 3.9 units behind b in the same lane makes both cars show both blinkers within
        // 0.1 s.
        a.transform.position = b.transform.position - new Vector3(0, 0, 3.9f);
        Play.Run("wait 0.1");
        Assert.True(a.blinkerLeft.activeSelf && a.blinkerRight.activeSelf);
        Assert.True(b.blinkerLeft.activeSelf && b.blinkerRight.activeSelf);
    }

    [Fact]
    public void PassingTrafficCloselyCountsAnOvertakeWithAPopup()
    {
        var game = Race.Start(1, 0);
        Play.Run("click Game(Clone) throttlePress\nwait 3");
        Race.Traffic(game, 1, 8).GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 15);
        // Steps frame by frame, for up to 2 s, until the overtake counter moves, so the popup can
        // be caught while it is active.
        for (int f = 0; f < 120 && game.iOvertakes == 0; f++) Engine.Step();
        Assert.Contains(game.scoreFade, p => p.activeSelf);
        Play.Run("wait 1");
        Assert.Equal(1, game.iOvertakes);
        Assert.Equal("1", Play.Text("Overtakes"));
    }

    [Fact]
    public void AHeadOnHitEndsTheRunAndTheResultsPayCoinsAndKeepTheRecord()
    {
        var game = Race.Start(1, 0);
        Play.Run("click Game(Clone) throttlePress\nwait 3");
        var side = Race.Traffic(game, 0, 30);
        var front = Race.Traffic(game, 3, 30);
        Play.Run("wait 0.6");
        // A car placed 1.7 to the player's side plays carHit1 but does not end the run.
        side.transform.position = Race.Player.transform.position + new Vector3(-1.7f, 0, 0);
        Play.Run("wait 0.1");
        Assert.False(Race.Car.gameOver);
        Assert.Same(game.carHit1, Race.Car.GetComponent<AudioSource>().lastOneShot);

        // A stopped car 6 ahead is hit head-on, which ends the run with carHit2.
        front.transform.position = Race.Player.transform.position + new Vector3(0, 0, 6);
        front.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Play.Run("wait 1");
        Assert.True(Race.Car.gameOver);
        Assert.Same(game.carHit2, Race.Car.GetComponent<AudioSource>().lastOneShot);
        Assert.False(game.btnPause.activeSelf);
        Play.Run("wait 5");
        // The result distance is round(distanceTraveledUI × 2 / 100), and the coins are
        // (int)(distance × 0.353), so 400 gives 141. PlayerPrefs starts empty, so the saved coins
        // equal the payout.
        int distance = Mathf.RoundToInt(game.distanceTraveledUI * 2 / 100);
        Assert.Equal("" + distance, Play.Text("ResultDistance"));
        Assert.Equal("" + (int)(distance * 0.353f), Play.Text("ResultCoins"));
        Assert.Equal((int)(distance * 0.353f), PlayerPrefs.GetInt("coins"));
        // Mode button 1 saves its record as bestScoreMode0.
        Assert.Equal(distance, PlayerPrefs.GetInt("bestScoreMode0"));
        Assert.True(GameObject.Find("BestScoreBadge").activeSelf);

        Play.Run("click Game(Clone) PauseGame");
        // After game over PauseGame no longer pauses.
        Assert.False(GameController.i.gamePaused);
        Play.Run("click Game(Clone) RestartGame\nwait 3");
        // Restart builds a new Game script but keeps mode 1.
        Assert.NotSame(game, GameController.i.gameScript);
        Assert.False(Race.Car.gameOver);
        Assert.Equal(1, GameController.i.gameMode);
        Play.Run("click Game(Clone) ModeGarage\nwait 4");
        Assert.Equal("" + distance, Play.Text("Record0"));
        Assert.Equal("" + (int)(distance * 0.353f), Play.Text("Coins"));
    }

    [Fact]
    public void TimeTrialCountsDownAndEndsWithATimeBonus()
    {
        Race.Start(3, 0);
        Play.Run("wait 1");
        // The timer reads 60 one second in and 0 after 60.5 s more. The results then show a time
        // bonus in the opposite-lane slot, and the record is saved for mode 3 as bestScoreMode2.
        Assert.Equal("60", Play.Text("TimeLeft"));
        Play.Run("wait 60.5");
        Assert.Equal("0", Play.Text("TimeLeft"));
        Play.Run("wait 5");
        Assert.Equal("Time bonus", Play.Text("ResultOppositeLaneLabel"));
        Assert.NotEqual("0", Play.Text("ResultOppositeLane"));
        Assert.True(GameController.i.bestScoreMode2 > 0);
    }

    [Fact]
    public void PausingOpensTheSettingsAndFreezesTheCarsUntilClosed()
    {
        var game = Race.Start(1, 0);
        Play.Run("resume\nwait 1");
        Assert.False(GameController.i.gamePaused);
        Play.Run("key Escape\nwait 1");
        Assert.True(GameController.i.gamePaused);
        Assert.True(GameObject.Find("Settings").activeSelf);
        Assert.True(game.btnQuit.gameObject.activeSelf && game.btnCalibrate.gameObject.activeSelf);
        Assert.True(game.darkBG.gameObject.activeSelf);
        float frozen = Race.Player.transform.position.z;
        Play.Run("wait 1");
        // While paused the player's position does not change at all.
        Assert.Equal(frozen, Race.Player.transform.position.z);
        Play.Run("click Settings Close\nwait 1");
        Assert.False(GameController.i.gamePaused);
        Assert.False(game.darkBG.gameObject.activeSelf);
        // After Close the car covers more than 5 units in one second.
        Assert.True(Race.Player.transform.position.z > frozen + 5);

        // The engine's pause command also sets gamePaused.
        Play.Run("pause\nwait 0.5");
        Assert.True(GameController.i.gamePaused);
    }

    [Fact]
    public void CalibrationTakesTheMeanTiltAndBlocksInputMeanwhile()
    {
        var game = Race.Start(1, 0);
        Play.Run("click Game(Clone) PauseGame\nwait 0.5\ntilt 0.2\nclick Game(Clone) Calibrate\nwait 1");
        Assert.Equal("CALIBRATING", game.calibratingText.text.ToUpper());
        Play.Run("key Escape\nwait 0.5");
        // Escape while calibrating leaves Settings open, since input is blocked.
        Assert.True(GameObject.Find("Settings").activeSelf);
        Play.Run("wait 2");
        Assert.Equal("Calibrated", game.calibratingText.text);
        // The stored value is the held tilt negated: 0.2 gives −0.2, to three decimals.
        Assert.Equal(-0.2f, GameController.i.accCalibarationVal, 3);
        Play.Run("wait 2");
        Assert.False(game.calibratingWindow.activeSelf);
        // About 2 s after "Calibrated" the window closes and input is unblocked.
        Assert.False(GameController.i.blockedInput);
    }
}
