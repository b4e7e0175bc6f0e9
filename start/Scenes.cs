/*
 * Builds each scene's objects in code and connects their components: Register pairs scene names
 * with builder methods, and each builder creates GameObjects through the Build helpers, attaches
 * components, fills their inspector fields and wires button callbacks to those components. Home,
 * GameScene and Trailer reuse shared builders: SettingsButtons for the four setting switchers,
 * MessageWindowUi for the message window, and CameraRig for the follow camera and dashboard.
 * Several lookups depend on names, so child names matter: GameScene finds "Pivot/TheCamera" inside
 * the rig, and Map tags objects such as Respawn, Garage and GoalZone. The car shop and the game
 * manager are sized from Prefabs.Cars and Prefabs.Gauges. Map builds both arenas from one layout,
 * with a sign that mirrors them along x.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using UnityStandardAssets.Utility;
using static Build;

/// <summary>
/// The scenes the scripts load, with the objects, names, tags and inspector values they look up.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each scene name is paired with a builder delegate. Both map entries share Map: map1 builds a
    /// root named Map1 with s = 1, and map2 builds Map2 with s = -1.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Intro", Intro);
        Engine.RegisterScene("Home", Home);
        Engine.RegisterScene("GameScene", GameScene);
        Engine.RegisterScene("map1", () => Map("Map1", 1));
        Engine.RegisterScene("map2", () => Map("Map2", -1));
        Engine.RegisterScene("Trailer", Trailer);
    }

    /// <summary>
    /// Creates a root object at the given position with an AudioListener and a Camera, and returns
    /// only the Camera. The MainCamera tag is what Unity's Camera.main looks for.
    /// </summary>
    static Camera MainCamera(string name, float x, float y, float z)
    {
        GameObject g = Go(name, (Transform)null, x, y, z);
        g.tag = "MainCamera";
        Add<AudioListener>(g);
        return Add<Camera>(g);
    }

    /// <summary>
    /// Builds the loading screen: a camera, a canvas with a LOADING text and a rotating loader, and
    /// a separate root object that carries the Intro component.
    /// </summary>
    static void Intro()
    {
        MainCamera("Main Camera", 0, 1, -10);
        GameObject canvas = Canvas("IntroCanvas", null, true);
        Txt("IntroTxt", canvas.transform, "LOADING");
        Add<LoaderRotater>(Go("Loader", canvas));
        Add<Intro>(Go("Intro"));
    }

    // ---- Home ----

    static void Home()
    {
        MainCamera("Main Camera", 0, 2, -12);
        GameObject light = Go("HomeLight", (Transform)null, 0, 10, 0);
        Add<Light>(light);
        Go("Logo");
        Go("Wall_of_fire");
        // This single CountryData is shared. TraductionCSV gets it as Cd, and the country picker
        // below both stores it and reads its country list.
        CountryData countries = Add<CountryData>(Go("CountryData"));
        Add<TraductionCSV>(Go("TraductionCSV")).Cd = countries;
        GameObject hand = Go("TutorialHand");
        Add<brilalio.Tutorialhand>(hand);
        Go("Hand", hand);

        // HomeManager must exist before the panels below, because many buttons call its methods
        // and several panels are assigned into its fields as they are built.
        GameObject hmGo = Go("HomeManager");
        Add<AudioSource>(hmGo).clip = new AudioClip { name = "Click", length = 0.2f };
        HomeManager hm = Add<HomeManager>(hmGo);
        hm.LightsToDisableInGarage.Add(light);

        // The in-app message manager is built before the home buttons, which capture iamm in their
        // purchase lambdas. It receives its canvas's CanvasGroup, the message text and both
        // buttons; only No has an action (Cancel).
        GameObject iamGo = Canvas("InAppMessage", null, false);
        InAppMessageManager iamm = Add<InAppMessageManager>(iamGo);
        iamm.MessagePanelCG = iamGo.GetComponent<CanvasGroup>();
        iamm.MessageTxt = Txt("InAppMessageTxt", iamGo.transform);
        iamm.YesBt = Btn("Yes", iamGo.transform, null);
        iamm.YesTxt = Txt("YesTxt", iamm.YesBt.transform);
        iamm.NoBt = Btn("No", iamGo.transform, iamm.Cancel);
        iamm.NoTxt = Txt("NoTxt", iamm.NoBt.transform);

        GameObject home = Canvas("Home", null, false);
        GameObject battery = Go("Battery", home);
        // isHome is set only on this battery display; the GameScene display keeps its default.
        BatteryDisplay bd = Add<BatteryDisplay>(battery);
        bd.isHome = true;
        bd.BatteryGauge = Img("BatteryGauge", battery.transform, 0);
        bd.TxtLeft = Txt("LivesTxt", battery.transform);
        Btn("SettingsBt", home.transform, hm.ShowSettings, "Settings");
        Btn("StatsBt", home.transform, hm.ShowStats, "Stats");
        // These buttons read GlobalsSingleton.Instance inside lambdas, so the singleton is fetched
        // when a button is clicked, not while the scene is built.
        Btn("ShareBt", home.transform, () => GlobalsSingleton.Instance.HomeShare(), "Share");
        Btn("RateBt", home.transform, () => GlobalsSingleton.Instance.RateGame(), "Rate");
        Btn("WatchAdBt", home.transform, () => GlobalsSingleton.Instance.ShowRewardedAd(), "Watch a video: +1 life");
        Btn("NoAdsBt", home.transform, () => iamm.Purchase(InAppManager.NO_ADS), "No ads");
        Btn("UnlimitedBt", home.transform, () => iamm.Purchase(InAppManager.UNLIMITED_CREDITS), "Unlimited credits");
        Btn("CrossPromoBt", home.transform, hm.ShowCrossPromo, "More games");

        GameObject names = Canvas("NameInput", null, false);
        NameChooser chooser = Add<NameChooser>(names);
        Txt("NameTitle", names.transform, "Your name");
        GameObject field = Go("NameField", names);
        chooser.NameField = Add<InputField>(field);
        chooser.NameField.textComponent = Txt("Text", field.transform);
        Btn("NameOK", names.transform, chooser.ValidateName, "OK");

        GameObject picker = Canvas("PlayersCountry", null, false);
        CountryChooser cc = Add<CountryChooser>(picker);
        cc.countryData = countries;
        Txt("CountryTitle", picker.transform, "Your country");
        // Creates one button per country from CountryData, named by its code and labelled with its
        // name. The code is copied into a local, so each click passes the value read during this
        // build.
        foreach (CountryInfo c in countries.GetCountryInfos())
        {
            string code = c.countryCode;
            Btn(code, picker.transform, () => cc.ChooseCountry(code), c.countryName);
        }

        GameObject settings = Canvas("Settings", null, false);
        SettingsManager sm = Add<SettingsManager>(settings);
        SettingsButtons(sm, settings.transform);
        Btn("ChangeNameBt", settings.transform, hm.ChangeNickName, "Change nickname");
        Btn("SettingsClose", settings.transform, hm.ShowHome, "Close");

        GameObject stats = Canvas("Stats", null, false);
        Add<LORMETRO.Widgets.Table.Table>(stats);
        Add<DisplayStats>(stats);
        // Outside the stats panel, which ShowStats leaves non-interactive.
        Btn("StatsClose", home.transform, hm.HideStats, "Close stats");

        GameObject promo = Canvas("CrossPromo", null, false);
        Txt("CrossPromoTxt", promo.transform, "More games");
        Btn("CrossPromoClose", promo.transform, hm.HideCrossPromo, "Close");
        hm.CrossPromoPanel = promo.GetComponent<CanvasGroup>();

        // The whole car shop is built first and then passed through Inactive before HomeManager
        // stores it.
        hm.CarShopObj = Inactive(CarShop(hm, iamm));

        GameObject noLife = Inactive(Canvas("NoMoreLifePanel", null, true));
        Txt("NoLifeTxt", noLife.transform, "No more lives");
        Btn("NoLifeWatchAd", noLife.transform, () => GlobalsSingleton.Instance.ShowRewardedAd(), "Watch a video: +1 life");
        Btn("NoLifeUnlimited", noLife.transform, () => iamm.Purchase(InAppManager.UNLIMITED_CREDITS), "Unlimited credits");
        // This close button switches the panel off directly with SetActive(false) instead of going
        // through HomeManager.
        Btn("NoLifeClose", noLife.transform, () => noLife.SetActive(false), "Close");
        hm.NoMoreLifePanel = noLife;

        GameObject loading = Inactive(Canvas("LoadingPanel", null, true));
        Txt("LoadingTxt", loading.transform, "LOADING");
        Add<LoaderRotater>(Go("Loader", loading));
        hm.LoadingPanel = loading;

        // In this scene the message window's home button only hides the message; GameScene passes
        // gm.GoHome instead.
        MessageWindowUi(() => MessageWindow.HideMessage());
        // Five canvases form AllCanvasGroup, in this order. The in-app message, cross-promo, car
        // shop, no-life and loading panels are not included.
        hm.AllCanvasGroup = new[] { home, names, picker, stats, settings };
    }

    /// <summary>
    /// The car carousel: a scroll rect whose content holds one selector per car (named by its id,
    /// tagged CarSelector) under a fixed ray; its buttons, lock panel and a gauge set per car.
    /// </summary>
    static GameObject CarShop(HomeManager hm, InAppMessageManager iamm)
    {
        // n drives the content width, the number of selectors, the number of gauge sets and the
        // arrow step. Prefabs.Gauges therefore needs n rows with at least four values each.
        int n = Prefabs.Cars.Length;
        GameObject shop = Canvas("CarShop", null, false);
        ChooseCar cc = Add<ChooseCar>(shop);
        cc.iamm = iamm;

        GameObject carousel = Go("CarCarousel", shop);
        carousel.AddComponent<RectTransform>().sizeDelta = new Vector2(4, 4);
        ScrollRect sr = Add<ScrollRect>(carousel);
        GameObject row = Go("CarRow", carousel);
        sr.content = row.AddComponent<RectTransform>();
        // Selectors sit 4 units apart (x = 4 * i) inside content that is 4 * n wide. With n = 3,
        // the selectors are at x 0, 4 and 8 in a 12-unit row, and each box is 3.9 wide, leaving a
        // 0.1 gap.
        sr.content.sizeDelta = new Vector2(4 * n, 4);
        // Every value change of the scroll rect calls ShowScrollRectVal; the value passed to the
        // listener is ignored.
        sr.onValueChanged.AddListener(v => cc.ShowScrollRectVal());
        cc.scrollRect = sr;
        for (int i = 0; i < n; i++)
        {
            GameObject selector = Go(i.ToString(), row, 4 * i, 0, 0);
            selector.tag = "CarSelector";
            Box(selector, 3.9f, 2, 1);
            GameObject model = Go("ShopCar_" + Prefabs.Cars[i], selector);
            Mesh(model);
            // Wheels 0 and 1 sit at x -0.8 and wheels 2 and 3 at x 0.8. Even-numbered wheels sit
            // at z 1.2 and odd-numbered ones at z -1.2, so the four wheels take the four corners
            // of the model.
            for (int w = 0; w < 4; w++)
                Add<WheelRotaterShop>(Go("Wheel" + w, model, w < 2 ? -0.8f : 0.8f, 0.3f, w % 2 == 0 ? 1.2f : -1.2f)).rotationsPerSecond = 0.5f;
        }
        cc.raycasterTr = Go("CarRaycaster", shop, 0, 0, -10).transform;

        // Left brings the next car in from the right, Right the previous one (HideArrow hides them at the ends).
        cc.Left = Btn("Left", shop.transform, () => sr.horizontalNormalizedPosition += 1f / (n - 1), "<").gameObject;
        // One press moves 1/(n - 1) of the normalized range, so n - 1 presses span 0 to 1; with n
        // = 5, each press moves 0.25.
        cc.Right = Btn("Right", shop.transform, () => sr.horizontalNormalizedPosition -= 1f / (n - 1), ">").gameObject;

        GameObject lockCar = Canvas("LockCar", shop.transform, false, false);
        cc.LockCarCg = lockCar.GetComponent<CanvasGroup>();
        Img("Padlock", lockCar.transform);
        cc.CarUnlockedIn = Txt("CarUnlockedIn", lockCar.transform);
        // Quick unlock has no click action here. Like Unlock all, it is passed through Inactive
        // before ChooseCar receives its object.
        cc.QuickUnlockBt = Inactive(Btn("QuickUnlock", shop.transform, null, "Unlock this car").gameObject);
        cc.UnlockAllBt = Inactive(Btn("UnlockAll", shop.transform, () => iamm.Purchase(InAppManager.UNLOCK_ALL_CARS), "Unlock all cars").gameObject);
        Button play = Btn("Play", shop.transform, hm.LoadGame, "PLAY");
        cc.SelectCarAndPlayBt = play.gameObject;
        cc.PlayBtCg = Group(play.gameObject, true);

        for (int i = 0; i < n; i++)
        {
            // Builds one gauge set per car, in selector order. Gauges[i] therefore belongs to
            // selector i, and columns 0 to 3 of Prefabs.Gauges[i] feed acceleration, max speed,
            // shield and fuel.
            GameObject set = Go("CarStats" + i, shop);
            AnimateShopGauge g = Add<AnimateShopGauge>(set);
            g.ValGaugeAccel = Prefabs.Gauges[i][0];
            g.ValGaugeMaxSpeed = Prefabs.Gauges[i][1];
            g.ValGaugeShield = Prefabs.Gauges[i][2];
            g.ValGaugeFuel = Prefabs.Gauges[i][3];
            foreach (string gauge in new[] { "GaugeAccel", "GaugeMaxSpeed", "GaugeShield", "GaugeFuel" })
                Img(gauge, set.transform, 0);
            cc.Gauges.Add(g);
        }

        GameObject rate = Canvas("RateToUnlock", shop.transform, false, false);
        cc.RateToUnlockCg = rate.GetComponent<CanvasGroup>();
        cc.messageRateToUnlock = Txt("RateToUnlockTxt", rate.transform);
        Btn("RateUnlockBt", rate.transform, cc.RateAndUnlockLastCar, "Rate");
        return shop;
    }

    /// <summary>
    /// The four setting switchers; each choice is a button calling the setter and lighting itself.
    /// </summary>
    static void SettingsButtons(SettingsManager sm, Transform parent)
    {
        // The position of a name in its array is the index passed to the setter; for example,
        // GraphicQuality index 0 is QualityLow and index 2 is QualityHigh.
        sm.ScreenResBt = Switcher("ScreenRes", parent, new[] { "ResMid", "ResFull" }, sm.SetScreenResolution);
        sm.GraphicQuaBt = Switcher("GraphicQuality", parent, new[] { "QualityLow", "QualityMedium", "QualityHigh" }, sm.SetGraphicsQuality);
        sm.ControlTypBt = Switcher("ControlType", parent, new[] { "ControlTouch", "ControlTilt" }, sm.SetControlType);
        sm.ControlSensBt = Switcher("ControlSens", parent, new[] { "Sensitivity1", "Sensitivity2", "Sensitivity3" }, sm.SetControlSensivity);
    }

    static SwitcherButton Switcher(string name, Transform parent, string[] choices, UnityAction<int> setter)
    {
        GameObject g = Go(name, parent);
        SwitcherButton sb = Add<SwitcherButton>(g);
        sb.FadedColor = Color.gray;
        sb.SelectedColor = Color.white;
        for (int i = 0; i < choices.Length; i++)
        {
            // choice copies i because a lambda that captured the for-loop variable would see its
            // final value, so every button would pass choices.Length.
            int choice = i;
            Button b = Btn(choices[i], g.transform, () =>
            {
                setter(choice);
                sb.SwitchToMe(choice);
            });
            // BtState and Imgs grow in button order, so entry k in each belongs to choice k, the
            // same k that SwitchToMe receives.
            sb.BtState.Add(choices[i]);
            sb.Imgs.Add(Add<Image>(b.gameObject));
        }
        return sb;
    }

    /// <summary>
    /// The message window MessageWindow looks up by child names; its home button is wired per scene.
    /// </summary>
    static void MessageWindowUi(UnityAction home)
    {
        GameObject mw = Canvas("MessageWindow", null, false);
        Add<MessageWindow>(mw);
        Txt("TitleTxt", mw.transform);
        Txt("Message", mw.transform);
        // The continue button has no action and an empty label. Both buttons go through Group with
        // false, like the HUD texts that start hidden.
        Group(Btn("BtContinue", mw.transform, null, string.Empty).gameObject, false);
        Group(Btn("BtHome", mw.transform, home, "HOME").gameObject, false);
    }

    // ---- GameScene ----

    static void GameScene()
    {
        GameObject rig = CameraRig(0, 3, -50);
        // This path depends on CameraRig naming its children Pivot and TheCamera. If either name
        // changes, Find returns null and the probe and settings lines below that use theCamera
        // break.
        Transform theCamera = rig.transform.Find("Pivot/TheCamera");
        Add<CountryData>(Go("CountryData"));
        GameObject sound = Go("SoundController");
        // SoundController's TricksSound and the Trick clip share one AudioSource; the clip is set
        // through GetComponent on the next line.
        Add<SoundController>(sound).TricksSound = Add<AudioSource>(sound);
        sound.GetComponent<AudioSource>().clip = new AudioClip { name = "Trick", length = 0.5f };

        GameObject speed = Go("SpeedEffect", rig);
        Add<ParticleSystem>(speed);
        Add<AudioSource>(speed);
        Add<WarpEffect>(speed);
        GameObject miniMap = Go("MiniMapCamera", (Transform)null, 0, 60, 0);
        Add<Camera>(miniMap).orthographic = true;
        Add<MiniMapFollower>(miniMap);

        GameObject sun = Go("Sun", (Transform)null, 0, 80, -40);
        Light sunLight = Add<Light>(sun);
        Add<AutoSunShaftCaster>(sun);
        GameObject ocean = Go("Ocean", (Transform)null, 0, -2, 0);
        AtmosphereManager atmos = Add<AtmosphereManager>(Go("Atmosphere"));
        atmos.Sun = sunLight;
        atmos.OceanMesh = Mesh(ocean);
        // The presets are stored in this order: Sunset, Day, Night.
        atmos.MyAtmos = new[]
        {
            Atmos("Sunset", new Color(1f, .6f, .4f), 180, .8f, new Color(.8f, .5f, .4f), .9f, new Color(1f, .7f, .5f)),
            Atmos("Day", new Color(.7f, .8f, 1f), 220, 1f, new Color(.6f, .7f, .8f), 1.2f, Color.white),
            Atmos("Night", new Color(.1f, .1f, .2f), 200, .4f, new Color(.2f, .2f, .35f), .2f, new Color(.5f, .5f, .8f)),
        };
        GameObject probe = Go("ReflectionProbe");
        Add<ReflectionProbe>(probe);
        Add<RealtimeReflection>(probe).TheCamera = theCamera;

        GameObject hud = Canvas("GameCanvas", null, true);
        foreach (string gauge in new[] { "GaugeHp", "GaugeFuel" })
        {
            GaugeBlinker b = Add<GaugeBlinker>(Img(gauge, hud.transform).gameObject);
            b.BlinkColor = Color.red;
            b.BlinkSound = new AudioClip { name = "Blink", length = 0.2f };
        }
        GameObject battery = Go("Battery", hud);
        BatteryDisplay bd = Add<BatteryDisplay>(battery);
        bd.BatteryGauge = Img("BatteryGauge", battery.transform, 0);
        bd.TxtLeft = Txt("LivesTxt", battery.transform);
        // The same Text goes to the drift indicator and to PlayersManager, and it starts as "Score
        // :0".
        Text totalScore = Txt("TotalPlayerScore", hud.transform, "Score :0");
        GameObject addScore = Go("AddScoreTxt", hud);
        Group(addScore, false);
        Txt("AddScore", addScore.transform);
        Group(Txt("AirTimeTxt", hud.transform).gameObject, false);
        Group(Txt("FlipTxt", hud.transform).gameObject, false);
        GameObject goal = Go("GoalTxt", hud);
        Group(goal, false);
        Txt("GoalLabel", goal.transform, "GOAL !");
        Txt("PointDeCompetenceTxt", hud.transform, "0");
        GarageIconAnimator icon = Add<GarageIconAnimator>(Img("GarageIcon", hud.transform).gameObject);
        icon.isOnCanvas = true;
        icon.on = Color.white;
        icon.off = new Color(1, 1, 1, .3f);
        GameObject drift = Go("DriftIndicator", hud);
        Add<Image>(drift);
        Add<DirftIndicator>(drift).TotalScore = totalScore;

        GameObject board = Go("Scoreboard", hud);
        List<RowDisplayer> rows = new List<RowDisplayer>();
        // Builds exactly four rows. PlayersManager receives them as one list, in order Row0 to
        // Row3.
        for (int i = 0; i < 4; i++)
        {
            GameObject row = Go("Row" + i, board);
            RowDisplayer rd = Add<RowDisplayer>(row);
            rd.FlagPic = Img("Flag", row.transform);
            Add<Animator>(rd.FlagPic.gameObject);
            rd.PlayerName = Txt("Name", row.transform);
            rd.PlayerScore = Txt("Score", row.transform);
            rows.Add(rd);
        }

        // The garage panel's stat and Quit buttons are created without actions.
        GameObject garage = Canvas("Garage", hud.transform, false, false);
        Txt("GarageTitle", garage.transform, "GARAGE");
        foreach (string stat in new[] { "Energy", "Max Speed", "Acceleration" })
        {
            GameObject s = Go(stat, garage);
            Txt("Label", s.transform, stat);
            Btn("BT", s.transform, null, "+");
            Img("Gauge", s.transform, 0);
        }
        Btn("Quit", garage.transform, null, "Quit");
        Txt("GarageTimer", garage.transform);
        Txt("GarageUpgradePointsTxt", garage.transform, "0");

        GameObject stuck = Canvas("StuckPanel", hud.transform, true, false);
        stuck.transform.localPosition = new Vector3(1000, 0, 0);
        // The detector is its own root object. It holds the stuck panel's CanvasGroup, and the
        // panel's Reset button calls back into it.
        IsVehicleMoving ivm = Add<IsVehicleMoving>(Go("StuckDetector"));
        ivm.StuckInterface = stuck.GetComponent<CanvasGroup>();
        Txt("StuckTxt", stuck.transform, "Stuck?");
        Btn("ResetCar", stuck.transform, ivm.ReplaceCarAndHideInterface, "Reset");

        GameObject settings = Inactive(Canvas("Settings", null, true));
        SettingsManager sm = Add<SettingsManager>(settings);
        sm.isinGame = true;
        // In game, the reflection probe and the SunShafts that CameraRig put on TheCamera are
        // handed to SettingsManager as the objects and behaviours to switch off.
        sm.ObjectToDesactivateInGame = new[] { probe };
        sm.MonoBehaviourToDesactiveInGame = new MonoBehaviour[] { theCamera.GetComponent<SunShafts>() };
        SettingsButtons(sm, settings.transform);
        Btn("SettingsHome", settings.transform, sm.GoHome, "Home");
        Btn("SettingsClose", settings.transform, sm.CloseSettings, "Close");
        Btn("SettingsBt", hud.transform, () => settings.SetActive(true), "Settings");

        Canvas("FaderCGWhite", null, false);
        GameObject fader = Canvas("Fader", null, true);
        Add<AnimateServerConText>(Txt("FaderTxt", fader.transform).gameObject);
        Add<LoaderRotater>(Go("Loader", fader));
        GameObject chat = Go("Chat");

        GameObject gc = Go("GameController");
        gc.tag = "GameController";
        MyGameManager gm = Add<MyGameManager>(gc);
        gm.FaderCg = fader.GetComponent<CanvasGroup>();
        // The array is cloned, so changes MyGameManager makes to its copy leave Prefabs.Cars as it
        // is.
        gm.CarPrefabs = (string[])Prefabs.Cars.Clone();
        gm.IAPrefab = "IA";
        Add<FuelSpawnManager>(gc);
        Add<HealthSpawnManager>(gc);
        Add<LivePointSpawnManager>(gc);
        Add<GameManager>(gc);
        RCC_PhotonManager pm = Add<RCC_PhotonManager>(gc);
        pm.gm = gm;
        pm.chat = chat;
        // This spawn point is a root object at (0, 0, -40), separate from the Respawn points that
        // Map places on its lane.
        pm.spawnPoint = Go("SpawnPoint", (Transform)null, 0, 0, -40).transform;
        // Resources.Load returns null when there is no "Spectator" asset, and the as cast also
        // yields null if the asset is not a GameObject.
        pm.spectatorPref = Resources.Load("Spectator", typeof(GameObject)) as GameObject;
        PlayersManager players = Add<PlayersManager>(gc);
        players.TotalScore = totalScore;
        players.rowDisplayers = rows;
        players.ScoreUpdateAS = Add<AudioSource>(gc);
        players.ScoreUpdateAS.clip = new AudioClip { name = "Score", length = 0.3f };
        Add<JoinInSpectatorMode>(gc);

        MessageWindowUi(() => gm.GoHome());
    }

    /// <summary>
    /// The water colours derive from the fog colour: WatterTop is the fog colour and WatterBottom
    /// is the fog colour times 0.5. Multiplying a Unity Color also halves alpha, so Sunset's fog
    /// (1, .6, .4, 1) gives (.5, .3, .2, .5). The skybox material is named Sky plus the preset
    /// name.
    /// </summary>
    static AtmosphereManager.AtmosParam Atmos(string name, Color fog, int fogEnd, float ambient, Color ambientColor, float sun, Color sunColor)
    {
        return new AtmosphereManager.AtmosParam
        {
            Name = name, fogcolor = fog, fogEnd = fogEnd, AmbientIntensity = ambient, Ambientcolor = ambientColor,
            SunIntesity = sun, SunColor = sunColor, SkyBoxMat = new Material((Shader)null) { name = "Sky" + name },
            WatterBottom = fog * .5f, WatterTop = fog,
        };
    }

    /// <summary>
    /// The follow camera: SmoothFollow on the rig, a shaking pivot, the camera with its wall clip
    /// trigger; and the dashboard that reads the car (and the mobile controls on Android).
    /// </summary>
    static GameObject CameraRig(float x, float y, float z)
    {
        GameObject rig = Go("RCCMainCamera", (Transform)null, x, y, z);
        SmoothFollow sf = Add<SmoothFollow>(rig);
        // Set assigns SmoothFollow's settings by field name; pivot is assigned directly.
        Set(sf, "distance", 6f);
        Set(sf, "height", 2.5f);
        Set(sf, "rotationDamping", 3f);
        Set(sf, "heightDamping", 2f);
        sf.pivot = Go("Pivot", rig);
        GameObject cam = Go("TheCamera", sf.pivot);
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        Add<AudioListener>(cam);
        Add<SunShafts>(cam);
        // A sphere collider of radius 1 with isTrigger set, carrying CameraWallClip, is attached
        // as a child of the camera.
        GameObject clip = Go("WallClip", cam);
        SphereCollider sc = Add<SphereCollider>(clip);
        sc.radius = 1;
        sc.isTrigger = true;
        Add<CameraWallClip>(clip);

        GameObject dash = Canvas("RCCCanvas", null, true);
        Add<RCC_DashboardInputs>(dash);
        // The mobile pedals are created only when Application.platform reports Android; on other
        // platforms the dashboard has no MobileControls child.
        if (Application.platform == RuntimePlatform.Android)
        {
            GameObject mobile = Go("MobileControls", dash);
            RCC_MobileButtons mb = Add<RCC_MobileButtons>(mobile);
            mb.gasButton = Pedal("Gas", mobile);
            mb.brakeButton = Pedal("Brake", mobile);
            mb.leftButton = Pedal("Left", mobile);
            mb.rightButton = Pedal("Right", mobile);
            mb.handbrakeButton = Pedal("Handbrake", mobile);
            mb.NOSButton = Pedal("NOS", mobile);
        }
        return rig;
    }

    /// <summary>
    /// Gives the object a RectTransform before adding the controller, and returns the controller so
    /// CameraRig can store it in RCC_MobileButtons.
    /// </summary>
    static RCC_UIController Pedal(string name, GameObject parent)
    {
        GameObject g = Go(name, parent);
        g.AddComponent<RectTransform>();
        return Add<RCC_UIController>(g);
    }

    // ---- maps (loaded additively by MyGameManager) ----

    /// <summary>
    /// An arena 100 x 120 walled in; s = -1 mirrors it (map2). The two spawn points face each other
    /// at the ends of one lane (x = -10): ahead of a car lie pickups, a camera zone, more pickups and
    /// the bot (spawned at the other end); behind it a garage, whose exits stand on top of the
    /// plateau (30 high, east) facing its edge. The ball and the goals lie on a second lane (x = 10).
    /// </summary>
    static void Map(string name, float s)
    {
        GameObject map = Go(name);
        // lane is x = -10 for map1 and x = 10 for map2. Every x below that is multiplied by s
        // mirrors the same way; x = 0 and the symmetric ±48 respawners need no sign.
        float lane = -10 * s;
        Tagged("Respawn", Go("Respawn0", map, lane, 0, -40));
        Tagged("Respawn", Go("Respawn1", map, lane, 0, 40, 180));

        // Walls are 4 high, centred at y 2, and 2 thick. N and S at z ±61 leave inner faces at
        // ±60, and E and W at x ±51 leave inner faces at ±50, giving the 100 x 120 floor; N and S
        // are 102 long so they close the corners.
        Wall(map, "Wall_N", 0, 61, 102, 2);
        Wall(map, "Wall_S", 0, -61, 102, 2);
        Wall(map, "Wall_E", 51, 0, 2, 120);
        Wall(map, "Wall_W", -51, 0, 2, 120);
        // Centred at y 15 and 30 high, the plateau stands on the ground with its top at 30. In
        // map1 it spans x 20 to 46 and z -20 to 30.
        Box(Go("Plateau", map, 33 * s, 15, 5), 26, 30, 50);

        // These shared counters keep names unique per type across all loops. After the lane loop,
        // Fuel0 to Fuel3, Health0 and Health1, LivePoint0 to LivePoint3 and Nos0 and Nos1 exist;
        // the later pickups continue from there and end at Fuel11, Health4, LivePoint4 and Nos3.
        int fuel = 0, health = 0, live = 0, nos = 0;
        // For d = -1, a car leaving z -40 meets Fuel0 at z -34, then health, live point, nos,
        // Fuel1 at -18 and LivePoint1 at -14. d = 1 mirrors the same row toward the north spawn.
        foreach (float d in new[] { -1f, 1f })
        {
            Pickup(map, "ItemFuel", "Fuel" + fuel++, lane, 34 * d);
            Pickup(map, "ItemHealth", "Health" + health++, lane, 30 * d);
            Pickup(map, "LivePoint", "LivePoint" + live++, lane, 26 * d);
            Pickup(map, "NosItem", "Nos" + nos++, lane, 22 * d);
            Pickup(map, "ItemFuel", "Fuel" + fuel++, lane, 18 * d);
            Pickup(map, "LivePoint", "LivePoint" + live++, lane, 14 * d);
        }
        foreach (Vector2 p in new[] { new Vector2(-30, -45), new Vector2(-30, -10), new Vector2(-30, 25), new Vector2(-30, 50),
            new Vector2(0, -10), new Vector2(0, 45), new Vector2(15, 50), new Vector2(-15, 50) })
            Pickup(map, "ItemFuel", "Fuel" + fuel++, p.x * s, p.y);
        foreach (Vector2 p in new[] { new Vector2(-40, 0), new Vector2(-20, 40), new Vector2(0, 30) })
            Pickup(map, "ItemHealth", "Health" + health++, p.x * s, p.y);
        Pickup(map, "LivePoint", "LivePoint" + live++, -40 * s, 40);
        Pickup(map, "NosItem", "Nos" + nos++, -40 * s, -30);
        Pickup(map, "NosItem", "Nos" + nos++, 0, -30);

        GameObject actionCam = Go("ActionCamera", map, -30 * s, 6, 0);
        Add<Camera>(actionCam);
        Add<AudioListener>(actionCam);
        ActionCamera ac = Add<ActionCamera>(actionCam);
        // The camera zone is 16 wide and 2 deep at z 0 on the lane, between the inner pickups at
        // ±14.
        GameObject zone = Go("CameraZone", map, lane, 2, 0);
        Box(zone, 16, 4, 2, true);
        Add<CutCamTrigger>(zone).Ac = ac;

        // Each garage lies behind a spawn: zone 0 at z -50 behind Respawn0 at -40, and zone 1 at
        // 50. Each door sits 3 further out, at ±53, still inside the walls at ±60.
        for (int i = 0; i < 2; i++)
        {
            float z = i == 0 ? -50 : 50;
            GameObject garage = Tagged("Garage", Go("GarageZone" + i, map, lane, 1.5f, z));
            Box(garage, 16, 3, 4, true);
            GameObject doorGo = Go("GarageDoor" + i, map, lane, 0, z + (i == 0 ? -3 : 3));
            GarageDoor door = Add<GarageDoor>(doorGo);
            door.TheDoorWithoutJimMorrisson = Go("Door", doorGo).transform;
            door.GarageSound = new AudioClip { name = "GarageDoor", length = 1f };
        }
        // Both exits are on the plateau top (y 30) at x 35 * s and z 0 and 15, within its extent.
        // Their last argument, -90 * s, also flips sign with the mirror.
        Tagged("GarageExit", Go("GarageExit0", map, 35 * s, 30, 0, -90 * s));
        Tagged("GarageExit", Go("GarageExit1", map, 35 * s, 30, 15, -90 * s));

        Go("BallStart", map, 10 * s, 0.75f, 0);
        // The goal zones are centred at z ±57 and 2 deep, so they span 56 to 58, just inside the
        // walls at ±60.
        Trigger(map, "GoalZone", "GoalZone0", 10 * s, 57, 12, 2);
        Trigger(map, "GoalZone", "GoalZone1", 10 * s, -57, 12, 2);
        // The ball respawners at x ±48 span 47 to 49 and run 110 long in z, just inside the east
        // and west walls.
        Trigger(map, "BallRespawner", "BallRespawner0", 48, 0, 2, 110);
        Trigger(map, "BallRespawner", "BallRespawner1", -48, 0, 2, 110);
        int spawn = 0;
        // The fifth spawn, at y 31 and x 30 * s, sits just above the plateau top and within its
        // extent.
        foreach (Vector3 p in new[] { new Vector3(-30, 1, -30), new Vector3(-30, 1, 30), new Vector3(10, 1, 40), new Vector3(10, 1, -40), new Vector3(30, 31, 5) })
            Tagged("SuperCoinSpawn", Go("SuperCoinSpawn" + spawn++, map, p.x * s, p.y, p.z));
    }

    /// <summary>
    /// Returns the same object it tags, so calls can be nested around Go as above.
    /// </summary>
    static GameObject Tagged(string tag, GameObject g)
    {
        g.tag = tag;
        return g;
    }

    static void Wall(GameObject map, string name, float x, float z, float sx, float sz)
    {
        Box(Tagged("Wall", Go(name, map, x, 2, z)), sx, 4, sz);
    }

    /// <summary>
    /// A pickup is centred at y 0.75 with a 1.5 cube box, so its bottom rests on the ground.
    /// </summary>
    static void Pickup(GameObject map, string tag, string name, float x, float z)
    {
        GameObject g = Tagged(tag, Go(name, map, x, 0.75f, z));
        Box(g, 1.5f, 1.5f, 1.5f, true);
        Mesh(g);
    }

    /// <summary>
    /// Centred at y 1.5 with height 3, so each zone rises from the ground.
    /// </summary>
    static void Trigger(GameObject map, string tag, string name, float x, float z, float sx, float sz)
    {
        Box(Tagged(tag, Go(name, map, x, 1.5f, z)), sx, 3, sz, true);
    }

    // ---- Trailer ----

    /// <summary>
    /// Three cameras in turn follow a car crossing the field, each fading in and out and chaining
    /// to the next; the last loads NextSceneName. The car crosses a camera zone (action camera cut).
    /// </summary>
    static void Trailer()
    {
        GameObject car = Go("TrailerCar", (Transform)null, 0, 0, -30);
        Rigidbody rb = Add<Rigidbody>(car);
        // Starting at z -30 with velocity 6 along z, the car covers the 30 units to the camera
        // zone at z 0 in about 5 seconds at that speed.
        rb.velocity = new Vector3(0, 0, 6);
        Box(car, 2, 1, 4, false, 0.5f);
        Mesh(Go("Body", car, 0, 0.5f, 0));
        // This child gets a kinematic Rigidbody and a 1-unit box, and is tagged CameraTrigger.
        GameObject probe = Tagged("CameraTrigger", Go("CameraTrigger", car, 0, 0.5f, 0));
        Add<Rigidbody>(probe).isKinematic = true;
        Box(probe, 1, 1, 1, true);

        Add<MyGameManager>(Go("TrailerGame")).CarTransform = car.transform;
        GameObject rig = CameraRig(0, 3, -40);
        rig.GetComponent<SmoothFollow>().target = car.transform;

        GameObject actionCam = Go("ActionCamera", (Transform)null, 15, 5, 0);
        Add<Camera>(actionCam);
        Add<AudioListener>(actionCam);
        ActionCamera ac = Add<ActionCamera>(actionCam);
        GameObject zone = Go("CameraZone", (Transform)null, 0, 2, 0);
        Box(zone, 20, 4, 2, true);
        Add<CutCamTrigger>(zone).Ac = ac;

        GameObject canvas = Canvas("TrailerCanvas", null, true);
        Image fader = Img("TrailerFader", canvas.transform);
        fader.color = Color.black;

        GameObject managerGo = Go("TrailerManager");
        TrailerManager manager = Add<TrailerManager>(managerGo);
        manager.NextSceneName = "Intro";
        // starts[i] and moves[i] pair by index, so both arrays must keep the same length as the
        // loop. Cam1 rises by 1 over its move, while Cam2 drops 6 from its start at y 12.
        Vector3[] starts = { new Vector3(-8, 3, -40), new Vector3(10, 2, -20), new Vector3(0, 12, -5) };
        Vector3[] moves = { new Vector3(0, 0, 15), new Vector3(0, 1, 15), new Vector3(0, -6, 15) };
        manager.GamerasContainer = new GameObject[starts.Length];
        for (int i = 0; i < starts.Length; i++)
        {
            GameObject container = Inactive(Go("Cam" + i));
            GameObject cam = Go("TrailerCam" + i, container, starts[i].x, starts[i].y, starts[i].z);
            Add<Camera>(cam);
            CinematiqueCameraSlow cs = Add<CinematiqueCameraSlow>(cam);
            cs.Fader = fader;
            cs.ShouldFade = true;
            cs.FaderColor = Color.black;
            cs.FadeDuration = 0.5f;
            cs.Target = car.transform;
            cs.Movement = moves[i];
            cs.Duration = 3;
            // Only Cam1 animates its field of view, from 60 to 40 over 3 seconds.
            cs.ShouldAnimateFov = i == 1;
            cs.FovStartFovEnd = new Vector2(60, 40);
            cs.FovDuration = 3;
            cs.ChainSomething = true;
            cs.NextContainer = managerGo;
            // Cam0 and Cam1 send "NextCamera" to the manager object and the last camera sends
            // "NextScene", so the chain ends by loading Intro.
            cs.MessageToSend = i < starts.Length - 1 ? "NextCamera" : "NextScene";
            manager.GamerasContainer[i] = container;
        }
    }
}
