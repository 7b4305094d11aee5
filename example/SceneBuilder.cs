// The host's part of the scene: Unity would load it from scene and prefab files; here it is built
// in code, with blank placeholders for the art. Prefabs sit under an inactive holder, so they never
// run; the scene objects wake once their fields are filled.
using UnityEngine;

public static class SceneBuilder
{
    public static readonly int[] CarPrice = { 0, 500, 1000, 1500, 2500, 3500, 5000, 7000, 9000, 12000 };
    public static readonly int[] RimsPrice = { 0, 100, 150, 200, 250, 300, 400, 500, 600, 800 };
    public static readonly int[] ColorPrice = { 0, 50, 75, 100, 125, 150, 200, 250 };
    static readonly Color[] PaletteColors =
    {
        Color.white, new Color(0.1f, 0.1f, 0.1f), new Color(0.8f, 0.1f, 0.1f), new Color(0.1f, 0.3f, 0.8f),
        new Color(0.1f, 0.7f, 0.2f), new Color(0.9f, 0.8f, 0.1f), new Color(0.9f, 0.5f, 0.1f), new Color(0.5f, 0.2f, 0.7f)
    };

    static Transform prefabs;

    public static int[] UpgradePrice()
    {
        var prices = new int[20];
        for (int i = 0; i < prices.Length; i++) prices[i] = 50 * (i + 1);
        return prices;
    }

    /// <summary>Builds the scene and wakes it: the game controller starts loading the garage.</summary>
    public static GameController Build()
    {
        prefabs = Obj("Prefabs", null, false).transform;

        var loading = Obj("LoadingCamera", null, false);
        loading.AddComponent<Camera>();
        var loadingSprite = Sprite("LoadingSprite", loading.transform);
        var loadingText = Text("LoadingText", loading.transform);
        loadingText.color = new Color(0.5f, 0.5f, 0.5f);

        var fabric = Obj("Fabric", null);

        var common = Obj("Common", null, false);
        var gc = common.AddComponent<GameController>();
        gc.UIManager = common.AddComponent<tk2dUIManager>();
        common.AddComponent<AudioSource>();
        gc.loadingCamera = loading;
        gc.loadingSprite = loadingSprite;
        gc.loadingTxt = loadingText;
        gc.fabricPrefab = fabric;
        gc.carPrice = CarPrice;
        gc.upgradePrice = UpgradePrice();
        gc.rimsPrice = RimsPrice;
        gc.colorPrice = ColorPrice;
        gc.musicClips = new AudioClip[5];
        for (int i = 0; i < gc.musicClips.Length; i++) gc.musicClips[i] = new AudioClip { name = "music" + i };
        gc.prefabCars = new GameObject[10];
        for (int i = 0; i < gc.prefabCars.Length; i++) gc.prefabCars[i] = GarageCar(i);
        gc.garage = Garage();
        gc.game = Game();

        loading.SetActive(true);
        common.SetActive(true);
        return gc;
    }

    static GameObject Obj(string name, Transform parent, bool active = true, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        if (!active) g.SetActive(false);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static tk2dTextMesh Text(string name, Transform parent, string text = "", float x = 0, float y = 0)
    {
        var t = Obj(name, parent, true, x, y).AddComponent<tk2dTextMesh>();
        t.text = text;
        return t;
    }

    static tk2dSprite Sprite(string name, Transform parent, bool active = true)
    {
        return Obj(name, parent, active).AddComponent<tk2dSprite>();
    }

    static tk2dTextMesh Label(string name, Transform parent, string key, Letters letters = Letters.UPPER_FIRST)
    {
        var text = Text(name, parent);
        var label = text.gameObject.AddComponent<SetLocalizedText>();
        label.StringID = key;
        label.letters = letters;
        return text;
    }

    static tk2dUIToggleButton Toggle(string name, Transform parent, string key)
    {
        var button = Obj(name, parent).AddComponent<tk2dUIToggleButton>();
        Label(name + "Label", button.transform, key, Letters.UPPER_CASE);
        return button;
    }

    static T Panel<T>(string name, Transform parent, float hiddenX, float hiddenY, float shownX, float shownY) where T : UIItem, new()
    {
        var panel = Obj(name, parent, true, hiddenX, hiddenY).AddComponent<T>();
        panel.showPosition = new Vector3(shownX, shownY, 0);
        return panel;
    }

    static tk2dAlphaControl Fader(string name, Transform parent, bool active = true)
    {
        var sprite = Sprite(name, parent, active);
        return sprite.gameObject.AddComponent<tk2dAlphaControl>();
    }

    static MeshRenderer Mesh(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        return Obj(name, parent, true, x, y, z).AddComponent<MeshRenderer>();
    }

    static GameObject GarageCar(int index)
    {
        var car = Obj("GarageCar" + (index + 1), prefabs);
        var script = car.AddComponent<PlayerCar>();
        script.price = CarPrice[index];
        script.defaultSpeed = script.defaultHandling = script.defaultBraking = index;
        script.maxSpeed = script.maxHandling = script.maxBraking = 10 + index;
        script.carBody = Mesh("Body", car.transform);
        script.carBody2 = Mesh("Body2", car.transform);
        script.carGlass = Mesh("Glass", car.transform);
        for (int set = 1; set <= 10; set++)
        {
            var wheels = Obj("wheel_set_" + set, car.transform);
            for (int w = 0; w < 4; w++) Mesh("rim" + w, wheels.transform, w < 2 ? -0.8f : 0.8f, 0.3f, w % 2 == 0 ? 1.3f : -1.3f);
        }
        return car;
    }

    static GameObject Garage()
    {
        var root = Obj("Garage", prefabs);
        var t = root.transform;
        var garage = root.AddComponent<Garage>();
        Obj("CameraPivotY", t);
        garage.loadingLabel = Obj("LoadingLabel", t);
        garage.loadingLabel.AddComponent<DisableOnStart>();
        Label("Title", t, LString.GARAGE, Letters.UPPER_CASE);

        garage.spriteBG = Fader("BackgroundDim", t, false);
        garage.spriteFG = Fader("ForegroundFade", t, false);
        garage.splash = Sprite("Splash", t, false);
        garage.previousCar = Obj("PreviousCar", t);
        garage.nextCar = Obj("NextCar", t);
        garage.btnBplay = Obj("btnPlay", t);
        Label("PlayLabel", garage.btnBplay.transform, LString.PLAY);
        Obj("btnSettings", t);

        garage.coinsTxt = new[] { Text("Coins", t) };
        Label("BestScoreLabel", t, LString.BEST_SCORE, Letters.LOWER_CASE);
        garage.textRecord0 = Text("Record0", t);
        garage.textRecord1 = Text("Record1", t);
        garage.textRecord2 = Text("Record2", t);

        garage.lockedCarAlpha = Fader("LockedCar", t);
        Label("LockedLabel", garage.lockedCarAlpha.transform, LString.LOCKED, Letters.UPPER_CASE);
        Label("PriceLabel", garage.lockedCarAlpha.transform, LString.PRICE);
        garage.lockedCarPriceValue = Text("LockedPrice", garage.lockedCarAlpha.transform);

        garage.btnPaint = Toggle("btnPaint", t, LString.PAINT);
        garage.btnWheels = Toggle("btnWheels", t, LString.WHEELS);
        garage.btnUpgrade = Toggle("btnUpgrade", t, LString.UPGRADE);

        var paint = Panel<PaintController>("PaintPanel", t, -12, 0, -7, 0);
        garage.paintController = paint;
        paint.btnBody = Toggle("btnBody", paint.transform, LString.BODY);
        paint.btnFacility = Toggle("btnFacility", paint.transform, LString.FACILITY);
        paint.btnWidow = Toggle("btnWindow", paint.transform, LString.WINDOW);
        paint.btnRims = Toggle("btnRimsColor", paint.transform, LString.RIMS);
        var palettes = new Palette[4];
        for (int p = 0; p < 4; p++)
        {
            palettes[p] = Panel<Palette>("Palette" + (p + 1), t, -12, -2 - p, -4, -2 - p);
            for (int k = 0; k < 8; k++)
            {
                var entry = Obj("Palette" + (p + 1) + "_" + (7 - k), palettes[p].transform);
                var sprite = entry.AddComponent<tk2dSprite>();
                sprite.color = PaletteColors[7 - k];
                if (p == 2) sprite.color.a = 75f / 256f;
                entry.AddComponent<SetPartColor>().sprite = sprite;
                Sprite("color_locked", entry.transform);
                Sprite("color_selector", entry.transform);
            }
        }
        paint.palette1 = palettes[0];
        paint.palette2 = palettes[1];
        paint.palette3 = palettes[2];
        paint.palette4 = palettes[3];
        garage.palette1Transform = palettes[0].transform;
        garage.palette2Transform = palettes[1].transform;
        garage.palette3Transform = palettes[2].transform;
        garage.palette4Transform = palettes[3].transform;

        var rims = Panel<RimsController>("RimsPanel", t, -12, 0, -7, 0);
        garage.rimsController = rims;
        garage.rimsTransform = Obj("RimsList", rims.transform).transform;
        for (int id = 1; id <= 10; id++)
        {
            var entry = Obj("Rims" + id, garage.rimsTransform);
            entry.AddComponent<SetRims>().id = id;
            Sprite("RimPicture", entry.transform);
            Sprite("RimLock", entry.transform);
        }

        var upgrade = Panel<UpgradeController>("UpgradePanel", t, -12, 0, -7, 0);
        garage.upgradeController = upgrade;
        upgrade.statsController = Panel<carStatController>("StatsPanel", t, 12, 0, 7, 0);
        upgrade.upgradeBg = Sprite("UpgradeBackground", upgrade.transform);
        upgrade.upgradeBg.scale = new Vector3(2, 1, 1);
        upgrade.speedProgress = Sprite("SpeedProgress", upgrade.transform);
        upgrade.handlingProgress = Sprite("HandlingProgress", upgrade.transform);
        upgrade.brakingProgress = Sprite("BrakingProgress", upgrade.transform);
        foreach (var bar in new[] { upgrade.speedProgress, upgrade.handlingProgress, upgrade.brakingProgress }) bar.scale = new Vector3(0, 1, 1);
        Label("SpeedLabel", upgrade.transform, LString.SPEED);
        Label("HandlingLabel", upgrade.transform, LString.HANDLING);
        Label("BrakingLabel", upgrade.transform, LString.BRAKING);
        garage.upgradeSpeedText = Text("SpeedPrice", upgrade.transform);
        garage.upgradeHandlingText = Text("HandlingPrice", upgrade.transform);
        garage.upgradeBrakingText = Text("BrakingPrice", upgrade.transform);

        garage.UIGameMode = Panel<DefaultUIController>("ModeMenu", t, 0, -12, 0, 0);
        Label("OneWayLabel", garage.UIGameMode.transform, LString.ONE_WAY, Letters.UPPER_CASE);
        Label("TwoWayLabel", garage.UIGameMode.transform, LString.TWO_WAY, Letters.UPPER_CASE);
        Label("TimeTrialLabel", garage.UIGameMode.transform, LString.TIME_TRIAL, Letters.UPPER_CASE);
        garage.UIGameLocation = Panel<DefaultUIController>("LocationMenu", t, 0, -12, 0, 0);
        Label("CountryLabel", garage.UIGameLocation.transform, LString.COUNTRY, Letters.UPPER_CASE);
        Label("TownLabel", garage.UIGameLocation.transform, LString.TOWN, Letters.UPPER_CASE);
        Label("DesertLabel", garage.UIGameLocation.transform, LString.DESERT, Letters.UPPER_CASE);
        Label("SnowLabel", garage.UIGameLocation.transform, LString.SNOW, Letters.UPPER_CASE);
        garage.backBanner = Panel<DefaultUIController>("BackBanner", t, 0, -14, 0, -5);
        Label("BackLabel", garage.backBanner.transform, LString.BACK);
        garage.topBanner = Panel<DefaultUIController>("TopBanner", t, 0, 14, 0, 5);

        garage.noMoney = Dialog("NoMoneyDialog", t, LString.NO_ENOUGH_MONEY);
        garage.buyCar = Dialog("BuyCarDialog", t, LString.BUY);
        garage.buyRims = Dialog("BuyRimsDialog", t, LString.BUY);
        garage.buyColor = Dialog("BuyColorDialog", t, LString.BUY);
        garage.settings = Settings(t);
        return root;
    }

    static AlertDialogScript Dialog(string name, Transform parent, string key)
    {
        var dialog = Fader(name, parent, false).gameObject;
        dialog.AddComponent<Animation>();
        var script = dialog.AddComponent<AlertDialogScript>();
        Label(name + "Label", dialog.transform, key, Letters.UPPER_CASE);
        script.alertText = new[] { Text(name + "Price", dialog.transform) };
        return script;
    }

    static GameObject Settings(Transform parent)
    {
        var panel = Fader("Settings", parent, false).gameObject;
        panel.AddComponent<Animation>();
        var settings = panel.AddComponent<SettingsScript>();
        var t = panel.transform;
        Label("SettingsLabel", t, LString.SETTINGS, Letters.UPPER_CASE);
        settings.btnMusic = Toggle("btnMusic", t, LString.MUSIC);
        settings.btnSound = Toggle("btnSound", t, LString.SOUNDS);
        Label("SensitivityLabel", t, LString.SENSITIVITY);
        settings.steeringTextMesh = Text("Steering", t);
        Label("AccelerationLabel", t, LString.ACCELERATION);
        settings.accTextMesh = Text("Acceleration", t);
        return panel;
    }

    static GameObject RaceCar(int index)
    {
        var car = Obj("RaceCar" + (index + 1), prefabs);
        var t = car.transform;
        var script = car.AddComponent<PlayerCarLow>();
        var body = car.AddComponent<Rigidbody>();
        body.mass = 1000;
        var box = car.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 0.5f, 0);
        box.size = new Vector3(1.8f, 1.4f, 4f);
        script.groundOffset = 0.1f;
        script.body = Mesh("Body", t);
        script.body2 = Mesh("Body2", t);
        script.glass = Mesh("Glass", t);
        script.rimsTransform = new Transform[4];
        for (int w = 0; w < 4; w++) script.rimsTransform[w] = Mesh("wheel_" + w, t, w % 2 == 0 ? -0.8f : 0.8f, 0.3f, w < 2 ? -1.3f : 1.3f).transform;
        Obj("trail_left", t, true, -0.8f, 0, -1.3f);
        Obj("trail_right", t, true, 0.8f, 0, -1.3f);
        Obj("trail_left (1)", t, true, -0.8f, 0, 1.3f);
        Obj("trail_right (1)", t, true, 0.8f, 0, 1.3f);
        Sprite("Shadow", t).gameObject.AddComponent<ShadowRotationFix>();
        return car;
    }

    static GameObject TrafficCar(int index)
    {
        var car = Obj("TrafficCar" + (index + 1), prefabs);
        car.layer = LayerMask.NameToLayer("traffic");
        var t = car.transform;
        var script = car.AddComponent<TrafficCar>();
        car.AddComponent<Rigidbody>().mass = 1000;
        var box = car.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 0.5f, 0);
        box.size = new Vector3(1.8f, 1.5f, 4f);
        car.AddComponent<MeshRenderer>().sharedMaterial.color = PaletteColors[index + 2];
        script.groundOffset = 0.1f;
        script.brakeLights = Obj("BrakeLights", t, false);
        script.blinkerLeft = Obj("BlinkerLeft", t, false);
        script.blinkerRight = Obj("BlinkerRight", t, false);
        script.wheels = new Transform[4];
        for (int w = 0; w < 4; w++) script.wheels[w] = Obj("Wheel" + w, t).transform;
        return car;
    }

    static GameObject Segment(int location)
    {
        var root = Obj("Segment" + location, prefabs);
        var segment = root.AddComponent<Segment>();
        var t = root.transform;
        segment.objRoadLeft = Obj("RoadLeft", t);
        segment.objRoadRight = Obj("RoadRight", t);
        segment.objRoadCrossingLeft = Obj("RoadCrossingLeft", t, false);
        segment.objRoadCrossingRight = Obj("RoadCrossingRight", t, false);
        segment.objHillLeft = Biome("HillLeft", t);
        segment.objHillRight = Biome("HillRight", t);
        segment.objMeadowLeft = Biome("MeadowLeft", t);
        segment.objMeadowRight = Biome("MeadowRight", t);
        segment.objMeadowToHillLeft = Biome("MeadowToHillLeft", t);
        segment.objMeadowToHillRight = Biome("MeadowToHillRight", t);
        segment.objHillToMeadowLeft = Biome("HillToMeadowLeft", t);
        segment.objHillToMeadowRight = Biome("HillToMeadowRight", t);
        segment.objHouseLeft = Biome("HouseLeft", t);
        segment.objHouseRight = Biome("HouseRight", t);
        segment.objCrossingLeft = Biome("CrossingLeft", t);
        segment.objCrossingRight = Biome("CrossingRight", t);
        segment.objRiverLeft = Biome("RiverLeft", t);
        segment.objRiverRight = Biome("RiverRight", t);
        return root;
    }

    /// <summary>A biome piece: a decor handler over a textured piece and a turning one.</summary>
    static GameObject Biome(string name, Transform parent)
    {
        var biome = Obj(name, parent, false);
        biome.AddComponent<DecorHandler>();
        var tree = Mesh("Tree", biome.transform).gameObject;
        tree.AddComponent<RandomDecor>().spawnChance = 60;
        var texture = tree.AddComponent<RandomTexture>();
        texture.texture = new[] { new Texture { name = "decor_a" }, new Texture { name = "decor_b" } };
        var mill = Obj("Windmill", biome.transform);
        mill.AddComponent<RandomDecor>().spawnChance = 30;
        mill.AddComponent<Rotate>().rotation = new Vector3(0, 0, 90);
        return biome;
    }

    static GameObject Game()
    {
        var root = Obj("Game", prefabs);
        var t = root.transform;
        root.AddComponent<AudioSource>();
        var game = root.AddComponent<Game>();
        game.playerCar = new GameObject[10];
        for (int i = 0; i < game.playerCar.Length; i++) game.playerCar[i] = RaceCar(i);
        game.trafficCar = new GameObject[3];
        for (int i = 0; i < game.trafficCar.Length; i++) game.trafficCar[i] = TrafficCar(i);
        game.theme1Segments = new GameObject[4];
        for (int i = 0; i < game.theme1Segments.Length; i++) game.theme1Segments[i] = Segment(i);
        game.segmentLength = 30;

        var camera = Obj("MainCamera", t, true, 1.5f, 4, -20);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        game.cameraTransform = camera.transform;
        game.borderColor = new[] { new Color(0.3f, 0.6f, 0.2f), new Color(0.5f, 0.5f, 0.5f), new Color(0.9f, 0.8f, 0.5f), Color.white };
        game.borderSprite = new[] { Sprite("BorderLeft", t), Sprite("BorderRight", t) };
        game.snowParticles = Obj("SnowParticles", t, false);
        game.dustParticles = Obj("DustParticles", t, false);
        game.carHit1 = new AudioClip { name = "carHit1" };
        game.carHit2 = new AudioClip { name = "carHit2" };

        var skid = Obj("Skid", prefabs);
        skid.AddComponent<TrailRenderer>();
        skid.AddComponent<BreakingSkid>();
        game.skidPrefab = skid;
        var popup = Obj("ScorePopup", prefabs, false);
        popup.AddComponent<tk2dTextMesh>().text = "+1";
        popup.AddComponent<tk2dAlphaControl>();
        popup.AddComponent<ScoreFade>();
        game.scoreFadePrefab = popup;

        var overtake = Obj("overtakeCollider", t);
        overtake.AddComponent<OvertakingCollider>();
        var zone = overtake.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.center = new Vector3(0, 0.5f, 0);
        zone.size = new Vector3(8f, 2f, 6f);

        var ui = Obj("UICamera", t);
        game.UICameraT = ui.transform;
        var hud = ui.transform;
        game.fps = Text("FPS", hud);
        game.accTxt = Text("Acc", hud);
        Label("SpeedLabel", hud, LString.SPEED, Letters.UPPER_CASE);
        game.speedTxt = Text("Speed", hud);
        Label("DistanceLabel", hud, LString.TOTAL_DISTANCE, Letters.UPPER_CASE);
        game.distanceTxt = Text("Distance", hud);
        game.highSpeedTxt = Text("HighSpeed", hud);
        game.overtakeTxt = Text("Overtakes", hud);
        game.opositeLineTxt = Text("OppositeLane", hud);
        Popping("HighSpeedLabel", hud, LString.HIGH_SPEED, game.highSpeedTxt);
        Popping("OvertakesLabel", hud, LString.CLOSE_OVERTAKES, game.overtakeTxt);
        Popping("OppositeLaneLabel", hud, LString.OPOSITE_LINE, game.opositeLineTxt);
        Label("TimeLeftLabel", hud, LString.TIME_LEFT, Letters.UPPER_CASE);
        game.timeLeftValue = Text("TimeLeft", hud);
        game.btnThrottle = Obj("btnThrottle", hud);
        Obj("btnBrake", hud);
        game.btnPause = Obj("btnPause", hud);

        game.settings = Settings(hud);
        game.darkBG = Fader("DarkBackground", hud);
        game.bottomBanner = Fader("BottomBanner", hud);
        game.btnMenu = Fader("btnMenu", hud);
        Label("MenuLabel", game.btnMenu.transform, LString.MAIN_MENU, Letters.UPPER_CASE);
        game.btnRestart = Fader("btnRestart", hud);
        Label("RestartLabel", game.btnRestart.transform, LString.RETRY, Letters.UPPER_CASE);
        game.btnQuit = Fader("btnQuit", hud);
        Label("QuitLabel", game.btnQuit.transform, LString.GARAGE, Letters.UPPER_CASE);
        game.btnCalibrate = Fader("btnCalibrate", hud);
        Label("CalibrateLabel", game.btnCalibrate.transform, LString.CALIBRATE, Letters.UPPER_CASE);
        game.calibratingWindow = Obj("CalibratingWindow", hud, false);
        game.calibratingText = Text("CalibratingText", game.calibratingWindow.transform);

        var results = Obj("ResultPanel", hud, false).transform;
        var result = Obj("ResultScreen", results).AddComponent<ResultScreen>();
        var r = result.transform;
        result.darkBg = Fader("ResultDarkBg", r).GetComponent<tk2dSprite>();
        Label("ScoreLabel", r, LString.YOUR_SCORE, Letters.UPPER_CASE);
        Label("TotalDistanceLabel", r, LString.TOTAL_DISTANCE);
        Label("CloseOvertakesLabel", r, LString.CLOSE_OVERTAKES);
        Label("HighSpeedLabel", r, LString.HIGH_SPEED);
        result.opositeLineTxt = Text("ResultOppositeLaneLabel", r);
        Label("TotalLabel", r, LString.TOTAL);
        result.totalDistance = Text("ResultDistance", r);
        result.totalDistanceCoins = Text("ResultDistanceCoins", r);
        result.closeOvertakes = Text("ResultOvertakes", r);
        result.closeOvertakesCoins = Text("ResultOvertakesCoins", r);
        result.highSpeedDistance = Text("ResultHighSpeed", r);
        result.highSpeedDistanceCoins = Text("ResultHighSpeedCoins", r);
        result.opositeLine = Text("ResultOppositeLane", r);
        result.opositeLineCoins = Text("ResultOppositeLaneCoins", r);
        result.totalScore = Text("ResultScore", r);
        result.totalCoins = Text("ResultCoins", r);
        result.bestScore = Obj("BestScoreBadge", r, false);
        Label("NewRecordLabel", result.bestScore.transform, LString.NEW_RECORD, Letters.UPPER_CASE);
        game.resultScreen = result;
        return root;
    }

    /// <summary>A HUD label that slides in while its value changes.</summary>
    static void Popping(string name, Transform parent, string key, tk2dTextMesh value)
    {
        var popping = Label(name, parent, key, Letters.UPPER_CASE).gameObject.AddComponent<ShowHideObject>();
        popping.stringValue = value;
        popping.targetPosition = new Vector3(0, -1, 0);
    }
}
