using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The prefabs that Resources.Load and PhotonNetwork.Instantiate name.
/// </summary>
public static class Prefabs
{
    // The shop's cars by id (GlobalsSingleton.SelectedCar), as MyGameManager.CarPrefabs names them.
    public static readonly string[] Cars = { "buggy", "zodiac", "yitiao", "salda", "solabi", "joga" };
    static readonly float[] MaxSpeed = { 140, 150, 160, 170, 185, 200 };
    static readonly float[] Torque = { 1500, 1600, 1800, 2000, 2200, 2500 };
    // Shop gauges per car: acceleration, max speed, shield, fuel.
    public static readonly float[][] Gauges =
    {
        new[] { .6f, .7f, .5f, .6f }, new[] { .64f, .75f, .6f, .5f }, new[] { .72f, .8f, .5f, .7f },
        new[] { .8f, .85f, .7f, .6f }, new[] { .88f, .92f, .8f, .7f }, new[] { 1f, 1f, .9f, .8f },
    };

    /// <summary>listing: the GlobalsSingleton prefab's listing mode checkbox.</summary>
    public static void Register(bool listing)
    {
        Manager<GlobalsSingleton>("GlobalsSingleton", gs => gs.listingMode = listing);
        Manager<InAppManager>("InAppManager");
        Manager<AdmobManager>("AdmobManager");
        Manager<CheckConnectionManager>("CheckConnectionManager");
        Manager<LifeManager>("LifeManager");
        Manager<ServerManager>("ServerManager");
        Manager<TranslateManager>("TranslateManager");
        Manager<GooglePlayServiceManager>("GooglePlayServiceManager");
        for (int i = 0; i < Cars.Length; i++)
        {
            int id = i;
            Engine.RegisterPrefab(Cars[i], () => Car(id));
        }
        Engine.RegisterPrefab("IA", Bot);
        Engine.RegisterPrefab("Ball", Ball);
        Engine.RegisterPrefab("SuperCoin", SuperCoin);
        Engine.RegisterPrefab("props/ArrowPlayerCont", () => Arrow("ArrowPlayerCont"));
        Engine.RegisterPrefab("props/ArrowOtherCont", () => Arrow("ArrowOtherCont"));
        Engine.RegisterPrefab("ItemExplosion", () => Explosion("ItemExplosion", true));
        Engine.RegisterPrefab("Spectator", Spectator);
    }

    static void Manager<T>(string name, Action<T> setup = null) where T : Component
    {
        Engine.RegisterPrefab(name, () =>
        {
            GameObject g = Go(name);
            T c = Add<T>(g);
            if (setup != null) setup(c);
            return g;
        });
    }

    static GameObject Explosion(string name, bool destroy)
    {
        GameObject g = Go(name);
        Add<ParticleSystem>(g);
        Add<AudioSource>(g);
        if (destroy) Add<DestroyAfterDelay>(g);
        return g;
    }

    /// <summary>
    /// A car of the shop: body box, physics, the car controller and the player scripts with the
    /// children they look up.
    /// </summary>
    public static GameObject Car(int id)
    {
        GameObject car = Go(Cars[id]);
        car.tag = "Player";
        Rigidbody rb = Add<Rigidbody>(car);
        rb.mass = 1000;
        Box(car, 2, 1, 4, false, 0.5f);
        Add<PhotonView>(car);
        RCC_CarControllerV3 rcc = Add<RCC_CarControllerV3>(car);
        rcc.maxspeed = MaxSpeed[id];
        rcc.engineTorque = Torque[id];
        Add<CarInfo>(car).carId = id + 1;

        Add<CamCarTarget>(Go("CarCamTarget", car, 0, 1.5f, 0));
        MeshRenderer body = Mesh(Go("Body", car, 0, 0.5f, 0));
        GameObject shadow = Go("ShadowBlob", car);
        GameObject com = Go("COM", car, 0, 0.3f, 0);
        GameObject label = Go("NameLabel", car, 0, 2.5f, 0);
        Add<Canvas>(label);
        Add<LookAtCameraYonly>(label).invert = true;
        Text playerName = Txt("PlayerName", label.transform);
        Image othersHp = Img("OthersHp", label.transform);
        GameObject explosion = Inactive(Explosion("Explosion", false));
        explosion.transform.SetParent(car.transform, false);
        GameObject carcass = Inactive(Go("Carcass", car));
        ActivateCarcass ac = Add<ActivateCarcass>(carcass);
        ac.carcass = Inactive(Go("CarcassModel", carcass));
        Mesh(ac.carcass);
        GameObject drift = Go("DriftVisual", car, 0, 3, 0);
        DriftPointsVisual dv = Add<DriftPointsVisual>(drift);
        dv.TextContainer = drift.transform;
        dv.Objects = Inactive(Go("DriftObjects", drift));
        dv.DriftText = Add<TextMesh>(Go("DriftText", dv.Objects));
        // Enters the maps' camera zones (CutCamTrigger); its own kinematic body keeps its trigger
        // contacts apart from the car's.
        GameObject probe = Go("CameraTrigger", car, 0, 0.5f, 0);
        probe.tag = "CameraTrigger";
        Add<Rigidbody>(probe).isKinematic = true;
        Box(probe, 1, 1, 1, true);

        Player_Health health = Add<Player_Health>(car);
        health.carController = rcc;
        health.Explosion = explosion;
        health.Carcass = carcass;
        health.OthersGaugeHPImg = othersHp;
        health.DisabledComponentsWhenDead.Add(body.gameObject);
        health.DisabledComponentsWhenDead.Add(shadow);
        health.MeshesToHide.Add(body);
        Add<Player_Death>(car);
        Player_AirTime air = Add<Player_AirTime>(car);
        Player_Upgrade upgrade = Add<Player_Upgrade>(car);
        Player_Collision col = Add<Player_Collision>(car);
        col.ExplosionItem = Resources.Load("ItemExplosion", typeof(GameObject)) as GameObject;
        col.CollectSound = new AudioClip { name = "Collect" };
        TricksController tricks = Add<TricksController>(car);
        tricks.COM = com.transform;
        tricks.minSwipeDistX = tricks.minSwipeDistY = 50;
        Add<Player_Ball>(car);
        Add<Player_SuperCoin>(car);
        Add<ShowRoomInfo>(car);
        Add<CubeLerp>(car);
        InitPhotonPlayer init = Add<InitPhotonPlayer>(car);
        init.CarScript = rcc;
        init.rigid = rb;
        init.ShadowBlob = shadow;
        init.carInfoScript = car.GetComponent<CarInfo>();
        init.disabledComponents = new MonoBehaviour[] { air, upgrade, tricks };
        Set(init, "PlayerNameTxt", playerName);
        return car;
    }

    /// <summary>
    /// The bot: a heavy body tagged IA that takes damage from the cars hitting it.
    /// </summary>
    static GameObject Bot()
    {
        GameObject bot = Go("IA");
        bot.tag = "IA";
        Rigidbody rb = Add<Rigidbody>(bot);
        rb.mass = 1000;
        rb.drag = 2;
        Box(bot, 2, 1, 4, false, 0.5f);
        Mesh(Go("Body", bot, 0, 0.5f, 0));
        GameObject label = Go("NameLabel", bot, 0, 2.5f, 0);
        Add<Canvas>(label);
        Add<LookAtCameraYonly>(label).invert = true;
        Txt("BotName", label.transform, "BOT");
        IA_Manager ia = Add<IA_Manager>(bot);
        ia.Explosion = Inactive(Explosion("Explosion", true));
        ia.Explosion.transform.SetParent(bot.transform, false);
        return bot;
    }

    static GameObject Ball()
    {
        GameObject ball = Go("Ball");
        ball.tag = "Ball";
        Add<PhotonView>(ball);
        Rigidbody rb = Add<Rigidbody>(ball);
        rb.mass = 50;
        rb.drag = 0.5f;
        Add<SphereCollider>(ball).radius = 0.75f;
        Mesh(ball);
        AudioSource bounce = Add<AudioSource>(ball);
        bounce.clip = new AudioClip { name = "Bounce", length = 0.3f };
        Add<Ball>(ball).BounceAS = bounce;
        return ball;
    }

    static GameObject SuperCoin()
    {
        GameObject coin = Go("SuperCoin");
        coin.tag = "SuperCoin";
        Add<PhotonView>(coin);
        Mesh(coin);
        SphereCollider sc = Add<SphereCollider>(coin);
        sc.radius = 1;
        sc.isTrigger = true;
        Add<AudioSource>(coin).clip = new AudioClip { name = "Coin" };
        Add<SuperCoin>(coin);
        return coin;
    }

    /// <summary>
    /// The minimap arrow, with one visual per car (CarInfo.carId - 1).
    /// </summary>
    static GameObject Arrow(string name)
    {
        GameObject arrow = Go(name);
        ArrowPlayerMiniMap a = Add<ArrowPlayerMiniMap>(arrow);
        for (int i = 0; i < Cars.Length; i++)
            a.CarVisuals.Add(Inactive(Go("Arrow_" + Cars[i], arrow)));
        return arrow;
    }

    static GameObject Spectator()
    {
        GameObject g = Go("Spectator", (Transform)null, 0, 20, -30);
        Add<Camera>(g);
        Add<Spectator>(g);
        return g;
    }
}
